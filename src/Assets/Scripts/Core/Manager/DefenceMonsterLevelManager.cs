namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 护送关卡状态
    /// </summary>
    public enum DefenceStatus
    {
        /// <summary>
        /// There are no explicit values, so members are numbered 0, 1, 2 in declaration order and
        /// reordering changes them.
        /// </summary>
        Normal, //普通
        Clear, //通关
        Over, //失败
    }

    /// <summary>
    /// 护送关卡结果
    /// </summary>
    public enum DefenceResult
    {
        Defeat, //失败
        Victory, //胜利
    }

    /// <summary>
    /// 怪物类型
    /// </summary>
    internal enum DefenceMonsterType
    {
        Normal = 1, //普通怪
        Elite = 2, //精英怪
        Boss = 3, //boss
    }
}
