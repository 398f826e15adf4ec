// Stand-in for the game's servers (CDN, PC version API, config/banner/news API, images), which these machines
// lack: one HttpListener on http://127.0.0.1:<port>/ that answers from the files of its data folder and computes
// the rest (the file list, the build zips with their sizes and hashes, the news pages).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
    protected int m_iPort;
    protected string m_kDataDir;
    protected long m_lPartSize;
    protected HttpListener m_kListener = new HttpListener();
    protected Dictionary<string, byte[]> m_kZipMap = new Dictionary<string, byte[]>();     // X.Y.Z_N => zip of data/GameData/X.Y.Z_N/

    public string BaseUrl { get { return "http://127.0.0.1:" + m_iPort + "/"; } }

    public Action<string> Log = Console.WriteLine;      // one line per request; null for none

    // iPort 0: a free one; lPartSize above 0: a build zip larger than it is also offered as pkg_NN parts of that size
    public GameServer(int iPort, string strDataDir, long lPartSize = 0)
    {
        m_iPort = iPort;
        m_kDataDir = Path.GetFullPath(strDataDir);
        m_lPartSize = lPartSize;
    }

    // zips the game builds, then listens
    public void Start()
    {
        foreach (string strDir in Directory.GetDirectories(Path.Combine(m_kDataDir, "GameData")))
        {
            m_kZipMap[Path.GetFileName(strDir)] = _zip(strDir);
        }
        if (m_iPort <= 0)
        {
            TcpListener kProbe = new TcpListener(IPAddress.Loopback, 0);
            kProbe.Start();
            m_iPort = ((IPEndPoint)kProbe.LocalEndpoint).Port;
            kProbe.Stop();
        }
        m_kListener.Prefixes.Add(BaseUrl);
        m_kListener.Start();
        new Thread(_listen) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        m_kListener.Close();
    }

    protected void _listen()
    {
        while (true)
        {
            HttpListenerContext kContext;
            try
            {
                kContext = m_kListener.GetContext();
            }
            catch (Exception)
            {
                return;     // stopped
            }
            ThreadPool.QueueUserWorkItem(_ => _handle(kContext));
        }
    }

    protected void _handle(HttpListenerContext kContext)
    {
        string strPath = kContext.Request.Url.AbsolutePath.TrimStart('/');
        string strStatus = "200";
        try
        {
            byte[] kBody = _answer(kContext.Request, strPath);
            if (kBody == null)
            {
                strStatus = "404";
                kContext.Response.StatusCode = 404;
                kBody = Encoding.UTF8.GetBytes("not found: /" + strPath);
            }
            kContext.Response.ContentLength64 = kBody.Length;
            kContext.Response.OutputStream.Write(kBody, 0, kBody.Length);
            kContext.Response.Close();
        }
        catch (Exception e)
        {
            // thrown on a pool thread it would end the process (and the tests running in it): drop the connection
            strStatus = "dropped: " + e.Message;
            kContext.Response.Abort();
        }
        if (Log != null)
        {
            Log("[GameServer] " + kContext.Request.HttpMethod + " " + kContext.Request.Url.PathAndQuery + " -> " + strStatus);
        }
    }

    // the body for a request, null when there is none
    protected byte[] _answer(HttpListenerRequest kRequest, string strPath)
    {
        // CDN and images
        if (strPath == "LauncherData/filelist.txt")
        {
            return Encoding.UTF8.GetBytes(_fileList(Path.Combine(m_kDataDir, "LauncherData")));
        }
        if (strPath.StartsWith("LauncherData/") || strPath.StartsWith("images/"))
        {
            string strFile = Path.Combine(m_kDataDir, strPath);
            return File.Exists(strFile) ? File.ReadAllBytes(strFile) : null;
        }

        // game builds: GameData/<version>.zip, GameData/<version>/pkg_NN
        Match kMatch = Regex.Match(strPath, @"^GameData/([^/]+)(\.zip|/pkg_(\d+))$");
        byte[] kZip;
        if (kMatch.Success && m_kZipMap.TryGetValue(kMatch.Groups[1].Value, out kZip))
        {
            return kMatch.Groups[3].Success ? _part(kZip, int.Parse(kMatch.Groups[3].Value)) : kZip;
        }

        switch (strPath)
        {
            case "pc-version/check":
                return _pcVersion(kRequest.QueryString["version"]);
            case "api/config":
                return _data(_apiData(kRequest, "config"));
            case "api/banners":
                return _data(new JObject(new JProperty("news_banners", _apiData(kRequest, "banners"))));
            case "api/news/categories":
                return _data(new JObject(new JProperty("news_categories", _apiData(kRequest, "news_categories"))));
            case "api/news/list":
                return _newsList(kRequest);
            case "ta":
                // TA_ServerURL: the analytics stand-in only logs, so nothing is sent here
                return Encoding.UTF8.GetBytes("{}");
        }
        return null;
    }

    // pc-version/check: for 0.0.0_0 the newest X.Y.Z_0 build, else the newest build of the asked X.Y.Z;
    // status 1 when it is newer than the asked version
    protected byte[] _pcVersion(string strAsked)
    {
        Version kAsked = _version(strAsked);
        string strBest = null;
        foreach (string strVersion in m_kZipMap.Keys)
        {
            Version kHave = _version(strVersion);
            bool bFits = kAsked == new Version(0, 0, 0, 0) ? kHave.Revision == 0
                : kHave.Major == kAsked.Major && kHave.Minor == kAsked.Minor && kHave.Build == kAsked.Build;
            if (bFits && (strBest == null || kHave > _version(strBest)))
            {
                strBest = strVersion;
            }
        }
        if (strBest == null) return null;

        byte[] kZip = m_kZipMap[strBest];
        string strUrl = BaseUrl + "GameData/" + strBest;
        JObject kData = JObject.FromObject(new { status = _version(strBest) > kAsked ? 1 : 0, last_version = strBest, url = strUrl + ".zip", file_size = kZip.Length, file_hash = _sha1(kZip) });
        if (m_lPartSize > 0 && kZip.Length > m_lPartSize)
        {
            JArray kList = new JArray();
            for (int i = 0; i * m_lPartSize < kZip.Length; i++)
            {
                byte[] kPart = _part(kZip, i);
                string strName = "pkg_" + i.ToString("00");
                kList.Add(JObject.FromObject(new { file_name = strName, url = strUrl + "/" + strName, file_size = kPart.Length, file_hash = _sha1(kPart) }));
            }
            kData["list"] = kList;
        }
        return _data(kData);
    }

    // api/news/list?page_size=&category_id= : the news of a category (0 or none: all), newest first
    protected byte[] _newsList(HttpListenerRequest kRequest)
    {
        int iCategory = int.Parse(kRequest.QueryString["category_id"] ?? "0");
        string strPageSize = kRequest.QueryString["page_size"];
        Dictionary<int, string> kNameMap = _apiData(kRequest, "news_categories").ToDictionary(k => (int)k["id"], k => (string)k["name"]);
        IEnumerable<JToken> kNews = _apiData(kRequest, "news")
            .Where(k => iCategory == 0 || (int)k["category_id"] == iCategory)
            .OrderByDescending(k => (long)k["start_time"])
            .Take(strPageSize == null ? int.MaxValue : int.Parse(strPageSize));
        JArray kList = new JArray(kNews.Select(k => JObject.FromObject(new { category_name = kNameMap[(int)k["category_id"]], title = (string)k["title"], start_time = (long)k["start_time"], link = (string)k["link"] })));
        return _data(new JObject(new JProperty("news_list", kList)));
    }

    // data/api/<name>.<language header>.json if there is one (the launcher asks in its language), else
    // data/api/<name>.json; {server} replaced by BaseUrl
    protected JToken _apiData(HttpListenerRequest kRequest, string strName)
    {
        string strPath = Path.Combine(m_kDataDir, "api", strName + "." + kRequest.Headers["language"] + ".json");
        if (!File.Exists(strPath))
        {
            strPath = Path.Combine(m_kDataDir, "api", strName + ".json");
        }
        return JToken.Parse(File.ReadAllText(strPath).Replace("{server}", BaseUrl));
    }

    // {"data":...}, as the launcher reads the API's answers
    protected static byte[] _data(JToken kData)
    {
        return Encoding.UTF8.GetBytes(new JObject(new JProperty("data", kData)).ToString(Formatting.None));
    }

    // filelist.txt: a line relative/path=md5=size per file of the folder
    protected static string _fileList(string strDir)
    {
        StringBuilder kText = new StringBuilder();
        using (MD5 kMD5 = MD5.Create())
        {
            foreach (string strFile in _files(strDir))
            {
                byte[] kBytes = File.ReadAllBytes(Path.Combine(strDir, strFile));
                kText.Append(strFile + "=" + _hex(kMD5.ComputeHash(kBytes)) + "=" + kBytes.Length + "\n");
            }
        }
        return kText.ToString();
    }

    protected static byte[] _zip(string strDir)
    {
        MemoryStream kStream = new MemoryStream();
        using (ZipArchive kZip = new ZipArchive(kStream, ZipArchiveMode.Create))
        {
            foreach (string strFile in _files(strDir))
            {
                byte[] kBytes = File.ReadAllBytes(Path.Combine(strDir, strFile));
                using (Stream kEntry = kZip.CreateEntry(strFile).Open())
                {
                    kEntry.Write(kBytes, 0, kBytes.Length);
                }
            }
        }
        return kStream.ToArray();
    }

    // the i-th pkg_NN part of a zip
    protected byte[] _part(byte[] kZip, int i)
    {
        return kZip.Skip((int)(i * m_lPartSize)).Take((int)m_lPartSize).ToArray();
    }

    // the files under a folder, relative, '/' separators
    protected static IEnumerable<string> _files(string strDir)
    {
        return Directory.GetFiles(strDir, "*", SearchOption.AllDirectories).Select(s => s.Substring(strDir.Length + 1).Replace('\\', '/'));
    }

    // X.Y.Z_N as X.Y.Z.N
    protected static Version _version(string strVersion)
    {
        return new Version(strVersion.Replace('_', '.'));
    }

    protected static string _sha1(byte[] kBytes)
    {
        using (SHA1 kSHA1 = SHA1.Create())
        {
            return _hex(kSHA1.ComputeHash(kBytes));
        }
    }

    protected static string _hex(byte[] kHash)
    {
        return BitConverter.ToString(kHash).Replace("-", "").ToLowerInvariant();
    }
}
