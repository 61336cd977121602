// Stand-in for UnityEngine's Collision2D (engine stand-in; no Unity here): the other side of a contact.
namespace UnityEngine
{
    public sealed class Collision2D
    {
        internal Collision2D(Collider2D collider, GameObject gameObject, Rigidbody2D rigidbody)
        {
            this.collider = collider;
            this.gameObject = gameObject;
            this.rigidbody = rigidbody;
        }

        public Collider2D collider { get; }

        public GameObject gameObject { get; }

        public Rigidbody2D rigidbody { get; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }
}
