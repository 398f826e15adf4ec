using System;
using System.IO;
using System.IO.Compression;
using System.Threading;

/// <summary>
/// 解压工具
/// </summary>
public static class ZipHelper
{
    public enum ZipResult
    {
        Success,
        Failed,
    }

    /// <summary>
    /// 解压 zip 到目录, 已有的文件被替换; kOnWrite 收到每次写入的字节数, kIsStopped 为 true 时中止
    /// </summary>
    internal static ZipResult UnZip(string strZipPath, string strTargetDir, Action<long> kOnWrite, Func<bool> kIsStopped)
    {
        try
        {
            string strRoot = Path.GetFullPath(strTargetDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(strRoot);
            byte[] kBuffer = new byte[64 * 1024];

            using (ZipArchive kArchive = ZipFile.OpenRead(strZipPath))
            {
                foreach (ZipArchiveEntry kEntry in kArchive.Entries)
                {
                    if (kIsStopped != null && kIsStopped())
                    {
                        return ZipResult.Failed;
                    }

                    //Windows 打的包可能用 '\'
                    string strName = kEntry.FullName.Replace('\\', '/');
                    string strPath = Path.GetFullPath(Path.Combine(strRoot, strName));
                    if (!strPath.StartsWith(strRoot, StringComparison.Ordinal) && strPath + Path.DirectorySeparatorChar != strRoot)
                    {
                        UnityEngine.Debug.LogError("Unzip: entry outside the folder " + kEntry.FullName);
                        return ZipResult.Failed;
                    }

                    //目录
                    if (strName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(strPath);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(strPath));
                    if (File.Exists(strPath))
                    {
                        //隐藏/只读的文件也要能覆盖
                        File.SetAttributes(strPath, FileAttributes.Normal);
                    }

                    using (Stream kInput = kEntry.Open())
                    using (FileStream kOutput = new FileStream(strPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        int iRead;
                        while ((iRead = kInput.Read(kBuffer, 0, kBuffer.Length)) > 0)
                        {
                            if (kIsStopped != null && kIsStopped())
                            {
                                return ZipResult.Failed;
                            }
                            kOutput.Write(kBuffer, 0, iRead);
                            if (kOnWrite != null)
                            {
                                kOnWrite(iRead);
                            }
                        }
                    }
                }
            }
            return ZipResult.Success;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Unzip failed " + strZipPath + " : " + e.Message);
            return ZipResult.Failed;
        }
    }
}

/// <summary>
/// 后台解压, 协程轮询 Finished / NowSize
/// </summary>
public class UT_UnzipTask
{
    protected string m_kTargetDir;
    protected string m_kZipPath;
    protected Thread m_kThread;
    protected volatile bool m_bFinished = false;
    protected volatile bool m_bStop = false;
    protected long m_lNowSize = 0;
    protected volatile ZipHelper.ZipResult m_eResult = ZipHelper.ZipResult.Failed;

    public UT_UnzipTask(string kTargetDir, string kZipPath)
    {
        m_kTargetDir = kTargetDir;
        m_kZipPath = kZipPath;
    }

    //是否结束
    public bool Finished { get { return m_bFinished; } }

    //已解压出的字节数
    public long NowSize { get { return Interlocked.Read(ref m_lNowSize); } }

    //结果 (结束前为 Failed)
    public ZipHelper.ZipResult UnzipResult { get { return m_eResult; } }

    /// <summary>
    /// 开始后台解压
    /// </summary>
    public void Start()
    {
        if (m_kThread != null)
        {
            return;
        }
        m_kThread = new Thread(_threadUnzip);
        m_kThread.IsBackground = true;
        m_kThread.Name = "UT_UnzipTask";
        m_kThread.Start();
    }

    /// <summary>
    /// 停止: 未完成则中止 (结果为 Failed), 等待线程结束
    /// </summary>
    public void Stop()
    {
        if (m_kThread == null)
        {
            return;
        }
        if (!m_bFinished)
        {
            m_bStop = true;
        }
        m_kThread.Join();
    }

    protected void _threadUnzip()
    {
        ZipHelper.ZipResult eResult = ZipHelper.ZipResult.Failed;
        try
        {
            eResult = ZipHelper.UnZip(m_kZipPath, m_kTargetDir, (long lBytes) => Interlocked.Add(ref m_lNowSize, lBytes), () => m_bStop);
        }
        finally
        {
            m_eResult = eResult;
            m_bFinished = true;
        }
    }
}
