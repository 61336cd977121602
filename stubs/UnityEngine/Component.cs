// Stand-in for UnityEngine's Component and Behaviour (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject go;

        public GameObject gameObject => go;

        /// <summary>
        /// Gives null when the component has no game object; in Unity every live component has one.
        /// </summary>
        public Transform transform => go?.transformField;

        internal override string GetName() => go != null ? go.name : base.GetName();

        internal override void SetName(string value)
        {
            if (go != null)
            {
                go.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        // Hooks for stub components: called after the component is attached (added, built or cloned) and after it is removed.
        internal virtual void OnEngineAdded()
        {
        }

        internal virtual void OnEngineRemoved()
        {
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);

        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (value != m_Enabled)
                {
                    m_Enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;

        internal virtual void OnEnabledChanged()
        {
        }
    }
}
