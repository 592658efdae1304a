/*
 * A rank-list row that adds a challenge flag to BaseRankBar: when the flag is set the challenge
 * object shows and a click asks the parent UIPvPRankForm to PK the inherited PlayerId, otherwise
 * the click falls to the base behaviour.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PK排行榜的一条，可挑战时点击发起挑战
    /// </summary>
    public class PvPRoleBar : BaseRankBar
    {
        /// <summary>
        /// 挑战按钮
        /// </summary>
        [SerializeField]
        private GameObject _challengeGameObject;

        private bool _canChallenge;

        public void Init(string playerName, int level, int vip, long value, int avatar, long playerId, int rank, string guildName, bool canChallenge)
        {
            // The base Init runs first with the eight shared values; only the flag and the button
            // are set here.
            Init(playerName, level, vip, value, avatar, playerId, rank, guildName);
            _canChallenge = canChallenge;
            _challengeGameObject.SetActive(canChallenge);
        }

        public override void Click()
        {
            if (_canChallenge)
            {
                var rankForm = GetComponentInParent<UIPvPRankForm>();
                if (rankForm != null)
                {
                    rankForm.PkPlayer(PlayerId);
                }
            }
            else
            {
                base.Click();
            }
        }
    }
}
