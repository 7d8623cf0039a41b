using UnityEngine;

/// <summary>
/// 武将展示场景 (ShowHeroScene) 资源管理类: holds the hero list's UI layer, the list content and
/// the masks over the three unit kinds, and loads the hero list panels into the UI layer.
/// </summary>
public class ShowHeroSceneLoader : SceneLoaderBase
{
    private static ShowHeroSceneLoader ms_instance;
    public static ShowHeroSceneLoader f_instance
    {
        get { return ms_instance; }
    }

    /// <summary>
    /// 武将界面的UI层
    /// </summary>
    public Transform UILayer;
    /// <summary>
    /// 3D场景根节点, shown by Open
    /// </summary>
    public GameObject m_goSceneRoot;
    /// <summary>
    /// 武将列表内容 (HeroBasicPanel puts the hero items here)
    /// </summary>
    public GameObject m_goHeroList;
    /// <summary>
    /// 整个场景的遮罩
    /// </summary>
    public GameObject m_Mask;
    /// <summary>
    /// 单兵/战车/支援 的遮罩
    /// </summary>
    public GameObject DanBingMask;
    public GameObject ZhanCheMask;
    public GameObject ZhiyuanMask;

    protected override void AwakeInit()
    {
        ms_instance = this;
        // The hero list panels are created once, under UILayer.
        if (HeroListPanel.GetInst() == null && Assets.Code.Load.SCR_AsyncLoadUIMgr.f_instance != null)
        {
            Assets.Code.Load.SCR_AsyncLoadUIMgr.f_instance.LoadHeroList();
        }
    }

    protected override void Destroyed()
    {
        if (ms_instance == this)
        {
            ms_instance = null;
        }
    }

    /// <summary>
    /// 打开3D场景: the scene root is shown and recorded, so a UI skip back hides it again.
    /// </summary>
    public void Open()
    {
        if (m_goSceneRoot == null || m_goSceneRoot.activeSelf)
        {
            return;
        }
        m_goSceneRoot.SetActive(true);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(m_goSceneRoot);
    }
}
