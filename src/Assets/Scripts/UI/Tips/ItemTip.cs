/*
 * Shows an item name and count behind a green label. The background width is fitted to the text,
 * and the vertical slot comes from tipNum so that simultaneous tips stack apart.
 */
using UnityEngine;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.Tips
{
    public class ItemTip : BaseTip
    {
        public void ShowTip(string itemName, string count, int tipNum, bool move)
        {
            _tipText.text = string.Format("<color=#76DD16FF>获得 </color> {0} x {1}", itemName, count);
            _imageRectTransform.sizeDelta = new Vector2(_tipText.preferredWidth + 50, _imageRectTransform.sizeDelta.y);
            // Slots spread out from the centre, one step being fontSize + 10. Slot 1 stays at 0, 2
            // goes one step down, 3 one step up, 4 two steps down, 5 two steps up, and so on.
            if (tipNum % 2 == 0)
            {
                tipNum /= 2;
                CacheTransform.SetLocalY(-(_tipText.fontSize + 10) * tipNum);
            }
            else if (tipNum == 1)
            {
                CacheTransform.SetLocalY(0);
            }
            else
            {
                tipNum /= 2;
                CacheTransform.SetLocalY((_tipText.fontSize + 10) * tipNum);
            }
            _selfGameObject.SetActive(true);
            StartCoroutine(move ? DoMove() : DoAlpha());
        }

        protected override void Recycle()
        {
            _selfGameObject.SetActive(false);
            MonoBehaviourSingleton<TipControl>.Instance.RecycleItemTip(this);
        }
    }
}
