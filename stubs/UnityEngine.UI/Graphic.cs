// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): colour, material and raycast state of a drawn
// UI element (nothing is drawn); CrossFadeAlpha fades the CanvasRenderer's alpha over simulated time.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Coroutine _fade;

        public Color color { get; set; } = Color.white;
        /// <summary>
        /// A material left unset stays null in this stub, unlike Unity, whose getter then gives the
        /// default UI material.
        /// </summary>
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (_fade != null) StopCoroutine(_fade);
            _fade = null;
            if (duration <= 0f || !isActiveAndEnabled) canvasRenderer.SetAlpha(alpha);
            else _fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float start = ignoreTimeScale ? Time.unscaledTime : Time.time;
            for (float t = 0f; t < 1f; )
            {
                yield return null;
                t = Mathf.Clamp01(((ignoreTimeScale ? Time.unscaledTime : Time.time) - start) / duration);
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t));
            }
            _fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
