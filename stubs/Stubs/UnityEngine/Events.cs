// Stand-in for UnityEngine.Events and UnityEngine.EventSystems (Unity's engine cannot run here):
// events with runtime listeners, and the pointer handler interfaces the host calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> m_kCalls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            m_kCalls.Clear();
        }

        // each listener called; one that throws is logged and the others still run
        internal void InvokeAll(Action<Delegate> kCall)
        {
            foreach (Delegate kListener in m_kCalls.ToArray())
            {
                try
                {
                    kCall(kListener);
                }
                catch (Exception kEx)
                {
                    Player.LogException("a listener of " + GetType().Name, kEx);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_kCalls.Add(call);
        }

        public void Invoke()
        {
            InvokeAll(d => ((UnityAction)d)());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_kCalls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(d => ((UnityAction<T0>)d)(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Empty here; Unity's carries pointer position, button and more.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
