// Stand-in for UnityEngine (Unity's engine cannot run here): Component, Behaviour, Transform and
// RectTransform (the hierarchy and the few spatial values the scripts read and tween).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_kGameObject;

        public GameObject gameObject
        {
            get { return m_kGameObject; }
        }

        public Transform transform
        {
            get { return m_kGameObject.m_kTransform; }
        }

        public T GetComponent<T>()
        {
            return m_kGameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_kGameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        // kept only: the scripts toggle an Image's to redraw it, and nothing is drawn here
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component
    {
        internal Transform m_kParent;
        internal List<Transform> m_kChildren = new List<Transform>();

        public Vector3 localScale { get; set; } = Vector3.one;

        // no layout here: everything sits at the origin
        public Vector3 position { get; }

        // moving under another parent may activate/deactivate the subtree: messages follow
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Player.ChangeHierarchy(m_kGameObject, () => AttachTo(parent));
        }

        internal void AttachTo(Transform kParent)
        {
            if (!ReferenceEquals(m_kParent, null))
            {
                m_kParent.m_kChildren.Remove(this);
            }
            m_kParent = kParent;
            if (!ReferenceEquals(kParent, null))
            {
                kParent.m_kChildren.Add(this);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
