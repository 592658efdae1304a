// Stand-in for UnityEngine's Physics (Unity engine): raycasts against the bounding boxes of the enabled colliders in the scene.
namespace UnityEngine
{
    public static class Physics
    {
        private const int IgnoreRaycastLayer = 2;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Cast(new Ray(origin, direction), maxDistance, out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray, float.PositiveInfinity, out hitInfo);
        }

        // The nearest collider the ray enters within maxDistance. As in Unity, a collider the ray starts inside is
        // not struck, nor one on the "Ignore Raycast" layer.
        private static bool Cast(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.gameObject.layer == IgnoreRaycastLayer) continue;
                float distance;
                if (c.bounds.IntersectRay(ray, out distance) && distance > 0f && distance <= best)
                {
                    best = distance;
                    // Only the collider is set here, whereas Unity also fills in point, normal and
                    // distance.
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
