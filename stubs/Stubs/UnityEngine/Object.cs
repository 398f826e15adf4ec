// Stand-in for UnityEngine (Unity's engine cannot run here): the base of every engine object,
// with Unity's null comparison for destroyed objects, Instantiate (a deep clone of a hierarchy)
// and Destroy (done at the end of the frame by Player.Step).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661    // == only adds "destroyed is null"; Equals stays object's
    public class Object
    {
        internal bool m_bDestroyed;     // gone: compares == null

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_bDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // the scripts destroy whole objects only; gone at the end of the frame
        public static void Destroy(GameObject obj)
        {
            if (obj)
            {
                Player.Destroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // one scene only: nothing to keep
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        // clones the original's whole object (children and components), parented to parent
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject kRoot = original as GameObject ?? ((Component)(Object)original).gameObject;
            List<GameObject> kOriginals = new List<GameObject>();
            kRoot.CollectSubtree(kOriginals, false);

            // objects and transforms first, so every reference can be remapped
            Dictionary<Object, Object> kMap = new Dictionary<Object, Object>();
            foreach (GameObject kGo in kOriginals)
            {
                GameObject kClone = new GameObject(kGo == kRoot ? kGo.name + "(Clone)" : kGo.name);
                kClone.m_bActiveSelf = kGo.m_bActiveSelf;
                kClone.m_kTransform.localScale = kGo.m_kTransform.localScale;
                kClone.m_kTransform.anchoredPosition = kGo.m_kTransform.anchoredPosition;
                kClone.m_kTransform.AttachTo(kGo == kRoot ? parent : (Transform)kMap[kGo.m_kTransform.m_kParent]);
                kMap[kGo] = kClone;
                kMap[kGo.m_kTransform] = kClone.m_kTransform;
            }
            List<Component> kComponents = new List<Component>();
            foreach (GameObject kGo in kOriginals)
            {
                foreach (Component kCom in kGo.m_kComponents)
                {
                    if (!(kCom is Transform))
                    {
                        kMap[kCom] = ((GameObject)kMap[kGo]).AddComponentSilent(kCom.GetType());
                        kComponents.Add(kCom);
                    }
                }
            }
            foreach (Component kCom in kComponents)
            {
                CopyFields(kCom, kMap[kCom], kMap);
            }

            // Awake / OnEnable on what is active, unless a scene is loading
            foreach (GameObject kGo in kOriginals)
            {
                GameObject kClone = (GameObject)kMap[kGo];
                if (kClone.activeInHierarchy)
                {
                    Player.OnActivated(kClone);
                }
            }
            return (T)kMap[original];
        }

        // the script's fields (not the engine's bookkeeping in Behaviour and below): references into
        // the original remapped to the clone, List<T> copied, events made new and empty
        private static void CopyFields(Object kFrom, Object kTo, Dictionary<Object, Object> kMap)
        {
            for (Type t = kFrom.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (FieldInfo kField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    kField.SetValue(kTo, CloneValue(kField.GetValue(kFrom), kMap));
                }
            }
        }

        private static object CloneValue(object v, Dictionary<Object, Object> kMap)
        {
            Object kObject = v as Object;
            if (!ReferenceEquals(kObject, null))
            {
                Object kMapped;
                return kMap.TryGetValue(kObject, out kMapped) ? kMapped : v;
            }
            if (v is UnityEventBase)
            {
                return Activator.CreateInstance(v.GetType(), true);
            }
            if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList kCopy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object kItem in (IList)v)
                {
                    kCopy.Add(CloneValue(kItem, kMap));
                }
                return kCopy;
            }
            return v;
        }
    }
}
