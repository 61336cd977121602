// Stand-in for UnityEngine's Gizmos (engine stand-in; no Unity here): there is no scene view, so drawing does nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        static Gizmos()
        {
            Engine.WorldReset += () => color = Color.white;
        }

        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
