// Stand-in for UnityEngine's GameObject: components, activation, tags, messages (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> components = new List<Component>();

        [NonSerialized]
        internal Transform transformField;

        [NonSerialized]
        internal bool activeSelfField = true;

        // Live objects take part in the frame loop; dormant ones are assets (prefabs).
        [NonSerialized]
        internal bool IsLive;

        // Built blank by the asset loader (a scene or prefab object), or cloned from one.
        internal bool blank;

        // The scene of a root object (children follow their root).
        [NonSerialized]
        internal int sceneHandle;

        [NonSerialized]
        private string tagField = "Untagged";

        [NonSerialized]
        private int layerField;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, !AssetLoader.Building, false)
        {
            foreach (var t in components ?? Type.EmptyTypes)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool live, bool rect)
        {
            this.name = name;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.go = this;
            this.components.Add(transformField);
            if (live)
            {
                Engine.AddLiveRoot(this);
            }
        }

        public Transform transform => transformField;

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformField; t != null; t = t.parentField)
                {
                    if (!t.go.activeSelfField)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfField)
            {
                return;
            }
            var was = activeInHierarchy;
            activeSelfField = value;
            Engine.ActiveChanged(this, was);
        }

        public string tag
        {
            get => tagField;
            // Any string is kept as the tag in this stub, unlike Unity, which throws when the tag
            // is not defined in the project.
            set => tagField = value;
        }

        /// <summary>
        /// Only a plain string comparison is made here, unlike Unity, which reports an error for a
        /// tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => tagField == tag;

        public int layer
        {
            get => layerField;
            // Any int is stored as the layer in this stub, unlike Unity, which only accepts layers
            // 0 to 31.
            set => layerField = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        private Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = transformField; t != null; t = t.parentField)
            {
                if (includeInactive || t.go.activeInHierarchy)
                {
                    var c = t.go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // Depth first, this object first; inactive objects (and what is below them) only when asked.
        private IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            var stack = new Stack<GameObject>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                foreach (var c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
                var kids = go.transformField.children;
                for (var i = kids.Count - 1; i >= 0; i--)
                {
                    if (includeInactive || kids[i].go.activeSelfField)
                    {
                        stack.Push(kids[i].go);
                    }
                }
            }
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(new[] { this }, methodName, value, options);
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            var targets = new List<GameObject> { this };
            for (var i = 0; i < targets.Count; i++)
            {
                targets.AddRange(targets[i].transformField.children.Select(c => c.go).Where(g => g.activeSelfField));
            }
            Messages.Send(targets, methodName, value, options);
        }
    }
}
