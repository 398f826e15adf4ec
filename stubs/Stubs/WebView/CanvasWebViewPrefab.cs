// Stand-in for Vuplex.WebView (a commercial embedded browser, not on NuGet): a plain stand-in
// that says which page would load and shows nothing.
using System.Threading.Tasks;
using UnityEngine;

namespace Vuplex.WebView
{
    /// <summary>
    /// The web view inside a prefab
    /// </summary>
    public interface IWebView
    {
        void LoadUrl(string url);
    }

    public class CanvasWebViewPrefab : MonoBehaviour
    {
        protected IWebView m_kWebView = new _LoggingWebView();

        public IWebView WebView
        {
            get { return m_kWebView; }
        }

        // nothing to start here: done at once
        public Task WaitUntilInitialized()
        {
            return Task.FromResult(true);
        }

        protected class _LoggingWebView : IWebView
        {
            public void LoadUrl(string url)
            {
                Debug.Log("CanvasWebViewPrefab: would load " + url);
            }
        }
    }
}
