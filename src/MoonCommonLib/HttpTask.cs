using System;
using System.Collections;
using System.Net;
using System.Text;
using UnityEngine;

namespace MoonCommonLib
{
    /// <summary>
    /// 同步 HTTP GET 与图片下载
    /// </summary>
    public class HttpTask
    {
        //一次请求的结果 (MainAPP 只声明了此类型的属性)
        public class HttpResult
        {
        }

        protected string m_kUrl;
        /// <summary>
        /// Downloaded text is decoded as UTF-8.
        /// </summary>
        protected WebClient m_kClient = new WebClient { Encoding = Encoding.UTF8 };

        public static HttpTask Create(string kUrl)
        {
            return new HttpTask { m_kUrl = kUrl };
        }

        public void AddHeader(string kName, string kValue)
        {
            // Headers stay on this client and go with every later request from this task.
            m_kClient.Headers[kName] = kValue;
        }

        //响应文本; 失败 (网络错误, HTTP 错误) 时为 "" 并返回 FAILED
        public NET_ERROR GetResponse(out string kText)
        {
            try
            {
                // Blocks the calling thread until the whole body has arrived.
                kText = m_kClient.DownloadString(m_kUrl);
                return NET_ERROR.SUCCESS;
            }
            catch (Exception e)
            {
                Debug.LogError("HttpTask failed " + m_kUrl + " : " + e.Message);
                kText = "";
                return NET_ERROR.FAILED;
            }
        }

        //下载图片, 成功则把贴图交给回调; 每帧 yield 一次直到下载结束
        public static IEnumerator DownTexture(string kUrl, Action<Texture2D> kCallback)
        {
            WWW kRequest = new WWW(kUrl);
            while (!kRequest.isDone)
            {
                yield return null;
            }
            if (string.IsNullOrEmpty(kRequest.error))
            {
                // On failure the callback is never called, so a caller waiting on it gets only the
                // log.
                kCallback(kRequest.texture);
            }
            else
            {
                Debug.LogError("DownTexture failed " + kUrl + " : " + kRequest.error);
            }
            // Disposed on both paths, after the callback has returned.
            kRequest.Dispose();
        }
    }
}
