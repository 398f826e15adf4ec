using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One announcement row. Init fills in the category, title and month/day date and stores the link,
/// which OpenUrl passes to Application.OpenURL.
/// </summary>
public class UICom_Launcher_AnnounceTpl : UIBase
{
    public Text m_kText_CategoryName;

    public Text m_kText_Title;

    public Text m_kText_Time;

    private string m_kLinkUrl;

    public void Init(string categoryName, string title, long timeStamp, string linkUrl)
    {
        m_kText_CategoryName.text = categoryName;
        // Newlines are removed so the title stays on one line.
        m_kText_Title.text = title.Replace("\n", string.Empty);

        DateTime dateTime = UT_Helper.TimeStampToDate(timeStamp);
        // Month and day are not zero-padded, so March 7 shows as 3/7.
        m_kText_Time.text = string.Format("{0}/{1}",dateTime.Month,dateTime.Day);

        this.m_kLinkUrl = linkUrl;
    }

    public void OpenUrl()
    {
        Application.OpenURL(this.m_kLinkUrl);
    }
}
