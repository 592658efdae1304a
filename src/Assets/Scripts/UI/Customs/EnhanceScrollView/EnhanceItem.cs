/*
 * Positions, scales and layers one item of a scrolling carousel. UpdateScrollViewItems takes
 * precomputed curve values and writes them into the local position and scale. It also turns a
 * depth value into a sibling index. Clicking the item's Button plays a click sound, and SetColor
 * passes two colors on to a Gradient component on the same object.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs.EnhanceScrollView
{
    public class EnhanceItem : MonoBehaviour
    {
        private Button _uButton;
        private Gradient _gradient;
        private Transform _cacheTransform;

        #region 公有变量

        public int CurveOffSetIndex { get; set; }
        public int RealIndex { get; set; }
        public float CenterOffSet { get; set; }

        #endregion

        /// <summary>
        /// The transform and components are cached here and the click listener is wired once.
        /// Button and Gradient must sit on the same GameObject, or the listener call and later
        /// SetColor calls fail.
        /// </summary>
        private void Awake()
        {
            _cacheTransform = transform;
            _gradient = GetComponent<Gradient>();
            _uButton = this.GetComponent<Button>();
            _uButton.onClick.AddListener(OnClickEnhanceItem);
        }

        public void UpdateScrollViewItems(float xValue, float depthCurveValue, int depthFactor, float itemCount, float yValue, float scaleValue)
        {
            var newPos = GameConst.Vector3One;
            var newScale = GameConst.Vector3One;

            newPos.x = xValue;
            newPos.y = yValue;

            _cacheTransform.localPosition = newPos;
            SetItemDepth(depthCurveValue, depthFactor, itemCount);

            newScale.x = newScale.y = scaleValue;
            _cacheTransform.localScale = newScale;
        }

        protected virtual void OnClickEnhanceItem()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
        }

        /// <summary>
        /// The sibling index is the curve value scaled by the item count and truncated toward zero;
        /// for example 0.75 with 8 items gives index 6.
        /// </summary>
        protected void SetItemDepth(float depthCurveValue, int depthFactor, float itemCount)
        {
            var itemDepth = (int)(depthCurveValue * itemCount);
            _cacheTransform.SetSiblingIndex(itemDepth);
        }

        public void SetColor(Color topColor, Color bottomColor = new Color())
        {
            _gradient.SetColor(topColor, bottomColor);
        }
    }
}
