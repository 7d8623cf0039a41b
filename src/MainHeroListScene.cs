/*
 * Controls the hero list screen. Awake registers the singleton, turns off bloom on lower phone
 * levels and starts the screen closed. Open enables the cameras, hides other UI and opens the 3D
 * hero scene, and for type 1 it selects and clicks a hero. Each visibility change in Open and
 * Close is recorded with CSUISkipMgr. Close and OpenCamera toggle the UI camera and set its depth
 * to 0 or 0.5.
 */
using UnityEngine;
using Assets.Code.Scene;
using UnityEngine.UI;
using Assets.Code.Data;
using Assets.Code.UI.Common;
using Assets.Code.UI.Main;
using Assets.Code.Framework;

public class MainHeroListScene : MonoBehaviour
{
    private static MainHeroListScene m_Inst;

    public Transform ShowHuman;
    public Transform ShowTank;
    public Transform ShowZhiyuan;
    public Transform ShowAll;
    //这个是整个武将列表背景
    public ScrollRect heroScrollList;
    public Image ScrollViewMask;
    public GameObject m_MaskAll;


    /// <summary>
    /// ugui摄像机
    /// </summary>
    public Camera MainCamera;
    /// <summary>
    /// ngui摄像机
    /// </summary>
    public Camera UICamera;
    /// <summary>
    /// 武将列表动画对象
    /// </summary>
    public Animator m_Animator;

    public Animation m_zsAnimation;
    /// <summary>
    /// 武将列表场景对象
    /// </summary>
    public ShowHeroSceneLoader heroScene;

    public GameObject _goSceneHero;

    public static MainHeroListScene f_instance
    {
        get { return m_Inst; }
    }


    void Awake()
    {
        // On any phone level other than high, bloom on this object is turned off if it is present
        // and enabled.
        m_Inst = this;
        //低端机型优化
        if (CSPhoneLevel.f_ePhoneLevel != PhoneLevel.ePL_High)
        {
            if (gameObject.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>() != null && gameObject.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled)//关闭镜头放大模糊效果
            {
                gameObject.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
            }
        }
        ScrollViewMask.gameObject.SetActive(true);
        m_MaskAll.gameObject.SetActive(false);
        // Calling Close here means the screen starts with the UI camera off and the scroll mask
        // showing.
        this.Close();
    }

    /// <summary>
    /// 播放动画
    /// 进入武将列表时播放:action_enter
    /// 等待时播放: humans_idle
    /// 选择武将时播放: action_choose
    /// </summary>
    /// <param name="skind"></param>
    public void ShowAnimator(string skind)
    {
        m_Animator.Play(skind);
    }


    /// <summary>
    /// With type 1 a hero is selected and clicked; any other value opens the screen without a
    /// selection.
    /// </summary>
    public void Open(int type = 1)
    {
        //这里不要动
        HeroListPanel.GetInst().transform.localScale = Vector3.one;
        HeroListPanel.GetInst().transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        HeroListPanel.GetInst().transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        //这里是进入的，不要动
        MainCamera.enabled = true;
        UICamera.gameObject.SetActive(true);
        QuestRemindPanel.GetInst().ShowPanel(false);
        // Layer A is hidden and recorded as closed only when it is currently active.
        if (MainSceneLoader.f_instance._uiLayerA.gameObject.activeSelf)
        {
            MainSceneLoader.f_instance._uiLayerA.gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(MainSceneLoader.f_instance._uiLayerA.gameObject);
        }
        
        
        CSUISkipMgr.f_instance.RecordOpenedUI(UICamera.gameObject);

        //打开3D场景
        heroScene.Open();
        MainBackBtn.f_instance.IsOpen(true);


        ScrollViewMask.gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(ScrollViewMask.gameObject);
        if (type == 1)
        {
            // Removes the highlight and icon material from the previously clicked item before a
            // new one is chosen.
            if (HeroBasicPanel.ClickedOne != null)
            {
                HeroBasicPanel.ClickedOne.bgLight.SetActive(false);
                HeroBasicPanel.ClickedOne.Icon.material = null;
            }
            // When opened from a link with the train panel's flag set, the item matching
            // TrainPanel._iHeroID is selected. If several match, the last one wins; if none match,
            // ClickedOne keeps its earlier value. Otherwise the first item is chosen, so HeroItems
            // must not be empty.
            if (HeroBasicPanel.f_instance.isUrlLink && TrainPanel.GetInst()._bIsGet)
            {
                for (int i = 0; i < HeroBasicPanel.HeroItems.Count; i++)
                {
                    if (TrainPanel._iHeroID == HeroBasicPanel.HeroItems[i].info.iListID)
                    {
                        HeroBasicPanel.ClickedOne = HeroBasicPanel.HeroItems[i];
                    }
                }
            }
            else
            {
                HeroBasicPanel.ClickedOne = HeroBasicPanel.HeroItems[0];
            }
            HeroBasicPanel.f_instance.OnNormalClick(HeroBasicPanel.ClickedOne, true);
        }
        
        // When the holder has a child, each object in the first child's SCR_SceneHeroMgr list is
        // hidden. Otherwise the holder itself is hidden.
        if (_goSceneHero.transform.childCount != 0)
        {
            SCR_SceneHeroMgr script = _goSceneHero.transform.GetChild(0).GetComponent<SCR_SceneHeroMgr>();
            for(int i=0;i< script._lstGameObject.Count;i++)
            {
                script._lstGameObject[i].gameObject.SetActive(false);
                CSUISkipMgr.f_instance.RecordClosedUI(script._lstGameObject[i].gameObject);
            }
        }
        else
        {
            _goSceneHero.gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(_goSceneHero.gameObject);
        }
    }

    public void Close()
    {
        //这里是离开的，不要动
        UICamera.gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(UICamera.gameObject);
        // Depth is set to 0 here and to 0.5 in OpenCamera.
        UICamera.depth = 0;
        ScrollViewMask.gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(ScrollViewMask.gameObject);
    }

    public void OpenCamera()
    {
        MainCamera.enabled = true;
        UICamera.gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(UICamera.gameObject);
        UICamera.depth = 0.5f;
    }

    public void isOpenScrollHeroList(bool isOpenScroll)
    {
    }

}
