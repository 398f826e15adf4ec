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
        private Color m_kColor = Color.white;
        private Color m_kCrossFadeColor = Color.white;

        public virtual Color color
        {
            get { return m_kColor; }
            set { m_kColor = value; }
        }

        // Unity tints the renderer, not color: only kept here
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            m_kCrossFadeColor = targetColor;
        }
    }

    public class Text : Graphic
    {
        private string m_kText = "";

        public virtual string text
        {
            get { return m_kText; }
            set { m_kText = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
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

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Highlighted, false);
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

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_bIsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // a change fires onValueChanged
        public bool isOn
        {
            get { return m_bIsOn; }
            set
            {
                if (m_bIsOn == value)
                {
                    return;
                }
                m_bIsOn = value;
                onValueChanged.Invoke(m_bIsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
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
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> m_kOptions = new List<OptionData>();
        private int m_iValue;
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_kOptions; }
            set
            {
                m_kOptions = value;
                RefreshShownValue();
            }
        }

        // clamped to the options; a change fires onValueChanged and shows the option's text
        public int value
        {
            get { return m_iValue; }
            set
            {
                int iValue = Math.Max(0, Math.Min(m_kOptions.Count - 1, value));
                if (iValue == m_iValue)
                {
                    return;
                }
                m_iValue = iValue;
                RefreshShownValue();
                onValueChanged.Invoke(m_iValue);
            }
        }

        public void ClearOptions()
        {
            m_kOptions.Clear();
            m_iValue = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string kText in options)
            {
                m_kOptions.Add(new OptionData(kText));
            }
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (ReferenceEquals(captionText, null))
            {
                return;
            }
            captionText.text = m_iValue >= 0 && m_iValue < m_kOptions.Count ? m_kOptions[m_iValue].text : "";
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
