using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Folders, waits and a loopback listener for the tests
public static class TestWorld
{
    /// <summary>
    /// Taken once at load, so LeaveDir can return here; the tests change the process-wide current
    /// directory, which is why parallel runs are off.
    /// </summary>
    static readonly string s_strHome = Directory.GetCurrentDirectory();

    public static string RepoRoot
    {
        get
        {
            // Walks up from the test binaries to the first folder holding src/LauncherFiles;
            // TrimEnd drops the trailing slash so GetDirectoryName moves up a level.
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(strDir, "src", "LauncherFiles"))) strDir = Path.GetDirectoryName(strDir.TrimEnd('/'));
            return strDir;
        }
    }

    public static string NewTempDir()
    {
        // A fresh GUID folder per world, so worlds never share files.
        string strDir = Path.Combine(Path.GetTempPath(), "launcher-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(strDir);
        return strDir;
    }

    public static void EnterDir(string strDir)
    {
        Directory.SetCurrentDirectory(strDir);
    }

    public static void LeaveDir(string strDir)
    {
        // Leaves the folder before deleting it, since the current directory lies inside it; a
        // failed delete does not fail the test.
        Directory.SetCurrentDirectory(s_strHome);
        try { Directory.Delete(strDir, true); } catch (Exception) { }
    }

    public static void WaitFor(Func<bool> kDone, int iSeconds = 30)
    {
        Stopwatch kWatch = Stopwatch.StartNew();
        while (!kDone())
        {
            // The time is checked only while the condition is false; TimeoutException is what the
            // stop test expects.
            if (kWatch.Elapsed.TotalSeconds > iSeconds) throw new TimeoutException("waited " + iSeconds + " s");
            Thread.Sleep(2);
        }
    }

    public static HttpListener StartListener(out string strBase, Action<HttpListenerContext> kHandle)
    {
        // Port 0 lets the system pick a free port, released again so HttpListener can bind it.
        TcpListener kProbe = new TcpListener(IPAddress.Loopback, 0);
        kProbe.Start();
        strBase = "http://127.0.0.1:" + ((IPEndPoint)kProbe.LocalEndpoint).Port + "/";
        kProbe.Stop();
        HttpListener kListener = new HttpListener();
        kListener.Prefixes.Add(strBase);
        kListener.Start();
        new Thread(() =>
        {
            // GetContext throws once the listener stops, which ends the loop; the background
            // thread does not keep the process alive.
            try { while (true) kHandle(kListener.GetContext()); } catch (Exception) { }
        }) { IsBackground = true }.Start();
        return kListener;
    }

    public static void CopyDir(string strFrom, string strTo)
    {
        Directory.CreateDirectory(strTo);
        foreach (string strFile in Directory.GetFiles(strFrom)) File.Copy(strFile, Path.Combine(strTo, Path.GetFileName(strFile)), true);
        foreach (string strDir in Directory.GetDirectories(strFrom)) CopyDir(strDir, Path.Combine(strTo, Path.GetFileName(strDir)));
    }
}

// A launcher folder laid out from the shipped data and the batch files, a stand-in server with its own copy
// of the data on a free port, and the launcher's scene built by the example and started in that folder
public class LauncherWorld : IDisposable
{
    public readonly string m_strRoot = TestWorld.NewTempDir();
    public readonly string m_strLauncherDir;
    public readonly string m_strDataDir;
    public readonly GameServer m_kServer;
    public readonly System.Collections.Generic.Queue<string> m_kAnswers = new System.Collections.Generic.Queue<string>();
    public MainAPP m_kApp;

    public LauncherWorld(Action<string> kLayoutData = null, long lPartSize = 0)
    {
        m_strDataDir = Path.Combine(m_strRoot, "data");
        TestWorld.CopyDir(Path.Combine(TestWorld.RepoRoot, "stubs", "GameServer", "data"), m_strDataDir);
        // Runs on the server's copy before it starts, so the changes are what gets served.
        if (kLayoutData != null) kLayoutData(m_strDataDir);
        m_kServer = new GameServer(0, m_strDataDir, lPartSize);
        m_kServer.Log = null;
        m_kServer.Start();

        m_strLauncherDir = Path.Combine(m_strRoot, "launcher");
        TestWorld.CopyDir(Path.Combine(TestWorld.RepoRoot, "src", "LauncherFiles"), m_strLauncherDir);
        TestWorld.CopyDir(Path.Combine(TestWorld.RepoRoot, "stubs", "batch"), Path.Combine(m_strLauncherDir, "_updater"));
        // The batch stubs must be executable for the launcher to run them.
        Process.Start("chmod", "-R +x " + Path.Combine(m_strLauncherDir, "_updater")).WaitForExit();
        string strConfig = Path.Combine(m_strLauncherDir, "config.ini");
        // The shipped config names a fixed address; it is swapped for this world's server.
        File.WriteAllText(strConfig, File.ReadAllText(strConfig).Replace("http://127.0.0.1:8765/", m_kServer.BaseUrl));
        //the drive-style install folder, and its name without the drive as Mono's process start reads it
        Directory.CreateDirectory(Path.Combine(m_strLauncherDir, "C:Games"));
        Process.Start("ln", "-s C:Games " + Path.Combine(m_strLauncherDir, "Games")).WaitForExit();
        // The launcher and the tests use relative paths such as _temp and config.ini, read from
        // here.
        TestWorld.EnterDir(m_strLauncherDir);

        // The folder dialog takes queued answers in order, and "" once the queue is empty.
        UT_WinDLL.ReadLine = () => m_kAnswers.Count > 0 ? m_kAnswers.Dequeue() : "";
        Player.Reset();
        Player.BeginScene();
        m_kApp = LauncherScene.Build();
        Player.StartScene();
    }

    public LC_LauncherLogic Logic { get { return m_kApp.m_kLauncherLogic; } }
    public UIPage_Launcher_Main Main { get { return m_kApp.m_kUISys_Launcher.m_kPage_Main; } }
    public UICom_Launcher_DialogTip Tip { get { return m_kApp.m_kUISys_Launcher.m_kCom_DialogTip; } }

    // the dialog shown now, "" when none
    public string Dialog { get { return Tip.gameObject.activeInHierarchy ? Tip.m_kText_Title.text + ": " + Tip.m_kText_Content.text : ""; } }

    public void Input(string strLine)
    {
        HostInput.Execute(strLine);
    }

    public void Frames(int iCount)
    {
        for (int i = 0; i < iCount; i++) Player.Step();
    }

    public void StepUntil(Func<bool> kDone, int iSeconds = 60)
    {
        // Each poll advances one frame, so the launcher keeps running while waiting.
        TestWorld.WaitFor(() =>
        {
            Player.Step();
            return kDone();
        }, iSeconds);
    }

    // starts and waits for the stage that follows Prepare
    public LauncherWorld Started(enum_Launcher_StageType eStage)
    {
        StepUntil(() => Logic.CurrentStageType == eStage);
        Frames(2);
        return this;
    }

    // picks C:Games (made under the launcher folder) in the folder dialog and installs the game from the server
    public void Install()
    {
        m_kAnswers.Enqueue("C:Games");
        Input("UICom_Launcher_Stage_GameInstall.OnBtn_ChangeInstallDir");
        Input("UICom_Launcher_Stage_GameInstall.OnBtn_Install");
        // Returns on success or failure, as soon as the stage leaves both install stages.
        StepUntil(() => Logic.CurrentStageType != enum_Launcher_StageType.ST_GAME_INSTALLING && Logic.CurrentStageType != enum_Launcher_StageType.ST_GAME_NEED_INSTALL);
        Frames(2);
    }

    public string GameDir { get { return Path.Combine(m_strLauncherDir, "C:Games/ROO_PC/"); } }

    public void Dispose()
    {
        Player.Reset();
        m_kServer.Stop();
        TestWorld.LeaveDir(m_strRoot);
    }
}
