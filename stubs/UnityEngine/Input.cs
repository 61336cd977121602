// Stand-in for UnityEngine's Input: keys and the pointer as the host sets them, one change a frame (engine stand-in; no Unity here).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Queue<(Vector2 pos, bool pressed)> pointer = new Queue<(Vector2, bool)>();
        private static bool pressed, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>
        /// Only button 0 is tracked, so any other button gives false in this stub, unlike Unity,
        /// where 1 and 2 report the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void Press(KeyCode key) => pending.Add(key);

        internal static void QueuePointer(Vector2 pos, bool isPressed) => pointer.Enqueue((pos, isPressed));

        internal static void Reset()
        {
            pending.Clear();
            down.Clear();
            held.Clear();
            up.Clear();
            pointer.Clear();
            pressed = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }

        // A pressed key is down (and held) in the next frame and up in the frame after.
        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            down.Clear();
            down.UnionWith(pending);
            held.UnionWith(pending);
            pending.Clear();
            var was = pressed;
            if (pointer.Count > 0)
            {
                var p = pointer.Dequeue();
                mousePosition = p.pos;
                pressed = p.pressed;
            }
            mouseDown = pressed && !was;
            mouseUp = !pressed && was;
        }
    }
}
