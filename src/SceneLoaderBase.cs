/*
 * A base component for scene loaders. Awake caches the transform and then calls the AwakeInit
 * hook. OnDestroy calls the Destroyed hook and then forces a garbage collection. Subclasses
 * override AwakeInit, LoadUI and Destroyed. The helpers instantiate prefabs from Resources, parent
 * them, and reset their scale and local position. Instances can also be reused through SCR_UIPool,
 * keyed by resource path.
 */
using System;
using UnityEngine;

/// <summary>
/// 副本场景类要继承的基类，用于定义场景内切的基础流程
/// </summary>
public class SceneLoaderBase : MonoBehaviour
{
    protected Transform _transform;
    public static int iGameWidth = 0;
    public static int iGameHeight;
    void Awake()
    {
        // This is cached before AwakeInit so overrides and LoadPrefab can use _transform.
        _transform = transform;
        AwakeInit();
    }


    void OnDestroy()
    {
        Destroyed();
        // The collection runs after Destroyed so objects the subclass released can be reclaimed.
        GC.Collect();
    }

    //构造函数
    protected virtual void AwakeInit()
    {
    }
    //加载UI
    protected virtual void LoadUI(Transform cam1 = null, Transform cam2 = null)
    {

    }


    //销毁函数
    protected virtual void Destroyed()
    {

    }

    protected void SetAnchor(ref float size)
    {
    }

    protected void LoadPrefab(string path, Vector3 pos, Transform parent = null)
    {
        // A null parent falls back to this loader's transform.
        StaticLoadPrefab(path, pos, null == parent ? _transform : parent);
    }


    public static void StaticLoadPrefab(string path, Vector3 pos, Transform parent)
    {
        UnityEngine.Object obj = Resources.Load(path);
        GameObject go = Instantiate(obj) as GameObject;
        Transform tran = go.transform;
        // SetParent keeps the world position, so scale and local position are set afterwards.
        tran.SetParent(parent);
        tran.localScale = Vector3.one;
        tran.localPosition = pos;
    }

    protected void LoadPrefabByCache(string path, Vector3 pos, Transform parent = null)
    {
        UnityEngine.Object obj = null;
        GameObject go = null;
        Transform tran = null;
        // A pooled instance for this path is reused. Here a null parent is passed through as is,
        // with no fallback.
        if (SCR_UIPool.GetInst().BeContain(path))
        {
            tran = SCR_UIPool.GetInst().FetchPanel(path);
        }
        else
        {
            obj = Resources.Load(path);
            go = Instantiate(obj) as GameObject;
            tran = go.transform;
            SCR_UIPool.GetInst().AddPanel(path, tran);
        }

        tran.SetParent(parent);
        tran.localScale = Vector3.one;
        tran.localPosition = pos;

    }

    /// <summary>
    /// Registers a fresh instance under its path so LoadPrefabByCache fetches it instead of
    /// loading.
    /// </summary>
    public static void AddPrefabToPool(string path, Vector3 pos)
    {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        SCR_UIPool.GetInst().AddPanel(path, go.transform);
    }
}
