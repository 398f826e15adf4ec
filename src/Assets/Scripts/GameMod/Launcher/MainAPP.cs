/*
 * Launcher entry component. Start configures the window and platform, initializes LC_LauncherLogic
 * and then shows the launcher UI. NotifyEvent forwards events to that UI. QuitApp undoes the
 * platform setup before quitting.
 */
using LitJson;
using MoonCommonLib;
using UnityEngine;

/// <summary>
/// 游戏启动器
/// </summary>
public class MainAPP : MonoSingleton<MainAPP>
{
    public LC_LauncherLogic m_kLauncherLogic;
    public UISys_Launcher m_kUISys_Launcher;

    private HttpTask _httpTask;
    public HttpTask.HttpResult DownloadResult { get; private set; }

    void Start()
    {
        // Caps the frame rate at 30 frames per second.
        Application.targetFrameRate = 30;
        Screen.SetResolution(1280, 757, false);
        
        UT_WinDLL.InitWinPlatformSetting();

        Display.displays[0].Activate();      //  打开默认显示器。
        
        // Keeps the player updating while the window is unfocused.
        Application.runInBackground = true;

        // The logic is initialized before the UI is shown.
        m_kLauncherLogic.Init();

        m_kUISys_Launcher.Show();
    }

    public void NotifyEvent(LC_Event kEvent)
    {
        m_kUISys_Launcher.PushEvent(kEvent);
    }

    /// <summary>
    /// 退出应用
    /// </summary>
    public static void QuitApp()
    {
        // # 退出程序
        UT_WinDLL.UninitWinPlatformSetting();
        // Runs after the Windows platform settings are undone.
        Application.Quit();
    }
}
