/*
 * Clips a particle renderer inside a ScrollRect to the scroll view's world rectangle by writing it
 * to the material's _ClipRect and enabling _UseClipRect, refreshed on every scroll change; outside
 * a ScrollRect nothing is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;

namespace Assets.Scripts.UI
{
    public class ParticleMask : MonoBehaviour
    {
        private RectTransform _mask;
        private Material _material;

        void Start()
        {
            var scrollview = GetComponentInParent<ScrollRect>();
            if (scrollview)
            {
                _material = GetComponent<Renderer>().material;
                _mask = scrollview.GetComponent<RectTransform>();
                scrollview.onValueChanged.AddListener(e => SetClip());
                SetClip();
            }
        }

        private void SetClip()
        {
            if (_mask != null)
            {
                var corners = new Vector3[4];
                _mask.GetWorldCorners(corners);
                // Corner 0 is bottom-left and corner 2 top-right, packed as min x, min y, max x,
                // max y.
                var mask = new Vector4(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
                _material.SetVector("_ClipRect", mask);
                _material.SetFloat("_UseClipRect", 1.0f);
            }
        }
    }
}
