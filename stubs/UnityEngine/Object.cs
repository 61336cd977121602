// Stand-in for UnityEngine's Object: names, Unity's null for destroyed objects, Destroy, Instantiate, Find (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        internal int instanceId;

        [NonSerialized]
        private bool destroyedFlag;

        // Set while OnDisable/OnDestroy run, so a second Destroy of it does nothing.
        [NonSerialized]
        internal bool dying;

        // Objects of an earlier world (before the last Engine.Reset) count as destroyed too.
        [NonSerialized]
        private readonly World world = Engine.W;

        private string m_Name = "";

        public Object()
        {
            instanceId = Engine.NextInstanceId();
        }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value) => m_Name = value ?? "";

        public int GetInstanceID() => instanceId;

        internal bool destroyed
        {
            get => destroyedFlag || world != Engine.W;
            set => destroyedFlag = value;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => instanceId;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static Object Instantiate(Object original) => AssetLoader.Instantiate(original);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();

        // Live objects on active GameObjects, in hierarchy order.
        private static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in Engine.LiveObjects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (var c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}
