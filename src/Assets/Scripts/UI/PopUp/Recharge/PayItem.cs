/*
 * Shows one recharge option from PayConfig: icon, diamond amount, bonus line and price.
 * InitPayItem must run before SetIsDouble, because SetIsDouble and RefreshD both read payConfig.
 * SetIsDouble switches the doubled state, showing a sprite chosen by FirstPayTimes and changing
 * the bonus text.
 */
using Assets.Scripts;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge {
    public class PayItem : MonoBehaviour {
        [SerializeField]
        private Sprite[] doublSprites;
        [SerializeField]
        private Image doublImage;
        public Image Icon;
        public GameObject ButtonBuy;
        public GameObject ISDouble;
        public Text RewardNum;
        public Text BonusNum;
        public Text Money;
        private PayConfig payConfig;
        public int PayItemID;

        private bool _isDouble;

        public void InitPayItem(int id) {
            PayItemID = id;
            payConfig = PayConfig.Get(id);
            Icon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(payConfig.Icon);
            RefreshD();
            // The bonus line is hidden when ExtraDiamond is zero, whatever text SetIsDouble later
            // gives it.
            BonusNum.gameObject.SetActive(payConfig.ExtraDiamond > 0);
            Money.text = string.Format(GameConst.StringRMB, payConfig.Price);
            gameObject.SetActive(true);
            ButtonBuy.gameObject.SetActive(true);
        }

        public void SetIsDouble(bool isDouble) {
            _isDouble = isDouble;
            if (isDouble) {
                if (payConfig != null) {
                    doublImage.sprite = doublSprites[payConfig.FirstPayTimes];
                }
            }
            // The double image is kept in place and made transparent rather than deactivated.
            doublImage.color= isDouble ? Color.white : Color.clear;
            RefreshD();
        }

        private void RefreshD() {      
            RewardNum.text = payConfig.Diamond + GameConst.StringDiamond;
            // The doubled bonus adds FirstPay and ExtraDiamond, so 60 and 10 give 70. Otherwise
            // only ExtraDiamond is shown.
            BonusNum.text = _isDouble ? 
                string.Format(GameConst.StringFirstPayGiveDiamond, payConfig.FirstPay + payConfig.ExtraDiamond) : 
                string.Format(GameConst.StringExtraGiveDiamond, payConfig.ExtraDiamond);
        }
    }
}
