/*
 * Single-message tip whose background is fitted to its text. The width is the text's preferred
 * width plus 50, and the height is 50 per estimated row. Recycle hides the tip and hands it back
 * to TipControl's info tip pool.
 */
using UnityEngine;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.Tips
{
    public class InfoTip : BaseTip
    {
        public void ShowTip(string info, bool move)
        {
            // A reused tip may still be running the coroutine from its last show. Stopping it
            // keeps that old fade from recycling the tip partway through this show.
            StopAllCoroutines();
            _tipText.text = info;
            _imageRectTransform.sizeDelta = new Vector2(_tipText.preferredWidth + 50, 50 * CheckHigh(info));
            _selfGameObject.SetActive(true);
            CacheTransform.SetLocalY(0);
            StartCoroutine(move ? DoMove() : DoAlpha());
        }

        protected override void Recycle()
        {
            _selfGameObject.SetActive(false);
            MonoBehaviourSingleton<TipControl>.Instance.RecycleInfoTip(this);
        }

        /// <summary>
        /// Estimates the visible row count. It subtracts assumed markup and space characters from
        /// the string length, then divides by characters per row, taken as text width over font
        /// size. For example, width 300 and font 20 give 15 per row, and 40 counted characters give
        /// 2 full rows plus 1 partial, so 3.
        /// </summary>
        private int CheckHigh(string info)
        {
            var length = info.Length;
            string[] parts = info.Split(new string[] { "color" }, System.StringSplitOptions.RemoveEmptyEntries);
            int markupLength = 0;
            // The markup estimate comes from how many pieces the string splits into around
            // "color": 3 pieces give 1*11 + 2*7 = 25.
            if (parts.Length > 0)
                markupLength = ((parts.Length / 2) * 11) + ((parts.Length - 1) * 7);
            parts = info.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0)
                markupLength += parts.Length - 1;
            // The counted length is kept at 1 or more, so markup-only or empty text still gets a
            // row.
            length = (length - markupLength) > 0 ? (length - markupLength) : 1;
            int charsPerRow = (int)_tipText.rectTransform.sizeDelta.x / _tipText.fontSize;
            int fullRows = length / charsPerRow;
            int extraRow = (length - (fullRows * charsPerRow)) > 0 ? 1 : 0;
            if (fullRows <= 0)
                return 1;
            return (fullRows + extraRow);
        }
    }
}
