/*
 * Base for pooled tips made of a text and a background image. Each tip either fades in place or
 * rises while fading, and then calls the subclass's Recycle to return to its pool. Init must be
 * called once before either coroutine runs, because both use the cached game object and the image
 * rect.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.Tips
{
    public abstract class BaseTip : CacheTransformMonoBehaviour
    {
        [SerializeField]
        protected Text _tipText;
        [SerializeField]
        protected Image _tipImage;
        protected RectTransform _imageRectTransform;
        protected GameObject _selfGameObject;

        protected abstract void Recycle();

        public void Init()
        {
            _selfGameObject = gameObject;
            _imageRectTransform = _tipImage.rectTransform;
        }

        protected IEnumerator DoAlpha()
        {
            // Alpha is set back to 1 first, so a reused tip does not stay invisible from its
            // previous fade.
            _tipText.canvasRenderer.SetAlpha(1);
            _tipImage.canvasRenderer.SetAlpha(1);
            yield return GameConst.WaitOneSeconds;
            float tempTime = 0;
            while (tempTime < .5f)
            {
                tempTime += Time.deltaTime;
                // Alpha falls from 1 to 0 over half a second, so at 0.25 s it is 0.5. The last
                // frame can push it slightly below 0.
                float alpha = 1 - (tempTime * 2);
                _tipText.canvasRenderer.SetAlpha(alpha);
                _tipImage.canvasRenderer.SetAlpha(alpha);
                yield return null;
            }
            Recycle();
        }

        protected IEnumerator DoMove()
        {
            yield return GameConst.WaitHalfSeconds;
            // The DOTween move to local y 300 takes 1 second with linear easing, matching the
            // 1-second alpha ramp below.
            CacheTransform.DOLocalMoveY(300, 1).SetEase(DG.Tweening.Ease.Linear);
            float tempTime = 1;
            while (tempTime > 0)
            {
                tempTime -= Time.deltaTime;
                float alpha = tempTime;
                _tipText.canvasRenderer.SetAlpha(alpha);
                _tipImage.canvasRenderer.SetAlpha(alpha);
                yield return null;
            }
            Recycle();
            // The y position is reset after recycling so the tip's next use starts from its
            // origin.
            CacheTransform.SetLocalY(0);
        }
    }
}
