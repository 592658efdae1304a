/*
 * Defines the display options handed to item icons: whether the icon responds to touch, shows the
 * item name, hides the amount and hides equipment attributes. The constructor always leaves
 * HideEquipAttribute false. The four static presets cover every name and touch combination, with
 * amounts shown.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    [System.Serializable]
    public struct ItemIconOption
    {
        public bool EnableTouch;
        public bool ShowName;
        public bool HideAmount;
        public bool HideEquipAttribute;

        public ItemIconOption(bool showName, bool enableTouch, bool hideAmount = false)
        {
            EnableTouch = enableTouch;
            ShowName = showName;
            HideEquipAttribute = false;
            HideAmount = hideAmount;
        }

        public static ItemIconOption HideNameDisableTouch = new ItemIconOption(false, false);
        public static ItemIconOption HideNameEnableTouch = new ItemIconOption(false, true);
        public static ItemIconOption ShowNameEnableTouch = new ItemIconOption(true, true);
        public static ItemIconOption ShowNameDisableTouch = new ItemIconOption(true, false);
    }
}
