// Stand-in for Vuplex.WebView (a commercial embedded browser, not on NuGet): a plain stand-in
// that says which page would load and shows nothing.
using System.Threading.Tasks;
using UnityEngine;

namespace Vuplex.WebView
{
    public interface IWebView
    {
        void LoadUrl(string url);
    }

    public class CanvasWebViewPrefab : MonoBehaviour, IWebView
    {
        public IWebView WebView
        {
            get { return this; }
        }

        // nothing to start here: done at once
        public Task WaitUntilInitialized()
        {
            return Task.CompletedTask;
        }

        public void LoadUrl(string url)
        {
            Debug.Log("CanvasWebViewPrefab: would load " + url);
        }
    }
}
