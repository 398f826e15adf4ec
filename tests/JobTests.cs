using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/JOBS.md, driven as the player drives the example: the scene built and started
// against the stand-in server, handlers called as the input lines call them
public class JobTests
{
    /// <summary>
    /// Nearly every job starts from a fresh launcher that stops at the install stage.
    /// </summary>
    const enum_Launcher_StageType NEED_INSTALL = enum_Launcher_StageType.ST_GAME_NEED_INSTALL;

    static string _read(string strPath, string strKey)
    {
        return UT_Helper.LoadTxtConfig(strPath, strKey);
    }

    static List<string> _texts<T>(Transform kRoot, Func<T, string> kText) where T : Component
    {
        return kRoot.GetComponentsInChildren<T>().Select(kText).ToList();
    }

    [Fact]
    public void Job01_Start_PreparesAndReachesTheInstallPanel()
    {
        using (LauncherWorld w = new LauncherWorld())
        {
            // One frame in, the Prepare page shows a percentage and the main page is still hidden.
            w.Frames(1);
            Assert.True(w.m_kApp.m_kUISys_Launcher.m_kPage_Prepare.gameObject.activeInHierarchy);
            Assert.False(w.Main.gameObject.activeInHierarchy);
            Assert.EndsWith("%", w.m_kApp.m_kUISys_Launcher.m_kPage_Prepare.m_kText_Progress.text);
            Assert.Contains(Player.Objects, go => go.name == "ThinkingAnalytics");
            Assert.Equal(1280, Screen.width);
            // The window is 757 high, not the 720 the Screen stub starts with. Job19 shows that
            // the publisher alone keeps 720.
            Assert.Equal(757, Screen.height);

            w.Started(NEED_INSTALL);
            Assert.Equal("Version=1.0.0", File.ReadAllText("_temp/LauncherData/version.txt").Trim());
            Assert.True(File.Exists("_temp/LauncherData/filelist.txt"));
            Assert.Equal("1.0.0_0", w.Logic.PCInfo.targetVersion);
            Assert.Equal(LoadingState.FINISH, w.Logic.LoadingInfo.m_eState);
            Assert.False(w.m_kApp.m_kUISys_Launcher.m_kPage_Prepare.gameObject.activeInHierarchy);
            Assert.True(w.Main.gameObject.activeInHierarchy);
            Assert.True(w.Main.m_kCom_Stage_GameInstall.gameObject.activeInHierarchy);
            // With no GameDir saved, the install folder defaults to the launcher folder plus
            // "/ROO_PC/".
            Assert.Equal(w.m_strLauncherDir + "/ROO_PC/", w.Main.m_kCom_Stage_GameInstall.m_kInput_InstallDir.text);
            Assert.NotNull(w.Main.m_kImage_Bg.sprite);
            // A fresh start opens no dialog.
            Assert.Equal("", w.Dialog);
        }
    }

    [Fact]
    public void Job02_UpdateTheLauncher_DownloadsMergesAndRestarts()
    {
        using (LauncherWorld w = new LauncherWorld(strData =>
        {
            File.WriteAllText(strData + "/LauncherData/version.txt", "Version=1.1.0\n");
            Directory.CreateDirectory(strData + "/LauncherData/Launcher_Data");
            File.WriteAllText(strData + "/LauncherData/Launcher_Data/new.txt", "new launcher file");
            File.WriteAllText(strData + "/LauncherData/playersetting.ini", "Config_MinimizeMode=2\nGameDir=ROO_PC/\n");
        }))
        {
            // A local GameDir is saved before the update, to check that it survives the merge.
            UT_Helper.SaveTxtConfig("playersetting.ini", "GameDir", "C:Games/ROO_PC/");
            w.Started(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE);
            Assert.Contains("the launcher must be updated", w.Dialog);
            Assert.Contains("Target version: 1.1.0", w.Dialog);
            Assert.True(w.m_kApp.m_kUISys_Launcher.m_kPage_Updater.gameObject.activeInHierarchy);

            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_LAUNCHER_WAIT_RESTART);
            Assert.Equal("new launcher file", File.ReadAllText("_updater/cache/Launcher_Data/new.txt"));
            // Keys the local file lacks come from the server copy, and keys it has keep their
            // local value. The server copy is not left in the cache.
            Assert.Equal("2", _read("playersetting.ini", "Config_MinimizeMode"));
            Assert.Equal("C:Games/ROO_PC/", _read("playersetting.ini", "GameDir"));
            Assert.False(File.Exists("_updater/cache/playersetting.ini"));
            w.Frames(2);
            Assert.Contains("restart the launcher", w.Dialog);

            // The second confirm writes the new version and quits. The new files appear in
            // Launcher_Data only later, hence WaitFor.
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            Assert.Equal("1.1.0", _read("version.txt", "Version"));
            Assert.True(Player.IsQuit);
            TestWorld.WaitFor(() => File.Exists("Launcher_Data/new.txt"));
        }
    }

    [Fact]
    public void Job03_ChooseTheInstallFolder_ShownOrRefused()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.m_kAnswers.Enqueue("C:Games");
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_ChangeInstallDir");
            w.Frames(2);
            // The chosen folder "C:Games" becomes "C:Games/ROO_PC/".
            Assert.Equal("C:Games/ROO_PC/", LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME));
            Assert.Equal("C:Games/ROO_PC/", w.Main.m_kCom_Stage_GameInstall.m_kInput_InstallDir.text);

            // A folder that does not exist is refused with a dialog, and the earlier choice stays.
            w.m_kAnswers.Enqueue(w.m_strRoot + "/no/such/folder");
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_ChangeInstallDir");
            w.Frames(2);
            Assert.Contains("cannot be written", w.Dialog);
            Assert.Equal("C:Games/ROO_PC/", LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME));
        }
    }

    [Fact]
    public void Job04_InstallTheGame_DownloadsUnzipsAndSavesTheVersion()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            bool bProgressShown = false;
            w.m_kAnswers.Enqueue("C:Games");
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_ChangeInstallDir");
            w.Input("Btn_Install.OnPointerClick");
            Assert.Equal(enum_Launcher_StageType.ST_GAME_INSTALLING, w.Logic.CurrentStageType);
            // The downloading widget shows only while installing, so its '%' text is sampled on
            // every step rather than checked at the end.
            w.StepUntil(() =>
            {
                bProgressShown |= w.Main.m_kCom_GameDownloading.gameObject.activeInHierarchy && w.Main.m_kCom_GameDownloading.m_kText_Progress.text.EndsWith("%");
                return w.Logic.CurrentStageType != enum_Launcher_StageType.ST_GAME_INSTALLING;
            });
            Assert.True(bProgressShown);
            Assert.Equal("C:Games/ROO_PC/", _read("playersetting.ini", "GameDir"));
            // The stage is not NORMAL: the server also has the patch 1.0.0_1, so a fresh install
            // still needs an update.
            Assert.Equal(enum_Launcher_StageType.ST_GAME_NEED_UPDATE, w.Logic.CurrentStageType);
            Assert.Equal("build 1.0.0_0", File.ReadAllText(w.GameDir + "ro_Data/StreamingAssets/data.txt").Trim());
            Assert.True(File.Exists(w.GameDir + "ro.exe"));
            Assert.Equal("1.0.0_0", _read(w.GameDir + "version.txt", "Version"));
            // Neither the package zip nor its unpacked files stay in _temp/GameData.
            Assert.False(File.Exists("_temp/GameData/temp.zip"));
            Assert.False(File.Exists("_temp/GameData/ro.exe"));
        }
    }

    [Fact]
    public void Job05_UpdateTheGame_UnzipsThePatchOverTheGame()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.Install();
            Assert.Contains("The game needs an update", w.Dialog);
            Assert.Contains("Target version: 1.0.0_1", w.Dialog);
            // Cancel only closes the dialog; the page's own Update button then applies the same
            // patch.
            w.Input("UICom_Launcher_DialogTip.OnBtn_Cancel");
            w.Frames(2);
            Assert.True(w.Main.m_kCom_Stage_GameUpdate.gameObject.activeInHierarchy);
            w.Input("Btn_Update.OnPointerClick");
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_GAME_NORMAL);
            // The patch replaces data.txt and adds resources.txt.
            Assert.Equal("build 1.0.0_1", File.ReadAllText(w.GameDir + "ro_Data/StreamingAssets/data.txt").Trim());
            Assert.True(File.Exists(w.GameDir + "ro_Data/StreamingAssets/resources.txt"));
            Assert.Equal("1.0.0_1", _read(w.GameDir + "version.txt", "Version"));
            w.Frames(2);
            Assert.True(w.Main.m_kCom_Stage_GameNormal.gameObject.activeInHierarchy);
            Assert.Equal("1.0.0_1", w.Main.m_kText_GameVersion.text);
        }
    }

    [Fact]
    public void Job06_Play_StartsTheGameOrSaysWhy()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.Install();
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_GAME_NORMAL);
            File.WriteAllText("gclid.txt", "gclid-123");
            // With this set, starting the game also quits the launcher.
            UT_Helper.SaveTxtConfig("playersetting.ini", "Config_ExitWhenStartGame", "1");

            w.Input("UICom_Launcher_Stage_GameNormal.OnBtn_Play");
            // The test waits until started.txt shows up in the game folder. By then the launcher's
            // gclid.txt must be in StreamingAssets.
            TestWorld.WaitFor(() => File.Exists(w.GameDir + "started.txt"));
            Assert.Equal("gclid-123", File.ReadAllText(w.GameDir + "ro_Data/StreamingAssets/gclid.txt"));
            Assert.True(Player.IsQuit);

            //a newer version gives the update dialog instead
            UT_Helper.SaveTxtConfig(w.GameDir + "version.txt", "Version", "1.0.0_0");
            w.Input("UICom_Launcher_Stage_GameNormal.OnBtn_Play");
            w.Frames(2);
            Assert.Equal(enum_Launcher_StageType.ST_GAME_NEED_UPDATE, w.Logic.CurrentStageType);
            Assert.Contains("The game needs an update", w.Dialog);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Cancel");

            //no ro.exe: the error dialog
            UT_Helper.SaveTxtConfig(w.GameDir + "version.txt", "Version", "1.0.0_1");
            // The version matches again, so only the missing ro.exe can stop the start.
            File.Delete(w.GameDir + "ro.exe");
            w.Input("UICom_Launcher_Stage_GameNormal.OnBtn_Play");
            w.Frames(2);
            Assert.Contains("The game cannot start", w.Dialog);
        }
    }

    [Fact]
    public void Job07_Repair_FetchesTheWholePackageAgain()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.Install();
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_GAME_NORMAL);
            // This damages a file the patch wrote, for repair to restore.
            File.WriteAllText(w.GameDir + "ro_Data/StreamingAssets/resources.txt", "damaged");

            w.Input("UIPage_Launcher_Main.OnBtn_Tool");
            w.Input("UICom_Launcher_DialogTool.OnBtn_GameRepair");
            Assert.False(w.Main.m_kCom_DialogTool.gameObject.activeInHierarchy);
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_GAME_NEED_UPDATE);
            // Repair resets the version to 0.0.0_0, which compares as a whole-package difference
            // (see ComparePCVersion in HelperTests). Confirming therefore fetches the full package
            // over the damaged file.
            Assert.Equal("0.0.0_0", _read(w.GameDir + "version.txt", "Version"));
            w.Frames(2);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            w.StepUntil(() => _read(w.GameDir + "version.txt", "Version") == "1.0.0_0");
            Assert.NotEqual("damaged", File.ReadAllText(w.GameDir + "ro_Data/StreamingAssets/resources.txt"));
        }
    }

    [Fact]
    public void Job08_DeleteTheGameFiles_BackToInstall()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.Install();
            w.Input("UICom_Launcher_DialogTip.OnBtn_Cancel");
            // The tool dialog's delete button is used straight after cancelling the update dialog.
            w.Input("UICom_Launcher_DialogTool.OnBtn_ClearDownloadAssets");
            w.Frames(2);
            Assert.Contains("Delete the game files?", w.Dialog);
            // This is a question, so the Cancel button shows, unlike the notices of Job16.
            Assert.True(w.Tip.m_kNode_Btn_Cancel.gameObject.activeSelf);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            // Checked before any frame passes: the game folder is gone as soon as Confirm returns,
            // and the stage is back at install.
            Assert.False(Directory.Exists(w.GameDir));
            Assert.Equal(NEED_INSTALL, w.Logic.CurrentStageType);
            w.Frames(2);
            Assert.Contains("have been deleted", w.Dialog);
            Assert.True(w.Main.m_kCom_Stage_GameInstall.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void Job09_CheckForANewLauncher_PreparesAgain()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            // The server now offers launcher 1.2.0. Checking goes straight back to Prepare, and
            // Prepare then finds the update.
            File.WriteAllText(w.m_strDataDir + "/LauncherData/version.txt", "Version=1.2.0\n");
            w.Input("UICom_Launcher_DialogTool.OnBtn_CheckLauncherVersion");
            Assert.Equal(enum_Launcher_StageType.ST_PREPARE, w.Logic.CurrentStageType);
            w.Started(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE);
            Assert.Contains("Target version: 1.2.0", w.Dialog);
        }
    }

    [Fact]
    public void Job10_Settings_PagesTabsAndSavedChoices()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            UICom_Launcher_SettingPanel kSetting = w.Main.m_kCom_DialogSetting;
            w.Input("UICom_Launcher_TopBar.OnBtn_Setting");
            Assert.True(kSetting.gameObject.activeInHierarchy);
            Assert.True(kSetting.m_kGo_GeneralSetting.activeSelf);
            Assert.Equal("1.0.0", kSetting.m_kText_Version.text);
            Assert.Equal(w.m_strLauncherDir + "/ROO_PC/", kSetting.m_kInputField_GameDir.text);

            w.Input("UICom_Launcher_SettingPanel.OnBtn_VersionInfo");
            Assert.True(kSetting.m_kGo_VersionInfo.activeSelf);
            Assert.False(kSetting.m_kGo_GeneralSetting.activeSelf);
            w.Input("UICom_Launcher_SettingPanel.OnBtn_GameSetting");
            Assert.True(kSetting.m_kGo_GameSetting.activeSelf);

            // A number after the handler name is passed as its argument, here mode 2.
            w.Input("UICom_Launcher_SettingPanel.OnTab_MinimizeMode 2");
            w.Input("UICom_Launcher_SettingPanel.OnTab_AutoStartup");
            w.Input("UICom_Launcher_SettingPanel.OnTab_MinimizeToTrayOnGameStart");
            Assert.Equal("2", _read("playersetting.ini", "Config_MinimizeMode"));
            Assert.Equal("1", _read("playersetting.ini", "Config_AutoStartup"));
            Assert.Equal("1", _read("playersetting.ini", "Config_MinimizeToTrayOnGameStart"));
            Assert.True(kSetting.m_kTab_AutoRunning.GetTabSelect());

            // The queued answer becomes the photo folder as typed, with nothing appended, unlike
            // the game folder.
            w.m_kAnswers.Enqueue("/home/player/Photos");
            w.Input("UICom_Launcher_SettingPanel.OnBtn_ChangePhotoDir");
            Assert.Equal("/home/player/Photos", kSetting.m_kInputField_PhotoDir.text);
            w.Input("UICom_Launcher_SettingPanel.OnBtn_Close");
            Assert.False(kSetting.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void Job11_ChangeTheLanguage_TranslatesAndReloads()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.Input("UIPage_Launcher_Main.OnBtn_Setting");
            Dropdown kDropdown = w.Main.m_kCom_DialogSetting.m_kDropdown_Language;
            Assert.Equal(new[] { "简体中文", "繁體中文", "English" }, kDropdown.options.Select(o => o.text));
            // Language 2 from the fresh settings is English, the third option.
            Assert.Equal(2, kDropdown.value);
            Assert.Contains("Newest", _texts<Text>(w.Main.m_kCom_Announce.m_kTrans_TogContent, t => t.text));

            //a line without the index or naming no control changes nothing
            w.Input("pick Dropdown_Language");
            w.Input("pick Dropdown_Languages 0");
            w.Input("fill Input_Languages x");
            Assert.Equal(2, kDropdown.value);
            // Picking index 0 saves "0" and switches to Simplified Chinese. Texts already shown
            // are translated again: announce tabs, news titles and the dropdown caption.
            w.Input("pick Dropdown_Language 0");
            Assert.Equal("0", _read("playersetting.ini", "Language"));
            Assert.Equal(MoonCommonLib.ELanguage.SimplifiedChinese, LC_Localization.Instance.language);
            Assert.Equal("确认", LC_Localization.Instance.Lang("Confirm"));
            Assert.Contains("最新", _texts<Text>(w.Main.m_kCom_Announce.m_kTrans_TogContent, t => t.text));
            Assert.Contains("6月12日服务器维护公告", _texts<Text>(w.Main.m_kCom_Announce.m_kTrans_TplContent, t => t.text));
            Assert.Equal("简体中文", kDropdown.captionText.text);
        }
    }

    [Fact]
    public void Job12_Banners_TurnPauseOpenAndJump()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            UICom_Launcher_ShowCase kShowCase = w.Main.m_kCom_ShowCase;
            // The banner images arrive in the background, so the test steps until all three have a
            // sprite. There is one page mark per banner.
            w.StepUntil(() => kShowCase.m_kRoot_Content.GetComponentsInChildren<UICom_Launcher_ShowCaseImg>().All(i => i.m_kImage.sprite != null));
            Assert.Equal(3, kShowCase.m_kRoot_Content.GetComponentsInChildren<UICom_Launcher_ShowCaseImg>().Length);
            Assert.Equal(3, kShowCase.m_kRoot_PageNo.GetComponentsInChildren<UICom_Launcher_ShowCasePageNo>().Length);

            // 180 frames are enough for the banners to turn on their own, away from page 0.
            w.Frames(6 * 30);
            Assert.NotEqual(0, kShowCase.m_kUICom_Snap.LerpTargetIndex);

            // While the pointer is over a banner, the page holds for 150 frames.
            w.Input("UICom_Launcher_ShowCaseImg.OnPointerEnter");
            int iPage = kShowCase.m_kUICom_Snap.LerpTargetIndex;
            w.Frames(5 * 30);
            Assert.Equal(iPage, kShowCase.m_kUICom_Snap.LerpTargetIndex);
            w.Input("UICom_Launcher_ShowCaseImg.OnPointerExit");

            w.Input("UICom_Launcher_ShowCaseImg.OnBtn_Click");
            Assert.Equal("https://ro.example.com/event/summer-festival", Application.lastOpenedURL);
            // "#2" picks the second control of that type. Page mark #3 leads to index 2, as
            // indices start at 0.
            w.Input("UICom_Launcher_ShowCaseImg#2.OnBtn_Click");
            Assert.Equal("https://ro.example.com/event/login-bonus", Application.lastOpenedURL);
            w.Input("UICom_Launcher_ShowCasePageNo#3.OnBtn_Click");
            Assert.Equal(2, kShowCase.m_kUICom_Snap.LerpTargetIndex);
        }
    }

    [Fact]
    public void Job13_News_CategoriesListAndLinks()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            UICom_Launcher_Announce kAnnounce = w.Main.m_kCom_Announce;
            Assert.Equal(new[] { "Newest", "Notices", "Events", "Updates" }, _texts<Text>(kAnnounce.m_kTrans_TogContent, t => t.text));
            UICom_Launcher_AnnounceTpl[] kItems = kAnnounce.m_kTrans_TplContent.GetComponentsInChildren<UICom_Launcher_AnnounceTpl>();
            Assert.Equal(3, kItems.Length);
            Assert.Equal("The summer festival begins", kItems[0].m_kText_Title.text);
            // The date is built with the same helper, so the expected "month/day" follows the
            // machine's time zone.
            Assert.Equal(UT_Helper.TimeStampToDate(1750219200).Month + "/" + UT_Helper.TimeStampToDate(1750219200).Day, kItems[0].m_kText_Time.text);

            // This picks the fourth tab, Updates; a frame passes before the list is rebuilt.
            w.Input("UICom_Launcher_AnnounceTog#4.Select True");
            w.Frames(1);
            kItems = kAnnounce.m_kTrans_TplContent.GetComponentsInChildren<UICom_Launcher_AnnounceTpl>();
            Assert.All(kItems, i => Assert.Equal("Updates", i.m_kText_CategoryName.text));
            // Item #1 of the filtered list is news 3.
            w.Input("UICom_Launcher_AnnounceTpl#1.OpenUrl");
            Assert.Equal("https://ro.example.com/news/3", Application.lastOpenedURL);

            w.Input("UICom_Launcher_Announce.OnBtn_News");
            Assert.Equal("https://ro.example.com/news", Application.lastOpenedURL);
        }
    }

    [Fact]
    public void Job14_TopBar_TabsLiveWindowAndClose()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            UICom_Launcher_TopBar kTopBar = w.Main.m_kCom_TopBar;
            Assert.True(kTopBar.m_kGo_LiveTog.activeSelf);
            Assert.True(kTopBar.m_kGo_LiveImage.activeSelf);

            w.Input("UICom_Launcher_TopBar.OnBtn_LivePage");
            Assert.True(w.Main.m_kCom_WebViewer.gameObject.activeInHierarchy);
            // There are two tabs, normal first, and the live tab is now selected.
            Assert.Equal(new[] { false, true }, kTopBar.m_kTabGroup.GetComponentsInChildren<UI_Tab>().Select(t => t.GetTabSelect()));
            w.Input("UICom_Launcher_TopBar.OnBtn_NormalPage");
            Assert.False(w.Main.m_kCom_WebViewer.gameObject.activeInHierarchy);

            w.Input("UICom_Launcher_TopBar.OnBtn_Maximize");
            // Maximize toggles, so a second press restores the width of 1280.
            w.Input("UICom_Launcher_TopBar.OnBtn_Maximize");
            Assert.Equal(1280, Screen.width);
            w.Input("UICom_Launcher_TopBar.OnBtn_Minimize");
            w.Input("UICom_Launcher_TopBar.OnBtn_Service");
            Assert.Equal("https://ro.example.com/service", Application.lastOpenedURL);
            w.Input("UICom_Launcher_TopBar.OnBtn_Setting");
            Assert.True(w.Main.m_kCom_DialogSetting.gameObject.activeInHierarchy);

            // With the fresh minimise setting, Exit opens no dialog. With mode 2 it asks first,
            // and only Confirm quits.
            w.Input("UICom_Launcher_TopBar.OnBtn_Exit");
            w.Frames(2);
            Assert.Equal("", w.Dialog);
            UT_Helper.SaveTxtConfig("playersetting.ini", "Config_MinimizeMode", "2");
            w.Input("UICom_Launcher_TopBar.OnBtn_Exit");
            w.Frames(2);
            Assert.Contains("Close the launcher?", w.Dialog);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            Assert.True(Player.IsQuit);
        }
    }

    [Fact]
    public void Job15_MainPage_LinksBackgroundAndDrag()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            // The number picks the channel; 3 is the Discord link here.
            w.Input("UIPage_Launcher_Main.OnBtn_Channel 3");
            Assert.Equal("https://ro.example.com/channel/discord", Application.lastOpenedURL);
            w.Input("UIPage_Launcher_Main.OnBtn_Site");
            Assert.Equal("https://ro.example.com/", Application.lastOpenedURL);
            w.Input("UIPage_Launcher_Main.OnBtn_Recharge");
            Assert.Equal("https://ro.example.com/recharge", Application.lastOpenedURL);
            w.Input("UIPage_Launcher_Main.OnBtn_Spark");
            // The highlight link ends with the launcher version 1.0.0.
            Assert.Equal("https://ro.example.com/highlight/1.0.0", Application.lastOpenedURL);
            // The background image is as wide as the window.
            Assert.Equal(Screen.width, w.Main.m_kImage_Bg.sprite.texture.width);

            // Dragging is only checked not to throw; the stub cursor never moves.
            w.Main.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData());
            w.Main.OnDrag(new UnityEngine.EventSystems.PointerEventData());
        }
    }

    [Fact]
    public void Job16_Dialogs_QueueOneAtATime()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            // Two dialogs are raised at once; the second waits until the first is confirmed.
            UT_Helper.ShowNotifyDialog("first", enum_EventType.ET_DEFAULT_ERROR);
            UT_Helper.ShowNotifyDialog("second", enum_EventType.ET_FATAL_ERROR);
            w.Frames(2);
            Assert.Equal("Notice: first", w.Dialog);
            // A notice has only the Confirm button. Confirming a default error keeps the launcher
            // running, while confirming a fatal one quits it.
            Assert.False(w.Tip.m_kNode_Btn_Cancel.gameObject.activeSelf);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            Assert.False(Player.IsQuit);
            w.Frames(2);
            Assert.Equal("Error: second", w.Dialog);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            Assert.True(Player.IsQuit);
        }
    }

    [Fact]
    public void Job17_Feedback_ImageAndRefusals()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.Input("UICom_Launcher_DialogService.Show");
            UICom_Launcher_DialogService kService = w.Main.GetComponentsInChildren<UICom_Launcher_DialogService>()[0];
            // There are four question types, and the image tip stays hidden until a file is
            // chosen.
            Assert.Equal(4, kService.m_kDropDown_QuestionType.options.Count);
            Assert.False(kService.m_kTip_SelectImage.gameObject.activeSelf);

            // Three bytes that are no image are still taken as the chosen file.
            File.WriteAllBytes("shot.png", new byte[] { 1, 2, 3 });
            w.m_kAnswers.Enqueue("shot.png");
            w.Input("UICom_Launcher_DialogService.OnBtn_SelectImage");
            Assert.True(kService.m_kTip_SelectImage.gameObject.activeSelf);

            // "fill" types into an input field by name. Each refusal comes as a dialog that must
            // be confirmed away before the next try.
            w.Input("fill Input_QuestionDetail too short");
            w.Input("fill Input_Email player@example.com");
            w.Input("UICom_Launcher_DialogService.OnBtn_Confirm");
            w.Frames(2);
            Assert.Contains("问题描述太短", w.Dialog);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");

            w.Input("fill Input_QuestionDetail The game stops at the loading screen.");
            // "player@example" is refused; "first.last@my-mail.example.com" passes and the dialog
            // closes.
            w.Input("fill Input_Email player@example");
            w.Input("UICom_Launcher_DialogService.OnBtn_Confirm");
            w.Frames(2);
            Assert.Contains("邮箱地址不对", w.Dialog);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");

            w.Input("fill Input_Email first.last@my-mail.example.com");
            w.Input("UICom_Launcher_DialogService.OnBtn_Confirm");
            Assert.False(kService.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void Job18_Widgets_ClickDoubleClickLongPressAndTabs()
    {
        // The widgets are tested on a bare scene, not the launcher's.
        Player.Reset();
        Player.BeginScene();
        UI_Com_CustomButton kButton = new GameObject("Button").AddComponent<UI_Com_CustomButton>();
        UI_Com_ButtonEffect kEffect = kButton.gameObject.AddComponent<UI_Com_ButtonEffect>();
        UI_TabGroup kGroup = new GameObject("Tabs").AddComponent<UI_TabGroup>();
        for (int i = 1; i <= 3; i++)
        {
            UI_Tab kTab = new GameObject("Tab" + i).AddComponent<UI_Tab>();
            kTab.m_ullIdentifyID = (ulong)i;
            kTab.transform.SetParent(kGroup.transform, false);
        }
        Player.StartScene();
        int iClick = 0, iDouble = 0, iLong = 0;
        kButton.onButtonClick.AddListener(() => iClick++);
        kButton.onDoubleClick.AddListener(() => iDouble++);
        kButton.onLongPress.AddListener(() => iLong++);
        UnityEngine.EventSystems.PointerEventData kData = new UnityEngine.EventSystems.PointerEventData();
        Player.Step();

        // Two clicks in the same frame count as two clicks and one double click.
        kButton.OnPointerClick(kData);
        kButton.OnPointerClick(kData);
        Assert.Equal(2, iClick);
        Assert.Equal(1, iDouble);

        kButton.OnPointerClick(kData);
        // Clicks 60 steps apart are not a double click.
        for (int i = 0; i < 60; i++) Player.Step();
        kButton.OnPointerClick(kData);
        Assert.Equal(1, iDouble);

        // Released after 20 steps, a press gives no long press however long after. Held for 70
        // steps, it gives one.
        kButton.OnPointerDown(kData);
        for (int i = 0; i < 20; i++) Player.Step();
        kButton.OnPointerUp(kData);
        for (int i = 0; i < 70; i++) Player.Step();
        Assert.Equal(0, iLong);
        kButton.OnPointerDown(kData);
        for (int i = 0; i < 70; i++) Player.Step();
        Assert.Equal(1, iLong);

        // A disabled button counts no click (iClick stays 4) and turns its effect off.
        kButton.ButtonEnable = false;
        kButton.OnPointerClick(kData);
        Assert.Equal(4, iClick);
        Assert.False(kEffect.m_bEnable);

        kEffect.m_bEnable = true;
        // The click effect scales up for a moment and is back at 1 within 30 steps.
        kEffect.OnPointerClick(kData);
        Player.Step();
        Assert.True(kButton.transform.localScale.x > 1f);
        for (int i = 0; i < 30; i++) Player.Step();
        Assert.Equal(1f, kButton.transform.localScale.x, 3);

        // Tabs are picked by m_ullIdentifyID, so ID 2 is the second child.
        kGroup.SetTabSelect(2);
        Assert.Equal(new[] { false, true, false }, kGroup.GetComponentsInChildren<UI_Tab>().Select(t => t.GetTabSelect()));
        // An invalid tab stays invalid when the group picks it, and the tab picked before is
        // cleared.
        kGroup.GetComponentsInChildren<UI_Tab>()[0].SetTabSelect(UI_Helper.TabState.TS_INVALID);
        kGroup.SetTabSelect(1);
        Assert.Equal(UI_Helper.TabState.TS_INVALID, kGroup.GetComponentsInChildren<UI_Tab>()[0].TabState);
        Assert.False(kGroup.GetComponentsInChildren<UI_Tab>()[1].GetTabSelect());
        // Reset runs before the launcher world builds its own scene.
        Player.Reset();

        //the launcher's install buttons: disabled while installing, their clicks do nothing
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            w.m_kAnswers.Enqueue("C:Games");
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_ChangeInstallDir");
            w.Input("Btn_Install.OnPointerClick");
            w.Frames(1);
            UI_Com_CustomButton kInstall = w.Main.m_kCom_Stage_GameInstall.m_kBtn_Install;
            Assert.False(kInstall.ButtonEnable);
            // The listener would count a click, but iClick must stay 4: the disabled Install
            // button ignores clicks. The tool button opens nothing while installing.
            kInstall.onButtonClick.AddListener(() => iClick++);
            w.Input("Btn_Install.OnPointerClick");
            w.Input("Btn_InstallTool.OnPointerClick");
            Assert.Equal(4, iClick);
            Assert.False(w.Main.m_kCom_DialogTool.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void Job19_PublisherStart_WindowUIAndEvents()
    {
        Player.Reset();
        Player.BeginScene();
        PCPublisher kPublisher = LauncherScene.BuildPublisher();
        Player.StartScene();
        Player.Step();
        // Built alone, the publisher keeps the stub's 1280x720.
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        Assert.True(kPublisher.m_kUISys_PCPublisher.gameObject.activeInHierarchy);
        Assert.Same(kPublisher, PCPublisher.Instance);

        PCPublisher.Instance.NotifyEvent(new LC_Event { m_eEventType = enum_EventType.ET_DEFAULT_ERROR });
        // m_kEventList is private and read by reflection, so renaming the field breaks this test.
        System.Collections.IList kEvents = (System.Collections.IList)typeof(UISys_PCPublisher)
            .GetField("m_kEventList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(kPublisher.m_kUISys_PCPublisher);
        Assert.Single(kEvents);
        Player.Reset();
    }

    [Fact]
    public void Job20_LibraryCalls_CopyFolderAnalyticsAndHashText()
    {
        string strDir = TestWorld.NewTempDir();
        try
        {
            Directory.CreateDirectory(strDir + "/from/sub");
            File.WriteAllText(strDir + "/from/a.txt", "a");
            File.WriteAllText(strDir + "/from/sub/b.txt", "b");
            // true makes this a move, so the source folder is gone afterwards. The source ends
            // with '/', the target does not.
            LC_LauncherFileHelper.CopyFolder(strDir + "/from/", strDir + "/to", true);
            Assert.Equal("a", File.ReadAllText(strDir + "/to/a.txt"));
            Assert.Equal("b", File.ReadAllText(strDir + "/to/sub/b.txt"));
            Assert.False(Directory.Exists(strDir + "/from"));

            TestWorld.EnterDir(strDir);
            // The analytics server URL points to port 1 on the loopback. Init, tracking and Flush
            // must still return, and a distinct id must exist.
            File.WriteAllText("config.ini", "ValidLanguages=0|1|2\nTA_AppID=app\nTA_ServerURL=http://127.0.0.1:1/\n");
            File.WriteAllText("playersetting.ini", "Language=2\n");
            TestWorld.CopyDir(TestWorld.RepoRoot + "/src/LauncherFiles/_localization", "_localization");
            LC_LauncherFileHelper.Init();
            LC_Localization.Instance.Init();
            Assert.Equal("Newest", LC_Localization.Instance.GetStringByHash(MoonCommonLib.HashUtil.GetHash("最新")));
            // An unknown hash gives null, whereas Lang gives the key back.
            Assert.Null(LC_Localization.Instance.GetStringByHash(1));

            ThinkingStatistics.Init();
            ThinkingStatistics.SetSuperProperties("{\"channel\":\"ro_pc\"}");
            ThinkingStatistics.TimeEvent("ta_launcher_start_game");
            ThinkingStatistics.UserSet("{\"level\":3}");
            ThinkingStatistics.TrackEvent("ta_launcher_start_game");
            ThinkingStatistics.Flush();
            Assert.False(string.IsNullOrEmpty(ThinkingStatistics.GetDistinctId()));
        }
        finally
        {
            TestWorld.LeaveDir(strDir);
        }
    }
}
