/*
 * Player overhead bar that adds a title hub, a PK flag and a dialogue bubble to the base bar. Its
 * InitTitle overload runs the base setup first. It then turns killing mode off, sets the title
 * from the id and player level, colors the HP bar by camp and hides any dialogue, so a reused bar
 * starts in a known state.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.PopUp.PlayerTitle;

namespace Assets.Scripts.UI.TitleBar
{
    public class PlayerTitleBar : BaseTitleBar
    {
        [SerializeField]
        private TitleHub _titleHub;
        [SerializeField]
        private GameObject _pkFlaGameObject;
        [SerializeField]
        private GameObject _dialogueGameObject;
        [SerializeField]
        private Text _dialogueText;

        /// <summary>
        /// titleId defaults to 0 and is passed with playerLv to the title hub.
        /// </summary>
        public void InitTitle(FightingCamp fightingCamp, string levelAndName, string hpStr, string appellation, float hpPesent,int playerLv, int titleId = 0)
        {
            InitTitle(levelAndName, hpStr, appellation, hpPesent);
            SetKillingMode(false);
            UpdateTitle(titleId,playerLv);
            // Justice and Amicable camps get a green HP bar; Evils and Killing1 to Killing10 get
            // red; Neutral gets cyan; any other value gets green.
            switch (fightingCamp)
            {
                case FightingCamp.Justice:
                case FightingCamp.Amicable:
                    HpProgressImage.color = Color.green;
                    break;
                case FightingCamp.Evils:
                case FightingCamp.Killing1:
                case FightingCamp.Killing2:
                case FightingCamp.Killing3:
                case FightingCamp.Killing4:
                case FightingCamp.Killing5:
                case FightingCamp.Killing6:
                case FightingCamp.Killing7:
                case FightingCamp.Killing8:
                case FightingCamp.Killing9:
                case FightingCamp.Killing10:
                    HpProgressImage.color = Color.red;
                    break;
                case FightingCamp.Neutral:
                    HpProgressImage.color = Color.cyan;
                    break;
                default:
                    HpProgressImage.color = Color.green;
                    break;
            }
            HideDialogue();
        }

        public void UpdateTitle(int titleId, int level)
        {
           _titleHub.SetTitle(titleId, level);
        }

        /// <summary>
        /// Clears the hub's title; InitTitle sets a title again through UpdateTitle.
        /// </summary>
        public void RecycleTitleHub()
        {
            _titleHub.ClearTitle();
        }

        /// <summary>
        /// Killing mode shows the PK flag and a red name; otherwise the flag is hidden and the name
        /// is yellow.
        /// </summary>
        public void SetKillingMode(bool isKillingMode = false)
        {
            _pkFlaGameObject.SetActive(isKillingMode);
            NameAndLevelText.color = isKillingMode ? Color.red : Color.yellow;
        }

        public void ShowDialogue(string text)
        {
            _dialogueText.text = text;
            _dialogueGameObject.SetActive(true);
        }

        public void HideDialogue()
        {
            // Clears the text as well as hiding the bubble.
            _dialogueText.text = string.Empty;
            _dialogueGameObject.SetActive(false);
        }
    }
}
