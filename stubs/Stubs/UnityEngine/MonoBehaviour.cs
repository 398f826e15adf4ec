// Stand-in for UnityEngine (Unity's engine cannot run here): MonoBehaviour with coroutines and
// Invoke by name; the yield instructions. Player.Step runs them once a frame.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;      // Awake was sent
        internal bool m_bStarted;     // Start was sent
        internal bool m_bLive;        // OnEnable sent, no OnDisable since

        // runs the routine to its first yield now, then once a frame
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (ReferenceEquals(m_kGameObject, null) || m_bDestroyed || !m_kGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Player.StartCoroutine(this, routine);
        }

        // stops the coroutine started with this very enumerator
        public void StopCoroutine(IEnumerator routine)
        {
            Player.StopCoroutine(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
            {
                return;
            }
            Player.StopCoroutine(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        // calls the method of that name (any access level) after time seconds
        public void Invoke(string methodName, float time)
        {
            Player.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Player.CancelInvokes(this, methodName);
        }

        public void CancelInvoke()
        {
            Player.CancelInvokes(this, null);
        }
    }

    public class YieldInstruction
    {
    }

    // handle of a running coroutine
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_kOwner;
        internal IEnumerator m_kRoutine;
        internal object m_kCurrent;        // what it last yielded
        internal double m_dWaitUntil;      // for WaitForSeconds
        internal int m_iStepFrame;         // frame it last stepped in
        internal bool m_bDone;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }
}
