// Stand-in for UnityEngine.UI (Unity's UI package cannot run here): the widgets keep their values
// and fire their events as in Unity; nothing is drawn. The host presses them through the
// pointer handlers (OnPointerClick ...).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            // Unity tints the drawn graphic; nothing is drawn here
        }
    }

    public class Text : Graphic
    {
        private string m_kText = "";

        public string text
        {
            get { return m_kText; }
            set { m_kText = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled,
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Pressed, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Normal, false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Normal, false);
        }

        // message
        protected virtual void OnDisable()
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        private bool m_bIsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // a change fires onValueChanged
        public bool isOn
        {
            get { return m_bIsOn; }
            set
            {
                if (m_bIsOn != value)
                {
                    m_bIsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        private float m_fValue;

        // 0..1, as Unity's default range
        public float value
        {
            get { return m_fValue; }
            set { m_fValue = Math.Max(0.0f, Math.Min(1.0f, value)); }
        }
    }

    public class InputField : Selectable
    {
        private string m_kText = "";

        public string text
        {
            get { return m_kText; }
            set { m_kText = value ?? ""; }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        private int m_iValue;
        public Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public List<OptionData> options { get; } = new List<OptionData>();

        // clamped to the options; a change shows the option's text and fires onValueChanged
        public int value
        {
            get { return m_iValue; }
            set
            {
                int iValue = Math.Max(0, Math.Min(options.Count - 1, value));
                if (iValue != m_iValue)
                {
                    m_iValue = iValue;
                    RefreshShownValue();
                    onValueChanged.Invoke(m_iValue);
                }
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_iValue = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string kText in options)
            {
                this.options.Add(new OptionData { text = kText });
            }
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = m_iValue < options.Count ? options[m_iValue].text : "";
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // no layout here
        }
    }
}
