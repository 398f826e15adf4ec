using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MoonCommonLib
{
    /// <summary>
    /// 哈希工具
    /// </summary>
    public static class HashUtil
    {
        //文本的 32 位 FNV-1a 哈希 (UTF-8 字节), h2t.txt 以此为键
        public static uint GetHash(string kText)
        {
            uint uHash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(kText))
            {
                uHash = unchecked((uHash ^ b) * 16777619);
            }
            return uHash;
        }

        //文件的 SHA1, 小写十六进制
        public static string GetSHA1(string kFilePath)
        {
            using (FileStream kStream = File.OpenRead(kFilePath))
            using (SHA1 kSHA1 = SHA1.Create())
            {
                return BitConverter.ToString(kSHA1.ComputeHash(kStream)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
