/*
 * Builds the second-level hero list area when the component wakes, and registers itself as the
 * static instance that GetInst returns. It instantiates the tactics rising-star panel, the
 * tactics-select panel and a separate tactics-plus panel under one parent, and the two post rects
 * under their own parents. The two tactics panels are closed straight after creation. CloseAll
 * shuts five sub-panels through their own singletons, and PreSceneChangeOut hands this panel back
 * to the UI pool.
 */
using UnityEngine;
using Assets.Code.Load;


/// <summary>
/// 二级hero list 面板
/// </summary>
public class HeroListPanel2nd : MonoBehaviour {

    public Transform _goTacticsParent;
    public Transform _goPostViewRect;
    public Transform _goPostUpRect;

    public GameObject _goMaskParent;
    /// <summary>
    /// The transform.
    /// </summary>
    private Transform _transform;

    private static HeroListPanel2nd _inst;

    [HideInInspector]
    public SCR_TacticsRisingStar m_tacticsRisingStarPanel;
    [HideInInspector]
    public SCR_TacticsSelect m_tacticsSelect;
    
    private void Awake()
	{
	    // The instance is stored before the child panels are created, so GetInst returns this
	    // object from here on; before Awake it returns null.
	    _inst = this;
        // The cached transform is what PreSceneChangeOut returns to the pool.
        _transform = transform;
        // 创建战法panel
	    CreateTactics();
        CreateTacticsSelect();
        // 财富值view
	    CreatePostViewRect();
        CreatePostUpRect();
	}

    /// <summary>
    /// 创建弟子战法
    /// </summary>
    private void CreateTactics()
    {
        GameObject goTactics = CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_TacticsRisingStar", Vector3.zero, _goTacticsParent);
        m_tacticsRisingStarPanel = goTactics.GetComponent<SCR_TacticsRisingStar>();
        // Closing right after creation keeps the panel hidden until something opens it.
        m_tacticsRisingStarPanel.Close();
    }
    
    /// <summary>
    /// 创建弟子战法
    /// </summary>
    private void CreateTacticsSelect()
    {
        GameObject goTactics = CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_TacticsSelect", Vector3.zero, _goTacticsParent);
        m_tacticsSelect = goTactics.GetComponent<SCR_TacticsSelect>();
        m_tacticsSelect.Close();

		//德政界面单独创建
		GameObject goTacticsPlusPanel = CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("TacticsPlusPanel", Vector3.zero, _goTacticsParent);
	}

    /// <summary>
    /// 创建财富值view
    /// </summary>
    private void CreatePostViewRect()
    {
        GameObject go = CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PostViewRect", Vector3.zero, _goPostViewRect);
    }

    /// <summary>
    /// 创建财富值view
    /// </summary>
    private void CreatePostUpRect()
    {
        GameObject go = CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PostUpRect", Vector3.zero, _goPostUpRect);
    }

    public void PreSceneChangeOut()
    {
        SCR_UIPool.GetInst().ReturnPanel(_transform);
    }

    /// <summary>
    /// 关闭所有子panel
    /// </summary>
    public void CloseAll()
    {
        // Each sub-panel is reached through its own static instance, so each one must already
        // exist when this runs.
        TacticsBagPanel.GetInst().Close();
        HeroEquipPanel.GetInst().Close();
        HeroPostToolPanel.GetInst().Close();
        PostViewRect.GetInst().Close();
        PostUpRect.GetInst().Close();
    }

    public static HeroListPanel2nd GetInst()
    {
        return _inst;
    }
}
