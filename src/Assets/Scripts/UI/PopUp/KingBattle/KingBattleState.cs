/*
 * Phases of the contest: not started, battling and ended.
 */
namespace Assets.Scripts.UI.PopUp.KingBattle
{
    /// <summary>
    /// 罢黜争霸赛状态
    /// </summary>
    public enum KingBattleState
    {
        NotStart = 0,
        Battling = 1,
        End = 2,
    }
}
