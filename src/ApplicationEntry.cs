/*
 * Bootstraps the game from a persistent entry object: on Awake it reads the bundled version, adds
 * the core components, picks the platform and builds the CDN address. The login flow then calls
 * DownloadVersionFile, and the fetched version list drives CheckUpgrade. CheckUpgrade either sends
 * the player to a download link through Upgrade or goes on to CheckMd5. CheckMd5 compares each
 * listed config file's hash with the one saved in CSSaveData and hands the mismatches to
 * DownloadIpAndCfg, which downloads, verifies, writes and records them, retrying failures, before
 * LoginPanel loads its config. The static flags, ToLoginScene and HandleExit serve the rest of the
 * game for logout and quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Assets.Code.SaveData;
using System;
using Assets.Code.Sound;
using Assets.Code.Framework;
using GameLogic.Load;

/// <summary>
/// 平台选项
/// </summary>
public enum EPlatform
{
    /// <summary>
    /// None is the default value of the static eplatform field; Awake only ever switches it to
    /// Xiaomi.
    /// </summary>
    None = 0,
    App = 1,
    Xiaomi = 2,
}

/// <summary>
/// One live instance is expected: Awake stores itself in inst and OnDestroy clears it, so GetInst
/// returns null once the object is gone.
/// </summary>
public class ApplicationEntry : MonoBehaviour
{

    //主工程入口


    public static EPlatform eplatform;
    public static  bool bDymamicRes = true;
    public GameObject Communicate;//IO
    /// <summary>
    /// Used as a format string in PlatformSet: {0} receives PlatformBase.GetPlatformString() and
    /// {1} the Android-plus-language name, and the result is kept in _sCdnIp.
    /// </summary>
    public TextAsset StaticIp;//内部Ip配置文件(未废弃)
    public TextAsset LogSetting;
    /// <summary>
    /// Its text must be "bundleVersion|svnVersion"; Awake splits it on '|' and reads both parts, so
    /// a text without '|' throws there.
    /// </summary>
    public TextAsset Version;
    public PathManager.I18N Language;

    public static string bundleVersion = string.Empty;
    public static string svnVersion = string.Empty;
    
    public DownloadCallBack MD5CheckFinish;

    private string _sCdnIp;//CDND地址配置.txt文件结构同版本号      
    /// <summary>
    /// Semicolon-separated parts of the fetched version file with line breaks removed: part 0 holds
    /// the version rule and an optional download URL, part 1 a resource path and an optional
    /// version, and parts 2 and 3 two alternative MD5 lists.
    /// </summary>
    private string[] _arrVerInfoAll;
    /// <summary>
    /// Automatic retry passes left for DownloadIpAndCfg before the player is asked; it is reset to
    /// 5 when the retry dialog is shown.
    /// </summary>
    private int _iTryTime = 5;

    private static ApplicationEntry inst;
    public static bool bFirstIntoLoginScene = true;
    public static bool bGM;
    public static bool bLongConn;
    public static bool bAppRunning = true;
    public static bool bChat;

    public static bool bVip = true;
    public static bool bPay = true;
    public static bool bExchange = true;
    public static string sServerId = string.Empty;
    public static string sAccessToken = string.Empty;

    public static bool ms_bAuditEdition = false;        // 是否是屏蔽数据版本
    public static String ms_sOpenServeTime = null;    // 游戏服务开服日期

    public static ApplicationEntry  GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    #region 工程入口
    void Awake()
    {
        DontDestroyOnLoad(this);
        Application.runInBackground = false;
        inst = this;
        // The tables, the server and the formulas write numbers with a dot, so they are read and
        // written in the invariant culture whatever the device's locale.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        string[] arrResult = Version.text.Split('|');
        bundleVersion = arrResult[0];
        svnVersion = arrResult[1];

        #region 默认参数设置

        // Overwrites whatever the inspector set, so PlatformSet always builds the
        // ChineseSimplified name.
        Language = PathManager.I18N.CNS;
        gameObject.AddComponent<Evaluate>();
        gameObject.AddComponent<IpData>();
        gameObject.AddComponent<ConfigData>();
        gameObject.AddComponent<FileReader>();
        gameObject.AddComponent<AudioHelper>();
        gameObject.AddComponent<AudioManagerLogic>();
        gameObject.AddComponent<SkillManager>();
        RLog.Init(LogSetting);
        RLog.GMCall(new string[3]{"22", "1", "0"});
        #endregion
        // GacConfig is optional: when it is missing, or its text is not exactly "1", eplatform
        // keeps its current value.
        TextAsset ta = Resources.Load<TextAsset>("etc/GacConfig");
        if (ta != null)
        {
            Debug.Log("平台配置文件不为空");
            if (ta.text == "1")
            {
                eplatform = EPlatform.Xiaomi;
            }
        }
        // Push registration and the alias are set only for this platform value.
        if (eplatform == EPlatform.Xiaomi)
        {
            string appID = "YOUR_MIPUSH_APP_ID";
            string appKey = "YOUR_MIPUSH_APP_KEY";
            MiPush.registerPush(appID, appKey);
            MiPush.setAlias("Mi");
        }
        // Runs last in Awake because it reads Language, which is set above, and adds the SDK
        // component that SetLanguage then uses.
        PlatformSet();
    }

    void Start()
    {
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// 设置平台配置
    /// </summary>
    void PlatformSet()
    {
        //设置平台参数(Android,Ios等)
        PlatformBase.Init();
        // The second format argument is always Android plus a language suffix: CNS gives
        // "Android_ChineseSimplified", CNT gives "Android_ChineseTraditional", and any other
        // language leaves plain "Android".
        string sPlatform = "Android";

        //初始化平台sdk
        gameObject.AddComponent<SCR_SDKToAndroid>();
        //设置语言版本
        if (Language == PathManager.I18N.CNS)
            sPlatform = string.Format("{0}_ChineseSimplified", sPlatform);
        else if (Language == PathManager.I18N.CNT)
            sPlatform = string.Format("{0}_ChineseTraditional", sPlatform);

        _sCdnIp = string.Format(StaticIp.text, PlatformBase.GetPlatformString(), sPlatform);//cdn地址

        // The language sent to the SDK comes from SCR_GameMain.f_eLanguage, not from the Language
        // field.
        SCR_SDKToAndroid.GetInst().SetLanguage(Assets.Code.Framework.SCR_GameMain.f_eLanguage.ToString());
    }

    private void OnApplicationPause(bool isPause)
    {
        // Kept false while the application is paused and true again once it resumes.
        ApplicationEntry.bAppRunning = !isPause;
    }

    /// <summary>
    /// 加载组件
    /// </summary>
    public void AddComponentFun()
    {
        // Each call adds another copy of every component, so this is meant to run once.
        gameObject.AddComponent<LevelLoaded>();
        gameObject.AddComponent<BaseData>();
        gameObject.AddComponent<TimeManager>();
        gameObject.AddComponent<InputManager>();
    }
    #endregion

    //方法公共区
    #region 方法公共区

    #region 版本信息验证
    /// <summary>
    /// 下载自动更新的必要文件
    /// </summary>
    public void DownloadVersionFile()
    {
        StartCoroutine(_DownloadVersionFile());
    }
    IEnumerator _DownloadVersionFile()
    {
        LoginPanel.GetInst().SetWaitingText("获取最新版本号");
        // The last path segment of _sCdnIp, slash included, is reused as the file name prefix:
        // "host/dir/Name" requests host/dir/Name/Name_Version.txt, and the random t value makes
        // every request a distinct URL.
        string versionUrl = string.Format("http://{0}{1}_Version.txt?t={2}", _sCdnIp, _sCdnIp.Substring(_sCdnIp.LastIndexOf("/")), UnityEngine.Random.value);
        Debug.Log(versionUrl);

        WWW www = new WWW(versionUrl);
        yield return www;
        if (www.isDone)
        {
            if (www.error == null)
            {
                string txt = www.text;
                // Line breaks are removed before splitting on ';' so that they never end up inside
                // a part.
                _arrVerInfoAll = txt.Replace("\r", string.Empty).Replace("\n", string.Empty).Split(';');
                CheckUpgrade();
            }
            else
            {
                // On a network error the player can only retry, which restarts the whole version
                // fetch.
                MsgBoxPanel.GetInst().ShowInfo("请保持网络通畅后重试", () =>
                {
                    DownloadVersionFile();
                }, confirmBtnName: "重试");
            }
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// 检查更新
    /// </summary>
    public void CheckUpgrade()
    {
        LoginPanel.GetInst().SetWaitingText("检测版本");
        bool bUpgrade = false;
        // Part 0 is "tips|url"; the version is the text between the first '{' and the first '}' of
        // tips, so "New {1.2.3}" yields "1.2.3".
        string[] arrInfo_Rule = _arrVerInfoAll[0].Split('|');
        string str_versionTips = arrInfo_Rule[0];

        int iStartPos = str_versionTips.IndexOf('{');
        int iEndPos = str_versionTips.IndexOf('}');

        string strNewVerion = str_versionTips.Substring(iStartPos + 1, iEndPos - iStartPos - 1);
        // A version that starts with '#' is a message rather than a number: the text after '#' is
        // shown, and confirming fetches the version file again.
        if (strNewVerion.IndexOf('#') == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(strNewVerion.Substring(1), () =>
            {
                DownloadVersionFile();
            }, confirmBtnName: "确定");

            return;
        }

        string[] NewVerionValue = strNewVerion.Split('.');
        string[] versionValue = bundleVersion.Split('.');

        // Compares part by part over the local version's parts and stops at the first difference.
        // Local 1.2.3 against remote 1.3.0 sets bUpgrade at the second part, while 1.4.0 against
        // 1.3.9 stops there without upgrading. Equal versions go on to CheckMd5. Both versions
        // must be dot-separated integers, and the remote needs at least as many parts as the local
        // one, or parsing throws.
        for (int iIndex = 0; iIndex < versionValue.Length; iIndex++)
        {
            int iLocalVer = int.Parse(versionValue[iIndex]);
            int iDestVer = int.Parse(NewVerionValue[iIndex]);

            if (iLocalVer < iDestVer)
            {
                bUpgrade = true;
                break;
            }

            if (iLocalVer > iDestVer)
                break;
        }

        if (bUpgrade)
            Upgrade(arrInfo_Rule);
        else
            CheckMd5(bundleVersion);
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="verAndUrl"></param>
    private void Upgrade(string[] verAndUrl)
    {
        // Without a URL after '|', a newer version is shown as server maintenance, and confirming
        // fetches the version file again.
        if (verAndUrl.Length > 1)
        {
            string downloadUrl = verAndUrl[1];
            // Confirming opens the download page and then quits the application.
            MsgBoxPanel.GetInst().ShowInfo("请点击确定进行更新", () =>
           {
               Application.OpenURL(downloadUrl);
               HandleExit();
           }, confirmBtnName: "前往下载", cancelBtnName: "关闭游戏");
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo("服务器维护中", () =>
            {
                DownloadVersionFile();
            }, confirmBtnName: "确定");
        }
    }

    /// <summary>
    /// 检查文件MD5
    /// </summary>
    /// <param name="oldVer"></param>
    private void CheckMd5(string oldVer)
    {
        LoginPanel.GetInst().ShowVersion(oldVer);
        LoginPanel.GetInst().SetWaitingText("检测配置文件");

        List<string[]> listMD5Info = new List<string[]>();
        string resourcePath;
        string[] md5Array;

        // Part 1 is "path|version". When its version equals the local one, files come from
        // "path_version" and are checked against list 3; otherwise they come from the plain path
        // and are checked against list 2. For example, "res|1.2.3" with local 1.2.3 gives
        // "res_1.2.3".
        string[] opetionInfo = _arrVerInfoAll[1].Split('|');
        if (opetionInfo.Length > 1 && oldVer == opetionInfo[1])
        {
            resourcePath = string.Format("{0}_{1}", opetionInfo[0], oldVer);
            md5Array = _arrVerInfoAll[3].Split('|');
        }
        else
        {
            resourcePath = opetionInfo[0];
            md5Array = _arrVerInfoAll[2].Split('|');
        }

        // Each entry is "key,md5". It is queued unless CSSaveData already holds exactly that md5
        // under the key, so an empty queue means every file is current and DownloadIpAndCfg goes
        // straight to LoadConfigIp.
        for (int i = 0; i < md5Array.Length; ++i)
        {
            string[] info = md5Array[i].Split(',');
            if (string.IsNullOrEmpty(CSSaveData.GetData(info[0])) || CSSaveData.GetData(info[0]) != info[1])
            {
                listMD5Info.Add(info);
            }
        }

        StartCoroutine(DownloadIpAndCfg(listMD5Info, resourcePath));
    }

    /// <summary>
    /// 把字符中"~"替换成"/"
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private string Convert2FilePath(string fileName)
    {
        // Keys store paths with '~' in place of '/': "cfg~ip.txt" becomes "cfg/ip.txt", and
        // Convert2FileKey does the reverse.
        return fileName.Replace('~', '/');
    }

    /// <summary>
    /// 把字符中"/"替换成"~"
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private string Convert2FileKey(string fileName)
    {
        return fileName.Replace('/', '~');
    }
    /// <summary>
    /// 将文件数据写入本地磁盘
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="data"></param>
    private void WriteFile(string filePath, byte[] data)
    {
        // The path must contain '/', since the folder is everything before the last one; the
        // folder is created first because File.WriteAllBytes does not create directories.
        string pathFolder = filePath.Substring(0, filePath.LastIndexOf('/'));
        if (!Directory.Exists(pathFolder))
        {
            Directory.CreateDirectory(pathFolder);
        }

        File.WriteAllBytes(filePath, data);
    }

    /// <summary>
    /// 判断文件路径是否位于指定文件夹内
    /// </summary>
    /// <param name="baseFolder"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private bool IsInsideFolder(string baseFolder, string filePath)
    {
        // Both paths are resolved to absolute form so that ".." segments collapse; the trailing
        // separator stops a sibling such as "NotBackupX" from matching the prefix "NotBackup".
        string fullBase = Path.GetFullPath(baseFolder);
        if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            fullBase += Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(filePath);
        return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
    }

    /// <summary>
    /// 增加MD5
    /// </summary>
    /// <param name="info"></param>
    private void AppendMd5(string[] info)
    {
        // Saves info[1] under the key info[0] when the stored value differs; this is the record
        // CheckMd5 reads next time to skip the file.
        for (int i = 0; i < info.Length; ++i)
        {
            if (string.IsNullOrEmpty(CSSaveData.GetData(info[0])) || CSSaveData.GetData(info[0]) != info[1])
            {
                CSSaveData.saveData(info[0], info[1], "全局数据");
            }
        }
    }

    /// <summary>
    /// 计算数据的MD5
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private string GetMd5(byte[] data)
    {
        // Produces lowercase hex with two characters per byte, 32 in all; the caller compares it
        // ignoring case.
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(data);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
    /// <summary>
    /// 下载需要更新的配置文件并保存到 :
    /// Application.persistentDataPath + "/NotBackup/"
    /// </summary>        
    IEnumerator DownloadIpAndCfg(List<string[]> info, string resPath)
    {
        LoginPanel.GetInst().SetWaitingText("更新配置文件");
        string urlPath = string.Empty;
        string path = string.Empty;

        List<string[]> dirtyFiles = new List<string[]>();
        for (int i = 0; i < info.Count; ++i)
        {
            urlPath = Convert2FilePath(info[i][0]);
            string saveFolder = Application.persistentDataPath + "/NotBackup/";
            // A key whose path resolves outside persistentDataPath/NotBackup, such as one
            // containing "..~", is skipped without a download and is never retried.
            if (!IsInsideFolder(saveFolder, saveFolder + urlPath))
            {
                Debug.LogWarning("配置文件路径无效: " + urlPath);
                continue;
            }
            path = string.Format("http://{0}/{1}?t={2}", resPath, urlPath, UnityEngine.Random.value);

            WWW www = new WWW(path);
            yield return www;
            if (www.isDone)
            {
                // A file is written only when the download succeeded and its MD5 matches the
                // listed one; otherwise it goes to dirtyFiles for another pass.
                if (www.error == null && string.Equals(GetMd5(www.bytes), info[i][1], StringComparison.OrdinalIgnoreCase))
                {//记录要写入文件的相对地址                  
                    WriteFile(Application.persistentDataPath + "/NotBackup/" + urlPath, www.bytes);
                    // The hash is recorded after the write, so a saved hash only marks a file
                    // already on disk.
                    AppendMd5(info[i]);
                }
                else
                {
                    dirtyFiles.Add(info[i]);
                }
            }
            www.Dispose();
            www = null;
        }

        if (dirtyFiles.Count > 0)
        {
            // The post-decrement tests the old value, so five automatic passes run (5 through 1).
            // After that a dialog is shown whose confirm starts another pass, and the counter is
            // set back to 5 right after showing it.
            if (_iTryTime-- > 0)
            {
                StartCoroutine(DownloadIpAndCfg(dirtyFiles, resPath));
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo("请检查网络后点击确定继续更新", () =>
                {
                    StartCoroutine(DownloadIpAndCfg(dirtyFiles, resPath));
                }, confirmBtnName: "重试");

                _iTryTime = 5;
            }
        }
        else
        {//下载完成后开始自动连接
            // Reached only in a pass where every queued file was written.
            LoginPanel.GetInst().LoadConfigIp();
        }
    }

    #endregion

    /// <summary>
    /// 返回到登陆界面
    /// </summary>
    public static void ToLoginScene()
    {
        // Login and scene state are reset and caches cleared before the long connection is closed
        // and the login scene is loaded.
        RoleService.bLogined = false;
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
        MainSceneLoader.ResetState();
        HeroBasicPanel.isInitedData = false;
        ClearCache();
        Connecting.GetInst().ForceHide();
        SocketHandler.GetInst().LongClose();
        LoadingScene.ToLoginScene();
    }
    private static void ClearCache()
    {
        ChatPanel.ClearCache();
        HeroData.ClearCache();
        ItemData.ClearCache();
        AnnouncementCDPanel.m_IsFirst = true;//重登时需要重置该值
        SkillDataManager.GetInst().ClearCache();
    }
    /// <summary>
    /// 关闭应用程序
    /// </summary>
    public static void HandleExit()
    {
        // Logs out of the platform account before quitting on this platform only.
        if (eplatform == EPlatform.Xiaomi)
        {
            DCAccount.logout();
        }
        Application.Quit();
    }
    #endregion

}
