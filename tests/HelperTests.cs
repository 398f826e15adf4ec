using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using MoonCommonLib;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, in the launcher's own classes
public class HelperTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder, handed back in
    /// Dispose.
    /// </summary>
    readonly string m_kDir = TestWorld.NewTempDir();

    public void Dispose()
    {
        TestWorld.LeaveDir(m_kDir);
    }

    [Fact]
    public void Config_ReadWriteAndMissingFile()
    {
        string strPath = m_kDir + "/sub/playersetting.ini";
        // The folder "sub" does not exist yet: reading gives null and an empty list, not an
        // exception.
        Assert.Null(UT_Helper.LoadTxtConfig(strPath, "GameDir"));
        Assert.Empty(UT_Helper.LoadTxtAllConfig(strPath));

        UT_Helper.SaveTxtConfig(strPath, "GameDir", "C:Games/ROO_PC/");
        UT_Helper.SaveTxtConfig(strPath, "Language", "2");
        // Saving a key again replaces its line in place, so the file keeps one GameDir line, still
        // first. The value holds '=', so only the first '=' splits key from value.
        UT_Helper.SaveTxtConfig(strPath, "GameDir", "D:/x=y/");
        Assert.Equal("D:/x=y/", UT_Helper.LoadTxtConfig(strPath, "GameDir"));
        Assert.Equal("2", UT_Helper.LoadTxtConfig(strPath, "Language"));
        Assert.Null(UT_Helper.LoadTxtConfig(strPath, "Missing"));
        Assert.Equal(new List<string> { "GameDir=D:/x=y/", "Language=2" }, UT_Helper.LoadTxtAllConfig(strPath));
    }

    [Fact]
    public void CompareVersion_ComparesNumbersPartByPart()
    {
        // Compared as numbers, not text: 9 < 10 although "9" sorts after "10".
        Assert.True(UT_Helper.CompareVersion("1.0.9", "1.0.10") < 0);
        Assert.True(UT_Helper.CompareVersion("2.0.0", "1.9.9") > 0);
        Assert.Equal(0, UT_Helper.CompareVersion("1.2.3", "1.2.3"));
    }

    [Fact]
    public void ComparePCVersion_TellsWholePackageFromPatch()
    {
        Assert.Equal(0, UT_Helper.ComparePCVersion("1.0.0_1", "1.0.0_1"));
        // 1 whenever the three numbers before '_' differ, older or newer. A difference only after
        // '_' gives some other nonzero value, which marks a patch.
        Assert.Equal(1, UT_Helper.ComparePCVersion("0.0.0_0", "1.0.0_0"));
        Assert.Equal(1, UT_Helper.ComparePCVersion("1.0.1_3", "1.0.0_0"));
        int iPatch = UT_Helper.ComparePCVersion("1.0.0_0", "1.0.0_1");
        Assert.NotEqual(0, iPatch);
        Assert.NotEqual(1, iPatch);
    }

    [Fact]
    public void ComputeFileDiffList_SplitsByPathNameAndMD5()
    {
        LC_LauncherLogic.FileDetail kDetail = new LC_LauncherLogic.FileDetail();
        // Decode splits "path=md5=size". The path keeps its trailing '/', and Encode gives the
        // same line back.
        kDetail.Decode("a/b/c.txt=abc=12");
        Assert.Equal("a/b/", kDetail.m_kFilePath);
        Assert.Equal("c.txt", kDetail.m_kFileName);
        Assert.Equal(12, kDetail.m_lFileSize);
        Assert.Equal("a/b/c.txt=abc=12", kDetail.Encode());

        // Files match by path, name and MD5. b/c.txt differs in MD5 and d.txt has no local twin,
        // so both are in the diff. The local-only root c.txt lands in neither list. The diff's
        // size is 2 + 3 = 5.
        List<LC_LauncherLogic.FileDetail> kRemote = _details("a/c.txt=111=1", "b/c.txt=222=2", "d.txt=333=3");
        List<LC_LauncherLogic.FileDetail> kLocal = _details("a/c.txt=111=1", "b/c.txt=999=2", "c.txt=333=3");
        List<LC_LauncherLogic.FileDetail> kDiff = new List<LC_LauncherLogic.FileDetail>();
        List<LC_LauncherLogic.FileDetail> kSame = new List<LC_LauncherLogic.FileDetail>();
        UT_Helper.ComputeFileDiffList(kRemote, kLocal, ref kDiff, ref kSame);
        Assert.Equal(new[] { "a/c.txt=111=1" }, kSame.ConvertAll(d => d.Encode()));
        Assert.Equal(new[] { "b/c.txt=222=2", "d.txt=333=3" }, kDiff.ConvertAll(d => d.Encode()));
        Assert.Equal(5, UT_Helper.ComputeFileTotalSize(kDiff));
    }

    [Fact]
    public void Download_FromLoopback_SucceedsAndFailsOn404()
    {
        HttpListener kListener = TestWorld.StartListener(out string strBase, kContext =>
        {
            byte[] kBody = Encoding.UTF8.GetBytes(new string('x', 100000));
            // Any path other than /file.bin gets a 404.
            if (kContext.Request.Url.AbsolutePath != "/file.bin") kContext.Response.StatusCode = 404;
            else kContext.Response.OutputStream.Write(kBody, 0, kBody.Length);
            kContext.Response.Close();
        });
        try
        {
            UT_HttpDownloadTask kTask = new UT_HttpDownloadTask(strBase + "file.bin", m_kDir + "/dl/file.bin");
            kTask.Start();
            TestWorld.WaitFor(() => kTask.Finished);
            Assert.Equal(enum_HttpDownload_Result.SUCCESS, kTask.DownloadResult);
            Assert.Equal(100000, kTask.NowSize);
            Assert.Equal(100000, new FileInfo(m_kDir + "/dl/file.bin").Length);

            UT_HttpDownloadTask kMissing = new UT_HttpDownloadTask();
            kMissing.DownloaderStart(strBase + "missing.bin", m_kDir + "/dl/missing.bin");
            TestWorld.WaitFor(() => kMissing.Finished);
            // A 404 is only required not to be SUCCESS; no particular failure value is checked.
            Assert.NotEqual(enum_HttpDownload_Result.SUCCESS, kMissing.DownloadResult);
        }
        finally
        {
            kListener.Stop();
        }
    }

    [Fact]
    public void Unzip_ReplacesFilesAlreadyThere()
    {
        string strZip = m_kDir + "/temp.zip";
        using (ZipArchive kZip = ZipFile.Open(strZip, ZipArchiveMode.Create))
        {
            _entry(kZip, "ro.exe", "new exe");
            _entry(kZip, "ro_Data/StreamingAssets/data.txt", "new data");
        }
        Directory.CreateDirectory(m_kDir + "/game/ro_Data/StreamingAssets");
        // The old file is longer than the new text. A leftover tail would show if the file were
        // written over in place rather than replaced.
        File.WriteAllText(m_kDir + "/game/ro_Data/StreamingAssets/data.txt", "old data that is longer");

        UT_UnzipTask kTask = new UT_UnzipTask(m_kDir + "/game/", strZip);
        kTask.Start();
        TestWorld.WaitFor(() => kTask.Finished);
        Assert.Equal(ZipHelper.ZipResult.Success, kTask.UnzipResult);
        Assert.Equal("new data", File.ReadAllText(m_kDir + "/game/ro_Data/StreamingAssets/data.txt"));
        Assert.Equal("new exe", File.ReadAllText(m_kDir + "/game/ro.exe"));

        // ro.exe now holds plain text, not a zip archive.
        UT_UnzipTask kBroken = new UT_UnzipTask(m_kDir + "/game/", m_kDir + "/game/ro.exe");
        kBroken.Start();
        TestWorld.WaitFor(() => kBroken.Finished);
        Assert.NotEqual(ZipHelper.ZipResult.Success, kBroken.UnzipResult);

        //an entry naming a place outside the folder fails the unzip
        using (ZipArchive kZip = ZipFile.Open(m_kDir + "/evil.zip", ZipArchiveMode.Create))
        {
            _entry(kZip, "../evil.txt", "evil");
        }
        UT_UnzipTask kEvil = new UT_UnzipTask(m_kDir + "/game/", m_kDir + "/evil.zip");
        kEvil.Start();
        TestWorld.WaitFor(() => kEvil.Finished);
        Assert.NotEqual(ZipHelper.ZipResult.Success, kEvil.UnzipResult);
        Assert.False(File.Exists(m_kDir + "/evil.txt"));
    }

    [Fact]
    public void MD5Task_AndHashes_MatchTheFile()
    {
        string strPath = m_kDir + "/big.bin";
        // The file is big enough that hashing takes more than one Update. The stepped result must
        // equal the one-shot hash.
        File.WriteAllBytes(strPath, new byte[3 * 1024 * 1024 + 7]);
        UT_MD5Task kTask = new UT_MD5Task(strPath);
        int iSteps = 0;
        while (!kTask.IsComplete)
        {
            kTask.Update();
            iSteps++;
        }
        Assert.True(iSteps > 1);
        Assert.Equal(UT_Helper.GetMD5HashFromFile(strPath), kTask.m_kStrMD5);
        Assert.Equal(32, kTask.m_kStrMD5.Length);

        File.WriteAllText(strPath, "abc");
        // These are the well-known MD5 and SHA-1 of "abc", as lowercase hex.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", UT_Helper.GetMD5HashFromFile(strPath));
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", HashUtil.GetSHA1(strPath));
    }

    [Fact]
    public void Localization_LangReadsTheLanguagesTexts()
    {
        TestWorld.EnterDir(m_kDir);
        File.WriteAllText("config.ini", "ValidLanguages=0|1|2\n");
        // Language=2 is English, the folder that holds h2t.txt.
        File.WriteAllText("playersetting.ini", "Language=2\n");
        Directory.CreateDirectory("_localization/English");
        // k2t maps a key to its Chinese text, and the English h2t is keyed by the hash of that
        // text. A key whose text has no English entry, or that has no text at all, comes back as
        // the key itself.
        File.WriteAllText("_localization/k2t.txt", "Confirm\t确认\nOnly_Key\t没有译文\n");
        File.WriteAllText("_localization/English/h2t.txt", HashUtil.GetHash("确认") + "\tOK\n");
        LC_LauncherFileHelper.Init();
        LC_Localization.Instance.Init();

        Assert.Equal("OK", LC_Localization.Instance.Lang("Confirm"));
        Assert.Equal("Only_Key", LC_Localization.Instance.Lang("Only_Key"));
        Assert.Equal("Missing", LC_Localization.Instance.Lang("Missing"));
        Assert.Equal("OK", LC_Localization.Instance.GetStringByHash(HashUtil.GetHash("确认")));
        Assert.Equal(new[] { "0", "1", "2" }, LC_Localization.Instance.validLanguages);
    }

    [Fact]
    public void Semaphores_SeeEachMarkOnceAndHonourTheLock()
    {
        Player.Reset();
        LC_Semaphore kSemaphore = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_DETAIL, 7);
        LC_SemaphoreGroup kGroup = new LC_SemaphoreGroup();
        kGroup.AddSemaphore(new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_DETAIL, 7));
        kGroup.InitAllSemaphore();
        Assert.False(kSemaphore.Check());

        LC_SemaphoreManager.Instance.MarkSemaphore(new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_DETAIL, 7));
        // Check(false) sees the mark without using it up. Check() uses it, so the next Check() is
        // false.
        Assert.True(kGroup.Check(false));
        Assert.True(kGroup.Check());
        Assert.False(kGroup.Check());

        // kSemaphore still holds the mark but is locked for 0.5 s. The 40 steps must outlast the
        // lock; after that the mark is seen exactly once.
        kSemaphore.Lock(0.5f);
        Assert.False(kSemaphore.Check());
        for (int i = 0; i < 40; i++) Player.Step();
        Assert.True(kSemaphore.Check());
        Assert.False(kSemaphore.Check());
    }

    static List<LC_LauncherLogic.FileDetail> _details(params string[] kLines)
    {
        return new List<string>(kLines).ConvertAll(s => { LC_LauncherLogic.FileDetail d = new LC_LauncherLogic.FileDetail(); d.Decode(s); return d; });
    }

    static void _entry(ZipArchive kZip, string strName, string strText)
    {
        using (StreamWriter kWriter = new StreamWriter(kZip.CreateEntry(strName).Open())) kWriter.Write(strText);
    }
}
