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
            get { return ReferenceEquals(m_kGameObject, null) ? null : m_kGameObject.m_kTransform; }
        }

        // a component shares its object's name
        public override string name
        {
            get { return ReferenceEquals(m_kGameObject, null) ? base.name : m_kGameObject.name; }
            set
            {
                if (ReferenceEquals(m_kGameObject, null))
                {
                    base.name = value;
                }
                else
                {
                    m_kGameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return ReferenceEquals(m_kGameObject, null) ? default(T) : m_kGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return ReferenceEquals(m_kGameObject, null) ? null : m_kGameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ReferenceEquals(m_kGameObject, null) ? new T[0] : m_kGameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;

        // OnEnable / OnDisable follow, as in Unity
        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value)
                {
                    return;
                }
                m_bEnabled = value;
                MonoBehaviour kMono = this as MonoBehaviour;
                if (kMono != null)
                {
                    Player.RefreshLive(kMono);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_bEnabled && !ReferenceEquals(m_kGameObject, null) && m_kGameObject.activeInHierarchy; }
        }
    }

    public class Transform : Component
    {
        internal Transform m_kParent;
        internal List<Transform> m_kChildren = new List<Transform>();
        internal Vector3 m_kLocalScale = Vector3.one;
        internal Vector3 m_kPosition;

        public Vector3 localScale
        {
            get { return m_kLocalScale; }
            set { m_kLocalScale = value; }
        }

        // kept as a plain value (no layout or world matrices here)
        public Vector3 position
        {
            get { return m_kPosition; }
            set { m_kPosition = value; }
        }

        public Transform parent
        {
            get { return m_kParent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return m_kChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_kChildren[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // moving under another parent may activate/deactivate the subtree: messages follow
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_kParent))
            {
                return;
            }
            Player.ChangeHierarchy(m_kGameObject, () => { AttachTo(parent); });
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

        internal virtual void CopyValuesFrom(Transform kOther)
        {
            m_kLocalScale = kOther.m_kLocalScale;
            m_kPosition = kOther.m_kPosition;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_kAnchoredPosition;

        public Vector2 anchoredPosition
        {
            get { return m_kAnchoredPosition; }
            set { m_kAnchoredPosition = value; }
        }

        internal override void CopyValuesFrom(Transform kOther)
        {
            base.CopyValuesFrom(kOther);
            RectTransform kRect = kOther as RectTransform;
            if (kRect != null)
            {
                m_kAnchoredPosition = kRect.m_kAnchoredPosition;
            }
        }
    }
}
