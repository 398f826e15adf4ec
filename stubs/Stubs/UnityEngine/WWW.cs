// Stand-in for UnityEngine (Unity's engine cannot run here): WWW, a download started at once in
// the background (WebClient); a coroutine yielding it waits until isDone.
using System;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private volatile bool m_bDone;
        private byte[] m_kBytes;

        public WWW(string url)
        {
            Task.Run(() =>
            {
                try
                {
                    using (WebClient kClient = new WebClient())
                    {
                        m_kBytes = kClient.DownloadData(url);
                    }
                }
                catch (Exception kEx)
                {
                    error = kEx.Message;
                }
                m_bDone = true;
            });
        }

        // lets the downloaded bytes go
        public void Dispose()
        {
            // The download keeps running; Unity's Dispose aborts it.
            m_kBytes = null;
        }

        public bool isDone
        {
            get { return m_bDone; }
        }

        // null when it went well (read it once isDone)
        public string error { get; private set; }

        // a new texture from the downloaded image (a small blank one if it is no image)
        public Texture2D texture
        {
            get
            {
                Texture2D kTexture = new Texture2D(8, 8);
                if (m_kBytes != null)
                {
                    kTexture.LoadImage(m_kBytes);
                }
                return kTexture;
            }
        }
    }
}
