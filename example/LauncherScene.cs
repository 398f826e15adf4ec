using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Vuplex.WebView;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// 启动器场景：像Unity加载场景那样创建对象并设置其字段（Unity场景文件的替代）
/// </summary>
public static class LauncherScene
{
    /// <summary>
    /// 启动器的场景
    /// </summary>
    public static MainAPP Build()
    {
        MainAPP kApp = _ui<MainAPP>("MainAPP", null);
        kApp.m_kLauncherLogic = kApp.gameObject.AddComponent<LC_LauncherLogic>();

        UISys_Launcher kSys = _ui<UISys_Launcher>("UISys_Launcher", _ui<Canvas>("Canvas", null).transform);
        kSys.m_kCanvasGroup = kSys.gameObject.AddComponent<CanvasGroup>();
        kSys.m_kRTrans_UIRoot = (RectTransform)kSys.transform;
        kSys.m_kPage_Main = _buildMain(kSys.transform);
        kSys.m_kPage_Updater = _buildUpdater(kSys.transform);
        kSys.m_kPage_Prepare = _buildPrepare(kSys.transform);
        kSys.m_kCom_DialogTip = _buildDialogTip(kSys.transform);
        kApp.m_kUISys_Launcher = kSys;
        return kApp;
    }

    /// <summary>
    /// 推包工具的场景
    /// </summary>
    public static PCPublisher BuildPublisher()
    {
        PCPublisher kPublisher = _ui<PCPublisher>("PCPublisher", null);
        kPublisher.m_kUISys_PCPublisher = _ui<UISys_PCPublisher>("UISys_PCPublisher", _ui<Canvas>("Canvas", null).transform, false);
        return kPublisher;
    }

    static UIPage_Launcher_Main _buildMain(Transform kParent)
    {
        UIPage_Launcher_Main kPage = _ui<UIPage_Launcher_Main>("Page_Main", kParent);
        Transform kTrans = kPage.transform;
        kPage.m_kCanvasGroup = kPage.gameObject.AddComponent<CanvasGroup>();
        kPage.m_kImage_Bg = _ui<Image>("Image_Bg", kTrans);
        kPage.m_kText_GameVersion = _ui<Text>("Text_GameVersion", kTrans);
        kPage.m_kNode_TopLeft = _ui<RectTransform>("Node_TopLeft", kTrans);

        UICom_Launcher_TopBar kTopBar = kPage.m_kCom_TopBar = _ui<UICom_Launcher_TopBar>("TopBar", kTrans);
        kTopBar.m_kUINode = _ui<RectTransform>("TopBar_UINode", kTopBar.transform);
        kTopBar.m_kNode_TopLeft = kPage.m_kNode_TopLeft;
        kTopBar.m_kTabGroup = _tabGroup("TopBar_Tabs", kTopBar.transform, 1, 2);
        kTopBar.m_kTextGame = _ui<Text>("Text_Game", kTopBar.transform);
        kTopBar.m_kTextLive = _ui<Text>("Text_Live", kTopBar.transform);
        kTopBar.m_kGo_LiveTog = _ui<RectTransform>("LiveTog", kTopBar.transform).gameObject;
        kTopBar.m_kGo_LiveImage = _ui<Image>("LiveImage", kTopBar.transform).gameObject;

        //横幅：图片与页码的预制体
        UICom_Launcher_ShowCase kShowCase = kPage.m_kCom_ShowCase = _ui<UICom_Launcher_ShowCase>("ShowCase", kTrans);
        kShowCase.m_kUICom_Snap = kShowCase.gameObject.AddComponent<ContentScrollSnapHorizontal>();
        kShowCase.m_kRoot_Content = _ui<RectTransform>("ShowCase_Content", kShowCase.transform);
        kShowCase.m_kRoot_PageNo = _ui<RectTransform>("ShowCase_PageNo", kShowCase.transform);
        kShowCase.m_kButton_Pre = _ui<Button>("Btn_Pre", kShowCase.transform);
        kShowCase.m_kButton_Next = _ui<Button>("Btn_Next", kShowCase.transform);
        kShowCase.m_kCom_ImgPrefab = _ui<UICom_Launcher_ShowCaseImg>("ShowCaseImg", kShowCase.transform, false);
        kShowCase.m_kCom_ImgPrefab.m_kImage = kShowCase.m_kCom_ImgPrefab.gameObject.AddComponent<Image>();
        kShowCase.m_kCom_PageNoPrefab = _ui<UICom_Launcher_ShowCasePageNo>("ShowCasePageNo", kShowCase.transform, false);

        //公告：页签与条目的模板
        UICom_Launcher_Announce kAnnounce = kPage.m_kCom_Announce = _ui<UICom_Launcher_Announce>("Announce", kTrans);
        kAnnounce.m_kTrans_TogContent = _ui<RectTransform>("Announce_TogContent", kAnnounce.transform);
        kAnnounce.m_kTrans_TplContent = _ui<RectTransform>("Announce_TplContent", kAnnounce.transform);
        UICom_Launcher_AnnounceTog kTog = _ui<UICom_Launcher_AnnounceTog>("AnnounceTog", kAnnounce.transform, false);
        kTog.m_kToggle = kTog.gameObject.AddComponent<Toggle>();
        kTog.m_kText_TogggleName = _ui<Text>("Text_TogName", kTog.transform);
        kAnnounce.m_kGo_Tog = kTog.gameObject;
        UICom_Launcher_AnnounceTpl kTpl = _ui<UICom_Launcher_AnnounceTpl>("AnnounceTpl", kAnnounce.transform, false);
        kTpl.m_kText_CategoryName = _ui<Text>("Text_Category", kTpl.transform);
        kTpl.m_kText_Title = _ui<Text>("Text_Title", kTpl.transform);
        kTpl.m_kText_Time = _ui<Text>("Text_Time", kTpl.transform);
        kAnnounce.m_kGo_Template = kTpl.gameObject;
        kAnnounce.m_kUICom_Browser = _ui<Browser>("Announce_Browser", kAnnounce.transform);
        kAnnounce.m_kUICom_Browser_Hide = _ui<CanvasWebViewPrefab>("Announce_WebView", kAnnounce.transform, false);

        UICom_Launcher_WebViewer kWebViewer = kPage.m_kCom_WebViewer = _ui<UICom_Launcher_WebViewer>("WebViewer", kTrans, false);
        kWebViewer.m_kUICom_WebViewer = kWebViewer.gameObject.AddComponent<CanvasWebViewPrefab>();

        //游戏阶段面板
        UICom_Launcher_Stage_GameInstall kInstall = kPage.m_kCom_Stage_GameInstall = _ui<UICom_Launcher_Stage_GameInstall>("Stage_GameInstall", kTrans, false);
        kInstall.m_kNode_InstallDir = _ui<RectTransform>("Node_InstallDir", kInstall.transform);
        kInstall.m_kInput_InstallDir = _ui<InputField>("Input_InstallDir", kInstall.m_kNode_InstallDir);
        kInstall.m_kBtn_Install = _button("Btn_Install", kInstall.transform);
        kInstall.m_kBtn_Tool = _button("Btn_InstallTool", kInstall.transform);
        UICom_Launcher_Stage_GameUpdate kUpdate = kPage.m_kCom_Stage_GameUpdate = _ui<UICom_Launcher_Stage_GameUpdate>("Stage_GameUpdate", kTrans, false);
        kUpdate.m_kBtn_Update = _button("Btn_Update", kUpdate.transform);
        kUpdate.m_kBtn_Tool = _button("Btn_UpdateTool", kUpdate.transform);
        kPage.m_kCom_Stage_GameNormal = _ui<UICom_Launcher_Stage_GameNormal>("Stage_GameNormal", kTrans, false);
        //按钮的点击，如场景中所连
        kInstall.m_kBtn_Install.onButtonClick.AddListener(kInstall.OnBtn_Install);
        kInstall.m_kBtn_Tool.onButtonClick.AddListener(kPage.OnBtn_Tool);
        kUpdate.m_kBtn_Update.onButtonClick.AddListener(kUpdate.OnBtn_Update);
        kUpdate.m_kBtn_Tool.onButtonClick.AddListener(kPage.OnBtn_Tool);

        UICom_Launcher_GameDownloading kDownloading = kPage.m_kCom_GameDownloading = _ui<UICom_Launcher_GameDownloading>("GameDownloading", kTrans, false);
        kDownloading.m_kSlider_Progress = _ui<Slider>("Slider_Download", kDownloading.transform);
        kDownloading.m_kText_Progress = _ui<Text>("Text_DownloadProgress", kDownloading.transform);
        kDownloading.m_kText_DownloadSize = _ui<Text>("Text_DownloadSize", kDownloading.transform);
        kDownloading.m_kText_DowndSpeed = _ui<Text>("Text_DownloadSpeed", kDownloading.transform);
        kDownloading.m_kText_RemainingTime = _ui<Text>("Text_RemainingTime", kDownloading.transform);

        kPage.m_kCom_DialogSetting = _buildSetting(kTrans);

        UICom_Launcher_DialogTool kTool = kPage.m_kCom_DialogTool = _ui<UICom_Launcher_DialogTool>("DialogTool", kTrans);
        kTool.m_kCanvasGroup = kTool.gameObject.AddComponent<CanvasGroup>();
        kTool.m_kUINode = _ui<RectTransform>("DialogTool_UINode", kTool.transform);

        UICom_Launcher_DialogService kService = _ui<UICom_Launcher_DialogService>("DialogService", kTrans, false);
        kService.m_kCanvasGroup = kService.gameObject.AddComponent<CanvasGroup>();
        kService.m_kUINode = _ui<RectTransform>("DialogService_UINode", kService.transform);
        kService.m_kDropDown_QuestionType = _dropdown("Dropdown_QuestionType", kService.transform);
        kService.m_kDropDown_QuestionType.onValueChanged.AddListener(kService.OnEvent_SelectQuestionType);
        kService.m_kInputField_QuestionDetail = _ui<InputField>("Input_QuestionDetail", kService.transform);
        kService.m_kInputField_Email = _ui<InputField>("Input_Email", kService.transform);
        kService.m_kTip_SelectImage = _ui<RectTransform>("Tip_SelectImage", kService.transform);
        return kPage;
    }

    static UICom_Launcher_SettingPanel _buildSetting(Transform kParent)
    {
        UICom_Launcher_SettingPanel kSetting = _ui<UICom_Launcher_SettingPanel>("DialogSetting", kParent);
        Transform kTrans = kSetting.transform;
        kSetting.m_kCanvasGroup = kSetting.gameObject.AddComponent<CanvasGroup>();
        kSetting.m_kUINode = _ui<RectTransform>("DialogSetting_UINode", kTrans);
        kSetting.m_kTab_LeftTabGroup = _tabGroup("Setting_LeftTabs", kTrans, 1, 2, 3);
        kSetting.m_kGo_GeneralSetting = _ui<RectTransform>("GeneralSetting", kTrans).gameObject;
        kSetting.m_kGo_GameSetting = _ui<RectTransform>("GameSetting", kTrans).gameObject;
        kSetting.m_kGo_VersionInfo = _ui<RectTransform>("VersionInfo", kTrans).gameObject;
        kSetting.m_kDropdown_Language = _dropdown("Dropdown_Language", kSetting.m_kGo_GeneralSetting.transform);
        kSetting.m_kTabGroup_MinimizeMode = _tabGroup("MinimizeModeTabs", kSetting.m_kGo_GeneralSetting.transform, 1, 2);
        kSetting.m_kTab_AutoRunning = _ui<UI_Tab>("Tab_AutoRunning", kSetting.m_kGo_GeneralSetting.transform);
        kSetting.m_kTab_MinimizeToTrayOnGameStart = _ui<UI_Tab>("Tab_MinimizeToTrayOnGameStart", kSetting.m_kGo_GameSetting.transform);
        kSetting.m_kInputField_GameDir = _ui<InputField>("Input_GameDir", kSetting.m_kGo_GameSetting.transform);
        kSetting.m_kInputField_PhotoDir = _ui<InputField>("Input_PhotoDir", kSetting.m_kGo_GameSetting.transform);
        kSetting.m_kText_Version = _ui<Text>("Text_Version", kSetting.m_kGo_VersionInfo.transform);
        return kSetting;
    }

    static UIPage_Launcher_Updater _buildUpdater(Transform kParent)
    {
        UIPage_Launcher_Updater kPage = _ui<UIPage_Launcher_Updater>("Page_Updater", kParent);
        kPage.m_kNode_Downloading = _ui<RectTransform>("Node_Downloading", kPage.transform);
        kPage.m_kNode_Fail = _ui<RectTransform>("Node_Fail", kPage.transform);
        kPage.m_kSlider_Progress = _ui<Slider>("Slider_Updater", kPage.m_kNode_Downloading);
        kPage.m_kText_Progress = _ui<Text>("Text_UpdaterProgress", kPage.m_kNode_Downloading);
        kPage.m_kText_DownloadSize = _ui<Text>("Text_UpdaterSize", kPage.m_kNode_Downloading);
        kPage.m_kText_DownloadSpeed = _ui<Text>("Text_UpdaterSpeed", kPage.m_kNode_Downloading);
        kPage.m_kText_ErrorMsgTitle = _ui<Text>("Text_ErrorTitle", kPage.m_kNode_Fail);
        kPage.m_kText_ErrorMsgContent = _ui<Text>("Text_ErrorContent", kPage.m_kNode_Fail);
        return kPage;
    }

    static UIPage_Launcher_Prepare _buildPrepare(Transform kParent)
    {
        UIPage_Launcher_Prepare kPage = _ui<UIPage_Launcher_Prepare>("Page_Prepare", kParent);
        kPage.m_kUINode = _ui<RectTransform>("Prepare_UINode", kPage.transform);
        kPage.m_kSlider_Progress = _ui<Slider>("Slider_Prepare", kPage.m_kUINode);
        kPage.m_kText_Progress = _ui<Text>("Text_PrepareProgress", kPage.m_kUINode);
        kPage.m_kText_TipMsg = _ui<Text>("Text_PrepareTip", kPage.m_kUINode);
        return kPage;
    }

    static UICom_Launcher_DialogTip _buildDialogTip(Transform kParent)
    {
        UICom_Launcher_DialogTip kTip = _ui<UICom_Launcher_DialogTip>("DialogTip", kParent);
        kTip.m_kCanvasGroup = kTip.gameObject.AddComponent<CanvasGroup>();
        kTip.m_kUINode = _ui<RectTransform>("DialogTip_UINode", kTip.transform);
        kTip.m_kText_Title = _ui<Text>("Text_DialogTitle", kTip.m_kUINode);
        kTip.m_kText_Content = _ui<Text>("Text_DialogContent", kTip.m_kUINode);
        kTip.m_kNode_Btn_Cancel = _ui<RectTransform>("Btn_DialogCancel", kTip.m_kUINode);
        kTip.m_kNode_Btn_Confirm = _ui<RectTransform>("Btn_DialogConfirm", kTip.m_kUINode);
        kTip.m_kText_Btn_Cancel = _ui<Text>("Text_DialogCancel", kTip.m_kNode_Btn_Cancel);
        kTip.m_kText_Btn_Confirm = _ui<Text>("Text_DialogConfirm", kTip.m_kNode_Btn_Confirm);
        return kTip;
    }

    //页签组：子节点为带ID的页签
    static UI_TabGroup _tabGroup(string strName, Transform kParent, params int[] kIDs)
    {
        UI_TabGroup kGroup = _ui<UI_TabGroup>(strName, kParent);
        foreach (int iID in kIDs)
        {
            _ui<UI_Tab>(strName + "_" + iID, kGroup.transform).m_ullIdentifyID = (ulong)iID;
        }
        return kGroup;
    }

    static UI_Com_CustomButton _button(string strName, Transform kParent)
    {
        UI_Com_CustomButton kButton = _ui<UI_Com_CustomButton>(strName, kParent);
        kButton.gameObject.AddComponent<UI_Com_ButtonEffect>();
        return kButton;
    }

    static Dropdown _dropdown(string strName, Transform kParent)
    {
        Dropdown kDropdown = _ui<Dropdown>(strName, kParent);
        kDropdown.captionText = _ui<Text>(strName + "_Caption", kDropdown.transform);
        return kDropdown;
    }

    //场景中的一个对象及其组件
    static T _ui<T>(string strName, Transform kParent, bool bActive = true) where T : Component
    {
        GameObject kGo = new GameObject(strName);
        if (kParent != null)
        {
            kGo.transform.SetParent(kParent, false);
        }
        kGo.SetActive(bActive);
        return typeof(T) == typeof(RectTransform) ? kGo.GetComponent<T>() : kGo.AddComponent<T>();
    }
}
