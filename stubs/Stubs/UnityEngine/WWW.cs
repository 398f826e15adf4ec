// Stand-in for UnityEngine (Unity's engine cannot run here): WWW, a download started at once in
// the background (WebClient); a coroutine yielding it waits until isDone.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly string m_kUrl;
        private volatile bool m_bDone;
        private string m_kError;
        private byte[] m_kBytes;

        public WWW(string url)
        {
            m_kUrl = url;
            Task.Run(() => _download());
        }

        public string url
        {
            get { return m_kUrl; }
        }

        public bool isDone
        {
            get { return m_bDone; }
        }

        // null when it went well
        public string error
        {
            get { return m_bDone ? m_kError : null; }
        }

        public byte[] bytes
        {
            get { return m_bDone ? m_kBytes : null; }
        }

        public string text
        {
            get { return m_kBytes == null || !m_bDone ? "" : Encoding.UTF8.GetString(m_kBytes); }
        }

        // a new texture from the downloaded image (a small blank one if it is no image)
        public Texture2D texture
        {
            get
            {
                Texture2D kTexture = new Texture2D(8, 8);
                if (m_bDone && m_kBytes != null)
                {
                    kTexture.LoadImage(m_kBytes);
                }
                return kTexture;
            }
        }

        public void Dispose()
        {
        }

        private void _download()
        {
            try
            {
                using (WebClient kClient = new WebClient())
                {
                    m_kBytes = kClient.DownloadData(m_kUrl);
                }
            }
            catch (WebException kEx)
            {
                HttpWebResponse kResponse = kEx.Response as HttpWebResponse;
                m_kError = kResponse != null ? (int)kResponse.StatusCode + " " + kResponse.StatusDescription : kEx.Message;
            }
            catch (Exception kEx)
            {
                m_kError = kEx.Message;
            }
            m_bDone = true;
        }
    }
}
