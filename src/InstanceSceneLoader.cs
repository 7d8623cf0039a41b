/*
 * Builds the battle instance UI when Init is called: it first creates the battle object pool, then
 * places the result, data, scene-specific and pause panels under three canvas layers. Destroyed
 * clears the panel stack and unloads unused assets.
 */
using UnityEngine;
using Assets.Code.Load;

/// <summary>
/// 副本场景资源管理类(挂载在副本场景节点上)。
/// </summary>
public class InstanceSceneLoader : SceneLoaderBase
{
	/// <summary>
	/// 全局UI层，存放全局UI界面
	/// </summary>
    public Transform _Canvas;
	/// <summary>
	/// 普通UI层，存放一般UI界面
	/// </summary>
    public Transform _NormalUI;
	/// <summary>
	/// 顶级UI层，存放顶级UI界面
	/// </summary>
    public Transform _CanvasB;


    /// <summary>
    /// 副本场景初始化
    /// </summary>
    public void Init()
    {
        LoadUI();
    }

    /// <summary>
    /// 释放场景资源
    /// </summary>
    override protected void Destroyed()
    {
        PanelStackManager.ClearStack();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 生成副本场景UI
    /// </summary>
    private void LoadUI()
    {
        // The battle pool is created before any panel is placed.
        SCR_GameObjectPool.CreateBattlePool();
        MsgBoxPanel.GetInst().m_Transform.localPosition = new Vector3(0, 0, 0);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("BattleCompletePanel", Vector3.zero, _Canvas);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("BattleDataPanel", Vector3.zero, _Canvas);
        // The name of the normal-layer panel comes from SceneInit, so which prefab lands under
        // _NormalUI depends on SceneInit's state.
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt(SceneInit.GetInst().GetUIName(), Vector3.zero, _NormalUI);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("Pause", Vector3.zero, _CanvasB);
    }
}
