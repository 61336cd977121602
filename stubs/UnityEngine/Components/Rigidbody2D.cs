// Stand-in for UnityEngine's Rigidbody2D (engine stand-in; no Unity here): Physics2D moves the transform by the velocity each frame.
using System;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [field: NonSerialized]
        public Vector2 velocity { get; set; }
    }
}
