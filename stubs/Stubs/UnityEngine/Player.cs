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
        private const double TIME_EPSILON = 1e-6;   // float frame times add up to a bit less

        private static bool s_bLoading;
        internal static bool s_bQuit;
        internal static double s_dTime;
        private static int s_iFrame;

        private static List<GameObject> s_kObjects = new List<GameObject>();
        private static List<Component> s_kComponents = new List<Component>();
        private static List<Coroutine> s_kCoroutines = new List<Coroutine>();
        private static List<InvokeEntry> s_kInvokes = new List<InvokeEntry>();
        private static List<GameObject> s_kPendingDestroy = new List<GameObject>();
        private static Dictionary<(Type, string), MethodInfo> s_kMethods = new Dictionary<(Type, string), MethodInfo>();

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
                if (kMono != null && !kMono.m_bAwoken && kMono.m_kGameObject.activeInHierarchy)
                {
                    kMono.m_bAwoken = true;
                    SendMessage(kMono, "Awake");
                    RefreshLive(kMono);
                }
            }
        }

        // one frame: time, Start, Update, Invoke timers, coroutines, tweens, destroyed objects removed
        public static void Step()
        {
            float fDelta = FrameInterval();
            s_iFrame++;
            // Time advances by the nominal frame interval, not by measured time as in Unity.
            s_dTime += fDelta;

            foreach (Component kCom in s_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono != null && kMono.m_bLive && !kMono.m_bStarted)
                {
                    kMono.m_bStarted = true;
                    // A Start that returns IEnumerator only has its enumerator built and dropped
                    // here; Unity runs it as a coroutine.
                    SendMessage(kMono, "Start");
                }
            }
            foreach (Component kCom in s_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono != null && kMono.m_bLive && kMono.m_bStarted)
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
            Stopwatch kClock = new Stopwatch();
            while (!s_bQuit)
            {
                kClock.Restart();
                if ((kBeforeFrame != null && !kBeforeFrame()) || s_bQuit)
                {
                    break;
                }
                Step();
                int iWait = (int)((FrameInterval() - kClock.Elapsed.TotalSeconds) * 1000);
                if (iWait > 0)
                {
                    Thread.Sleep(iWait);
                }
            }
        }

        // Application.Quit() was called
        public static bool IsQuit
        {
            get { return s_bQuit; }
        }

        // forget every object, time and frame 0, quit flag off, tweens cleared, frame rate to default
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
            s_iFrame = 0;
            DG.Tweening.DOTween.Clear();
            Application.targetFrameRate = -1;
        }

        // live objects in creation order
        public static IEnumerable<GameObject> Objects
        {
            get { return s_kObjects.ToArray(); }
        }
        #endregion

        #region objects and messages
        private static float FrameInterval()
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

        // a message method: by name, no parameters, any access level, walking base classes
        private static MethodInfo FindMethod(Type kType, string kName)
        {
            MethodInfo kMethod;
            if (!s_kMethods.TryGetValue((kType, kName), out kMethod))
            {
                for (Type t = kType; t != null && kMethod == null; t = t.BaseType)
                {
                    kMethod = t.GetMethod(kName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                }
                s_kMethods[(kType, kName)] = kMethod;
            }
            return kMethod;
        }

        // calls the method if the script has it; an exception is logged and the frame goes on
        private static void SendMessage(MonoBehaviour kMono, string kName)
        {
            MethodInfo kMethod = FindMethod(kMono.GetType(), kName);
            if (kMethod == null)
            {
                return;
            }
            try
            {
                kMethod.Invoke(kMono, null);
            }
            catch (TargetInvocationException kEx)
            {
                LogException(kName + " of " + kMono.GetType().Name, kEx.InnerException);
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
            bool[] kBefore = kSubtree.ConvertAll(go => go.activeInHierarchy).ToArray();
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
                if (kMono == null)
                {
                    continue;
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
        private static void OnDeactivated(GameObject kGo)
        {
            foreach (Component kCom in kGo.m_kComponents.ToArray())
            {
                MonoBehaviour kMono = kCom as MonoBehaviour;
                if (kMono != null)
                {
                    RefreshLive(kMono);
                    StopCoroutines(kMono);
                    CancelInvokes(kMono, null);
                }
            }
        }

        // OnEnable / OnDisable when "awake and active" changes
        private static void RefreshLive(MonoBehaviour kMono)
        {
            bool bLive = kMono.m_bAwoken && !kMono.m_bDestroyed && kMono.m_kGameObject.activeInHierarchy;
            if (bLive != kMono.m_bLive)
            {
                kMono.m_bLive = bLive;
                SendMessage(kMono, bLive ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(GameObject kGo)
        {
            s_kPendingDestroy.Add(kGo);
        }

        // end of frame: OnDisable, OnDestroy, then the objects are gone (== null)
        private static void ApplyDestroy()
        {
            GameObject[] kPending = s_kPendingDestroy.ToArray();
            s_kPendingDestroy.Clear();
            foreach (GameObject kGo in kPending)
            {
                if (kGo.m_bDestroyed)
                {
                    continue;
                }
                List<GameObject> kSubtree = new List<GameObject>();
                kGo.CollectSubtree(kSubtree, false);
                foreach (GameObject kEach in kSubtree)
                {
                    kEach.m_kComponents.ForEach(DestroyComponent);
                }
                kGo.m_kTransform.AttachTo(null);
                foreach (GameObject kEach in kSubtree)
                {
                    kEach.m_bDestroyed = true;
                    s_kObjects.Remove(kEach);
                }
            }
        }

        private static void DestroyComponent(Component kCom)
        {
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
            return kCoroutine;
        }

        private static void AdvanceCoroutine(Coroutine kCoroutine)
        {
            try
            {
                kCoroutine.m_bDone = !kCoroutine.m_kRoutine.MoveNext();
                WaitForSeconds kWait = kCoroutine.m_bDone ? null : kCoroutine.m_kRoutine.Current as WaitForSeconds;
                if (kWait != null)
                {
                    kCoroutine.m_dWaitUntil = s_dTime + kWait.m_fSeconds;
                }
            }
            catch (Exception kEx)
            {
                kCoroutine.m_bDone = true;
                LogException("a coroutine of " + kCoroutine.m_kOwner.GetType().Name, kEx);
            }
        }

        // null: next frame; WaitForSeconds: its time passed; WWW: done; anything else: next frame
        private static bool IsReady(Coroutine kCoroutine)
        {
            object kCurrent = kCoroutine.m_kRoutine.Current;
            if (kCurrent is WaitForSeconds)
            {
                return s_dTime + TIME_EPSILON >= kCoroutine.m_dWaitUntil;
            }
            WWW kWWW = kCurrent as WWW;
            // A yielded Coroutine or IEnumerator resumes on the next frame here; Unity waits until
            // it ends.
            return kWWW == null || kWWW.isDone;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine kCoroutine in s_kCoroutines.ToArray())
            {
                if (!kCoroutine.m_bDone && kCoroutine.m_iStepFrame != s_iFrame && IsReady(kCoroutine))
                {
                    kCoroutine.m_iStepFrame = s_iFrame;
                    AdvanceCoroutine(kCoroutine);
                }
            }
            s_kCoroutines.RemoveAll(c => c.m_bDone);
        }

        internal static void StopCoroutine(MonoBehaviour kOwner, IEnumerator kRoutine)
        {
            foreach (Coroutine kCoroutine in s_kCoroutines)
            {
                if (ReferenceEquals(kCoroutine.m_kOwner, kOwner) && ReferenceEquals(kCoroutine.m_kRoutine, kRoutine))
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
            s_kInvokes.Add(new InvokeEntry { m_kOwner = kOwner, m_kMethodName = kMethodName, m_dDueTime = s_dTime + fDelay });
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
                // not cancelled by an earlier one, and due
                if (s_kInvokes.Contains(kEntry) && s_dTime + TIME_EPSILON >= kEntry.m_dDueTime)
                {
                    s_kInvokes.Remove(kEntry);
                    SendMessage(kEntry.m_kOwner, kEntry.m_kMethodName);
                }
            }
        }
        #endregion
    }
}
