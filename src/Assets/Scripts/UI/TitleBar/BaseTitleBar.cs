/*
 * Overhead bar showing name and level, an appellation, and HP as text plus a fill image, and
 * returned to PoolHandler when recycled. InitTitle fills every field and clears the recycled flag,
 * and Recycle hands the bar back only once until the next InitTitle.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;

namespace Assets.Scripts.UI.TitleBar
{
    public class BaseTitleBar : CacheTransformMonoBehaviour
    {
        public Text NameAndLevelText;
        public Text HpText;
        public Text AppellationText;
        public Image HpProgressImage;

        private bool _isRecycle;

        public void InitTitle(string levelAndName, string hpStr, string appellation, float hpPesent)
        {
            UpdateNameAndLevel(levelAndName);
            UpdateAppellation(appellation);
            UpdateHp(hpStr, hpPesent);
            // Places the bar 1000 units along local negative z.
            CacheTransform.localPosition = -Vector3.forward * 1000;
            _isRecycle = false;
        }

        public void UpdateHp(string hpStr, float hpPesent)
        {
            // Without an HP text nothing is updated, including the fill image.
            if (HpText == null)
                return;
            HpText.text = hpStr;
            HpProgressImage.fillAmount = hpPesent;
        }

        public void Recycle()
        {
            // Guards against handing the same bar to the pool twice.
            if (_isRecycle)
                return;
            _isRecycle = true;
            PoolHandler.Instance.RecycleTitleBar(CacheTransform);
        }

        public void UpdateNameAndLevel(string levelAndName)
        {
            NameAndLevelText.text = levelAndName;
        }

        public void UpdateAppellation(string appellation)
        {
            // The appellation label is hidden when the text is null or empty.
            AppellationText.gameObject.SetActive(!string.IsNullOrEmpty(appellation));
            AppellationText.text = appellation;
        }
    }
}
