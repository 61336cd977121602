// Stand-in for UnityEngine.UI's ScrollRect (engine stand-in; no Unity here; nothing scrolls by itself).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform m_Content;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        // A scroll view made without content gets a "Content" child, as Unity's menu makes one.
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    var child = new GameObject("Content", typeof(RectTransform));
                    child.transform.SetParent(transform, false);
                    m_Content = child.GetComponent<RectTransform>();
                }
                return m_Content;
            }
            set { m_Content = value; }
        }
    }
}
