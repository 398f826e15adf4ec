/*
 * Page marker that remembers its banner index from Init and, when clicked, asks the owning
 * carousel to scroll there.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICom_Launcher_ShowCasePageNo : UIBase
{
    protected UICom_Launcher_ShowCase m_kUISys;
    protected int m_iPageIndex;

    public void Init(UICom_Launcher_ShowCase kUISys, int iPageIndex)
    {
        m_kUISys = kUISys;
        m_iPageIndex = iPageIndex;
    }

    public void OnBtn_Click()
    {
        m_kUISys.MoveToPage(m_iPageIndex);
    }
}
