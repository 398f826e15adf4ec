using System;
using System.IO;
using System.IO.Compression;
using System.Threading;

public static class ZipHelper
{
    public enum ZipResult
    {
        Success,
        Failed,
    }
}

/// <summary>
/// 后台解压到目录, 已有的文件被替换; 协程轮询 Finished / NowSize
/// </summary>
public class UT_UnzipTask
{
    protected string m_kTargetDir;
    protected string m_kZipPath;
    protected Thread m_kThread;
    protected volatile bool m_bFinished = false;
    protected volatile bool m_bStop = false;
    protected long m_lNowSize = 0;
    /// <summary>
    /// Starts as Failed, so an exception on the thread leaves it Failed.
    /// </summary>
    protected volatile ZipHelper.ZipResult m_eResult = ZipHelper.ZipResult.Failed;

    public UT_UnzipTask(string kTargetDir, string kZipPath)
    {
        m_kTargetDir = kTargetDir;
        m_kZipPath = kZipPath;
    }

    public bool Finished { get { return m_bFinished; } }

    //已解压出的字节数
    public long NowSize { get { return Interlocked.Read(ref m_lNowSize); } }

    public ZipHelper.ZipResult UnzipResult { get { return m_eResult; } }

    public void Start()
    {
        m_kThread = new Thread(_threadUnzip) { IsBackground = true };
        m_kThread.Start();
    }

    //未完成则中止 (结果为 Failed)
    public void Stop()
    {
        m_bStop = true;
        // Waits for the entry being extracted to finish. Start must have been called first.
        m_kThread.Join();
    }

    protected void _threadUnzip()
    {
        try
        {
            //条目须留在此目录内
            string strTargetDir = Path.GetFullPath(m_kTargetDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            using (ZipArchive kArchive = ZipFile.OpenRead(m_kZipPath))
            {
                foreach (ZipArchiveEntry kEntry in kArchive.Entries)
                {
                    if (m_bStop)
                    {
                        break;
                    }
                    string strPath = Path.GetFullPath(Path.Combine(m_kTargetDir, kEntry.FullName));
                    if (!strPath.StartsWith(strTargetDir))
                    {
                        // Files extracted before this entry stay on disk, and the result stays
                        // Failed.
                        throw new IOException("entry outside the target dir: " + kEntry.FullName);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(strPath));
                    //目录项只建目录
                    if (kEntry.Name.Length > 0)
                    {
                        kEntry.ExtractToFile(strPath, true);
                        // NowSize counts the uncompressed bytes of written files only.
                        Interlocked.Add(ref m_lNowSize, kEntry.Length);
                    }
                }
            }
            // A stop seen here gives Failed even when every entry was written.
            m_eResult = m_bStop ? ZipHelper.ZipResult.Failed : ZipHelper.ZipResult.Success;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Unzip failed " + m_kZipPath + " : " + e.Message);
        }
        // This is set after the result, so a poller that sees Finished reads the final result.
        m_bFinished = true;
    }
}
