// Stand-in for UnityEngine's CircleCollider2D (engine stand-in; no Unity here): the radius grows with the larger world scale axis.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector2 scale = Scale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override Vector2 HalfSize
        {
            get { return new Vector2(WorldRadius, WorldRadius); }
        }

        internal override float DistanceTo(Vector2 point)
        {
            return Mathf.Max(0f, Vector2.Distance(point, Center) - WorldRadius);
        }
    }
}
