using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 分块计算文件 MD5: 每次 Update() 处理一块, 直到 IsComplete
/// </summary>
public class UT_MD5Task
{
    protected const int CHUNK_SIZE = 1024 * 1024;     //每次处理的字节数

    public string m_kStrMD5 = "";                    //结果, 小写十六进制 (失败为 "")

    protected string m_kFilePath;
    protected FileStream m_kStream;
    protected MD5 m_kMD5;
    protected byte[] m_kBuffer;
    protected bool m_bComplete = false;

    public UT_MD5Task(string kFilePath)
    {
        m_kFilePath = kFilePath;
    }

    //是否完成
    public bool IsComplete { get { return m_bComplete; } }

    /// <summary>
    /// 处理下一块
    /// </summary>
    public void Update()
    {
        if (m_bComplete)
        {
            return;
        }

        try
        {
            if (m_kStream == null)
            {
                m_kStream = new FileStream(m_kFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                m_kMD5 = MD5.Create();
                m_kBuffer = new byte[CHUNK_SIZE];
            }

            int iRead = m_kStream.Read(m_kBuffer, 0, m_kBuffer.Length);
            if (iRead > 0)
            {
                m_kMD5.TransformBlock(m_kBuffer, 0, iRead, null, 0);
                return;
            }

            m_kMD5.TransformFinalBlock(m_kBuffer, 0, 0);
            m_kStrMD5 = _toHex(m_kMD5.Hash);
            _finish();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("UT_MD5Task failed " + m_kFilePath + " : " + e.Message);
            m_kStrMD5 = "";
            _finish();
        }
    }

    protected void _finish()
    {
        m_bComplete = true;
        if (m_kStream != null)
        {
            m_kStream.Dispose();
            m_kStream = null;
        }
        if (m_kMD5 != null)
        {
            m_kMD5.Dispose();
            m_kMD5 = null;
        }
        m_kBuffer = null;
    }

    protected static string _toHex(byte[] kBytes)
    {
        StringBuilder kBuilder = new StringBuilder(kBytes.Length * 2);
        foreach (byte b in kBytes)
        {
            kBuilder.Append(b.ToString("x2"));
        }
        return kBuilder.ToString();
    }
}
