// Stand-in for UnityEngine (Unity's engine cannot run here): Player is the host's handle on the
// engine loop (not a Unity type). It keeps the live objects, sends the messages (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy) in Unity's order, steps coroutines and Invoke timers,
// ticks DOTween and removes destroyed objects, one frame per Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        private const double TIME_EPSILON = 1e-6;

        internal static bool s_bLoading;
        internal static bool s_bQuit;
        internal static double s_dTime;
        internal static float s_fDeltaTime;
        internal static int s_iFrame;

        private static List<GameObject> s_kObjects = new List<GameObject>();
        private static List<Component> s_kComponents = new List<Component>();
        private static List<Coroutine> s_kCoroutines = new List<Coroutine>();
        private static List<InvokeEntry> s_kInvokes = new List<InvokeEntry>();
        private static List<Object> s_kPendingDestroy = new List<Object>();
        private static Dictionary<Type, Dictionary<string, MethodInfo>> s_kMethodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private class InvokeEntry
        {
            public MonoBehaviour m_kOwner;
            public string m_kMethodName;
            public double m_dDueTime;
        }

        #region host API
        // from now until StartScene, created objects get no Awake (the scene loads, fields get set)
        public static void BeginScene()
        {
            s_bLoading = true;
        }

        // Awake (then OnEnable) on each component of every active object, in creation order
        public static void StartScene()
        {
            s_bLoading = false;
            foreach (Component kCom in s_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono == null || kMono.m_bDestroyed || kMono.m_bAwoken || !kMono.m_kGameObject.activeInHierarchy)
                {
                    continue;
                }
                kMono.m_bAwoken = true;
                SendMessage(kMono, "Awake");
                RefreshLive(kMono);
            }
        }

        // one frame: time, Start, Update, Invoke timers, coroutines, tweens, destroyed objects removed
        public static void Step()
        {
            float fDelta = FrameInterval();
            s_iFrame++;
            s_dTime += fDelta;
            s_fDeltaTime = fDelta;

            foreach (Component kCom in s_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono != null && kMono.m_bAwoken && !kMono.m_bStarted && IsRunning(kMono))
                {
                    kMono.m_bStarted = true;
                    SendMessage(kMono, "Start");
                }
            }
            foreach (Component kCom in s_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono != null && kMono.m_bStarted && IsRunning(kMono))
                {
                    SendMessage(kMono, "Update");
                }
            }
            RunInvokes();
            RunCoroutines();
            DG.Tweening.DOTween.Tick(fDelta);
            ApplyDestroy();
        }

        // frames paced at Application.targetFrameRate until Quit or kBeforeFrame returns false
        public static void Run(Func<bool> kBeforeFrame = null)
        {
            Stopwatch kClock = Stopwatch.StartNew();
            double dNextFrame = 0;
            while (!s_bQuit)
            {
                if (kBeforeFrame != null && !kBeforeFrame())
                {
                    break;
                }
                if (s_bQuit)
                {
                    break;
                }
                Step();

                dNextFrame += FrameInterval();
                double dWait = dNextFrame - kClock.Elapsed.TotalSeconds;
                if (dWait > 0)
                {
                    Thread.Sleep((int)(dWait * 1000));
                }
                else if (dWait < -0.25)
                {
                    // far behind: do not try to catch up
                    dNextFrame = kClock.Elapsed.TotalSeconds;
                }
            }
        }

        // Application.Quit() was called
        public static bool IsQuit
        {
            get { return s_bQuit; }
        }

        // forget every object, time and frame 0, quit flag off, tweens cleared, settings to defaults
        public static void Reset()
        {
            s_kObjects.Clear();
            s_kComponents.Clear();
            s_kCoroutines.Clear();
            s_kInvokes.Clear();
            s_kPendingDestroy.Clear();
            s_bLoading = false;
            s_bQuit = false;
            s_dTime = 0;
            s_fDeltaTime = 0;
            s_iFrame = 0;
            DG.Tweening.DOTween.Clear();
            Application.ResetSettings();
            Screen.ResetSettings();
            Input.mousePosition = Vector3.zero;
        }

        // live objects in creation order
        public static IEnumerable<GameObject> Objects
        {
            get
            {
                List<GameObject> kLive = new List<GameObject>();
                foreach (GameObject kGo in s_kObjects)
                {
                    if (!kGo.m_bDestroyed)
                    {
                        kLive.Add(kGo);
                    }
                }
                return kLive;
            }
        }
        #endregion

        #region objects and messages
        internal static float FrameInterval()
        {
            int iRate = Application.targetFrameRate;
            return iRate <= 0 ? 1.0f / 60.0f : 1.0f / iRate;
        }

        internal static void Register(GameObject kGo)
        {
            s_kObjects.Add(kGo);
        }

        internal static void Register(Component kCom)
        {
            s_kComponents.Add(kCom);
        }

        private static bool IsRunning(MonoBehaviour kMono)
        {
            return !kMono.m_bDestroyed && kMono.m_bEnabled && kMono.m_kGameObject.activeInHierarchy;
        }

        // a message method: by name, no parameters, any access level, walking base classes
        internal static MethodInfo FindMethod(Type kType, string kName)
        {
            Dictionary<string, MethodInfo> kByName;
            if (!s_kMethodCache.TryGetValue(kType, out kByName))
            {
                kByName = new Dictionary<string, MethodInfo>();
                s_kMethodCache[kType] = kByName;
            }
            MethodInfo kMethod;
            if (kByName.TryGetValue(kName, out kMethod))
            {
                return kMethod;
            }
            for (Type t = kType; t != null && kMethod == null; t = t.BaseType)
            {
                kMethod = t.GetMethod(kName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            kByName[kName] = kMethod;
            return kMethod;
        }

        // calls the message if the script has it; an exception is logged and the frame goes on
        internal static void SendMessage(MonoBehaviour kMono, string kName)
        {
            MethodInfo kMethod = FindMethod(kMono.GetType(), kName);
            if (kMethod == null)
            {
                return;
            }
            CallMethod(kMono, kMethod, kName);
        }

        private static void CallMethod(MonoBehaviour kMono, MethodInfo kMethod, string kWhat)
        {
            try
            {
                kMethod.Invoke(kMono, null);
            }
            catch (TargetInvocationException kEx)
            {
                LogException(kWhat + " of " + kMono.GetType().Name + " on '" + kMono.name + "'", kEx.InnerException ?? kEx);
            }
        }

        internal static void LogException(string kWhere, Exception kEx)
        {
            Debug.LogError("Exception in " + kWhere + ": " + kEx);
        }

        // applies a change to kRoot's hierarchy, then sends the activation messages it caused
        internal static void ChangeHierarchy(GameObject kRoot, Action kChange)
        {
            List<GameObject> kSubtree = new List<GameObject>();
            kRoot.CollectSubtree(kSubtree, false);
            bool[] kBefore = new bool[kSubtree.Count];
            for (int i = 0; i < kSubtree.Count; i++)
            {
                kBefore[i] = kSubtree[i].activeInHierarchy;
            }
            kChange();
            for (int i = 0; i < kSubtree.Count; i++)
            {
                bool bAfter = kSubtree[i].activeInHierarchy;
                if (kBefore[i] && !bAfter)
                {
                    OnDeactivated(kSubtree[i]);
                }
                else if (!kBefore[i] && bAfter)
                {
                    OnActivated(kSubtree[i]);
                }
            }
        }

        // kGo is active in the hierarchy: Awake (once) then OnEnable on its scripts
        internal static void OnActivated(GameObject kGo)
        {
            if (s_bLoading)
            {
                return;
            }
            foreach (Component kCom in kGo.m_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono == null || kMono.m_bDestroyed)
                {
                    continue;
                }
                if (!kGo.activeInHierarchy)
                {
                    return;
                }
                if (!kMono.m_bAwoken)
                {
                    kMono.m_bAwoken = true;
                    SendMessage(kMono, "Awake");
                }
                RefreshLive(kMono);
            }
        }

        // kGo went inactive: OnDisable, its coroutines and invokes stop
        internal static void OnDeactivated(GameObject kGo)
        {
            foreach (Component kCom in kGo.m_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono == null)
                {
                    continue;
                }
                RefreshLive(kMono);
                StopCoroutines(kMono);
                CancelInvokes(kMono, null);
            }
        }

        // OnEnable / OnDisable when "awake, enabled and active" changes
        internal static void RefreshLive(MonoBehaviour kMono)
        {
            bool bLive = kMono.m_bAwoken && !kMono.m_bDestroyed && kMono.m_bEnabled
                && !ReferenceEquals(kMono.m_kGameObject, null) && kMono.m_kGameObject.activeInHierarchy;
            if (bLive == kMono.m_bLive)
            {
                return;
            }
            kMono.m_bLive = bLive;
            SendMessage(kMono, bLive ? "OnEnable" : "OnDisable");
        }

        internal static void MarkDestroy(Object kObj)
        {
            if (kObj.m_bDestroyPending)
            {
                return;
            }
            kObj.m_bDestroyPending = true;
            s_kPendingDestroy.Add(kObj);
        }

        // end of frame: OnDisable, OnDestroy, then the objects are gone (== null)
        private static void ApplyDestroy()
        {
            while (s_kPendingDestroy.Count > 0)
            {
                Object[] kPending = s_kPendingDestroy.ToArray();
                s_kPendingDestroy.Clear();
                foreach (Object kObj in kPending)
                {
                    if (kObj.m_bDestroyed)
                    {
                        continue;
                    }
                    GameObject kGo = kObj as GameObject;
                    Component kCom = kObj as Component;
                    if (kGo != null)
                    {
                        List<GameObject> kSubtree = new List<GameObject>();
                        kGo.CollectSubtree(kSubtree, false);
                        foreach (GameObject kEach in kSubtree)
                        {
                            foreach (Component kEachCom in kEach.m_kComponents.ToArray())
                            {
                                DestroyComponent(kEachCom, false);
                            }
                        }
                        kGo.m_kTransform.AttachTo(null);
                        foreach (GameObject kEach in kSubtree)
                        {
                            kEach.m_bDestroyed = true;
                            s_kObjects.Remove(kEach);
                        }
                    }
                    else if (kCom is Transform)
                    {
                        Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                        kCom.m_bDestroyPending = false;
                    }
                    else if (kCom != null)
                    {
                        DestroyComponent(kCom, true);
                    }
                    else
                    {
                        kObj.m_bDestroyed = true;
                    }
                }
            }
        }

        private static void DestroyComponent(Component kCom, bool bDetach)
        {
            if (kCom.m_bDestroyed)
            {
                return;
            }
            MonoBehaviour kMono = kCom as MonoBehaviour;
            if (kMono != null)
            {
                if (kMono.m_bLive)
                {
                    kMono.m_bLive = false;
                    SendMessage(kMono, "OnDisable");
                }
                if (kMono.m_bAwoken)
                {
                    SendMessage(kMono, "OnDestroy");
                }
                StopCoroutines(kMono);
                CancelInvokes(kMono, null);
            }
            kCom.m_bDestroyed = true;
            s_kComponents.Remove(kCom);
            if (bDetach)
            {
                kCom.m_kGameObject.m_kComponents.Remove(kCom);
            }
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour kOwner, IEnumerator kRoutine)
        {
            Coroutine kCoroutine = new Coroutine();
            kCoroutine.m_kOwner = kOwner;
            kCoroutine.m_kRoutine = kRoutine;
            kCoroutine.m_iStepFrame = s_iFrame;
            s_kCoroutines.Add(kCoroutine);
            AdvanceCoroutine(kCoroutine);
            if (kCoroutine.m_bDone)
            {
                s_kCoroutines.Remove(kCoroutine);
            }
            return kCoroutine;
        }

        private static void AdvanceCoroutine(Coroutine kCoroutine)
        {
            try
            {
                if (!kCoroutine.m_kRoutine.MoveNext())
                {
                    kCoroutine.m_bDone = true;
                    return;
                }
                kCoroutine.m_kCurrent = kCoroutine.m_kRoutine.Current;
                WaitForSeconds kWait = kCoroutine.m_kCurrent as WaitForSeconds;
                if (kWait != null)
                {
                    kCoroutine.m_dWaitUntil = s_dTime + kWait.m_fSeconds;
                }
            }
            catch (Exception kEx)
            {
                kCoroutine.m_bDone = true;
                LogException("coroutine of " + kCoroutine.m_kOwner.GetType().Name + " on '" + kCoroutine.m_kOwner.name + "'", kEx);
            }
        }

        // null: next frame; WaitForSeconds: its time passed; WWW: done; anything else: next frame
        private static bool IsReady(Coroutine kCoroutine)
        {
            object kCurrent = kCoroutine.m_kCurrent;
            if (kCurrent is WaitForSeconds)
            {
                return s_dTime + TIME_EPSILON >= kCoroutine.m_dWaitUntil;
            }
            WWW kWWW = kCurrent as WWW;
            if (kWWW != null)
            {
                return kWWW.isDone;
            }
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine kCoroutine in s_kCoroutines.ToArray())
            {
                if (kCoroutine.m_bDone || kCoroutine.m_iStepFrame == s_iFrame)
                {
                    continue;
                }
                MonoBehaviour kOwner = kCoroutine.m_kOwner;
                if (kOwner.m_bDestroyed || !kOwner.m_kGameObject.activeInHierarchy)
                {
                    kCoroutine.m_bDone = true;
                    continue;
                }
                if (!IsReady(kCoroutine))
                {
                    continue;
                }
                kCoroutine.m_iStepFrame = s_iFrame;
                AdvanceCoroutine(kCoroutine);
            }
            s_kCoroutines.RemoveAll(c => c.m_bDone);
        }

        internal static void StopCoroutine(MonoBehaviour kOwner, IEnumerator kRoutine, Coroutine kHandle)
        {
            foreach (Coroutine kCoroutine in s_kCoroutines)
            {
                if (kHandle != null ? ReferenceEquals(kCoroutine, kHandle)
                    : (ReferenceEquals(kCoroutine.m_kOwner, kOwner) && ReferenceEquals(kCoroutine.m_kRoutine, kRoutine)))
                {
                    kCoroutine.m_bDone = true;
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour kOwner)
        {
            foreach (Coroutine kCoroutine in s_kCoroutines)
            {
                if (ReferenceEquals(kCoroutine.m_kOwner, kOwner))
                {
                    kCoroutine.m_bDone = true;
                }
            }
        }
        #endregion

        #region invoke
        internal static void AddInvoke(MonoBehaviour kOwner, string kMethodName, float fDelay)
        {
            InvokeEntry kEntry = new InvokeEntry();
            kEntry.m_kOwner = kOwner;
            kEntry.m_kMethodName = kMethodName;
            kEntry.m_dDueTime = s_dTime + fDelay;
            s_kInvokes.Add(kEntry);
        }

        // kMethodName null: every invoke of kOwner
        internal static void CancelInvokes(MonoBehaviour kOwner, string kMethodName)
        {
            s_kInvokes.RemoveAll(e => ReferenceEquals(e.m_kOwner, kOwner) && (kMethodName == null || e.m_kMethodName == kMethodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry kEntry in s_kInvokes.ToArray())
            {
                if (!s_kInvokes.Contains(kEntry))
                {
                    continue;   // cancelled by an earlier one
                }
                if (kEntry.m_kOwner.m_bDestroyed)
                {
                    s_kInvokes.Remove(kEntry);
                    continue;
                }
                if (s_dTime + TIME_EPSILON < kEntry.m_dDueTime)
                {
                    continue;
                }
                s_kInvokes.Remove(kEntry);
                MethodInfo kMethod = FindMethod(kEntry.m_kOwner.GetType(), kEntry.m_kMethodName);
                if (kMethod == null)
                {
                    Debug.LogError("Trying to Invoke method: " + kEntry.m_kOwner.GetType().Name + "." + kEntry.m_kMethodName + " couldn't be called.");
                    continue;
                }
                CallMethod(kEntry.m_kOwner, kMethod, "Invoke(" + kEntry.m_kMethodName + ")");
            }
        }
        #endregion
    }
}
