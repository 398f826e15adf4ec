/*
 * Wraps an embedded web view that shows the live stream page. RefreshConfig saves the live URL and
 * loads it at once if the panel is visible; otherwise it sets a flag so that the next Show loads
 * it. Loading waits once for the web view to finish initialising before the first LoadUrl call.
 */
using System;
using UnityEngine;
using Vuplex.WebView;

public class UICom_Launcher_WebViewer : UIBase
{
    public CanvasWebViewPrefab m_kUICom_WebViewer;

    private string url_live = "";
    private bool needReloadUrl = false;
    private bool inited = false;

    public void Init()
    {
        
    }

    /// <summary>
    /// A new URL is loaded right away only if the panel is visible; otherwise needReloadUrl
    /// postpones the load until Show. The same URL coming in again changes nothing.
    /// </summary>
    public void RefreshConfig(string url)
    {
        if (!url_live.Equals(url))
        {
            if(IsVisible())
            {
                RequestLivePage(url);
                needReloadUrl = false;
            }
            else
            {
                needReloadUrl = true;
            }
        }
        url_live = url;
    }

    /// <summary>
    /// The first call awaits the prefab's initialisation and sets inited, so later calls go
    /// straight to LoadUrl. Being async void, the method returns to its caller before the load has
    /// happened.
    /// </summary>
    private async void RequestLivePage(string url_live)
    {
        if(!inited)
        {
            await m_kUICom_WebViewer.WaitUntilInitialized();
            inited = true;
        }
        m_kUICom_WebViewer.WebView.LoadUrl(url_live);
        needReloadUrl = false;
    }
    public override void Show()
    {
        // The load that was postponed while the panel was hidden is started here, before the
        // object is activated.
        if (needReloadUrl)
        {
            RequestLivePage(url_live);
        }
        UT_Helper.SetActive(gameObject, true);
        PlayAnimation("Show", 0f);
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }
}
