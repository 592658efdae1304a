/*
 * Marks a map stage entry as either an ordinary stage or a boss.
 */
namespace Assets.Scripts.UI.PopUp.Map
{
    /// <summary>
    /// 地图上的关卡种类
    /// </summary>
    public enum StageType
    {
        NormalStage = 0,
        BossStage = 1,
    }
}
