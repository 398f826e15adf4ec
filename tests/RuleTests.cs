using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the jobs rest on, through the started launcher
public class RuleTests
{
    const enum_Launcher_StageType NEED_INSTALL = enum_Launcher_StageType.ST_GAME_NEED_INSTALL;

    /// <summary>
    /// Creates the folder first, then queues its name as the answer the folder dialog reads through
    /// UT_WinDLL.ReadLine, and presses the change-folder button.
    /// </summary>
    static LauncherWorld _pickFolder(LauncherWorld w, string strFolder)
    {
        Directory.CreateDirectory(strFolder);
        w.m_kAnswers.Enqueue(strFolder);
        w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_ChangeInstallDir");
        return w;
    }

    [Fact]
    public void InstallChecks_StageDownloadAndVolume()
    {
        // The drive part of this folder is CD, and the test expects that disk to be reported as
        // lacking the space, with no stage change.
        using (LauncherWorld w = _pickFolder(new LauncherWorld().Started(NEED_INSTALL), "CD:Games"))
        {
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_Install");
            w.Frames(2);
            Assert.Equal(NEED_INSTALL, w.Logic.CurrentStageType);
            Assert.Contains("disk CD has not enough space: 10 GB needed", w.Dialog);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");

            // Forcing LOADING makes a new install refuse with the "already running" dialog and
            // keeps the stage at need-install.
            w.Logic.LoadingInfo.m_eState = LoadingState.LOADING;
            w.Logic.Start_Game_Install();
            w.Frames(2);
            Assert.Contains("A download is already running", w.Dialog);
            Assert.Equal(NEED_INSTALL, w.Logic.CurrentStageType);

            // In the normal stage with loading FINISH, Start_Game_Install must leave the stage as
            // it is.
            w.Logic.ChangeStageType(enum_Launcher_StageType.ST_GAME_NORMAL);
            w.Logic.LoadingInfo.m_eState = LoadingState.FINISH;
            w.Logic.Start_Game_Install();
            Assert.Equal(enum_Launcher_StageType.ST_GAME_NORMAL, w.Logic.CurrentStageType);
        }
    }

    [Fact]
    public void Install_DownloadFailure_ShowsTheErrorAndReturns()
    {
        using (LauncherWorld w = _pickFolder(new LauncherWorld().Started(NEED_INSTALL), "C:Games"))
        {
            // Points the package at a file the server does not have, so the download fails and
            // nothing lands in the game folder.
            w.Logic.PCInfo.url = w.m_kServer.BaseUrl + "GameData/missing.zip";
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_Install");
            w.StepUntil(() => w.Logic.CurrentStageType == NEED_INSTALL);
            w.Frames(2);
            Assert.Contains("Download failed,ErrorCode=", w.Dialog);
            Assert.False(File.Exists(w.GameDir + "ro.exe"));
        }
    }

    [Fact]
    public void Install_FromParts_JoinsThemAndRefusesABadSHA1()
    {
        // A part size of 200 makes the server split the package into several parts; the second
        // one, pkg_01, gets a wrong hash.
        using (LauncherWorld w = _pickFolder(new LauncherWorld(null, 200).Started(NEED_INSTALL), "C:Games"))
        {
            Assert.True(w.Logic.PCInfo.subFiles.Count > 1);
            Assert.Equal("pkg_01", w.Logic.PCInfo.subFiles[1].name);
            w.Logic.PCInfo.subFiles[1].hash = "0000";
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_Install");
            w.StepUntil(() => w.Logic.CurrentStageType == NEED_INSTALL);
            w.Frames(2);
            Assert.Contains("pkg_01 hash error", w.Dialog);
            // The part that checked out stays in _temp; the failed one is not kept.
            Assert.True(File.Exists("_temp/GameData/pkg_00"));
            Assert.False(File.Exists("_temp/GameData/pkg_01"));
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");

            // The second press installs to the need-update stage with the parts joined, and no
            // part file is left in the game folder.
            w.Input("UICom_Launcher_Stage_GameInstall.OnBtn_Install");
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_GAME_NEED_UPDATE);
            Assert.Equal("build 1.0.0_0", File.ReadAllText(w.GameDir + "ro_Data/StreamingAssets/data.txt").Trim());
            Assert.False(File.Exists(w.GameDir + "pkg_00"));

            //the patch is not larger than a part and has no list: the old parts are dropped, its zip is fetched
            Assert.Empty(w.Logic.PCInfo.subFiles);
            w.Frames(2);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_GAME_NORMAL);
            Assert.Equal("build 1.0.0_1", File.ReadAllText(w.GameDir + "ro_Data/StreamingAssets/data.txt").Trim());
        }
    }

    [Fact]
    public void Stages_StopHaltsTheRunningStage()
    {
        using (LauncherWorld w = _pickFolder(new LauncherWorld().Started(NEED_INSTALL), "C:Games"))
        {
            // Each stage is stopped right after it starts, so none may reach a result: the 3
            // second wait must time out.
            LC_LauncherStageBase[] kStages = { new LC_LauncherStage_GameInstall(), new LC_LauncherStage_GameUpdate(), new LC_LauncherStage_LauncherUpdate() };
            foreach (LC_LauncherStageBase kStage in kStages)
            {
                kStage.Start();
                kStage.Stop();
            }
            Assert.Throws<TimeoutException>(() => w.StepUntil(() => kStages.Any(s => s.Result != LC_LauncherStageBase.StageResult.SR_NONE), 3));
            Assert.False(File.Exists(w.GameDir + "ro.exe"));
        }
    }

    [Fact]
    public void LauncherUpdate_RefusesAPathOutsideTheCacheAndReportsAFailedDownload()
    {
        // Raises the served launcher version to 1.1.0 so the launcher starts in the need-update
        // stage.
        using (LauncherWorld w = new LauncherWorld(strData => File.WriteAllText(strData + "/LauncherData/version.txt", "Version=1.1.0\n")))
        {
            w.Started(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE);
            // An entry whose path climbs out of the cache; the update must name it in a dialog,
            // write nothing outside and stay in need-update.
            File.AppendAllText("_temp/LauncherData/filelist.txt", "../../evil.txt=00=1\n");
            w.Input("UICom_Launcher_DialogTip.OnBtn_Confirm");
            w.StepUntil(() => w.Dialog.Contains("evil.txt"));
            Assert.False(File.Exists("evil.txt"));
            Assert.Equal(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE, w.Logic.CurrentStageType);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Cancel");
            w.Frames(2);
            w.Input("UICom_Launcher_DialogTip.OnBtn_Cancel");

            // A listed file the server lacks: the dialog names it and loading ends in ERROR.
            File.WriteAllText("_temp/LauncherData/filelist.txt", "gone.txt=00=5\n");
            w.Logic.BeginLauncherUpdate();
            w.StepUntil(() => w.Logic.CurrentStageType == enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE);
            w.Frames(2);
            Assert.Contains("Cannot download the file:gone.txt", w.Dialog);
            Assert.Equal(LoadingState.ERROR, w.Logic.LoadingInfo.m_eState);
        }
    }

    [Fact]
    public void Dialog_EachEventTypeHasItsTextsAndButtons()
    {
        using (LauncherWorld w = new LauncherWorld().Started(NEED_INSTALL))
        {
            foreach (enum_EventType eType in Enum.GetValues(typeof(enum_EventType)))
            {
                LC_Event kEvent = new LC_Event();
                kEvent.m_eEventType = eType;
                // Sets every key the dialog texts may read, so an empty title or content means the
                // event type has no text.
                kEvent.m_kVariableMap.SetString(eType.ToString(), "detail of " + eType);
                kEvent.m_kVariableMap.SetString("Error", "download detail");
                kEvent.m_kVariableMap.SetString("Volume", "C");
                kEvent.m_kVariableMap.SetFloat("FreeSpace", 2.5f);
                kEvent.m_kVariableMap.SetFloat("NeedSpace", 10f);
                UT_Helper.NotifyEvent(kEvent);
                w.Frames(2);

                Assert.False(string.IsNullOrEmpty(w.Tip.m_kText_Title.text), eType.ToString());
                Assert.False(string.IsNullOrEmpty(w.Tip.m_kText_Content.text), eType.ToString());
                // Only quit and delete ask with a Cancel button; pressing Cancel afterwards must
                // never quit the app.
                bool bAsks = eType == enum_EventType.ET_QUIT_APP || eType == enum_EventType.ET_DELETE_GAME;
                Assert.Equal(bAsks, w.Tip.m_kNode_Btn_Cancel.gameObject.activeSelf);
                Assert.True(w.Tip.m_kNode_Btn_Confirm.gameObject.activeSelf);
                Assert.Equal("OK", w.Tip.m_kText_Btn_Confirm.text);
                w.Input("UICom_Launcher_DialogTip.OnBtn_Cancel");
            }
            Assert.False(Player.IsQuit);
        }
    }
}
