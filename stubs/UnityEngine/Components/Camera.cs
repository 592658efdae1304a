// Stand-in for UnityEngine's Camera (Unity engine): view settings, Camera.main, and a real perspective or orthographic
// projection between the world and the Screen.width x Screen.height pixels (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        private float Aspect { get { return (float)Screen.width / Screen.height; } }
        private float HalfHeight { get { return orthographicSize; } }
        private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        // x, y in pixels from the bottom left; z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx, ny;
            if (orthographic) { nx = p.x / (HalfHeight * Aspect); ny = p.y / HalfHeight; }
            else { nx = p.x / (p.z * TanHalfFov * Aspect); ny = p.y / (p.z * TanHalfFov); }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, p.z);
        }

        // The ray from the near plane through the given pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
            {
                var offset = new Vector3(nx * HalfHeight * Aspect, ny * HalfHeight, nearClipPlane);
                return new Ray(transform.position + rot * offset, rot * Vector3.forward);
            }
            var dir = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
            return new Ray(transform.position + rot * (dir * nearClipPlane), rot * dir);
        }
    }
}
