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
        private const uint FNV_OFFSET_BASIS = 2166136261;
        private const uint FNV_PRIME = 16777619;

        /// <summary>
        /// 文本的 32 位 FNV-1a 哈希 (UTF-8 字节), h2t.txt 以此为键
        /// </summary>
        public static uint GetHash(string kText)
        {
            uint uHash = FNV_OFFSET_BASIS;
            if (kText == null)
            {
                return uHash;
            }
            foreach (byte b in Encoding.UTF8.GetBytes(kText))
            {
                uHash ^= b;
                uHash = unchecked(uHash * FNV_PRIME);
            }
            return uHash;
        }

        /// <summary>
        /// 文件的 SHA1, 小写十六进制; 文件不存在返回 ""
        /// </summary>
        public static string GetSHA1(string kFilePath)
        {
            if (!File.Exists(kFilePath))
            {
                return "";
            }
            using (FileStream kStream = new FileStream(kFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (SHA1 kSHA1 = SHA1.Create())
            {
                byte[] kHash = kSHA1.ComputeHash(kStream);
                StringBuilder kBuilder = new StringBuilder(kHash.Length * 2);
                foreach (byte b in kHash)
                {
                    kBuilder.Append(b.ToString("x2"));
                }
                return kBuilder.ToString();
            }
        }
    }
}
