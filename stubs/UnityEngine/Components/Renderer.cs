// Stand-in for UnityEngine's Renderer, MeshRenderer and SpriteRenderer (Unity engine): they keep what they are given
// (enabled, material, sprite); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }

        // The renderer's own material, made blank on first use.
        public Material material
        {
            get { if (_material == null) _material = new Material(); return _material; }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
