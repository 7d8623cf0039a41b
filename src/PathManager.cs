using UnityEngine;

/// <summary>
/// 路径管理
/// </summary>
public class PathManager
{
    /// <summary>
    /// 语言版本: simplified or traditional Chinese (picks the CDN folder, see ApplicationEntry.PlatformSet)
    /// </summary>
    public enum I18N
    {
        CNS,
        CNT,
    }

    /// <summary>
    /// 配置文件 (ip.txt, cfg.sqr) 所在目录, without a trailing '/'.
    /// Dynamic resources (ApplicationEntry.bDymamicRes): the folder the CDN files are downloaded
    /// to, persistentDataPath/NotBackup. Otherwise the data shipped with the game, read with WWW,
    /// so given as a file:// URL of streamingAssetsPath.
    /// </summary>
    public static string ConfigPath()
    {
        if (ApplicationEntry.bDymamicRes)
        {
            return Application.persistentDataPath + "/NotBackup";
        }
        return "file://" + Application.streamingAssetsPath;
    }
}
