/*
 * Rank-list row whose click finds the arena form and, only while that form is shown, asks it to
 * challenge this row's player at this row's rank.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class ArenaRoleBar : BaseRankBar
    {
        public override void Click()
        {
            var arenaForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIArenaForm) as UIArenaForm;
            if (arenaForm != null)
            {
                arenaForm.ChallangeRival(PlayerId, Rank);
            }
        }
    }
}
