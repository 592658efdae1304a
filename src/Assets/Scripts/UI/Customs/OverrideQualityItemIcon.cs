/*
 * An item icon whose quality frame, and optionally its image, are chosen by the caller instead of
 * taken from the item. Init fills the amount and name texts. A click plays a sound and opens the
 * stored item's display form.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Customs
{
    public class OverrideQualityItemIcon : DisplayRewardItemIcon, IPointerClickHandler
    {
        public void Init(BaseItem item, ItemIconOption option, ItemQuality quality, int iconId = 0)
        {
            _item = item;
            AmounText.text = item.GetAmountText();
            if (NameText)
            {
                NameText.text = item.ItemName;
            }

            if (Quality)
            {
                Quality.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetQualitySprite(quality);
            }

            // An iconId of 0 or below keeps the icon image that is already set.
            if (iconId > 0)
            {
                Icon.SetImage(iconId, 0);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks do nothing while no item is stored.
            if (_item != null)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _item.ShowOnForm(ShowType.Display, true);
            }
        }
    }
}
