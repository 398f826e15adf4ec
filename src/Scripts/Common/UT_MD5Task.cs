using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// 分块计算文件 MD5: 每次 Update() 处理一块, 直到 IsComplete
/// </summary>
public class UT_MD5Task
{
    protected const int CHUNK_SIZE = 1024 * 1024;

    public string m_kStrMD5 = "";                    //结果, 小写十六进制

    protected FileStream m_kStream;
    protected MD5 m_kMD5 = MD5.Create();
    protected byte[] m_kBuffer = new byte[CHUNK_SIZE];

    public UT_MD5Task(string kFilePath)
    {
        m_kStream = File.OpenRead(kFilePath);
    }

    public bool IsComplete { get; protected set; }

    //处理下一块
    public void Update()
    {
        int iRead = m_kStream.Read(m_kBuffer, 0, m_kBuffer.Length);
        if (iRead > 0)
        {
            m_kMD5.TransformBlock(m_kBuffer, 0, iRead, null, 0);
            return;
        }
        // A zero-byte read means end of file, which an empty file reaches on the first call. The
        // stream is closed here, so Update must not be called again.
        m_kMD5.TransformFinalBlock(m_kBuffer, 0, 0);
        // 16 hash bytes give 32 lowercase hex digits.
        m_kStrMD5 = BitConverter.ToString(m_kMD5.Hash).Replace("-", "").ToLowerInvariant();
        m_kStream.Dispose();
        IsComplete = true;
    }
}
