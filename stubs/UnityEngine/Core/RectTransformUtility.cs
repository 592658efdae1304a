// Stand-in for UnityEngine's RectTransformUtility (Unity engine): a screen point in a rectangle's local space.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Screen-space overlay (no camera): the screen point lies in the canvas plane. With a camera: where the ray
        // through the point meets the rectangle's plane; false when it runs parallel to it or meets it behind the camera.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.forward;
                float facing = Vector3.Dot(ray.direction, normal);
                if (Mathf.Approximately(facing, 0f)) return false;
                float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
                if (distance < 0f) return false;
                world = ray.origin + ray.direction * distance;
            }
            localPoint = rect.PointToLocal(world);
            return true;
        }
    }
}
