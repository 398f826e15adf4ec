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
    SUCCESS,    //成功
    FAILED,     //失败 (网络错误, HTTP 错误, 写入失败, 中止)
}

/// <summary>
/// 后台下载一个文件到指定路径, 协程轮询 Finished / NowSize / Progress
/// </summary>
public class UT_HttpDownloadTask
{
    protected const int TIMEOUT_MS = 10000;        //连接与读写超时
    protected const int BUFFER_SIZE = 64 * 1024;

    protected string m_kUrl;
    protected string m_kSavePath;
    protected Thread m_kThread;
    protected volatile bool m_bFinished = false;
    protected volatile bool m_bStop = false;
    protected long m_lNowSize = 0;
    protected long m_lTotalSize = -1;
    protected volatile enum_HttpDownload_Result m_eResult = enum_HttpDownload_Result.NONE;
    protected volatile WebRequest m_kRequest;

    public UT_HttpDownloadTask()
    {
    }

    public UT_HttpDownloadTask(string kUrl, string kSavePath)
    {
        m_kUrl = kUrl;
        m_kSavePath = kSavePath;
    }

    //是否结束 (成功或失败)
    public bool Finished { get { return m_bFinished; } }

    //已下载字节数
    public long NowSize { get { return Interlocked.Read(ref m_lNowSize); } }

    //进度 0-100 (大小未知时为 0, 成功后为 100)
    public double Progress
    {
        get
        {
            if (m_eResult == enum_HttpDownload_Result.SUCCESS)
            {
                return 100.0;
            }
            long lTotal = Interlocked.Read(ref m_lTotalSize);
            if (lTotal <= 0)
            {
                return 0.0;
            }
            return Math.Min(100.0, NowSize * 100.0 / lTotal);
        }
    }

    //下载结果
    public enum_HttpDownload_Result DownloadResult { get { return m_eResult; } }

    /// <summary>
    /// 开始下载 (构造时给出的地址与路径)
    /// </summary>
    public void Start()
    {
        if (m_kThread != null)
        {
            return;
        }
        m_bFinished = false;
        m_bStop = false;
        m_eResult = enum_HttpDownload_Result.NONE;
        Interlocked.Exchange(ref m_lNowSize, 0);
        Interlocked.Exchange(ref m_lTotalSize, -1);

        m_kThread = new Thread(_threadDownload);
        m_kThread.IsBackground = true;
        m_kThread.Name = "UT_HttpDownloadTask";
        m_kThread.Start();
    }

    /// <summary>
    /// 设定地址与路径并开始下载
    /// </summary>
    public void DownloaderStart(string kUrl, string kSavePath)
    {
        m_kUrl = kUrl;
        m_kSavePath = kSavePath;
        Start();
    }

    /// <summary>
    /// 停止: 未完成则中止 (结果为 FAILED), 已完成则不改变结果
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
            WebRequest kRequest = m_kRequest;
            if (kRequest != null)
            {
                try
                {
                    kRequest.Abort();
                }
                catch (Exception)
                {
                }
            }
        }
        m_kThread.Join(TIMEOUT_MS);
    }

    //后台线程: 请求, 写文件
    protected void _threadDownload()
    {
        bool bFileOpened = false;
        enum_HttpDownload_Result eResult = enum_HttpDownload_Result.FAILED;
        try
        {
            WebRequest kRequest = WebRequest.Create(m_kUrl);
            kRequest.Timeout = TIMEOUT_MS;
            HttpWebRequest kHttpRequest = kRequest as HttpWebRequest;
            if (kHttpRequest != null)
            {
                kHttpRequest.ReadWriteTimeout = TIMEOUT_MS;
                kHttpRequest.AllowAutoRedirect = true;
            }
            m_kRequest = kRequest;
            if (m_bStop)
            {
                return;
            }

            //HTTP 错误 (如 404) 会抛出 WebException
            using (WebResponse kResponse = kRequest.GetResponse())
            {
                HttpWebResponse kHttpResponse = kResponse as HttpWebResponse;
                if (kHttpResponse != null && ((int)kHttpResponse.StatusCode < 200 || (int)kHttpResponse.StatusCode >= 300))
                {
                    UnityEngine.Debug.LogError("Download failed " + m_kUrl + " : HTTP " + (int)kHttpResponse.StatusCode);
                    return;
                }
                long lTotal = kResponse.ContentLength;
                Interlocked.Exchange(ref m_lTotalSize, lTotal);

                string strDir = Path.GetDirectoryName(Path.GetFullPath(m_kSavePath));
                if (!string.IsNullOrEmpty(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                if (File.Exists(m_kSavePath))
                {
                    File.SetAttributes(m_kSavePath, FileAttributes.Normal);
                }

                using (Stream kInput = kResponse.GetResponseStream())
                using (FileStream kOutput = new FileStream(m_kSavePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    bFileOpened = true;
                    byte[] kBuffer = new byte[BUFFER_SIZE];
                    int iRead;
                    while ((iRead = kInput.Read(kBuffer, 0, kBuffer.Length)) > 0)
                    {
                        if (m_bStop)
                        {
                            return;
                        }
                        kOutput.Write(kBuffer, 0, iRead);
                        Interlocked.Add(ref m_lNowSize, iRead);
                    }
                }

                //连接提前断开
                if (lTotal >= 0 && NowSize != lTotal)
                {
                    UnityEngine.Debug.LogError("Download failed " + m_kUrl + " : got " + NowSize + " of " + lTotal + " bytes");
                    return;
                }
            }
            eResult = enum_HttpDownload_Result.SUCCESS;
        }
        catch (Exception e)
        {
            if (!m_bStop)
            {
                UnityEngine.Debug.LogError("Download failed " + m_kUrl + " : " + e.Message);
            }
        }
        finally
        {
            //失败时不留下不完整的文件
            if (eResult != enum_HttpDownload_Result.SUCCESS && bFileOpened)
            {
                try
                {
                    File.Delete(m_kSavePath);
                }
                catch (Exception)
                {
                }
            }
            m_kRequest = null;
            m_eResult = eResult;
            m_bFinished = true;
        }
    }
}
