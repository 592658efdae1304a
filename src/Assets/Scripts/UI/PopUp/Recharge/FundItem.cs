/*
 * Displays one fund reward slot and makes one of three states visible: locked button, receive
 * button or received mark. InitFundItem stores the bought flag, index, config and received flag.
 * It then sets the icon from an index offset, the quality frame, the level text and the count
 * before choosing the state. CannotRecieveBtnOnClick uses the stored haveBought and Config to tell
 * the player why the slot cannot be received.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI.PopUp.Recharge {
    public class FundItem : MonoBehaviour {
        public Image Icon;
        public GameObject UnReceiveBtn;
        public Button ReceiveBtn;
        public GameObject GotReward;
        public Text ReceLimitText;
        public Image QualityImg;
        public Text ItemCount;
        [HideInInspector] public FundConfig Config;
        public ItemQuality Quality = ItemQuality.Normal;
        public int Index;
        public bool Receive;
        /// <summary>
        /// Copied from InitFundItem's buy argument; only CannotRecieveBtnOnClick reads it.
        /// </summary>
        private bool haveBought;

        public void InitFundItem(int index, FundConfig config, bool buy, bool receive = false) {
            haveBought = buy;
            Icon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(203 + index);
            Index = index;
            this.Config = config;
            Receive = receive;
            QualityImg.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetQualitySprite(ItemQuality.Artifact);
            ReceLimitText.text = string.Format(
                GameConst.StringLvEnoughCanRec,
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(config.Lv));
            ItemCount.text = config.Num.ToString();
            Refresh();
            // Not bought shows the locked button regardless of level. Bought and received shows
            // the mark. Otherwise level decides: level 30 against a config Lv of 25 shows the
            // receive button, and level 20 shows the locked one.
            if (!buy) {
                UnReceiveBtn.SetActive(true);
                ReceiveBtn.gameObject.SetActive(false);
                GotReward.SetActive(false);
            }
            else if (receive) {
                GotReward.SetActive(true);
                UnReceiveBtn.SetActive(false);
                ReceiveBtn.gameObject.SetActive(false);
            }
            else {
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= config.Lv) {
                    UnReceiveBtn.SetActive(false);
                    ReceiveBtn.gameObject.SetActive(true);
                    GotReward.SetActive(false);
                }
                else {
                    UnReceiveBtn.SetActive(true);
                    ReceiveBtn.gameObject.SetActive(false);
                    GotReward.SetActive(false);
                }
            }
        }

        private void Refresh() {
        }

        public void CannotRecieveBtnOnClick() {
            // The bought check comes first, so an unbought slot reports that even when the level
            // is also too low.
            if (!haveBought) {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringFundNotBuy, true);
                return;
            }
            // When the slot is bought and the level is high enough, no tip is shown.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < Config.Lv) {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringLevelNotEnough, true);
            }
        }
    }
}
