// Stand-in for UnityEngine (Unity's engine cannot run here): GameObject, a named node of the
// hierarchy holding components; its transform is always a RectTransform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool m_bActiveSelf = true;
        internal RectTransform m_kTransform = new RectTransform();
        internal List<Component> m_kComponents = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            m_kTransform.m_kGameObject = this;
            m_kComponents.Add(m_kTransform);
            Player.Register(this);
        }

        public string name { get; set; }

        public Transform transform
        {
            get { return m_kTransform; }
        }

        // Unity gives the object itself
        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_bActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_kTransform; !ReferenceEquals(t, null); t = t.m_kParent)
                {
                    if (!t.m_kGameObject.m_bActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            Player.ChangeHierarchy(this, () => m_bActiveSelf = value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Awake (then OnEnable) at once when the object is active and no scene loads
        public Component AddComponent(Type componentType)
        {
            Component kCom = AddComponentSilent(componentType);
            if (activeInHierarchy)
            {
                Player.OnActivated(this);
            }
            return kCom;
        }

        internal Component AddComponentSilent(Type componentType)
        {
            Component kCom = (Component)Activator.CreateInstance(componentType, true);
            kCom.m_kGameObject = this;
            m_kComponents.Add(kCom);
            Player.Register(kCom);
            return kCom;
        }

        public T GetComponent<T>()
        {
            return m_kComponents.OfType<T>().FirstOrDefault();
        }

        // the host looks components up by type name
        public T[] GetComponents<T>()
        {
            return m_kComponents.OfType<T>().ToArray();
        }

        // self included, active objects only, parents before children
        public T[] GetComponentsInChildren<T>()
        {
            List<GameObject> kObjects = new List<GameObject>();
            CollectSubtree(kObjects, true);
            return kObjects.SelectMany(go => go.m_kComponents).OfType<T>().ToArray();
        }

        // self and descendants, depth-first (parents before children)
        internal void CollectSubtree(List<GameObject> kList, bool bActiveOnly)
        {
            if (bActiveOnly && !activeInHierarchy)
            {
                return;
            }
            kList.Add(this);
            foreach (Transform kChild in m_kTransform.m_kChildren)
            {
                kChild.m_kGameObject.CollectSubtree(kList, bActiveOnly);
            }
        }
    }
}
