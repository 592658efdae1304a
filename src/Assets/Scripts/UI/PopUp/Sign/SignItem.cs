/*
 * One day's reward cell in the sign list. InitSignItem builds the item from a three-value JSON
 * array, shows it in a pooled icon and clears the state markers, which SignPanel then sets through
 * ShowSignAction. RecycleItemIcon gives the icon back to the pool when the panel hides.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using Assets.Scripts.General;
using Assets.Scripts.UI.RedDotTip;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Sign
{
    public class SignItem : MonoBehaviour
    {
        public Transform IconParentTransform;
        public GameObject GetSign;
        public GameObject LostSign;
        public GameObject CanSign;
        private BaseItem _item;
        private DisplayRewardItemIcon _itemIcon;

        public void InitSignItem(JsonData jsonStr)
        {
            //初始化物品icon
            if (_itemIcon == null)
                _itemIcon =
                    MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(IconParentTransform);
            _item = ItemTransformer.TransformItem((int) jsonStr[0], (int) jsonStr[1], (int) jsonStr[2]);
            _itemIcon.Init(_item, ItemIconOption.ShowNameEnableTouch, ShowType.Display);
            // Moves the icon before its siblings, so later siblings draw over it.
            _itemIcon.CacheTransform.SetAsFirstSibling();
            // All three markers stay off until SignPanel sets them.
            ShowSignAction(false, false, false);
        }

        public void ShowSignAction(bool canSign, bool getSign, bool lostSign)
        {
            CanSign.SetActive(canSign);
            GetSign.SetActive(getSign);
            LostSign.SetActive(lostSign);
        }

        public void RecycleItemIcon()
        {
            if(_itemIcon!=null)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
                // Cleared so the next InitSignItem fetches a fresh icon.
                _itemIcon = null;
            }
        }
    }
}
