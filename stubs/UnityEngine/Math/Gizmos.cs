// Stand-in for UnityEngine's Gizmos (Unity engine): editor-only scene drawing, so nothing is drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
