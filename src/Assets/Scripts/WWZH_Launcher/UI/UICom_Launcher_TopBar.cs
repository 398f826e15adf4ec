/*
 * Runs the launcher's top bar: switching between the Game and Live tabs, the window buttons
 * (minimize, a maximize toggle, and exit-or-tray), and the bar's slide animation. Init must run
 * first with the owning main page, because each tab switch calls back into that page to show or
 * hide the live web viewer. The main page later passes server config through RefreshConfig to
 * reveal the live tab and its marker. m_curPage remembers which tab is shown, so clicking the tab
 * that is already open does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MoonCommonLib;

public class UICom_Launcher_TopBar : UIBase
{
    public enum enum_ChannelType
    {
        CT_NONE = 0,
        CT_FACEBOOK = 1,
        CT_LINE = 2,
        CT_DISCORD = 3,
        CT_GV = 4,//线上GV
    }

    public UIPage_Launcher_Main m_kUISys;
    public UI_TabGroup m_kTabGroup;
    public Text m_kTextGame;
    public Text m_kTextLive;
    public RectTransform m_kUINode;
    public RectTransform m_kNode_TopLeft;

    public GameObject m_kGo_LiveTog;
    public GameObject m_kGo_LiveImage;
    
    #region FOR DRAG AND MOVE
    protected Vector2 m_kCursorOffset;
    #endregion

    /// <summary>
    /// Starts as None so that the first _refreshUI(Game) call from Init passes the equality check
    /// and actually applies the Game tab.
    /// </summary>
    private enum_Page m_curPage = enum_Page.None;

    private string kFilePath_LauncherConfig_Local;
    private string kApiDomain;
    private string kLiveState;
    private string kUrlLiveState;
    private bool m_kBool_Minimized;
    private bool m_kBool_Maximize;

    #region 标签页状态
    private enum enum_Page
    {
        None,
        Game,
        Live
    }
    #endregion

    public void Init(UIPage_Launcher_Main kUISys)
    {
        m_kUISys = kUISys;
        
        // The live tab and live marker stay hidden until RefreshConfig turns them on from the
        // server's config.
        m_kGo_LiveTog.SetActive(false);
        m_kGo_LiveImage.SetActive(false);

        _refreshUI(enum_Page.Game);
    }

    /// <summary>
    /// 从服务器返回配置
    /// </summary>
    public void RefreshConfig(bool isShowLiveBtn, bool isLive)
    {
        m_kGo_LiveTog.SetActive(isShowLiveBtn);
        m_kGo_LiveImage.SetActive(isLive);
    }
    
    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="toPage"></param>
    private void _refreshUI(enum_Page toPage)
    {
        // Without this early return, clicking the open Live tab again would call
        // ShowLiveWebViewer(true) again, which requests config again.
        if (toPage == m_curPage) return;
        switch(toPage)
        {
            case enum_Page.Game:
                m_kUISys.ShowLiveWebViewer(false);
                // The tab ids are the enum_Page values cast to ulong, so Game selects tab 1 and
                // Live selects tab 2.
                m_kTabGroup.SetTabSelect((ulong)enum_Page.Game);
                m_kTextGame.color = Color.white;
                // The inactive tab's label gets the RGB colour (22, 103, 154) scaled into Unity's
                // 0–1 range, while the active label turns white.
                m_kTextLive.color = new Color(22f/255f, 103f/255f, 154f / 255f);
                break;
            case enum_Page.Live:
                m_kUISys.ShowLiveWebViewer(true);
                m_kTabGroup.SetTabSelect((ulong)enum_Page.Live);
                m_kTextLive.color = Color.white;
                m_kTextGame.color = new Color(22f / 255f, 103f / 255f, 154f / 255f);
                break;
            default:
                break;
        }
        m_curPage = toPage;
    }

    #region UIBase函数
    /// <summary>
    /// Both animations tween m_kUINode's anchored Y between 200 and 0 over 0.5 s, starting after
    /// fDelay, and the bool argument sets the direction. The return value is the time used beyond
    /// the delay: 0.5 for "Show" or "Hide", and 0 for any other name.
    /// </summary>
    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fPlayAnimTimeLen = fDelay;

        switch (kAnimationName)
        {
            case "Show":
                {
                    UI_Helper.DOTween_AnchorPosY(m_kUINode, 200f, 0.0f, false, 0.5f, fPlayAnimTimeLen);
                    fPlayAnimTimeLen += 0.5f;
                }
                break;
            case "Hide":
                {
                    UI_Helper.DOTween_AnchorPosY(m_kUINode, 200f, 0.0f, true, 0.5f, fPlayAnimTimeLen);
                    fPlayAnimTimeLen += 0.5f;
                }
                break;
        }

        return fPlayAnimTimeLen - fDelay;
    }
    #endregion

    
    #region UI控件回调
    public void OnBtn_Sound()
    {
        MainAPP.Instance.m_kLauncherLogic.ChangeStageType(enum_Launcher_StageType.ST_GAME_NEED_UPDATE, false);
    }
    //客服
    public void OnBtn_Service()
    {
        m_kUISys.OnBtn_Service();
    }
    //设置
    public void OnBtn_Setting()
    {
        m_kUISys.OnBtn_Setting();
    }
    //最小化
    public void OnBtn_Minimize()
    {
        UT_WinDLL.Minimize();
        m_kBool_Minimized = true;
    }
    //最大化
    public void OnBtn_Maximize()
    {
        // Each press flips the mode: from windowed it goes fullscreen at the monitor's current
        // resolution, and from there it returns to a 1280×757 window.
        const int width = 1280;
        const int height = 757;
        if (!m_kBool_Maximize)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }
        else
        {
            Screen.SetResolution(width, height, false);
        }

        m_kBool_Maximize = !m_kBool_Maximize;
    }
    //关闭游戏
    public void OnBtn_Exit()
    {

        // Reads Config_MinimizeMode from the local player-settings file, and a missing key (null)
        // leaves the mode at 0. Modes 0 and 1 send the window to the tray, and any larger number
        // raises an ET_QUIT_APP event. A value that isn't an integer makes int.Parse throw.
        int nMinimizeMode = 0;
        string sMinimizeMode = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(
        LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER,
        LC_LauncherFileHelper.FileType.FT_PLAYERSETTING), "Config_MinimizeMode");
        if (sMinimizeMode != null)
        {
            nMinimizeMode = int.Parse(sMinimizeMode);
        }
        if (nMinimizeMode <= 1)
        {
            UT_WinDLL.MinimizeToTray();
        }
        else
        {
            UT_Helper.NotifyEvent(new LC_Event
            {
                m_eEventType = enum_EventType.ET_QUIT_APP
            });
        }
    }

    public void OnBtn_NormalPage()
    {
        _refreshUI(enum_Page.Game);
    }

    public void OnBtn_LivePage()
    {
        _refreshUI(enum_Page.Live);
    }
    #endregion
}
