/*
 * Horizontal banner carousel fed by a web API. RefreshConfig stops any running rotation, destroys
 * old pages, fetches the banner list and clones one image and one page-number marker per usable
 * entry, hiding itself when the reply is empty or lacks the expected keys. InitShowCase then snaps
 * to the first page and StartShow runs a coroutine that moves to the next page after three idle
 * seconds, wrapping to the start. Hovering a banner pauses rotation, and the arrow buttons reset
 * the idle timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

using LitJson;
using MoonCommonLib;

public class UICom_Launcher_ShowCase : UIBase
{
    //界面组件
    public ContentScrollSnapHorizontal m_kUICom_Snap;
    public RectTransform m_kRoot_Content;
    public RectTransform m_kRoot_PageNo;
    public UICom_Launcher_ShowCaseImg m_kCom_ImgPrefab;
    public UICom_Launcher_ShowCasePageNo m_kCom_PageNoPrefab;
    public Button m_kButton_Pre;
    public Button m_kButton_Next;

    //横幅轮播
    protected List<UICom_Launcher_ShowCaseImg> m_kCom_ImgInstanceList = new List<UICom_Launcher_ShowCaseImg>();
    protected List<UICom_Launcher_ShowCasePageNo> m_kCom_PageNoInstanceList = new List<UICom_Launcher_ShowCasePageNo>();
    private Coroutine m_kCoroutine_Show;
    /// <summary>
    /// Time of the last page move or manual interaction, which the rotation coroutine compares
    /// against.
    /// </summary>
    private float fLastTime;

    //生命周期
    void Awake()
    {
        // Clicking either arrow postpones the next automatic move by a full interval.
        m_kButton_Pre.onClick.AddListener(ResetMoveTime);
        m_kButton_Next.onClick.AddListener(ResetMoveTime);
    }

    //公有方法
    public void Init()
    {
        Hide();
    }
    //更新配置读取轮播界面元素
    public void RefreshConfig()
    {
        // Clearing first means a repeated RefreshConfig replaces the banners instead of adding to
        // them.
        StopShow();
        _clearUI();

        //热更新对应值
        string configFilePath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        string ApiDomain = UT_Helper.LoadTxtConfig(configFilePath, "ApiDomain");
        string Banners = UT_Helper.LoadTxtConfig(configFilePath, "Banners");
        
        //需要请求横幅地址
        //网络请求使用HttpTask类
        string fullUrl = ApiDomain + Banners;
        string response = "";
        HttpTask request = HttpTask.Create(fullUrl);
        request.AddHeader("language", LC_Localization.Instance.GetReqHeaderValue());
        request.GetResponse(out response);

        if(response.Length <= 0)
        {
            Hide();
            return;
        }

        JsonData jsonObj = JsonMapper.ToObject(response);
        if (jsonObj.Keys.Contains("data") == false)
        {
            Hide();
            return;
        }

        JsonData dataObj = jsonObj["data"];
        if (dataObj.Keys.Contains("news_banners") == false)
        {
            Hide();
            return;
        }

        JsonData newsBannersObj = dataObj["news_banners"];
        if (newsBannersObj == null)
        {
            Hide();
            return;
        }

        //达成条件了该UI挂接组件UI脚本要主动打开
        Show();
        //生成内容页和指针页
        int pageIndex = 0;
        foreach (JsonData newsBannerObj in newsBannersObj)
        {
            //预制体克隆
            UICom_Launcher_ShowCaseImg kCom_ImageInstance = GameObject.Instantiate(m_kCom_ImgPrefab);
            kCom_ImageInstance.Show();
            // Entries missing cover_url or link are destroyed and do not advance pageIndex, so
            // markers stay numbered without gaps: entries "ok, no link, ok" get pages 0 and 1.
            if (newsBannerObj.Keys.Contains("cover_url") && newsBannerObj.Keys.Contains("link"))
            {
                kCom_ImageInstance.Init(this, newsBannerObj["cover_url"].ToString(), newsBannerObj["link"].ToString());
                kCom_ImageInstance.transform.SetParent(m_kRoot_Content, false);
                m_kCom_ImgInstanceList.Add(kCom_ImageInstance);

                UICom_Launcher_ShowCasePageNo kCom_PageNoInstance = GameObject.Instantiate(m_kCom_PageNoPrefab);
                kCom_PageNoInstance.gameObject.SetActive(true);
                kCom_PageNoInstance.Init(this, pageIndex);
                kCom_PageNoInstance.transform.SetParent(m_kRoot_PageNo, false);
                m_kCom_PageNoInstanceList.Add(kCom_PageNoInstance);
                pageIndex++;
            }
            else
            {
                GameObject.Destroy(kCom_ImageInstance.gameObject);
            }
        }

        //初始化轮转并启动
        if(m_kCom_ImgInstanceList.Count > 0 && m_kCom_PageNoInstanceList.Count > 0)
        {
            StartCoroutine(InitShowCase());

            //达成条件了该UI挂接组件UI脚本要主动打开
            Show();
        }
    }
    //直接跳转到特定页面
    public void MoveToPage(int iPageIndex)
    {
        // positionIndex with jump false animates the scroll over 0.5 seconds instead of snapping.
        var infoBasic = new ContentScrollSnapHorizontal.MoveInfo
        {
            indexType = ContentScrollSnapHorizontal.MoveInfo.IndexType.positionIndex, index = iPageIndex, jump = false, duration = 0.5f
        };
        m_kUICom_Snap.GoTo(infoBasic);
    }

    //私有方法
    protected void _clearUI()
    {
        foreach(UICom_Launcher_ShowCaseImg kCom_ImageInstance in m_kCom_ImgInstanceList)
        {
            GameObject.Destroy(kCom_ImageInstance.gameObject);
        }
        m_kCom_ImgInstanceList.Clear();

        foreach (UICom_Launcher_ShowCasePageNo kCom_PageNoInstance in m_kCom_PageNoInstanceList)
        {
            GameObject.Destroy(kCom_PageNoInstance.gameObject);
        }
        m_kCom_PageNoInstanceList.Clear();
    }

    #region 轮播处理
    /// <summary>
    /// 开启轮播
    /// </summary>
    public void StartShow()
    {
        fLastTime = Time.time;
        // Only one rotation coroutine runs at a time; a second call just resets the timer.
        if (m_kCoroutine_Show == null)
        {
            m_kCoroutine_Show = StartCoroutine(_coroutineShowCase());
        }
    }
    /// <summary>
    /// 停止轮播
    /// </summary>
    public void StopShow()
    {
        if (m_kCoroutine_Show != null)
        {
            StopCoroutine(m_kCoroutine_Show);
            // Clearing the handle lets a later StartShow begin a fresh coroutine.
            m_kCoroutine_Show = null;
        }
    }

    /// <summary>
    /// 重置移动计时（当手动对横幅进行操作时
    /// </summary>
    public void ResetMoveTime()
    {
        fLastTime = Time.time;
    }
    #endregion

    //协程
    protected IEnumerator InitShowCase()
    {
        // The layout is rebuilt and given a second to settle before the snap component measures it
        // and jumps straight to page 0.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_kRoot_Content);
        yield return new WaitForSeconds(1.0f);

        var infoBasic = new ContentScrollSnapHorizontal.MoveInfo
        {
            indexType = ContentScrollSnapHorizontal.MoveInfo.IndexType.positionIndex,
            index = 0,
            jump = true
        };
        m_kUICom_Snap.UpdateLayoutAndMoveTo(infoBasic);

        //开始轮播
        StartShow();
    }
    protected IEnumerator _coroutineShowCase()
    {
        while (true)
        {
            float fCurTime = Time.time;
            // Checked about once per second, so a move lands roughly three to four seconds after
            // fLastTime.
            if(fCurTime > fLastTime + 3.0f)
            {
                fLastTime = fCurTime;

                // Advances from the page the snap is heading to and wraps: with 4 pages, target 3
                // becomes (3+1)%4 = 0.
                int targetPageIndex = (m_kUICom_Snap.LerpTargetIndex + 1) % m_kCom_ImgInstanceList.Count;

                MoveToPage(targetPageIndex);
            }

            yield return new WaitForSeconds(1.0f);     //定时
        }
    }
}
