namespace Assets.Scripts.General
{
    /// <summary>
    /// GameConfigConfig 的配置编号
    /// </summary>
    public enum GameConfigId
    {
        /// <summary>
        /// 一键强化所需VIP等级；UIIntensityTitleForm 的同一"IntensityAll"判断读的是 153
        /// </summary>
        VipForetell = 153,
    }
}
