// Stand-in for UnityEngine's Collider, BoxCollider and CharacterController (Unity engine): world bounds around the
// object's position (what Physics.Raycast tests), and a controller whose Move moves the transform.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class CharacterController : Collider
    {
        private const float Radius = 0.5f;

        public float height { get; set; } = 2f;
        public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(2f * Radius, Mathf.Max(height, 2f * Radius), 2f * Radius)); } }

        // No other collider blocks it here: the object moves by the whole motion, if the controller is on.
        public void Move(Vector3 motion)
        {
            if (enabled && gameObject.activeInHierarchy) transform.position += motion;
        }
    }
}
