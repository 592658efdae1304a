// Stand-in for UnityEngine's Canvas and CanvasRenderer (Unity engine): the sorting and camera of a UI canvas, and the
// alpha of a drawn UI element (nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasRenderer : Component
    {
        private float _alpha = 1f;

        public void SetAlpha(float alpha) { _alpha = alpha; }
        public float GetAlpha() { return _alpha; }
    }
}
