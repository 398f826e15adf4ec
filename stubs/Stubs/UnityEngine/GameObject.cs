// Stand-in for UnityEngine (Unity's engine cannot run here): GameObject, a named node of the
// hierarchy holding components; its transform is always a RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool m_bActiveSelf = true;
        internal RectTransform m_kTransform;
        internal List<Component> m_kComponents = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_kTransform = new RectTransform();
            m_kTransform.m_kGameObject = this;
            m_kComponents.Add(m_kTransform);
            Player.Register(this);
        }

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
            if (m_bActiveSelf == value)
            {
                return;
            }
            Player.ChangeHierarchy(this, () => { m_bActiveSelf = value; });
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // a new component: Awake (then OnEnable) at once when the object is active and no scene loads
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return m_kTransform;
            }
            Component kCom = AddComponentSilent(componentType);
            if (activeInHierarchy)
            {
                Player.OnActivated(this);
            }
            return kCom;
        }

        internal Component AddComponentSilent(Type componentType)
        {
            Component kCom;
            try
            {
                kCom = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (MissingMethodException)
            {
                kCom = (Component)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(componentType);
            }
            kCom.m_kGameObject = this;
            m_kComponents.Add(kCom);
            Player.Register(kCom);
            return kCom;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component kCom in m_kComponents)
            {
                if (!kCom.m_bDestroyed && type.IsInstanceOfType(kCom))
                {
                    return kCom;
                }
            }
            return null;
        }

        // the host looks components up by type name
        public T[] GetComponents<T>()
        {
            return m_kComponents.FindAll(c => !c.m_bDestroyed && c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // self included, depth-first; inactive objects skipped unless asked
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<GameObject> kObjects = new List<GameObject>();
            CollectSubtree(kObjects, !includeInactive);
            List<T> kResult = new List<T>();
            foreach (GameObject kGo in kObjects)
            {
                foreach (Component kCom in kGo.m_kComponents)
                {
                    if (!kCom.m_bDestroyed && kCom is T)
                    {
                        kResult.Add((T)(object)kCom);
                    }
                }
            }
            return kResult.ToArray();
        }

        // self and descendants, depth-first (parents before children)
        internal void CollectSubtree(List<GameObject> kList, bool bActiveOnly)
        {
            if (m_bDestroyed || (bActiveOnly && !activeInHierarchy))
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
