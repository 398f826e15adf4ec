/*
 * Settings panel with three pages switched from a left tab group, covering language, auto-start,
 * minimize behaviour, game and photo folders, and the launcher version. Show plays the fade and
 * scale animation, then _initUI reloads saved options from the player-settings file into protected
 * fields, then _refreshUI pushes fields and files onto the widgets. Each tab or button handler
 * changes one value, writes it back to the same file at once and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

using MoonCommonLib;

//设置面板
public class UICom_Launcher_SettingPanel : UIBase
{
    /// <summary>
    /// Values double as tab ids: _refreshUI casts the current page to ulong for the left tab group,
    /// so GeneralSetting selects tab 1.
    /// </summary>
    private enum SettingPage
    {
        GeneralSetting = 1,
        GameSetting = 2,
        VersionInfo = 3
    }

    //界面组件
    public CanvasGroup m_kCanvasGroup;
    public RectTransform m_kUINode;
    public UI_TabGroup m_kTab_LeftTabGroup;
    public GameObject m_kGo_GeneralSetting;
    public GameObject m_kGo_GameSetting;
    public GameObject m_kGo_VersionInfo;
    public Dropdown m_kDropdown_Language;
    public UI_Tab m_kTab_AutoRunning;
    public UI_Tab m_kTab_MinimizeToTrayOnGameStart;
    public UI_TabGroup m_kTabGroup_MinimizeMode;
    public InputField m_kInputField_GameDir;
    public InputField m_kInputField_PhotoDir;
    public Text m_kText_Version;

    //当前页面
    private SettingPage curPage = SettingPage.GameSetting;

    //配置
    protected int m_iConfig_MinimizeMode;
    /// <summary>
    /// These mirror the saved Config_* keys; booleans are written as "1" or "0" and any integer
    /// above zero reads back as true.
    /// </summary>
    protected bool m_bConfig_AutoStartup;
    protected bool m_bConfig_MinimizeToTrayOnGameStart;

    //UIBase
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);

        PlayAnimation("Show", 0.0f);
        _initUI();
        _refreshUI();
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    /// <summary>
    /// Returns how long the animation runs past the given delay: "Show" with fDelay 0 ends at 0.5
    /// and returns 0.5, while any other name returns 0.
    /// </summary>
    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fProcessDelay = fDelay;
        if (kAnimationName == "Show")
        {
            UI_Helper.DoTween_Fade_Default(m_kCanvasGroup, false, 0.5f);
            UI_Helper.DoTween_ScaleAnim_Default(m_kUINode, false, 0.5f, fProcessDelay);
            fProcessDelay += 0.5f;
        }
        return fProcessDelay - fDelay;
    }

    //UI逻辑
    protected void _initUI()
    {
        // Defaults apply when a key is missing from the settings file; a stored value must be
        // integer text or int.Parse throws.
        m_iConfig_MinimizeMode = 1;
        m_bConfig_AutoStartup = false;
        m_bConfig_MinimizeToTrayOnGameStart = false;

        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        string kMinimizeMode = UT_Helper.LoadTxtConfig(kConfigPath, "Config_MinimizeMode");
        if (kMinimizeMode != null)
        {
            m_iConfig_MinimizeMode = int.Parse(kMinimizeMode);
        }

        string kAutoStartup = UT_Helper.LoadTxtConfig(kConfigPath, "Config_AutoStartup");
        if (kAutoStartup != null)
        {
            m_bConfig_AutoStartup = int.Parse(kAutoStartup) > 0;
        }

        string kMinimizeToTrayOnGameStart = UT_Helper.LoadTxtConfig(kConfigPath, "Config_MinimizeToTrayOnGameStart");
        if (kMinimizeToTrayOnGameStart != null)
        {
            m_bConfig_MinimizeToTrayOnGameStart = int.Parse(kMinimizeToTrayOnGameStart) > 0;
        }

        string kGameDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        // Backslashes become forward slashes for display, the same as in _refreshUI.
        kGameDir = kGameDir.Replace("\\", "/");
        m_kInputField_GameDir.text = kGameDir;

        // The photo field starts from a default folder under the game directory; _refreshUI
        // replaces it only if a PhotoDir value has been saved.
        string kPhotoDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME) + "ro_Data/StreamingAssets/Users";
        kPhotoDir = kPhotoDir.Replace("\\", "/");
        m_kInputField_PhotoDir.text = kPhotoDir;

        RefreshDropdown();
        // Listeners are cleared first because _initUI runs on every Show; without this, each
        // reopening would add another handler and change the language several times per selection.
        m_kDropdown_Language.onValueChanged.RemoveAllListeners();
        m_kDropdown_Language.onValueChanged.AddListener
        (
            (int index) =>
            {
                // The chosen index selects an entry in validLanguages, whose strings are numeric
                // ELanguage values; the dropdown is then rebuilt so option names appear in the new
                // language.
                ELanguage target = (ELanguage)int.Parse(LC_Localization.Instance.validLanguages[index]);
                ChangeLanguage(target);

                RefreshDropdown();
            }
        );

        // Every Show opens on the general page, overriding the field's initial value.
        curPage = SettingPage.GeneralSetting;
    }

    //刷新界面
    protected void _refreshUI()
    {
        UT_Helper.SetActive(m_kGo_GeneralSetting, curPage == SettingPage.GeneralSetting);
        UT_Helper.SetActive(m_kGo_GameSetting, curPage == SettingPage.GameSetting);
        UT_Helper.SetActive(m_kGo_VersionInfo, curPage == SettingPage.VersionInfo);
        m_kTab_LeftTabGroup.SetTabSelect((ulong)curPage);
        m_kTabGroup_MinimizeMode.SetTabSelect((ulong)m_iConfig_MinimizeMode);
        m_kTab_AutoRunning.SetTabSelect(m_bConfig_AutoStartup);
        m_kTab_MinimizeToTrayOnGameStart.SetTabSelect(m_bConfig_MinimizeToTrayOnGameStart);

        //游戏目录
        string kGameDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        // An empty game path leaves the text set by _initUI in place, and the same holds below for
        // a PhotoDir that was never saved or is empty.
        if (string.IsNullOrEmpty(kGameDir) == false)
        {
            kGameDir = kGameDir.Replace("\\", "/");
            m_kInputField_GameDir.text = kGameDir;
        }

        //照片目录
        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        string kPhotoDir = UT_Helper.LoadTxtConfig(kConfigPath, "PhotoDir");
        if (string.IsNullOrEmpty(kPhotoDir) == false)
        {
            kPhotoDir = kPhotoDir.Replace("\\", "/");
            m_kInputField_PhotoDir.text = kPhotoDir;
        }

        //启动器版本号
        string kVersionFilePath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_VERSION);
        // The version label shows whatever the Version key in the launcher's version file holds.
        m_kText_Version.text = UT_Helper.LoadTxtConfig(kVersionFilePath, "Version");

        //语言选项
        m_kDropdown_Language.value = (int)LC_Localization.Instance.language;
    }

    //切换语言
    public void ChangeLanguage(ELanguage targetLanguage)
    {
        LC_Localization.Instance.ChangeLanguage(targetLanguage);
    }
    //刷新Dropdown（为了更新文字）
    public void RefreshDropdown()
    {
        // Options are rebuilt from validLanguages, each name looked up in the current language,
        // giving one option per listed language in the same order.
        m_kDropdown_Language.options.Clear();
        foreach(string szLanguage in LC_Localization.Instance.validLanguages)
        {
            Dropdown.OptionData option = new Dropdown.OptionData();
            ELanguage config_language = (ELanguage)(int.Parse(szLanguage));
            option.text = LC_Localization.Instance.Lang(config_language.ToString());
            m_kDropdown_Language.options.Add(option);
        }
        // The caption is set explicitly from the current language so it shows the new name at
        // once.
        m_kDropdown_Language.captionText.text = LC_Localization.Instance.Lang(LC_Localization.Instance.language.ToString());
    }

    #region 按钮处理
    //左侧选项：常规设置
    public void OnBtn_GeneralSetting()
    {
        curPage = SettingPage.GeneralSetting;
        _refreshUI();
    }

    //左侧选项：游戏设置
    public void OnBtn_GameSetting()
    {
        curPage = SettingPage.GameSetting;
        _refreshUI();
    }

    //左侧选项：版本信息
    public void OnBtn_VersionInfo()
    {
        curPage = SettingPage.VersionInfo;
        _refreshUI();
    }

    //浏览-更改拍照存储位置
    public void OnBtn_ChangePhotoDir()
    {
        // Whatever the folder picker returns is saved as PhotoDir; if it is empty, _refreshUI
        // keeps the field's previous text.
        string directoryPath = UT_WinDLL.GetDir();

        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        UT_Helper.SaveTxtConfig(kConfigPath, "PhotoDir", directoryPath);

        _refreshUI();
    }
    //游戏启动时操作
    public void OnTab_MinimizeMode(int iTab)
    {
        // The tab index becomes the minimize mode and is saved as decimal text, which _initUI
        // parses back on the next Show.
        m_iConfig_MinimizeMode = iTab;
        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        UT_Helper.SaveTxtConfig(kConfigPath, "Config_MinimizeMode", m_iConfig_MinimizeMode.ToString());

        _refreshUI();
    }
    //开机自启动
    public void OnTab_AutoStartup()
    {
        // Toggles the field rather than reading the tab, so each click flips the saved flag;
        // UT_WinDLL.SetAutoStartup is then given the new value.
        m_bConfig_AutoStartup = !m_bConfig_AutoStartup;
        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        UT_Helper.SaveTxtConfig(kConfigPath, "Config_AutoStartup", m_bConfig_AutoStartup ? "1" : "0");

        UT_WinDLL.SetAutoStartup(m_bConfig_AutoStartup);
        _refreshUI();
    }
    //游戏启动后最小化启动器至托盘
    public void OnTab_MinimizeToTrayOnGameStart()
    {
        m_bConfig_MinimizeToTrayOnGameStart = !m_bConfig_MinimizeToTrayOnGameStart;
        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        UT_Helper.SaveTxtConfig(kConfigPath, "Config_MinimizeToTrayOnGameStart", m_bConfig_MinimizeToTrayOnGameStart ? "1" : "0");

        _refreshUI();
    }
    #endregion

    //关闭
    public void OnBtn_Close()
    {
        Hide();
    }
}
