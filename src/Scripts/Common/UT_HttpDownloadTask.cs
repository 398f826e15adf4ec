using System;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// 下载结果
/// </summary>
public enum enum_HttpDownload_Result
{
    NONE,       //未完成
    SUCCESS,
    FAILED,
}

/// <summary>
/// 后台下载一个文件到指定路径, 协程轮询 Finished / NowSize / Progress
/// </summary>
public class UT_HttpDownloadTask
{
    protected string m_kUrl;
    protected string m_kSavePath;
    protected Thread m_kThread;
    protected volatile bool m_bStop = false;
    protected long m_lNowSize = 0;
    protected long m_lTotalSize = 0;
    protected volatile enum_HttpDownload_Result m_eResult = enum_HttpDownload_Result.NONE;

    public UT_HttpDownloadTask()
    {
    }

    public UT_HttpDownloadTask(string kUrl, string kSavePath)
    {
        m_kUrl = kUrl;
        m_kSavePath = kSavePath;
    }

    public bool Finished { get { return m_eResult != enum_HttpDownload_Result.NONE; } }

    //已下载字节数
    public long NowSize { get { return Interlocked.Read(ref m_lNowSize); } }

    //进度 0-100
    public double Progress
    {
        get
        {
            long lTotal = Interlocked.Read(ref m_lTotalSize);
            return lTotal > 0 ? NowSize * 100.0 / lTotal : 0.0;
        }
    }

    public enum_HttpDownload_Result DownloadResult { get { return m_eResult; } }

    public void Start()
    {
        m_kThread = new Thread(_threadDownload) { IsBackground = true };
        m_kThread.Start();
    }

    public void DownloaderStart(string kUrl, string kSavePath)
    {
        m_kUrl = kUrl;
        m_kSavePath = kSavePath;
        Start();
    }

    //未完成则中止 (结果为 FAILED)
    public void Stop()
    {
        m_bStop = true;
        m_kThread.Join();
    }

    protected void _threadDownload()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_kSavePath)));
            //HTTP 错误 (如 404) 会抛出 WebException
            using (WebResponse kResponse = WebRequest.Create(m_kUrl).GetResponse())
            using (Stream kInput = kResponse.GetResponseStream())
            using (FileStream kOutput = File.Create(m_kSavePath))
            {
                Interlocked.Exchange(ref m_lTotalSize, kResponse.ContentLength);
                byte[] kBuffer = new byte[64 * 1024];
                int iRead;
                while (!m_bStop && (iRead = kInput.Read(kBuffer, 0, kBuffer.Length)) > 0)
                {
                    kOutput.Write(kBuffer, 0, iRead);
                    Interlocked.Add(ref m_lNowSize, iRead);
                }
            }
            m_eResult = m_bStop ? enum_HttpDownload_Result.FAILED : enum_HttpDownload_Result.SUCCESS;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Download failed " + m_kUrl + " : " + e.Message);
            m_eResult = enum_HttpDownload_Result.FAILED;
        }
    }
}
