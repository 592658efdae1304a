// Stand-in for UnityEngine's Mesh and MeshFilter (Unity engine): a mesh's vertices, handed out and taken as copies as Unity does.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        // The filter's own mesh, made empty on first use.
        public Mesh mesh
        {
            get { if (_mesh == null) _mesh = new Mesh(); return _mesh; }
            set { _mesh = value; }
        }
    }
}
