// Stand-in for UnityEngine (Unity's engine cannot run here): the base of every engine object,
// with Unity's null comparison for destroyed objects, Instantiate (a deep clone of a hierarchy)
// and Destroy (done at the end of the frame by Player.Step).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        private static int s_iNextID = 0;

        internal int m_iInstanceID;
        internal bool m_bDestroyed;         // gone: compares == null
        internal bool m_bDestroyPending;    // Destroy() called, removed at the end of the frame
        private string m_kName = "";

        public Object()
        {
            m_iInstanceID = ++s_iNextID;
        }

        public virtual string name
        {
            get { return m_kName; }
            set { m_kName = value; }
        }

        public int GetInstanceID()
        {
            return m_iInstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object kOther = other as Object;
            if (other != null && kOther == null)
            {
                return false;
            }
            return this == kOther;
        }

        public override int GetHashCode()
        {
            return m_iInstanceID;
        }

        // a destroyed object is equal to null, as in Unity
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_bDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool bNullA = IsNull(a);
            bool bNullB = IsNull(b);
            if (bNullA || bNullB)
            {
                return bNullA && bNullB;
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

        // Destroy: marked now, removed at the end of the current (or next) frame
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Player.MarkDestroy(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // one scene only: nothing to keep
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        // clone, then parent it (local values kept, as Unity's Instantiate(original, parent))
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject kGoOriginal = original as GameObject;
            Component kComOriginal = original as Component;
            if (kComOriginal != null)
            {
                kGoOriginal = kComOriginal.gameObject;
            }
            if (kGoOriginal == null)
            {
                // an asset (texture, sprite, font ...): a shallow copy
                Object kCopy = (Object)original.MemberwiseClone();
                kCopy.m_iInstanceID = ++s_iNextID;
                kCopy.m_bDestroyPending = false;
                return (T)kCopy;
            }

            Dictionary<object, object> kMap = new Dictionary<object, object>(ReferenceComparer.Instance);
            GameObject kGoClone = CloneHierarchy(kGoOriginal, parent, kMap);
            return (T)kMap[original];
        }

        // the whole hierarchy: objects, transforms, components; fields copied with references remapped
        private static GameObject CloneHierarchy(GameObject kRoot, Transform kParent, Dictionary<object, object> kMap)
        {
            List<GameObject> kOriginals = new List<GameObject>();
            kRoot.CollectSubtree(kOriginals, false);

            // objects and transforms first, so every reference can be remapped
            List<KeyValuePair<Component, Component>> kComPairs = new List<KeyValuePair<Component, Component>>();
            foreach (GameObject kGo in kOriginals)
            {
                GameObject kClone = new GameObject(kGo == kRoot ? kGo.name + "(Clone)" : kGo.name);
                kClone.m_bActiveSelf = kGo.m_bActiveSelf;
                kClone.m_kTransform.CopyValuesFrom(kGo.m_kTransform);
                if (kGo != kRoot)
                {
                    GameObject kParentClone = (GameObject)kMap[kGo.m_kTransform.m_kParent.gameObject];
                    kClone.m_kTransform.AttachTo(kParentClone.m_kTransform);
                }
                kMap[kGo] = kClone;
                kMap[kGo.m_kTransform] = kClone.m_kTransform;
            }
            foreach (GameObject kGo in kOriginals)
            {
                GameObject kClone = (GameObject)kMap[kGo];
                foreach (Component kCom in kGo.m_kComponents)
                {
                    if (kCom is Transform || kCom.m_bDestroyed)
                    {
                        continue;
                    }
                    Component kComClone = kClone.AddComponentSilent(kCom.GetType());
                    kMap[kCom] = kComClone;
                    kComPairs.Add(new KeyValuePair<Component, Component>(kCom, kComClone));
                }
            }
            foreach (KeyValuePair<Component, Component> kPair in kComPairs)
            {
                CopyFields(kPair.Key, kPair.Value, kMap, true);
                Behaviour kBehaviour = kPair.Value as Behaviour;
                if (kBehaviour != null)
                {
                    kBehaviour.m_bEnabled = ((Behaviour)kPair.Key).m_bEnabled;
                }
            }

            GameObject kRootClone = (GameObject)kMap[kRoot];
            if (!ReferenceEquals(kParent, null))
            {
                kRootClone.m_kTransform.AttachTo(kParent);
            }
            // Awake / OnEnable on what is active, unless a scene is loading
            List<GameObject> kClones = new List<GameObject>();
            kRootClone.CollectSubtree(kClones, false);
            foreach (GameObject kClone in kClones)
            {
                if (kClone.activeInHierarchy)
                {
                    Player.OnActivated(kClone);
                }
            }
            return kRootClone;
        }

        // the engine's own bookkeeping is not copied, everything declared below it is
        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        private static void CopyFields(object kFrom, object kTo, Dictionary<object, object> kMap, bool bComponent)
        {
            for (Type t = kFrom.GetType(); t != null; t = t.BaseType)
            {
                if (bComponent && IsEngineBase(t))
                {
                    break;
                }
                FieldInfo[] kFields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                foreach (FieldInfo kField in kFields)
                {
                    kField.SetValue(kTo, CloneValue(kField.GetValue(kFrom), kMap));
                }
            }
        }

        // engine objects remapped into the clone, events made new and empty, lists and
        // [Serializable] classes of the project copied (with their elements remapped)
        private static object CloneValue(object v, Dictionary<object, object> kMap)
        {
            if (ReferenceEquals(v, null))
            {
                return null;
            }
            Object kUnityObject = v as Object;
            if (!ReferenceEquals(kUnityObject, null))
            {
                object kMapped;
                return kMap.TryGetValue(v, out kMapped) ? kMapped : v;
            }
            if (v is UnityEngine.Events.UnityEventBase)
            {
                return Activator.CreateInstance(v.GetType(), true);
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate)
            {
                return v;
            }
            object kDone;
            if (kMap.TryGetValue(v, out kDone))
            {
                return kDone;
            }
            if (t.IsArray)
            {
                Array kSrc = (Array)v;
                Array kDst = Array.CreateInstance(t.GetElementType(), kSrc.Length);
                kMap[v] = kDst;
                for (int i = 0; i < kSrc.Length; i++)
                {
                    kDst.SetValue(CloneValue(kSrc.GetValue(i), kMap), i);
                }
                return kDst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList kSrc = (IList)v;
                IList kDst = (IList)Activator.CreateInstance(t);
                kMap[v] = kDst;
                foreach (object kItem in kSrc)
                {
                    kDst.Add(CloneValue(kItem, kMap));
                }
                return kDst;
            }
            if (t.IsSerializable && t.Assembly != typeof(object).Assembly
                && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                object kCopy = FormatterServices.GetUninitializedObject(t);
                kMap[v] = kCopy;
                CopyFields(v, kCopy, kMap, false);
                return kCopy;
            }
            return v;
        }

        // maps by reference (the project's classes may override Equals)
        private class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }
    }
}
