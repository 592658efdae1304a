/*
 * Preview popup for a sign box's rewards: OnFormShow turns the JSON array passed as its first
 * argument into items for the reward list, and OnFormHide recycles them.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Sign
{
    public class UISignBoxForm : BaseForm
    {
        [Space(10)] [SerializeField] private RewardListBar _rewardListBar;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _rewardListBar.Init(ItemTransformer.TransformItemsFromJsonArr((JsonData) param[0]));
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Recycles the item icons, so the next show starts from an empty list.
            _rewardListBar.RecycleItems(true);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }
    }
}
