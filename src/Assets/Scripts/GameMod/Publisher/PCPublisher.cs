/*
 * Publishing-tool entry component. Start sets a 1280x720 window, calls UT_WinDLL.ShowWindowBorders
 * with false on the active window, and shows the publisher UI. Events are forwarded to that UI,
 * and QuitApp only calls Application.Quit.
 */
using LitJson;
using MoonCommonLib;
using UnityEngine;

/// <summary>
/// 游戏推包工具
/// </summary>
public class PCPublisher : MonoSingleton<PCPublisher>
{
    public UISys_PCPublisher m_kUISys_PCPublisher;

    void Start()
    {
        Screen.SetResolution(1280, 720, false);
        UT_WinDLL.ShowWindowBorders(UT_WinDLL.GetActiveWindow(), false);

        Display.displays[0].Activate();              //  打开默认显示器。
        
        Application.runInBackground = true;

        m_kUISys_PCPublisher.Show();
    }

    public void NotifyEvent(LC_Event kEvent)
    {
        m_kUISys_PCPublisher.PushEvent(kEvent);
    }

    /// <summary>
    /// 退出应用
    /// </summary>
    public static void QuitApp()
    {
        // # 退出程序
        Application.Quit();
    }
}
