using LitJson;
using MoonCommonLib;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Vuplex.WebView;
using ZenFulcrum.EmbeddedBrowser;

public class UICom_Launcher_Announce : UIBase
{
    /// <summary>
    /// Sent as page_size. Only page 1 is ever requested, so this is also the most items shown per
    /// category.
    /// </summary>
    public int m_kInt_PageSize = 3;
    //公告 tog
    public GameObject m_kGo_Tog;
    //公告 tog 容器
    public Transform m_kTrans_TogContent;
    //公告 模板
    public GameObject m_kGo_Template;
    //公告 模板 容器
    public Transform m_kTrans_TplContent;
    //公告 专区1（冗余），专区2点击按钮跳网页
    public Browser m_kUICom_Browser;
    //公告 专区2（备用）
    public CanvasWebViewPrefab m_kUICom_Browser_Hide;

    private string kFilePath_LauncherConfig_Local;
    private string kApiDomain;
    private string kAnnounce;
    private string kAnnounce_Categories;
    private string kAnnounce_News;           //新闻api列表
    private string kUrlName;
    private string kUrlCategories;            //新闻种类api列表

    private List<GameObject> kGoList_TogList = null;      //左边新闻种类-物体列表
    private List<GameObject> kTplList = null;             //右边新闻标题-物体列表
    private int curTogCategory = 0;                        //当前所选新闻种类
    private bool initFinished = false;                       //是否完成初始化

    /// <summary>
    /// 初始化动态公告配置
    /// </summary>
    public void Init()
    {
        // Runs once. Later calls keep the config values read the first time.
        if (initFinished) return;

        //基础api
        kFilePath_LauncherConfig_Local = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        kApiDomain = UT_Helper.LoadTxtConfig(kFilePath_LauncherConfig_Local, "ApiDomain");
        kAnnounce_Categories = UT_Helper.LoadTxtConfig(kFilePath_LauncherConfig_Local, "Announce_Categories");
        kAnnounce_News = UT_Helper.LoadTxtConfig(kFilePath_LauncherConfig_Local, "Announce_News");
        // Plain concatenation with no separator, so the configured domain and path must join
        // directly.
        kUrlCategories = kApiDomain + kAnnounce_Categories;

        kGoList_TogList = new List<GameObject>();
        kTplList = new List<GameObject>();
        initFinished = true;

        // Starts hidden. RefreshConfig shows the panel only when the category reply is usable.
        this.Hide();
    }

    /// <summary>
    /// 加载公告
    /// </summary>
    public void RefreshConfig()
    {
        // Old toggles and items are removed before the request, so a failed request leaves an
        // empty, hidden panel.
        ClearUI();

        string kStr = "";
        HttpTask httpTask = HttpTask.Create(kUrlCategories);
        httpTask.AddHeader("language", LC_Localization.Instance.GetReqHeaderValue());
        httpTask.GetResponse(out kStr);

        // An empty reply hides the panel.
        if (kStr.Length <= 0)
        {
            this.Hide();
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(kStr);

        // The reply must contain data.news_categories; otherwise the panel is hidden.
        if (!jsonData.Keys.Contains("data"))
        {
            this.Hide();
            return;
        }
        if (!jsonData["data"].Keys.Contains("news_categories"))
        {
            this.Hide();
            return;
        }

        Show();

        // 给各个公告类型（左边选项）加TOG，0为最新
        jsonData = jsonData["data"]["news_categories"];
        // Category id 0 is the "Newest" tab and is always added first.
        UICom_Launcher_AnnounceTog tog = AddTog(0, LC_Localization.Instance.Lang("Newest"), false);
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];
            // Skips categories whose code is "game" and entries lacking id or name.
            if (!string.Equals(data["code"].ToString(),"game") && data.Keys.Contains("id") && data.Keys.Contains("name"))
            {
                AddTog((int)data["id"], data["name"].ToString());
            }
        }

        // The listener is already attached, so turning this toggle on calls RefreshNews(0).
        tog.Select(true);              //最新默认选中
        curTogCategory = 0;
        RefreshNews(curTogCategory);   // 加载新闻种类表及对应的 首个新闻种类-新闻列表

        Show();
    }

    public void OnBtn_News()
    {
        string kFilePath_LauncherConfig_Local = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        string kNewsUrl = UT_Helper.LoadTxtConfig(kFilePath_LauncherConfig_Local, "News");
        Application.OpenURL(kNewsUrl);
    }

    /// <summary>
    /// defaultSelected is applied before the listener is attached, so the initial state never
    /// triggers a refresh.
    /// </summary>
    private UICom_Launcher_AnnounceTog AddTog(int categoryId, string toggleName, bool defaultSelected = false)
    {
        GameObject kGo_Clone = Instantiate(m_kGo_Tog, m_kTrans_TogContent);
        kGo_Clone.SetActive(true);
        this.kGoList_TogList.Add(kGo_Clone);

        UICom_Launcher_AnnounceTog kComTog = kGo_Clone.GetComponent<UICom_Launcher_AnnounceTog>();
        kComTog.Init(categoryId, toggleName);
        kComTog.Select(defaultSelected);
        kComTog.AddListener(RefreshNews);

        return kComTog;
    }

    private void RefreshNews(int categoryId)                      //查询当前公告的新闻列表
    {
        // 清除原有列表
        for (int i = 0; i < kTplList.Count; i++)
        {
            Destroy(kTplList[i]);
        }
        kTplList.Clear();

        //拼接api
        StringBuilder strUrl = new StringBuilder(string.Format("{0}{1}", kApiDomain, kAnnounce_News));
        // With page size 3 and category 5, this appends "?page=1&page_size=3&category_id=5" to the
        // domain plus the news path.
        strUrl.Append(string.Format("?page=1&page_size={0}&category_id={1}", m_kInt_PageSize, categoryId));
        HttpTask httpTask = HttpTask.Create(strUrl.ToString());
        httpTask.AddHeader("language", LC_Localization.Instance.GetReqHeaderValue());

        string kReplyStr = "";               //http返回字符串
        httpTask.GetResponse(out kReplyStr);
        if (kReplyStr.Length <= 0)
        {
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(kReplyStr);
        if (!jsonData.Keys.Contains("data"))
        {
            return;
        }
        if (!jsonData["data"].Keys.Contains("news_list"))
        {
            return;
        }

        jsonData = jsonData["data"]["news_list"];
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];
            GameObject kGo_Clone = Instantiate(m_kGo_Template, m_kTrans_TplContent);
            kGo_Clone.SetActive(true);

            UICom_Launcher_AnnounceTpl comAnnounceTpl = kGo_Clone.GetComponent<UICom_Launcher_AnnounceTpl>();
            // Each entry needs category_name, title, start_time and link, and start_time must
            // parse as a long.
            comAnnounceTpl.Init(
                data["category_name"].ToString(),
                data["title"].ToString(),
                long.Parse(data["start_time"].ToString()),
                data["link"].ToString());

            kTplList.Add(kGo_Clone);
        }

        // Updated only after a usable reply. On failure the previous category id is kept.
        curTogCategory = categoryId;
    }

    private void ClearUI()
    {
        foreach (GameObject kGo in kGoList_TogList)
        {
            Destroy(kGo.gameObject);
        }
        kGoList_TogList.Clear();

        foreach (GameObject kGo in kTplList)
        {
            Destroy(kGo.gameObject);
        }
        kTplList.Clear();
    }
}
