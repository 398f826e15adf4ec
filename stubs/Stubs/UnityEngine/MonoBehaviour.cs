// Stand-in for UnityEngine (Unity's engine cannot run here): MonoBehaviour with coroutines and
// Invoke by name; the yield instructions. Player.Step runs them once a frame.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;      // Awake was sent
        internal bool m_bStarted;     // Start was sent
        internal bool m_bLive;        // awake and active: OnEnable sent, no OnDisable since

        // runs the routine to its first yield now, then once a frame
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_kGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_kGameObject.name + "' is inactive!");
                return null;
            }
            return Player.StartCoroutine(this, routine);
        }

        // stops the coroutine started with this very enumerator
        public void StopCoroutine(IEnumerator routine)
        {
            Player.StopCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_bDone = true;
            }
        }

        // calls the method of that name (any access level) after time seconds
        public void Invoke(string methodName, float time)
        {
            Player.AddInvoke(this, methodName, time);
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        public void CancelInvoke(string methodName)
        {
            Player.CancelInvokes(this, methodName);
        }
    }

    // handle of a running coroutine
    public sealed class Coroutine
    {
        internal MonoBehaviour m_kOwner;
        internal IEnumerator m_kRoutine;
        internal double m_dWaitUntil;      // for WaitForSeconds
        internal int m_iStepFrame;         // frame it last stepped in
        internal bool m_bDone;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }
}
