/*
 * Clips the renderer materials of a 3D title model to the rect of the nearest parent ScrollRect by
 * setting the shader properties _ClipRect and _UseClipRect. ResetClip collects the renderer
 * materials and hooks scroll changes so the clip follows the view. Without a ScrollRect it turns
 * the clip off on materials collected earlier.
 */
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class TitleMask : MonoBehaviour
    {
        #region Private Members

        private RectTransform _mask;
        private Material[] _material;

        #endregion

        public void ResetClip()
        {
            var scrollRect = GetComponentInParent<ScrollRect>();
            _mask = null;
            if (scrollRect)
            {
                var material = GetComponentsInChildren<Renderer>();
                _material = new Material[material.Length];
                for (int i = 0; i < material.Length; i++)
                {
                    // Renderer.material returns a per-renderer instance, so the clip values do not
                    // reach the shared material.
                    _material[i] = material[i].material;
                }
                _mask = scrollRect.GetComponent<RectTransform>();
                scrollRect.onValueChanged.AddListener(e => { SetClip(); });
            }
            SetClip();
        }

        private void SetClip()
        {
            if (_mask != null)
            {
                var worldCorners = new Vector3[4];
                _mask.GetWorldCorners(worldCorners);
                // Corner 0 is bottom-left and corner 2 is top-right, giving (xMin, yMin, xMax,
                // yMax) in world space.
                var clipRect = new Vector4(worldCorners[0].x, worldCorners[0].y, worldCorners[2].x,
                    worldCorners[2].y);

                for (int i = 0; i < _material.Length; i++)
                {
                    _material[i].SetVector("_ClipRect", clipRect);
                    _material[i].SetFloat("_UseClipRect", 1);
                }
            }
            else if (_material != null)
            {
                // Without a ScrollRect, clipping is switched off on materials collected earlier.
                for (int i = 0; i < _material.Length; i++)
                {
                    _material[i].SetVector("_ClipRect", GameConst.Vector4Zero);
                    _material[i].SetFloat("_UseClipRect", 0);
                }
            }
        }
    }
}
