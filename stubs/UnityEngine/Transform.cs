// Stand-in for UnityEngine's Transform: hierarchy, sibling order, local and world position, rotation, scale (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component
    {
        [NonSerialized]
        internal Transform parentField;

        [NonSerialized]
        internal readonly List<Transform> children = new List<Transform>();

        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => parentField == null ? m_LocalPosition : parentField.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? m_LocalRotation : parentField.rotation * m_LocalRotation;
            set => m_LocalRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        /// <summary>
        /// Multiplies the local scales up the chain and ignores rotation, whereas Unity derives
        /// lossyScale from the world matrix, so they differ under a rotated parent with non-uniform
        /// scale.
        /// </summary>
        public Vector3 lossyScale => parentField == null ? m_LocalScale : Vector3.Scale(parentField.lossyScale, m_LocalScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentField == null ? local : parentField.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentField == null ? p : parentField.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition), m_LocalScale);
        }

        private static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? 0f : a / b;

        internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo) => Turn(Quaternion.Euler(eulers), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        private void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public Transform parent
        {
            get => parentField;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays) => Engine.SetParent(this, parent, worldPositionStays);

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentField != null)
                {
                    t = t.parentField;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        // A blank scene object has the children its scene would give it: one reached by an index past
        // its own gets blank ones up to that index.
        public Transform GetChild(int index)
        {
            while (go.blank && index >= children.Count && index >= 0)
            {
                var child = new GameObject("Child" + children.Count) { blank = true };
                child.transform.SetParent(this, false);
            }
            // An index out of range throws ArgumentOutOfRangeException here, whereas Unity throws
            // a UnityException saying the child is out of bounds.
            return children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentField)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        // A name or a path ("a/b") of direct children, inactive ones included. A blank scene object has
        // the children its scene would give it: one looked for by name gets a blank one of that name.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                var found = t.children.Find(c => !c.destroyed && c.name == part);
                if (found == null && t.go.blank)
                {
                    var child = new GameObject(part) { blank = true };
                    child.transform.SetParent(t, false);
                    found = child.transform;
                }
                t = found;
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal List<Transform> Siblings => parentField != null ? parentField.children : Engine.RootTransforms(this);

        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            Engine.RemoveRef(list, this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }
}
