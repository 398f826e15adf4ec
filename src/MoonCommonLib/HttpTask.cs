using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace MoonCommonLib
{
    /// <summary>
    /// 同步 HTTP 请求 (GET, 超时 10 秒) 与图片下载
    /// </summary>
    public class HttpTask
    {
        /// <summary>
        /// 一次请求的结果
        /// </summary>
        public class HttpResult
        {
            public NET_ERROR m_eError = NET_ERROR.FAILED;
            public string m_kText = "";
        }

        protected const int TIMEOUT_MS = 10000;

        protected string m_kUrl;
        protected List<KeyValuePair<string, string>> m_kHeaderList = new List<KeyValuePair<string, string>>();

        protected HttpTask(string kUrl)
        {
            m_kUrl = kUrl;
        }

        public static HttpTask Create(string kUrl)
        {
            return new HttpTask(kUrl);
        }

        /// <summary>
        /// 添加请求头
        /// </summary>
        public void AddHeader(string kName, string kValue)
        {
            m_kHeaderList.Add(new KeyValuePair<string, string>(kName, kValue));
        }

        /// <summary>
        /// 发送请求, 得到响应文本; 失败 (网络错误, HTTP 错误) 时文本为 "" 并返回 FAILED
        /// </summary>
        public NET_ERROR GetResponse(out string kText)
        {
            HttpResult kResult = _request();
            kText = kResult.m_kText;
            return kResult.m_eError;
        }

        protected HttpResult _request()
        {
            HttpResult kResult = new HttpResult();
            try
            {
                HttpWebRequest kRequest = (HttpWebRequest)WebRequest.Create(m_kUrl);
                kRequest.Method = "GET";
                kRequest.Timeout = TIMEOUT_MS;
                kRequest.ReadWriteTimeout = TIMEOUT_MS;
                foreach (KeyValuePair<string, string> kHeader in m_kHeaderList)
                {
                    kRequest.Headers[kHeader.Key] = kHeader.Value;
                }

                //HTTP 错误会抛出 WebException
                using (HttpWebResponse kResponse = (HttpWebResponse)kRequest.GetResponse())
                using (Stream kStream = kResponse.GetResponseStream())
                using (StreamReader kReader = new StreamReader(kStream, _getEncoding(kResponse)))
                {
                    string kText = kReader.ReadToEnd();
                    if ((int)kResponse.StatusCode < 200 || (int)kResponse.StatusCode >= 300)
                    {
                        Debug.LogError("HttpTask failed " + m_kUrl + " : HTTP " + (int)kResponse.StatusCode);
                        return kResult;
                    }
                    kResult.m_kText = kText;
                    kResult.m_eError = NET_ERROR.SUCCESS;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("HttpTask failed " + m_kUrl + " : " + e.Message);
            }
            return kResult;
        }

        //Content-Type 写明的字符集, 否则 UTF-8
        protected static Encoding _getEncoding(HttpWebResponse kResponse)
        {
            string kContentType = kResponse.ContentType ?? "";
            int iPos = kContentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (iPos >= 0)
            {
                string kCharset = kContentType.Substring(iPos + 8).Split(';')[0].Trim().Trim('"');
                try
                {
                    return Encoding.GetEncoding(kCharset);
                }
                catch (ArgumentException)
                {
                }
            }
            return Encoding.UTF8;
        }

        /// <summary>
        /// 下载图片, 完成后把贴图交给回调 (失败则不调用); 每帧 yield 一次直到下载结束
        /// </summary>
        public static IEnumerator DownTexture(string kUrl, Action<Texture2D> kCallback)
        {
            if (string.IsNullOrEmpty(kUrl))
            {
                yield break;
            }

            WWW kRequest = new WWW(kUrl);
            while (!kRequest.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(kRequest.error))
            {
                Debug.LogError("DownTexture failed " + kUrl + " : " + kRequest.error);
                yield break;
            }

            Texture2D kTexture = kRequest.texture;
            if (kTexture != null && kCallback != null)
            {
                kCallback(kTexture);
            }
        }
    }
}
