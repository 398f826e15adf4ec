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

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_kCalls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_kCalls.Remove(call);
        }

        public void Invoke()
        {
            InvokeAll(d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_kCalls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_kCalls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(d => ((UnityAction<T0>)d)(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData()
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
