/*
 * Feedback dialog. Show plays the fade and scale animation, resets the form with _initUI and then
 * updates the image tip. OnBtn_SelectImage opens a Windows file dialog, converts the chosen image
 * to Base64 and shows the tip. OnBtn_Confirm requires a detail of at least 10 characters and an
 * email matching the pattern. On failure it sends an ET_DEFAULT_ERROR event and stays open; on
 * success it hides.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// 客服反馈对话框
/// </summary>
public class UICom_Launcher_DialogService : UIBase
{
    public CanvasGroup m_kCanvasGroup;
    public RectTransform m_kUINode;
    public Dropdown m_kDropDown_QuestionType;
    public InputField m_kInputField_QuestionDetail;
    public RectTransform m_kTip_SelectImage;
    public InputField m_kInputField_Email;

    /// <summary>
    /// Refilled by _initUI; each index matches the dropdown option at the same index.
    /// </summary>
    protected List<string> m_kQuestionTypeList = new List<string>();
    /// <summary>
    /// An empty string means no image is selected; _refreshUI decides from its length.
    /// </summary>
    protected string m_kSelectImageBase64 = "";

    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        PlayAnimation("Show", 0.0f);

        // _initUI clears the image before _refreshUI runs, so the tip starts hidden.
        _initUI();
        _refreshUI();
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fLeftTime = fDelay;
        if (kAnimationName == "Show")
        {
            // Fade and scale both run for 0.5 s. The return value is the duration excluding the
            // delay: fDelay 0.2 gives fLeftTime 0.7, which returns 0.5. Any other name returns 0.
            UI_Helper.DoTween_Fade_Default(m_kCanvasGroup, false, 0.5f);
            UI_Helper.DoTween_ScaleAnim_Default(m_kUINode, false, 0.5f, fLeftTime);
            fLeftTime += 0.5f;
        }

        return fLeftTime - fDelay;
    }

    public void OnEvent_SelectQuestionType(int iQuestionType)
    {
        // The dropdown index is used to look up the matching entry in m_kQuestionTypeList.
        Debug.Log("Select Question " + m_kQuestionTypeList[iQuestionType]);
    }

    public void OnBtn_SelectImage()
    {
        OpenFileName ofn = new OpenFileName();
        // structSize must hold the marshalled size before the native call.
        ofn.structSize = Marshal.SizeOf(ofn);

        // Each filter is a display text and a semicolon-separated pattern list, and each part ends
        // with a null character.
        ofn.filter = "Image Files(*.png *.jpg *.bmp *.tga)\0*.png;*.jpg;*.bmp;*.tga\0All Files(*.*)\0*.*\0";
        // A 256-character buffer receives the selected path; maxFile gives the dialog its length.
        ofn.file = new string(new char[256]);

        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;

        ofn.initialDir = Application.dataPath;
        ofn.title = "打开或新建文件";
        ofn.flags = 0x00080000 | 0x00000800 | 0x00000008;     // OFN_EXPLORER | OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR

        // The image is read and the tip refreshed only when the call returns true.
        if (UT_WinDLL.GetOpenFileName1(ofn))
        {
            m_kSelectImageBase64 = UT_Helper.ConvertImageToBase64(ofn.file);
            Debug.Log(m_kSelectImageBase64);
            _refreshUI();
        }
    }

    public void OnBtn_Cancel()
    {
        this.Hide();
    }

    public void OnBtn_Confirm()
    {
        // The bounds check keeps the dropdown value from indexing outside the list.
        if (m_kDropDown_QuestionType.value >= 0 && m_kDropDown_QuestionType.value < m_kQuestionTypeList.Count)
        {
            string kQuestionType = m_kQuestionTypeList[m_kDropDown_QuestionType.value];
        }

        // Details under 10 characters, such as 9, produce the error event and return before the
        // email check.
        if (m_kInputField_QuestionDetail.text.Length < 10)
        {
            LC_Event kEvent = new LC_Event();
            kEvent.m_eEventType = enum_EventType.ET_DEFAULT_ERROR;
            kEvent.m_kVariableMap.SetString(enum_EventType.ET_DEFAULT_ERROR.ToString(), "您输入的问题描述太短了，请描述得清晰一些");
            UT_Helper.NotifyEvent(kEvent);
            return;
        }

        string kEmail = m_kInputField_Email.text;

        string kPattern = "^[a-zA-Z0-9_.-]+@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+){1,2}$";
        System.Text.RegularExpressions.Regex kRegex = new System.Text.RegularExpressions.Regex(kPattern);

        // 判断邮箱是否有效
        if (!kRegex.IsMatch(kEmail))
        {
            LC_Event kEvent = new LC_Event();
            kEvent.m_eEventType = enum_EventType.ET_DEFAULT_ERROR;
            kEvent.m_kVariableMap.SetString(enum_EventType.ET_DEFAULT_ERROR.ToString(), "您的邮箱地址不对，请重新输入");
            UT_Helper.NotifyEvent(kEvent);
            return;
        }

        // Reached only when both checks pass.
        this.Hide();
    }

    protected void _initUI()
    {
        // Clearing before adding keeps repeated Show calls from duplicating entries.
        m_kQuestionTypeList.Clear();
        m_kQuestionTypeList.Add("遊戲质量");
        m_kQuestionTypeList.Add("遊戲画面");
        m_kQuestionTypeList.Add("遊戲可玩性");
        m_kQuestionTypeList.Add("其他建议");

        m_kDropDown_QuestionType.ClearOptions();
        m_kDropDown_QuestionType.AddOptions(m_kQuestionTypeList);

        m_kInputField_QuestionDetail.text = "";
        m_kInputField_Email.text = "";
        m_kSelectImageBase64 = "";
    }

    protected void _refreshUI()
    {
        // The tip is visible exactly when an image has been chosen.
        UT_Helper.SetActive(m_kTip_SelectImage.gameObject, m_kSelectImageBase64.Length > 0);
    }
}
