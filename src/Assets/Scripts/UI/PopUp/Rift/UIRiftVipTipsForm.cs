/*
 * Shows the gift items of one VIP level in a reward bar, with buttons to close or go to the pay
 * form. The level comes from the first parameter, or 6 when none is given. OnFormHide recycles the
 * reward bar items.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class UIRiftVipTipsForm : BaseForm
    {
        private VipConfig vipConfig;
        [Space(5)]
        [SerializeField]
        private RewardListBar _rewardListBar;

        private int[] RewardGift;

        private int vipLevel;

        #region Mono

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (param != null && param.Length > 0)
            {
                // param[0] must be an int VIP level that VipConfig.Get can find.
                vipLevel = (int)param[0];
            }
            else
            {
                vipLevel = 6; // 金钻，默认为该等级
            }
            ShowForm();
        }


        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems(true);
        }

        #endregion

        #region Method

        void ShowForm()
        {
            vipConfig = VipConfig.Get(vipLevel);

            ShowRewardItem();
        }

        /// <summary>
        /// 物体被点击
        /// </summary>
        /// <param name="button"></param>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;               
                // Closes this popup before opening the pay form.
                case "Pay":                  
                    CloseForm();
                    ShowForm(UIFormId.UIPayForm);
                    break;                
                default:
                    break;
            }
        }


        private void ShowRewardItem()
        {
            RewardGift = new int[vipConfig.Gift.Length];
            // Replaces the array allocated just above with the config's Gift array, so RewardGift
            // refers to the config data itself.
            RewardGift = vipConfig.Gift;
            _rewardListBar.Init(ItemTransformer.TransformItems(RewardGift));

        }
        #endregion
    }
}
