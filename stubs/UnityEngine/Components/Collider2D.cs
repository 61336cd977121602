// Stand-in for UnityEngine's Collider2D (engine stand-in; no Unity here): the base shape is a point at the collider's centre.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            get { return new Bounds(Center, HalfSize * 2f); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return DistanceTo(point) <= 0f;
        }

        // Axis-aligned: the transform's rotation is not applied.
        internal Vector2 Center
        {
            get { return (Vector2)transform.position + Vector2.Scale(offset, Scale); }
        }

        internal Vector2 Scale
        {
            get { return transform.lossyScale; }
        }

        internal virtual Vector2 HalfSize
        {
            get { return Vector2.zero; }
        }

        // Distance from a point to the shape, 0 inside it.
        internal virtual float DistanceTo(Vector2 point)
        {
            return Vector2.Distance(point, Center);
        }
    }
}
