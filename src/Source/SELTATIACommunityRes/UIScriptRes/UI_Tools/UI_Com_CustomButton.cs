/*
 * Extends the uGUI Button with per-state visuals, single-click, double-click and long-press
 * events, and a manual enable switch. Unity's selection state changes arrive in DoStateTransition,
 * which applies one of four pairs of Image and Text entry lists. ButtonEnable applies the disabled
 * or normal lists directly and, while false, blocks both state transitions and pointer handling.
 * Pointer down schedules _onLongPress with Invoke; pointer up, pointer exit, OnDisable or turning
 * ButtonEnable off cancel it. Each click records a timestamp, _judgeDoubleClick compares two
 * recorded clicks against m_fDoubleClickTimeInterval, and Update drops a lone first click once it
 * is too old.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

/// <summary>
/// Button的实现方式，增加双击和长按
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu ("Custom Button")]
public class UI_Com_CustomButton : Button
{
    /// <summary>
    /// 记录按钮的背景Image等可能的单个控件状态 
    /// </summary>
    [Serializable]
    public abstract class StatusEntry
    {
        public int m_iInstanceID;
        public UI_Helper.ButtonState m_eState;
        /// <summary>
        /// The Graphic that Trigger recolors; each subclass casts it to the type it handles and
        /// does nothing on a mismatch.
        /// </summary>
        public Graphic m_kTarget;
        public abstract void Trigger(float fColorMultiplier, float fDuration, bool bInstant);

    }


    /// <summary>
    /// 控件的图片状态
    /// </summary>
    [Serializable]
    public class StatusImageEntry: StatusEntry
    {
        public Sprite m_kImageSprite;
        public Color m_kImageColor;

        public override void Trigger(float fColorMultiplier, float fDuration, bool bInstant)
        {
            if (m_kTarget == null)
            {
                return;
            }
            Image image = m_kTarget as Image;
            if (image == null)
            {
                return;
            }
            if (m_kImageSprite != image.sprite)
            {
                image.sprite = m_kImageSprite;
            }
            // Color times float scales all four channels including alpha, so a multiplier of 0.5
            // on white (1,1,1,1) gives (0.5,0.5,0.5,0.5). The color is set at once rather than
            // faded.
            image.color = m_kImageColor * fColorMultiplier;
            //强制刷新一次，不然有的Image就不会马上刷新了
            image.enabled = false;
            image.enabled = true;
        }
    }

    /// <summary>
    /// 控件的文本状态
    /// </summary>
    [Serializable]
    public class StatusTextEntry: StatusEntry
    {
        public Color m_kTextColor;

        public override void Trigger(float fColorMultiplier, float fDuration, bool bInstant)
        {
            // A null target also fails the as-cast, so it returns here just like a non-Text
            // target.
            Text text = m_kTarget as Text;
            if (text == null)
            {
                return;
            }
            text.color = m_kTextColor * fColorMultiplier;
        }
    }


    [Serializable]
    public class ButtonClickEvent : Button.ButtonClickedEvent { }


    protected UI_Com_ButtonEffect m_kButtonEffect;
    private Graphic m_kGraphic;

    [SerializeField]
    protected List<StatusImageEntry> m_kNormalImageEntryList = new List<StatusImageEntry>();
    [SerializeField]
    protected List<StatusImageEntry> m_kHighLightImageEntryList = new List<StatusImageEntry>();
    [SerializeField]
    protected List<StatusImageEntry> m_kPressedImageEntryList = new List<StatusImageEntry>();
    [SerializeField]
    protected List<StatusImageEntry> m_kDisabledImageEntryList = new List<StatusImageEntry>();

    [SerializeField]
    protected List<StatusTextEntry> m_kNormalTextEntryList = new List<StatusTextEntry>();
    [SerializeField]
    protected List<StatusTextEntry> m_kHighLightTextEntryList = new List<StatusTextEntry>();
    [SerializeField]
    protected List<StatusTextEntry> m_kPressedTextEntryList = new List<StatusTextEntry>();
    [SerializeField]
    protected List<StatusTextEntry> m_kDisabledTextEntryList = new List<StatusTextEntry>();

    /// <summary>
    /// Every entry color is multiplied by this value whenever a state is applied.
    /// </summary>
    [SerializeField]
    protected float m_fColorMultiplier = 1.0f;
    [SerializeField]
    protected float m_fFadeDuration = 0.15f;
    [TooltipAttribute("Only use in Unity Editor,on mobile devices the value is 0.5f.")]
    [SerializeField]
    protected float m_fDoubleClickTimeInterval = 0.5f;
    [SerializeField]
    protected float m_fLongPressTriggerTime = 1.0f;

    protected List<Image> m_kImageList = new List<Image>();
    protected List<Text> m_kTextList = new List<Text>();

    /// <summary>
    /// Raised from OnPointerClick on every click, including both clicks of a double click; the base
    /// Button.onClick still fires too, through base.OnPointerClick.
    /// </summary>
    public ButtonClickEvent onButtonClick
    {
        get { return m_OnButtonClick; }
        set { m_OnButtonClick = value; }
    }
    public ButtonClickEvent onDoubleClick
    {
        get { return m_OnDoubleClick; }
        set { m_OnDoubleClick = value; }
    }
    public ButtonClickEvent onLongPress
    {
        get { return m_OnLongPress; }
        set { m_OnLongPress = value; }
    }

    [FormerlySerializedAs("m_OnButtonClick")]
    [SerializeField]
    private ButtonClickEvent m_OnButtonClick = new ButtonClickEvent();
    [SerializeField]
    private ButtonClickEvent m_OnDoubleClick = new ButtonClickEvent();
    [SerializeField]
    private ButtonClickEvent m_OnLongPress = new ButtonClickEvent();

    private bool m_bEnable = true;
    /// <summary>
    /// Setting false cancels a pending long press and shows the disabled lists instantly. Setting
    /// true shows the normal lists, whatever the pointer is doing. The value is also copied onto
    /// the UI_Com_ButtonEffect, if the object has one.
    /// </summary>
    public bool ButtonEnable { get { return m_bEnable; } set { m_bEnable = value;
            if (!m_bEnable) {
                CancelInvoke("_onLongPress");
                _triggerState(m_kDisabledImageEntryList, m_kDisabledTextEntryList, true);
            } else {
                _triggerState(m_kNormalImageEntryList, m_kNormalTextEntryList, true);
            }
            if (this.ButtonEffect != null) {
                this.ButtonEffect.m_bEnable = m_bEnable;
            }
        }
    }
    /// <summary>
    /// Timestamps come from Time.realtimeSinceStartup; 0 means no click has been recorded in that
    /// slot.
    /// </summary>
    private float m_fFirstPressTime = 0f;
    private float m_fSecondPressTime = 0f;

    private SelectionState m_eCurrentSelectState = SelectionState.Normal;


    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // While ButtonEnable is false, Unity's own transitions are ignored, so hover or press
        // cannot overwrite the disabled look set by the setter.
        if (!ButtonEnable)
        {
            return;
        }

        switch (state)
        {
            case SelectionState.Normal:
                {
                    _triggerState(m_kNormalImageEntryList, m_kNormalTextEntryList, instant);
                }
                break;
            case SelectionState.Highlighted:
                {
                    _triggerState(m_kHighLightImageEntryList, m_kHighLightTextEntryList, instant);
                }
                break;
            case SelectionState.Pressed:
                {
                    _triggerState(m_kPressedImageEntryList, m_kPressedTextEntryList, instant);
                }
                break;
            case SelectionState.Disabled:
                {
                    _triggerState(m_kDisabledImageEntryList, m_kDisabledTextEntryList, instant);
                }
                break;
            // Any state not listed above falls back to the normal visuals.
            default:
                {
                    _triggerState(m_kNormalImageEntryList, m_kNormalTextEntryList, instant);
                }
                break;
        }
        m_eCurrentSelectState = state;
    }


    /// <summary>
    /// 长按的调用
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (!m_bEnable)
        {
            return;
        }
        base.OnPointerDown(eventData);
        // The method is scheduled by name. If the pointer stays down for m_fLongPressTriggerTime
        // (1s by default) with no up or exit, _onLongPress fires.
        Invoke("_onLongPress", m_fLongPressTriggerTime);
    }


    protected virtual void Update()
    {
        // A lone first click older than the double-click interval plus half a second is dropped,
        // so the next click starts a new pair. With the 0.5s interval, a click at t=10 is cleared
        // after t=11.
        if (m_fFirstPressTime > 0 && m_fSecondPressTime <= 0 && Mathf.Abs(Time.realtimeSinceStartup - m_fFirstPressTime) > m_fDoubleClickTimeInterval + 0.5f)
        {
            _resetPressTime();
        }
    }
    /// <summary>
    /// 双击的调用
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!m_bEnable)
        {
            return;
        }
        // Order matters: the timestamp is recorded before the single-click event, and the
        // double-click check runs after it. A double click therefore raises onButtonClick twice
        // and then onDoubleClick once.
        base.OnPointerClick(eventData);
        _recordPressTime();
        m_OnButtonClick.Invoke();
        _judgeDoubleClick();
    }
    /// <summary>
    /// 取消长按
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!m_bEnable)
        {
            return;
        }
        base.OnPointerUp(eventData);
        CancelInvoke("_onLongPress");
    }
    /// <summary>
    /// 移出按钮外
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerExit(PointerEventData eventData) {
        if (!m_bEnable)
        {
            return;
        }
        base.OnPointerExit(eventData);
        CancelInvoke("_onLongPress");
    }

    /// <summary>
    /// 缓存背景Image
    /// </summary>
    public Graphic TargetGraphic
    {
        get
        {
            // Looked up once with GetComponent on this same object, then served from the cache.
            if (m_kGraphic == null)
            {
                m_kGraphic = GetComponent<Graphic>();
            }

            return m_kGraphic;
        }
    }

    /// <summary>
    /// 缓存ButtonEffect，如果按钮之后大小变了可以Reset为NUll重新获取
    /// </summary>
    public UI_Com_ButtonEffect ButtonEffect
    {
        get
        {
            // Same lazy caching; setting m_kButtonEffect back to null forces a fresh lookup.
            if (m_kButtonEffect == null)
            {
                m_kButtonEffect = GetComponent<UI_Com_ButtonEffect>();
            }
            return m_kButtonEffect;
        }
    }

    /// <summary>
    /// 判断是否双击
    /// </summary>
    protected void _judgeDoubleClick()
    {
        // Trace: clicks at 10.0 and 10.3 are 0.3 apart, within 0.5, so onDoubleClick fires; clicks
        // at 10.0 and 10.7 do not. Either way both times are reset, so a third click becomes a new
        // first click.
        if (m_fFirstPressTime > 0 && m_fSecondPressTime > 0)
        {
            if (m_fSecondPressTime - m_fFirstPressTime <= m_fDoubleClickTimeInterval)
            {
                m_OnDoubleClick.Invoke();
            }
            _resetPressTime();
        }
    }
    /// <summary>
    /// 记录时间
    /// </summary>
    protected void _recordPressTime()
    {
        float time = Time.realtimeSinceStartup;
        // The first slot is filled when it is empty; otherwise the second slot is overwritten.
        if (m_fFirstPressTime <= 0)
        {
            m_fFirstPressTime = time;
        }
        else
        {
            m_fSecondPressTime = time;
        }
    }
    /// <summary>
    /// 重置事件记录
    /// </summary>
    protected void _resetPressTime()
    {
        m_fFirstPressTime = 0f;
        m_fSecondPressTime = 0f;
    }
    protected virtual void _onLongPress()
    {
            m_OnLongPress.Invoke();
    }

    protected void _triggerState(List<StatusImageEntry> kImageList, List<StatusTextEntry> kTextList, bool bInstant)
    {
        for (int i = 0; i < kImageList.Count; i++)
        {
            kImageList[i].Trigger(m_fColorMultiplier, m_fFadeDuration, bInstant);
        }
        for (int i = 0; i < kTextList.Count; i++)
        {
            kTextList[i].Trigger(m_fColorMultiplier, m_fFadeDuration, bInstant);
        }
    }

    private void _startColorTween(Color targetColor, bool instant)
    {
        if (TargetGraphic == null) {
            return;
        }

        // Fades TargetGraphic toward targetColor using unscaled time and including alpha; a
        // duration of 0 applies the color at once when instant is true.
        TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_fColorMultiplier, true, true);
    }

    /// <summary>
    /// 在触发一些事情后，可能按钮又重新获取显示，为了确保在按压显示状态能够正常，在关闭的时候取消点击状态
    /// </summary>
    protected override void OnDisable()
    {
        // After this, a click made before disabling cannot pair with one made after re-enabling,
        // and no scheduled long press survives.
        base.OnDisable();
        _resetPressTime();
        CancelInvoke("_onLongPress");
    }
}
