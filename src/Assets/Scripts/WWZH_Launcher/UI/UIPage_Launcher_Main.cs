/*
 * Hosts the launcher's main screen, which holds the top bar, showcase, announcements, live web
 * viewer, the install, update and normal stage panels, and the setting and tool dialogs. Show
 * activates the page, starts the top-bar animation, runs one-time child setup, and picks the stage
 * panels. After that, Update watches a stage-type semaphore and picks the panels again whenever it
 * fires. Config from LC_LauncherLogic reaches the children through RefreshConfig. The page also
 * moves the desktop window by dragging, using the cursor offset saved when the drag begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MoonCommonLib;

public class UIPage_Launcher_Main : UIBase, IDragHandler, IBeginDragHandler
{
    #region 成员变量
    public CanvasGroup m_kCanvasGroup;

    public UICom_Launcher_TopBar m_kCom_TopBar;

    public UICom_Launcher_ShowCase m_kCom_ShowCase;

    public UICom_Launcher_Announce m_kCom_Announce;

    public UICom_Launcher_WebViewer m_kCom_WebViewer;

    public UICom_Launcher_Stage_GameInstall m_kCom_Stage_GameInstall;

    public UICom_Launcher_Stage_GameUpdate m_kCom_Stage_GameUpdate;

    public UICom_Launcher_Stage_GameNormal m_kCom_Stage_GameNormal;

    public UICom_Launcher_GameDownloading m_kCom_GameDownloading;

    public UICom_Launcher_SettingPanel m_kCom_DialogSetting;

    public UICom_Launcher_DialogTool m_kCom_DialogTool;

    public Text m_kText_GameVersion;

    public Image m_kImage_Bg;

    public RectTransform m_kNode_TopLeft;

    protected Vector2 m_kCursorOffset;

    /// <summary>
    /// Update polls this semaphore every frame, and _refreshUI_StageType runs only on frames where
    /// Check(true) returns true.
    /// </summary>
    protected LC_Semaphore m_kSemaphore_Launcher_StageType = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);
    protected LC_Semaphore m_kSemaphore_Launcher_StageDetail = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_DETAIL);

    /// <summary>
    /// Show can run many times, so this flag keeps the Init and Hide calls on the children to the
    /// first Show only, while RefreshConfig runs on every Show.
    /// </summary>
    private bool m_bool_Inited = false;
    #endregion
    #region UIBase函数
    /// <summary>
    /// The page is activated first so that the animation and the child setup act on an active
    /// object, and the stage panels are chosen last.
    /// </summary>
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        PlayAnimation("Show", 0.5f);
        _initUI();
        _refreshUI_StageType();
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    /// <summary>
    /// Only "Show" does anything: it starts the top bar's tween at fDelay and returns 0.5, and any
    /// other name returns 0.
    /// </summary>
    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fPlayAnimTimeLen = fDelay;

        if (kAnimationName == "Show")
        {
            m_kCom_TopBar.PlayAnimation("Show", fPlayAnimTimeLen);
            fPlayAnimTimeLen += 0.5f;
        }

        return fPlayAnimTimeLen - fDelay;
    }
    #endregion

    #region UI控件回调
    public void OnBtn_Channel(int iChannel)
    {
        // The config key is built from the channel number, so iChannel 2 looks up "Channel_2" in
        // the local launcher config file.
        string url = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(
            LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER,
            LC_LauncherFileHelper.FileType.FT_CONFIG), "Channel_" + iChannel);
        Application.OpenURL(url);
    }

    
    public void OnBtn_Setting()
    {
        m_kCom_DialogSetting.Show();
    }

    public void OnBtn_Service()
    {
        string url = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(
            LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER,
            LC_LauncherFileHelper.FileType.FT_CONFIG), "AiHelp");
        Application.OpenURL(url);
    }

    public void OnBtn_Site()
    {
        string url = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(
            LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER,
            LC_LauncherFileHelper.FileType.FT_CONFIG), "Site");
        Application.OpenURL(url);
    }

    public void OnBtn_Recharge()
    {
        string url = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(
            LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER,
            LC_LauncherFileHelper.FileType.FT_CONFIG), "Recharge");
        Application.OpenURL(url);
    }

    /// <summary>
    /// Works as a toggle: a visible tool dialog is hidden, and a hidden one is shown.
    /// </summary>
    public void OnBtn_Tool()
    {
        if(m_kCom_DialogTool.IsVisible())
        {
            m_kCom_DialogTool.Hide();
            return;
        }
        m_kCom_DialogTool.Show();
    }

    public void OnBtn_Spark()
    {
        Application.OpenURL(MainAPP.Instance.m_kLauncherLogic.ConfigInfo.url_HighLight);
    }
    #endregion

    #region 工具方法
    /// <summary>
    /// Resamples the source to the current screen size one pixel at a time using bilinear sampling,
    /// with u = x / width and v = y / height. A 1920×1080 screen means 2,073,600 samples, and each
    /// call builds a new texture and sprite.
    /// </summary>
    public void SetBgTexture(Texture2D source)
    {
        int newWidth = Screen.width;
        int newHeight = Screen.height;

        Texture2D resultTexture = new Texture2D(newWidth, newHeight);
        for (int y = 0; y < resultTexture.height; y++)
        {
            for (int x = 0; x < resultTexture.width; x++)
            {
                Color newColor = source.GetPixelBilinear((float)x / resultTexture.width, (float)y / resultTexture.height);
                resultTexture.SetPixel(x, y, newColor);
            }
        }

        resultTexture.Apply();
        m_kImage_Bg.sprite = Sprite.Create(resultTexture, new Rect(0, 0, newWidth, newHeight), new Vector2(0.5f, 0.5f));
    }
    /// <summary>
    /// Opening the live view first asks for fresh config, then pushes it to the children through
    /// the main page held by the UI system, which may give the viewer a new URL to load before it
    /// is shown.
    /// </summary>
    public void ShowLiveWebViewer(bool isShow)
    {
        if (isShow)
        {
            MainAPP.Instance.m_kLauncherLogic.RequestConfig();
            MainAPP.Instance.m_kUISys_Launcher.m_kPage_Main.RefreshConfig();
            m_kCom_WebViewer.Show();
        }
        else
        {
            m_kCom_WebViewer.Hide();
        }
    }

    /// <summary>
    /// Saves how far the cursor sits from the top-left node, measured in Unity screen coordinates,
    /// so that later drag frames can keep the window anchored at that point.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector3 CursorPos = Input.mousePosition;
        Vector3 TopLeftPos = m_kNode_TopLeft.position;
        m_kCursorOffset.x = CursorPos.x - TopLeftPos.x;
        m_kCursorOffset.y = CursorPos.y - TopLeftPos.y;
    }

    /// <summary>
    /// The X offset is subtracted, but the Y offset is added, because Input.mousePosition counts Y
    /// upward from the bottom of the screen. The window's new position is moved to the cursor minus
    /// that saved offset.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        System.Drawing.Point point_startPos = UT_WinDLL.GetCursorPosition();
        point_startPos.X = point_startPos.X - (int)m_kCursorOffset.x;
        point_startPos.Y = point_startPos.Y + (int)m_kCursorOffset.y;

        UT_WinDLL.MoveWindow(UT_WinDLL.GetActiveWindow(), point_startPos.X, point_startPos.Y);
    }

    #endregion

    /// <summary>
    /// Reads ConfigInfo at the time of the call and hands its live flags and live URL to the top
    /// bar and the web viewer, then tells the showcase and announcement panels to reload.
    /// </summary>
    public void RefreshConfig()
    {
        LC_LauncherLogic.LauncherConfigInfo configInfo = MainAPP.Instance.m_kLauncherLogic.ConfigInfo;

        m_kCom_TopBar.RefreshConfig(configInfo.isShowLiveBtn, configInfo.isLive);
        m_kCom_WebViewer.RefreshConfig(configInfo.url_Live);

        //热点更新
        m_kCom_ShowCase.RefreshConfig();

        m_kCom_Announce.RefreshConfig();

    }


    protected void Update()
    {
        if (m_kSemaphore_Launcher_StageType.Check(true)) _refreshUI_StageType();
    }

    /// <summary>
    /// When called the first time, this wires the top bar back to this page, hides both dialogs,
    /// and initialises the showcase, announcement and web-viewer panels.
    /// </summary>
    protected void _initUI()
    {
        if (!m_bool_Inited)
        {
            m_kCom_TopBar.Init(this);
            m_kCom_DialogSetting.Hide();
            m_kCom_DialogTool.Hide();
            m_kCom_ShowCase.Init();
            m_kCom_Announce.Init();
            m_kCom_WebViewer.Init();
            m_bool_Inited = true;
        }
        RefreshConfig();
    }

    /// <summary>
    /// Updates the version label, then shows the panels for the current stage: the install panel
    /// for install stages, the update panel for update stages, and the normal panel for
    /// ST_GAME_NORMAL. The downloading overlay is added while installing, updating or repairing,
    /// and any other stage leaves every panel as it was.
    /// </summary>
    protected void _refreshUI_StageType()
    {
        LC_LauncherLogic launcherLogic = MainAPP.Instance.m_kLauncherLogic;

        m_kText_GameVersion.text = launcherLogic.PCInfo.localVersion;

        switch (launcherLogic.CurrentStageType)
        {
            case enum_Launcher_StageType.ST_GAME_NEED_INSTALL:
                m_kCom_Stage_GameInstall.Show();
                m_kCom_Stage_GameUpdate.Hide();
                m_kCom_Stage_GameNormal.Hide();
                m_kCom_GameDownloading.Hide();
                break;
            case enum_Launcher_StageType.ST_GAME_INSTALLING:
                m_kCom_Stage_GameInstall.Show();
                m_kCom_Stage_GameUpdate.Hide();
                m_kCom_Stage_GameNormal.Hide();
                m_kCom_GameDownloading.Show();
                break;

            case enum_Launcher_StageType.ST_GAME_NEED_UPDATE:
                m_kCom_Stage_GameInstall.Hide();
                m_kCom_Stage_GameUpdate.Show();
                m_kCom_Stage_GameNormal.Hide();
                m_kCom_GameDownloading.Hide();
                break;
            case enum_Launcher_StageType.ST_GAME_UPDATING:
                m_kCom_Stage_GameInstall.Hide();
                m_kCom_Stage_GameUpdate.Show();
                m_kCom_Stage_GameNormal.Hide();
                m_kCom_GameDownloading.Show();
                break;

            case enum_Launcher_StageType.ST_GAME_NORMAL:
                m_kCom_Stage_GameInstall.Hide();
                m_kCom_Stage_GameUpdate.Hide();
                m_kCom_Stage_GameNormal.Show();
                m_kCom_GameDownloading.Hide();
                break;
            case enum_Launcher_StageType.ST_GAME_REPAIR:
                m_kCom_Stage_GameInstall.Hide();
                m_kCom_Stage_GameUpdate.Hide();
                m_kCom_Stage_GameNormal.Hide();
                m_kCom_GameDownloading.Show();
                break;
            default:
                break;
        }
    }
}
