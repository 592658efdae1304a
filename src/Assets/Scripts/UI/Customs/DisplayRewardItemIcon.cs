/*
 * Draws one item as icon, quality frame, amount, optional name and red dot, and on click opens the
 * item's detail view when touch is enabled. Every Init overload goes through SetItem, which stores
 * the item, option and show type used by the click handler, then sets the amount text its own way.
 * A null item clears the slot.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    /// <summary>
    /// 物品图标（对象池中的ItemIcon）：图标、品质框、数量、名字、红点，点击查看物品
    /// </summary>
    public class DisplayRewardItemIcon : CacheTransformMonoBehaviour, IPointerClickHandler
    {
        public AsynchronousImage Icon;

        public Image Quality;

        public Text AmounText;

        public Text NameText;

        public GameObject RedDot;

        /// <summary>
        /// Null when nothing is shown or after Recycle. GetItemName needs it set, while the red-dot
        /// and click checks allow null.
        /// </summary>
        protected BaseItem _item;

        private ItemIconOption _option;

        private ShowType _showType;

        /// <summary>
        /// 只显示物品，不响应点击
        /// </summary>
        public void Init(BaseItem item)
        {
            Init(item, ItemIconOption.HideNameDisableTouch, ShowType.Display);
        }

        /// <summary>
        /// 显示物品，点击查看
        /// </summary>
        public void Init(BaseItem item, bool showName)
        {
            Init(item, new ItemIconOption(showName, true), ShowType.Display);
        }

        public void Init(BaseItem item, ItemIconOption option, ShowType showType)
        {
            SetItem(item, option, showType);
            if (item != null)
            {
                // The amount is set here because SetItem only clears it for a null item;
                // HideAmount forces it to be empty.
                AmounText.text = option.HideAmount ? string.Empty : item.GetAmountText();
            }
        }

        /// <summary>
        /// 商店中显示：数量显示为商店文字
        /// </summary>
        public void InitInShop(BaseItem item, ItemIconOption option, ShowType showType)
        {
            SetItem(item, option, showType);
            if (item != null)
            {
                // Same as Init, except the amount line uses the item's shop text.
                AmounText.text = option.HideAmount ? string.Empty : item.GetShopText();
            }
        }

        /// <summary>
        /// 显示物品，使用指定的品质框（及图标）
        /// </summary>
        public void Init(BaseItem item, ItemIconOption option, ItemQuality quality, int iconId = 0, ShowType showType = ShowType.Display)
        {
            // Runs the normal Init first, then overwrites the quality frame. The icon is replaced
            // only when iconId is above 0, so iconId 0 keeps the item's own icon.
            Init(item, option, showType);
            Quality.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetQualitySprite(quality);
            if (iconId > 0)
            {
                Icon.SetImage(iconId, 0);
            }
        }

        private void SetItem(BaseItem item, ItemIconOption option, ShowType showType)
        {
            _item = item;
            _option = option;
            _showType = showType;

            if (item == null)
            {
                // With no item the slot shows an empty Normal-quality frame, no icon and blank
                // texts. Because _item is null, clicks and the red dot do nothing.
                Icon.gameObject.SetActive(false);
                Quality.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetQualitySprite(ItemQuality.Normal);
                AmounText.text = string.Empty;
                // NameText is optional; Unity's bool conversion skips it when it is unassigned or
                // destroyed.
                if (NameText)
                {
                    NameText.text = string.Empty;
                }
                return;
            }

            Icon.gameObject.SetActive(true);
            // The 0 means no default sprite, so the icon stays blank until an uncached sprite
            // finishes loading.
            Icon.SetImage(item.ItemIconId, 0);
            Quality.sprite = item.GetQualitySprite();
            if (NameText)
            {
                NameText.gameObject.SetActive(option.ShowName);
                NameText.text = item.GetItemName();
                NameText.color = item.GetColor();
            }
        }

        public string GetItemName()
        {
            return _item.GetItemName();
        }

        public void SetTouchEnable(bool enable)
        {
            // Only changes the stored option. It takes effect at the next click and is replaced by
            // the next Init.
            _option.EnableTouch = enable;
        }

        public void SetIconAndQualityMaterial(Material material)
        {
            Icon.material = material;
            Quality.material = material;
        }

        public void RefreshRedDot()
        {
            RedDot.SetActive(_item != null && _item.IsRedDotActive());
        }

        public void HideRedDot()
        {
            RedDot.SetActive(false);
        }

        /// <summary>
        /// 回收显示的物品
        /// </summary>
        public void Recycle()
        {
            if (_item != null)
            {
                _item.Recycle();
                // Cleared so a later click or red-dot refresh does not use the recycled item.
                _item = null;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored without an item or with touch disabled. Otherwise the click sound
            // plays, then the item opens with the show type and HideEquipAttribute saved by the
            // last Init.
            if (_item != null && _option.EnableTouch)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _item.ShowOnForm(_showType, _option.HideEquipAttribute);
            }
        }
    }
}
