/*
 * Thin static wrappers over Resources.Load; LoadAssetAndInstantiate places the loaded object at
 * the origin with no rotation, and the as-cast yields null when the clone is not a GameObject.
 */
using UnityEngine;

/// <summary>
/// 资源加载器
/// </summary>
public static class AssetsLoader
{
    /// <summary>
    /// 加载资源文件
    /// </summary>
    /// <param name="sPath"></param>
    public static T LoadAsset<T>(string sPath) where T : UnityEngine.Object
    {
        return Resources.Load<T>(sPath);
    }

    /// <summary>
    /// 加载并实例化物体
    /// </summary>
    /// <param name="sPath"></param>
    /// <returns></returns>
    public static GameObject LoadAssetAndInstantiate(string sPath)
    {
        return GameObject.Instantiate(Resources.Load(sPath), Vector3.zero, Quaternion.identity) as GameObject;
    }
}
