// Stand-in for UnityEngine's Ray and RaycastHit (Unity engine): a half-line with a unit direction, and what a raycast struck.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        internal Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
