// Stand-in for the game's servers (the CDN, the PC version API, the config/banner/news API, the image host and
// the analytics receiver), which these machines lack: one HttpListener on http://127.0.0.1:<port>/ that answers
// from the files of its data folder and computes the rest (file lists, zips, sizes, hashes, news pages).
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
    // a game build: data/GameData/<X.Y.Z_N>/ zipped at Start
    public class Build
    {
        public string m_kVersion;           // X.Y.Z_N
        public int[] m_iParts;              // X, Y, Z, N
        public byte[] m_kZip;               // the zip of the build folder
        public string m_kSHA1;              // of the zip, lowercase hex
        public List<BuildPart> m_kPartList = new List<BuildPart>();    // pkg_NN parts (part size given and zip larger)
    }

    // a pkg_NN part of a build's zip
    public class BuildPart
    {
        public string m_kName;              // pkg_00, pkg_01, ...
        public long m_lOffset;
        public long m_lSize;
        public string m_kSHA1;
    }

    public const string SERVER_TOKEN = "{server}";     // in the api data, replaced by BaseUrl

    protected int m_iPort;
    protected string m_kDataDir;
    protected long m_lPartSize;
    protected HttpListener m_kListener;
    protected Thread m_kThread;
    protected volatile bool m_bRunning;
    protected List<Build> m_kBuildList = new List<Build>();
    protected int m_iAnalyticsCount;

    public int Port { get { return m_iPort; } }
    public string DataDir { get { return m_kDataDir; } }
    public long PartSize { get { return m_lPartSize; } }
    public string BaseUrl { get { return "http://127.0.0.1:" + m_iPort + "/"; } }
    public bool IsRunning { get { return m_bRunning; } }
    public IList<Build> Builds { get { return m_kBuildList.AsReadOnly(); } }
    public int AnalyticsCount { get { return m_iAnalyticsCount; } }    // requests the analytics receiver got

    public Action<string> Log = Console.WriteLine;      // one line per request; null for none

    /// <summary>
    /// iPort: the port on 127.0.0.1 (0 or less: a free one, chosen at Start); strDataDir: the data folder;
    /// lPartSize: when above 0, a build zip larger than it is also offered as pkg_NN parts of that size.
    /// </summary>
    public GameServer(int iPort, string strDataDir, long lPartSize = 0)
    {
        m_iPort = iPort;
        m_kDataDir = Path.GetFullPath(strDataDir);
        m_lPartSize = lPartSize;
    }

    /// <summary>
    /// Zips the game builds, then listens.
    /// </summary>
    public void Start()
    {
        if (m_bRunning) return;
        if (!Directory.Exists(m_kDataDir))
        {
            throw new DirectoryNotFoundException("GameServer: no data folder " + m_kDataDir);
        }

        _loadBuilds();

        if (m_iPort <= 0)
        {
            m_iPort = _findFreePort();
        }

        m_kListener = new HttpListener();
        m_kListener.Prefixes.Add(BaseUrl);
        m_kListener.Start();
        m_bRunning = true;

        m_kThread = new Thread(_listenLoop);
        m_kThread.IsBackground = true;
        m_kThread.Name = "GameServer";
        m_kThread.Start();
    }

    /// <summary>
    /// Stops listening.
    /// </summary>
    public void Stop()
    {
        if (!m_bRunning) return;
        m_bRunning = false;
        try
        {
            m_kListener.Stop();
            m_kListener.Close();
        }
        catch (Exception)
        {
        }
        if (m_kThread != null && m_kThread != Thread.CurrentThread)
        {
            m_kThread.Join(2000);
        }
        m_kThread = null;
    }

    #region builds
    protected static readonly Regex s_kVersionRegex = new Regex(@"^(\d+)\.(\d+)\.(\d+)(?:_(\d+))?$");

    /// <summary>
    /// X.Y.Z_N (or X.Y.Z, as X.Y.Z_0) as its four numbers, null if it is not one
    /// </summary>
    public static int[] ParseVersion(string strVersion)
    {
        if (strVersion == null) return null;
        Match kMatch = s_kVersionRegex.Match(strVersion.Trim());
        if (!kMatch.Success) return null;
        int[] kParts = new int[4];
        for (int i = 0; i < 4; i++)
        {
            string str = kMatch.Groups[i + 1].Value;
            if (str.Length == 0) str = "0";
            if (!int.TryParse(str, out kParts[i])) return null;
        }
        return kParts;
    }

    public static int CompareVersion(int[] kA, int[] kB)
    {
        for (int i = 0; i < 4; i++)
        {
            if (kA[i] != kB[i]) return kA[i].CompareTo(kB[i]);
        }
        return 0;
    }

    protected void _loadBuilds()
    {
        m_kBuildList.Clear();
        string strGameDataDir = Path.Combine(m_kDataDir, "GameData");
        if (!Directory.Exists(strGameDataDir)) return;

        foreach (string strDir in Directory.GetDirectories(strGameDataDir))
        {
            string strVersion = Path.GetFileName(strDir);
            int[] kParts = ParseVersion(strVersion);
            if (kParts == null || !strVersion.Contains("_")) continue;

            Build kBuild = new Build();
            kBuild.m_kVersion = strVersion;
            kBuild.m_iParts = kParts;
            kBuild.m_kZip = _zipDir(strDir);
            kBuild.m_kSHA1 = _sha1(kBuild.m_kZip, 0, kBuild.m_kZip.Length);

            if (m_lPartSize > 0 && kBuild.m_kZip.Length > m_lPartSize)
            {
                long lOffset = 0;
                int iIndex = 0;
                while (lOffset < kBuild.m_kZip.Length)
                {
                    BuildPart kPart = new BuildPart();
                    kPart.m_kName = "pkg_" + iIndex.ToString().PadLeft(2, '0');
                    kPart.m_lOffset = lOffset;
                    kPart.m_lSize = Math.Min(m_lPartSize, kBuild.m_kZip.Length - lOffset);
                    kPart.m_kSHA1 = _sha1(kBuild.m_kZip, (int)lOffset, (int)kPart.m_lSize);
                    kBuild.m_kPartList.Add(kPart);
                    lOffset += kPart.m_lSize;
                    iIndex++;
                }
            }
            m_kBuildList.Add(kBuild);
        }
        m_kBuildList.Sort((a, b) => CompareVersion(a.m_iParts, b.m_iParts));
    }

    /// <summary>
    /// The folder's files as a zip, with their paths relative to it ('/' separators)
    /// </summary>
    protected static byte[] _zipDir(string strDir)
    {
        List<string> kFileList = _relativeFiles(strDir);
        using (MemoryStream kStream = new MemoryStream())
        {
            using (ZipArchive kZip = new ZipArchive(kStream, ZipArchiveMode.Create, true))
            {
                foreach (string strRelative in kFileList)
                {
                    string strPath = Path.Combine(strDir, strRelative);
                    ZipArchiveEntry kEntry = kZip.CreateEntry(strRelative, CompressionLevel.Optimal);
                    kEntry.LastWriteTime = File.GetLastWriteTime(strPath);
                    // unix mode for tools that keep it: programs and scripts executable
                    bool bExec = strRelative.EndsWith(".exe") || strRelative.EndsWith(".bat") || strRelative.EndsWith(".sh");
                    kEntry.ExternalAttributes = (bExec ? 0x81ED : 0x81A4) << 16;
                    using (Stream kOut = kEntry.Open())
                    {
                        byte[] kBytes = File.ReadAllBytes(strPath);
                        kOut.Write(kBytes, 0, kBytes.Length);
                    }
                }
            }
            byte[] kZipBytes = kStream.ToArray();
            _markMadeByUnix(kZipBytes);
            return kZipBytes;
        }
    }

    /// <summary>
    /// Sets the "made by" host of each central directory entry to Unix (3), so that unzip tools apply the
    /// unix modes of ExternalAttributes (ZipArchive here writes the MS-DOS host)
    /// </summary>
    protected static void _markMadeByUnix(byte[] kZip)
    {
        // end of central directory record: signature 0x06054b50, at least 22 bytes from the end
        int iEnd = -1;
        for (int i = kZip.Length - 22; i >= 0 && i >= kZip.Length - 22 - 65535; i--)
        {
            if (BitConverter.ToUInt32(kZip, i) == 0x06054b50)
            {
                iEnd = i;
                break;
            }
        }
        if (iEnd < 0) return;

        int iCount = BitConverter.ToUInt16(kZip, iEnd + 10);
        int iOffset = (int)BitConverter.ToUInt32(kZip, iEnd + 16);
        for (int i = 0; i < iCount; i++)
        {
            if (iOffset + 46 > kZip.Length || BitConverter.ToUInt32(kZip, iOffset) != 0x02014b50) return;
            kZip[iOffset + 5] = 3;
            iOffset += 46 + BitConverter.ToUInt16(kZip, iOffset + 28) + BitConverter.ToUInt16(kZip, iOffset + 30) + BitConverter.ToUInt16(kZip, iOffset + 32);
        }
    }

    /// <summary>
    /// The answer to pc-version/check for the asked version; null when it has no build to offer
    /// </summary>
    public Build FindBuild(int[] kAsked)
    {
        bool bBigVersion = kAsked[0] == 0 && kAsked[1] == 0 && kAsked[2] == 0 && kAsked[3] == 0;
        Build kSame = null;
        Build kNewestFull = null;
        foreach (Build kBuild in m_kBuildList)
        {
            if (kBuild.m_iParts[3] == 0) kNewestFull = kBuild;
            if (!bBigVersion && kBuild.m_iParts[0] == kAsked[0] && kBuild.m_iParts[1] == kAsked[1] && kBuild.m_iParts[2] == kAsked[2])
            {
                kSame = kBuild;
            }
        }
        return kSame != null ? kSame : kNewestFull;
    }
    #endregion

    #region serving
    protected void _listenLoop()
    {
        while (m_bRunning)
        {
            HttpListenerContext kContext;
            try
            {
                kContext = m_kListener.GetContext();
            }
            catch (Exception)
            {
                // stopped
                break;
            }
            ThreadPool.QueueUserWorkItem(_ => _handle(kContext));
        }
    }

    protected void _handle(HttpListenerContext kContext)
    {
        HttpListenerRequest kRequest = kContext.Request;
        HttpListenerResponse kResponse = kContext.Response;
        int iStatus = 500;
        try
        {
            string strPath = Uri.UnescapeDataString(kRequest.Url.AbsolutePath).TrimStart('/');
            iStatus = _route(kRequest, kResponse, strPath);
        }
        catch (Exception e)
        {
            iStatus = 500;
            try
            {
                _sendText(kRequest, kResponse, 500, "text/plain; charset=utf-8", "server error: " + e.Message);
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            try
            {
                kResponse.Close();
            }
            catch (Exception)
            {
            }
        }
        Action<string> kLog = Log;
        if (kLog != null)
        {
            kLog("[GameServer] " + kRequest.HttpMethod + " " + kRequest.Url.PathAndQuery + " -> " + iStatus);
        }
    }

    /// <summary>
    /// Answers one request, returns the status sent
    /// </summary>
    protected int _route(HttpListenerRequest kRequest, HttpListenerResponse kResponse, string strPath)
    {
        // analytics receiver (TA_ServerURL): takes anything
        if (strPath == "ta" || strPath.StartsWith("ta/"))
        {
            return _serveAnalytics(kRequest, kResponse);
        }

        if (kRequest.HttpMethod != "GET" && kRequest.HttpMethod != "HEAD")
        {
            return _sendText(kRequest, kResponse, 405, "text/plain; charset=utf-8", "method not allowed");
        }

        // CDN
        if (strPath == "LauncherData/filelist.txt")
        {
            return _sendText(kRequest, kResponse, 200, "text/plain; charset=utf-8", MakeFileList(Path.Combine(m_kDataDir, "LauncherData")));
        }
        if (strPath.StartsWith("LauncherData/"))
        {
            return _serveFile(kRequest, kResponse, "LauncherData", strPath.Substring("LauncherData/".Length));
        }

        // game builds: GameData/<version>.zip and GameData/<version>/pkg_NN
        if (strPath.StartsWith("GameData/"))
        {
            return _serveBuild(kRequest, kResponse, strPath.Substring("GameData/".Length));
        }

        // PC version API
        if (strPath == "pc-version/check")
        {
            return _servePCVersion(kRequest, kResponse);
        }

        // config / banner / news API
        if (strPath == "api/config")
        {
            return _sendData(kRequest, kResponse, _loadApiData(kRequest, "config"));
        }
        if (strPath == "api/banners")
        {
            JToken kBanners = _loadApiData(kRequest, "banners");
            return _sendData(kRequest, kResponse, kBanners == null ? null : new JObject(new JProperty("news_banners", kBanners)));
        }
        if (strPath == "api/news/categories")
        {
            JToken kCategories = _loadApiData(kRequest, "news_categories");
            return _sendData(kRequest, kResponse, kCategories == null ? null : new JObject(new JProperty("news_categories", kCategories)));
        }
        if (strPath == "api/news/list")
        {
            return _serveNewsList(kRequest, kResponse);
        }

        // images
        if (strPath.StartsWith("images/"))
        {
            return _serveFile(kRequest, kResponse, "images", strPath.Substring("images/".Length));
        }

        return _sendText(kRequest, kResponse, 404, "text/plain; charset=utf-8", "not found: /" + strPath);
    }

    /// <summary>
    /// filelist.txt of a folder: a line `relative/path=md5=size` per file (but the root filelist.txt), md5 lowercase hex
    /// </summary>
    public static string MakeFileList(string strDir)
    {
        StringBuilder kText = new StringBuilder();
        if (!Directory.Exists(strDir)) return "";
        foreach (string strRelative in _relativeFiles(strDir))
        {
            if (strRelative == "filelist.txt") continue;
            byte[] kBytes = File.ReadAllBytes(Path.Combine(strDir, strRelative));
            string strMD5;
            using (MD5 kMD5 = MD5.Create())
            {
                strMD5 = _hex(kMD5.ComputeHash(kBytes));
            }
            kText.Append(strRelative).Append('=').Append(strMD5).Append('=').Append(kBytes.Length).Append('\n');
        }
        return kText.ToString();
    }

    protected int _serveFile(HttpListenerRequest kRequest, HttpListenerResponse kResponse, string strRoot, string strRelative)
    {
        string strRootDir = Path.GetFullPath(Path.Combine(m_kDataDir, strRoot));
        string strPath = Path.GetFullPath(Path.Combine(strRootDir, strRelative));
        if (strRelative.Length == 0 || !strPath.StartsWith(strRootDir + Path.DirectorySeparatorChar) || !File.Exists(strPath))
        {
            return _sendText(kRequest, kResponse, 404, "text/plain; charset=utf-8", "not found: /" + strRoot + "/" + strRelative);
        }
        byte[] kBytes = File.ReadAllBytes(strPath);
        return _sendBytes(kRequest, kResponse, 200, _contentType(strPath), kBytes, 0, kBytes.Length);
    }

    protected int _serveBuild(HttpListenerRequest kRequest, HttpListenerResponse kResponse, string strName)
    {
        foreach (Build kBuild in m_kBuildList)
        {
            if (strName == kBuild.m_kVersion + ".zip")
            {
                return _sendBytes(kRequest, kResponse, 200, "application/zip", kBuild.m_kZip, 0, kBuild.m_kZip.Length);
            }
            foreach (BuildPart kPart in kBuild.m_kPartList)
            {
                if (strName == kBuild.m_kVersion + "/" + kPart.m_kName)
                {
                    return _sendBytes(kRequest, kResponse, 200, "application/octet-stream", kBuild.m_kZip, (int)kPart.m_lOffset, (int)kPart.m_lSize);
                }
            }
        }
        return _sendText(kRequest, kResponse, 404, "text/plain; charset=utf-8", "not found: /GameData/" + strName);
    }

    protected int _servePCVersion(HttpListenerRequest kRequest, HttpListenerResponse kResponse)
    {
        string strVersion = kRequest.QueryString["version"];
        int[] kAsked = ParseVersion(strVersion);
        if (kAsked == null)
        {
            JObject kBad = new JObject(new JProperty("code", 400), new JProperty("msg", "bad version: " + strVersion));
            return _sendText(kRequest, kResponse, 400, "application/json; charset=utf-8", kBad.ToString(Formatting.None));
        }

        Build kBuild = FindBuild(kAsked);
        if (kBuild == null)
        {
            JObject kNone = new JObject(new JProperty("code", 404), new JProperty("msg", "no game build"));
            return _sendText(kRequest, kResponse, 404, "application/json; charset=utf-8", kNone.ToString(Formatting.None));
        }

        JObject kData = new JObject();
        kData["status"] = CompareVersion(kBuild.m_iParts, kAsked) > 0 ? 1 : 0;
        kData["last_version"] = kBuild.m_kVersion;
        kData["url"] = BaseUrl + "GameData/" + kBuild.m_kVersion + ".zip";
        kData["file_size"] = kBuild.m_kZip.LongLength;
        kData["file_hash"] = kBuild.m_kSHA1;
        if (kBuild.m_kPartList.Count > 0)
        {
            JArray kList = new JArray();
            foreach (BuildPart kPart in kBuild.m_kPartList)
            {
                JObject kItem = new JObject();
                kItem["file_name"] = kPart.m_kName;
                kItem["url"] = BaseUrl + "GameData/" + kBuild.m_kVersion + "/" + kPart.m_kName;
                kItem["file_size"] = kPart.m_lSize;
                kItem["file_hash"] = kPart.m_kSHA1;
                kList.Add(kItem);
            }
            kData["list"] = kList;
        }
        return _sendData(kRequest, kResponse, kData);
    }

    /// <summary>
    /// api/news/list?page=&page_size=&category_id= : the news of a category (0: of all), newest first, one page
    /// </summary>
    protected int _serveNewsList(HttpListenerRequest kRequest, HttpListenerResponse kResponse)
    {
        int iPage = _queryInt(kRequest, "page", 1);
        int iPageSize = _queryInt(kRequest, "page_size", 10);
        int iCategoryId = _queryInt(kRequest, "category_id", 0);
        if (iPage < 1) iPage = 1;
        if (iPageSize < 1) iPageSize = 10;

        // category names by id, in the asked language
        Dictionary<int, string> kCategoryNameMap = new Dictionary<int, string>();
        JToken kCategories = _loadApiData(kRequest, "news_categories");
        if (kCategories is JArray)
        {
            foreach (JToken kCategory in kCategories)
            {
                kCategoryNameMap[(int)kCategory["id"]] = (string)kCategory["name"];
            }
        }

        JToken kNews = _loadApiData(kRequest, "news");
        if (kNews == null)
        {
            return _sendData(kRequest, kResponse, null);
        }
        List<JObject> kNewsList = new List<JObject>();
        if (kNews is JArray)
        {
            foreach (JObject kItem in kNews.OfType<JObject>())
            {
                int iItemCategory = kItem["category_id"] != null ? (int)kItem["category_id"] : 0;
                if (iCategoryId != 0 && iItemCategory != iCategoryId) continue;
                kNewsList.Add(kItem);
            }
        }
        kNewsList = kNewsList.OrderByDescending(k => (long)k["start_time"]).ToList();

        JArray kPageList = new JArray();
        foreach (JObject kItem in kNewsList.Skip((iPage - 1) * iPageSize).Take(iPageSize))
        {
            JObject kOut = new JObject();
            int iItemCategory = kItem["category_id"] != null ? (int)kItem["category_id"] : 0;
            string strCategoryName;
            kCategoryNameMap.TryGetValue(iItemCategory, out strCategoryName);
            kOut["id"] = kItem["id"];
            kOut["category_id"] = iItemCategory;
            kOut["category_name"] = strCategoryName ?? "";
            kOut["title"] = kItem["title"];
            kOut["start_time"] = kItem["start_time"];
            kOut["link"] = kItem["link"];
            kPageList.Add(kOut);
        }

        JObject kData = new JObject();
        kData["news_list"] = kPageList;
        kData["page"] = iPage;
        kData["page_size"] = iPageSize;
        kData["total"] = kNewsList.Count;
        return _sendData(kRequest, kResponse, kData);
    }

    protected int _serveAnalytics(HttpListenerRequest kRequest, HttpListenerResponse kResponse)
    {
        long lLength = 0;
        if (kRequest.HasEntityBody)
        {
            using (StreamReader kReader = new StreamReader(kRequest.InputStream, Encoding.UTF8))
            {
                lLength = kReader.ReadToEnd().Length;
            }
        }
        int iCount = Interlocked.Increment(ref m_iAnalyticsCount);
        JObject kAnswer = new JObject(new JProperty("code", 0), new JProperty("received", iCount), new JProperty("bytes", lLength));
        return _sendText(kRequest, kResponse, 200, "application/json; charset=utf-8", kAnswer.ToString(Formatting.None));
    }

    /// <summary>
    /// data/api/<name>.<language>.json (language: the request's "language" header, as the launcher sends it),
    /// else data/api/<name>.json; {server} in its strings replaced by BaseUrl. Null if there is none.
    /// </summary>
    protected JToken _loadApiData(HttpListenerRequest kRequest, string strName)
    {
        string strApiDir = Path.Combine(m_kDataDir, "api");
        string strLanguage = kRequest.Headers["language"];
        string strPath = null;
        if (!string.IsNullOrEmpty(strLanguage) && Regex.IsMatch(strLanguage, "^[A-Za-z_]+$"))
        {
            strPath = Path.Combine(strApiDir, strName + "." + strLanguage + ".json");
        }
        if (strPath == null || !File.Exists(strPath))
        {
            strPath = Path.Combine(strApiDir, strName + ".json");
        }
        if (!File.Exists(strPath)) return null;

        JToken kToken = JToken.Parse(File.ReadAllText(strPath, Encoding.UTF8));
        _replaceToken(kToken);
        return kToken;
    }

    protected void _replaceToken(JToken kToken)
    {
        if (kToken is JValue kValue)
        {
            if (kValue.Type == JTokenType.String)
            {
                kValue.Value = ((string)kValue.Value).Replace(SERVER_TOKEN, BaseUrl);
            }
            return;
        }
        foreach (JToken kChild in kToken.Children())
        {
            _replaceToken(kChild is JProperty kProperty ? kProperty.Value : kChild);
        }
    }

    // {"code":0,"msg":"ok","data":...}; 404 when the data file is missing
    protected int _sendData(HttpListenerRequest kRequest, HttpListenerResponse kResponse, JToken kData)
    {
        if (kData == null)
        {
            JObject kMissing = new JObject(new JProperty("code", 404), new JProperty("msg", "no data file"));
            return _sendText(kRequest, kResponse, 404, "application/json; charset=utf-8", kMissing.ToString(Formatting.None));
        }
        JObject kRoot = new JObject(new JProperty("code", 0), new JProperty("msg", "ok"), new JProperty("data", kData));
        return _sendText(kRequest, kResponse, 200, "application/json; charset=utf-8", kRoot.ToString(Formatting.None));
    }

    protected int _sendText(HttpListenerRequest kRequest, HttpListenerResponse kResponse, int iStatus, string strContentType, string strText)
    {
        byte[] kBytes = new UTF8Encoding(false).GetBytes(strText);
        return _sendBytes(kRequest, kResponse, iStatus, strContentType, kBytes, 0, kBytes.Length);
    }

    /// <summary>
    /// Sends bytes, honouring a single `Range: bytes=a-b` on a 200
    /// </summary>
    protected int _sendBytes(HttpListenerRequest kRequest, HttpListenerResponse kResponse, int iStatus, string strContentType, byte[] kBytes, int iOffset, int iCount)
    {
        string strRange = kRequest.Headers["Range"];
        if (iStatus == 200 && !string.IsNullOrEmpty(strRange))
        {
            Match kMatch = Regex.Match(strRange.Trim(), @"^bytes=(\d*)-(\d*)$");
            long lStart = -1, lEnd = iCount - 1;
            if (kMatch.Success && (kMatch.Groups[1].Value.Length > 0 || kMatch.Groups[2].Value.Length > 0))
            {
                if (kMatch.Groups[1].Value.Length > 0)
                {
                    lStart = long.Parse(kMatch.Groups[1].Value);
                    if (kMatch.Groups[2].Value.Length > 0) lEnd = Math.Min(lEnd, long.Parse(kMatch.Groups[2].Value));
                }
                else
                {
                    // the last N bytes
                    lStart = Math.Max(0, iCount - long.Parse(kMatch.Groups[2].Value));
                }
            }
            if (lStart < 0 || lStart > lEnd || lStart >= iCount)
            {
                kResponse.StatusCode = 416;
                kResponse.AddHeader("Content-Range", "bytes */" + iCount);
                kResponse.ContentLength64 = 0;
                return 416;
            }
            kResponse.StatusCode = 206;
            kResponse.AddHeader("Content-Range", "bytes " + lStart + "-" + lEnd + "/" + iCount);
            iStatus = 206;
            iOffset += (int)lStart;
            iCount = (int)(lEnd - lStart + 1);
        }
        else
        {
            kResponse.StatusCode = iStatus;
        }

        kResponse.ContentType = strContentType;
        kResponse.AddHeader("Accept-Ranges", "bytes");
        kResponse.ContentLength64 = iCount;
        if (kRequest.HttpMethod != "HEAD")
        {
            kResponse.OutputStream.Write(kBytes, iOffset, iCount);
        }
        return iStatus;
    }
    #endregion

    #region helpers
    // the files under a folder, relative, '/' separators, in ordinal order
    protected static List<string> _relativeFiles(string strDir)
    {
        string strFull = Path.GetFullPath(strDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        List<string> kList = new List<string>();
        foreach (string strPath in Directory.GetFiles(strFull, "*", SearchOption.AllDirectories))
        {
            kList.Add(Path.GetFullPath(strPath).Substring(strFull.Length).Replace('\\', '/'));
        }
        kList.Sort(StringComparer.Ordinal);
        return kList;
    }

    protected static string _sha1(byte[] kBytes, int iOffset, int iCount)
    {
        using (SHA1 kSHA1 = SHA1.Create())
        {
            return _hex(kSHA1.ComputeHash(kBytes, iOffset, iCount));
        }
    }

    protected static string _hex(byte[] kHash)
    {
        StringBuilder kText = new StringBuilder(kHash.Length * 2);
        foreach (byte b in kHash)
        {
            kText.Append(b.ToString("x2"));
        }
        return kText.ToString();
    }

    protected static string _contentType(string strPath)
    {
        switch (Path.GetExtension(strPath).ToLowerInvariant())
        {
            case ".txt":
            case ".ini":
            case ".bat":
                return "text/plain; charset=utf-8";
            case ".json":
                return "application/json; charset=utf-8";
            case ".png":
                return "image/png";
            case ".jpg":
            case ".jpeg":
                return "image/jpeg";
            case ".zip":
                return "application/zip";
        }
        return "application/octet-stream";
    }

    protected static int _queryInt(HttpListenerRequest kRequest, string strKey, int iDefault)
    {
        int iValue;
        return int.TryParse(kRequest.QueryString[strKey], out iValue) ? iValue : iDefault;
    }

    protected static int _findFreePort()
    {
        TcpListener kProbe = new TcpListener(IPAddress.Loopback, 0);
        kProbe.Start();
        int iPort = ((IPEndPoint)kProbe.LocalEndpoint).Port;
        kProbe.Stop();
        return iPort;
    }
    #endregion
}
