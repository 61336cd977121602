// Stand-in for UnityEngine's BoxCollider2D (engine stand-in; no Unity here): an axis-aligned box under the world scale.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 HalfSize
        {
            get
            {
                Vector2 scale = Scale;
                return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) * 0.5f;
            }
        }

        internal override float DistanceTo(Vector2 point)
        {
            Vector2 half = HalfSize;
            Vector2 center = Center;
            float dx = Mathf.Max(0f, Mathf.Abs(point.x - center.x) - half.x);
            float dy = Mathf.Max(0f, Mathf.Abs(point.y - center.y) - half.y);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }
    }
}
