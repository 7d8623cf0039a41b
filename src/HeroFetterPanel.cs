/*
 * Lists fetter entries of one type at a time, with a tab button per type, red points on new
 * entries and links from each entry's heroes to recruiting. Assigning Type clears and rebuilds the
 * list through FetterData, then moves the tab buttons and the active marker. Open selects type 1.
 * While lock 101 is unlocking, Open also points the unlock guide at the first entry's tip button.
 * Opening a tip clears that fetter's red state and refreshes every red point, including the main
 * scene one. A hero link for a hero not on the server goes through LinkToRecruitPanel. The static
 * ClickedHero and recordedType let LinkReset restore the panel later.
 */
using System.Collections.Generic;
using Assets.Code.UI.Common;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
///     英雄牵绊
/// </summary>
public class HeroFetterPanel : MonoBehaviour
{
    /// <summary>
    /// 列表
    /// </summary>
    public UGUIList list;
    /// <summary>
    /// 英雄主界面
    /// </summary>
    public GameObject Panel;
    /// <summary>
    ///     返回按钮
    /// </summary>
    public GameObject BackBtn;

    public FetterTipRect TipRect;

    /// <summary>
    ///     buff说明按钮
    /// </summary>
    public Image[] TypeBtns;

    public GameObject activeState;
    public HeroFetterInfo clickedFetter;
    public GameObject m_FetterInfoCon;
    public GameObject m_FetterTipCon;
    public Text m_FetterTipsTxt;

    /// <summary>
    /// Fetter ID of the first entry when lock 101 was unlocking at Open; OnTipClick compares
    /// against it to finish the guide.
    /// </summary>
    int _GuideId = 0;
    /// <summary>
    /// Assigned in Start, so GetInst returns null until this panel's Start has run.
    /// </summary>
    static HeroFetterPanel m_inst;
    int m_type; // buff说明按钮类型

    /// <summary>
    /// Static so LinkReset can replay the link after other panels have been shown.
    /// </summary>
    public static int ClickedHero;
    public static int recordedType;

    private List<FetterItem> m_lstFetterItem = new List<FetterItem>();

    public static HeroFetterPanel GetInst()
    {
        return m_inst;
    }

    /// <summary>
    /// Every assignment, even of the same value, rebuilds the whole list and repositions the tabs.
    /// </summary>
    private int Type
    {
        get { return m_type; }
        set
        {
            m_type = value;
            RefreshData();  // 刷新数据
            TypeCtrl();
        }
    }
    private void Awake()
    {
        m_FetterTipsTxt.text = ConfigData.GetStaticText("80205");
    }
    private void Start()
    {
        m_inst = this;

        for (var i = 0; i < TypeBtns.Length; i++)
        {
            EventTriggerListener.Get(TypeBtns[i].gameObject).onClick = OnTypeClick; ;
            // Button index i carries type i + 1, the same mapping TypeCtrl uses when it tests i +
            // 1 == Type.
            EventTriggerListener.Get(TypeBtns[i].gameObject).parameter = i + 1; ;
        }

        EventTriggerListener.Get(BackBtn).onClick = OnCloseClick;
        // Hidden only after the handlers are wired, so Start still registers m_inst.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 英雄牵绊界面开关控制
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
       
        // The list must be built before the lock check, which reads the first child of the item
        // parent and so relies on at least one entry.
        SetData();

        MainBackBtn.f_instance.OpenMainBackButton(gameObject);

        if (Lock.CheckLockState(101) == LockStateType.eUnlocking)
        {
            Lock.CheckLock(101, list._goItemParent.transform.GetChild(0).GetComponent<FetterItem>().m_TipsBtn, new Vector3(20f, 60f, 0f));
            _GuideId = list._goItemParent.transform.GetChild(0).GetComponent<FetterItem>().FetterInfo.iID;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void SetData()
    {
        Type = 1;
    }

    private void OnTypeClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(6);
        int tempType = (int)EventTriggerListener.Get(go).parameter;
        Type = tempType;
    }
    /// <summary>
    ///     退出
    /// </summary>
    public void OnCloseClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        if (m_FetterTipCon.activeSelf)
        {
            // The guide is checked only when the tip container is active at the time of closing.
            Guide.GetInst().CheckGuide();
        }
        CSUISkipMgr.f_instance.ToLastUIState();
    }
    /// <summary>
    /// 单个英雄牵绊介绍面板
    /// </summary>
    void OnTipClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(90);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        // The parameter is the HeroFetterInfo attached to the tip button in RefreshData.
        clickedFetter = (HeroFetterInfo) EventTriggerListener.Get(go).parameter;
        m_FetterInfoCon.gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(m_FetterInfoCon);
        TipRect.Open();
        FetterData.DelFetterRedState(clickedFetter.iID);
        // Clearing the red state first lets UpDateRedState hide this entry's point and recompute
        // the main scene flag.
        UpDateRedState();
        // The guide step completes only when the opened tip belongs to the fetter recorded in
        // Open.
        if (clickedFetter.iID == _GuideId)
        {
            SCR_GuideUIEffect.ShowGuide(list._goItemParent.transform.GetChild(0).GetComponent<FetterItem>().m_TipsBtn);
            Lock.OnClickCheckLock(101);
        }
    }


    private void TypeCtrl()
    {
        for (var i = 0; i < TypeBtns.Length; i++)
        {
            var state = i + 1 == Type;
            // Unselected tabs sit at x 513 and the selected one at x 503, so the active tab is
            // shifted 10 units left. The active marker is moved under it and copies its label text
            // and color.
            var tx = 513;
            if (state)
            {
                tx = 503;
                activeState.transform.SetParent(TypeBtns[i].transform);
                activeState.transform.localPosition = Vector3.zero;
                activeState.transform.localScale = Vector3.one;
                var activeTxt = activeState.transform.Find("Text").GetComponent<Text>();
                activeTxt.text = TypeBtns[i].transform.Find("Text").GetComponent<Text>().text;
                activeTxt.color = TypeBtns[i].transform.Find("Text").GetComponent<Text>().color;
            }
            var targetPos = TypeBtns[i].transform.localPosition;
            TypeBtns[i].transform.localPosition = new Vector3(tx, targetPos.y, targetPos.z);
        }
    }

    private void OnLinkClick(GameObject go)
    {
        // The parameter is a hero ID, or -1 for hero slots beyond the fetter's iHeroId count.
        ClickedHero = (int)EventTriggerListener.Get(go).parameter;
        if(!HeroData.IsHaveInServer(ClickedHero))
            LinkToRecruitPanel(ClickedHero);
    }

    private void LinkToRecruitPanel(int heroId, bool isReturn = false)
    {
        var acquire = BasicAcquirePanel.GetInst();
        var heroinfo = HeroData.GetLocalHeroInfo(heroId);
        // A compose ID above 1 opens the acquire panel. With isReturn, this is the only branch
        // that runs. Otherwise 0 shows a message box and returns, while 1 opens recruiting and
        // closes this panel. For example, ID 5 opens the acquire panel, matches neither 0 nor 1,
        // and still records the type.
        if (heroinfo.iComposeId > 1)
        {
            BasicAcquirePanel.ComposeId = heroinfo.iComposeId;
            HeroListPanel2nd.GetInst().gameObject.SetActive(true);
            acquire.Open(false);
        }
        if (isReturn)//返回原界面
            return;

        if (heroinfo.iComposeId == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40207"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }
        else if (heroinfo.iComposeId == 1)
        {
            EquipAcquire.FetterCtrl = true;
            RecruitPanel.GetInst().ShowInfo(2, 1000,false);
            HeroListPanel2nd.GetInst().gameObject.SetActive(false);
            Close();
        }
        // Reached for every non-returning case except compose ID 0, and LinkReset reads it back.
        recordedType = Type;
    }

    private void onLinkGoClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        RecruitPanel.GetInst().ShowInfo(2, 1000, false);
        HeroListPanel2nd.GetInst().gameObject.SetActive(false);
        Close();
    }

    public void LinkReset()
    {
        // If the scroll rect has no children, the list is rebuilt with the type recorded before
        // leaving.
        if (list._goScrollRect.transform.childCount == 0)
        {
            Type = recordedType;
        }
        gameObject.SetActive(true);
        HeroListPanel2nd.GetInst().gameObject.SetActive(true);
        // Replays only the compose branch, because isReturn stops before the recruit path.
        LinkToRecruitPanel(ClickedHero, true);
        EquipAcquire.FetterCtrl = false;

    }

    private void RefreshData()
    {
        // 清除上一次数据
        list.Clear();
        // Cleared together with the UI list so red-point updates touch only the current entries.
        m_lstFetterItem.Clear();

        //需要显示的缘分类型
        var fetterInfos = FetterData.GetFetterInfos(Type);
        for (var i = 0; i < fetterInfos.Count; i++)
        {
            var fetter = fetterInfos[i];
            var go =list.Append();
            var item = go.GetComponent<FetterItem>();
            item.FetterInfo = fetter;
            // A red point shows only when the global flag allows it and the ID is in
            // lstRedFetterIDs; m_bIsNew is set from that list either way.
            if (FetterData.IsShowRedPoint())
                item.RedPoint.SetActive(FetterData.lstRedFetterIDs.Contains(fetter.iID));
            else
                item.RedPoint.SetActive(false);
            item.m_bIsNew = FetterData.lstRedFetterIDs.Contains(fetter.iID);
            m_lstFetterItem.Add(item);

            EventTriggerListener.Get(item.m_TipsBtn).onClick = OnTipClick;          
            EventTriggerListener.Get(item.m_TipsBtn).parameter = fetter;

            for (var h = 0; h < item.HeroItem.Length; h++)
            {

                EventTriggerListener.Get(item.HeroItem[h].gameObject).onClick = OnLinkClick;

                // Slots without a matching hero ID get -1.
                EventTriggerListener.Get(item.HeroItem[h].gameObject).parameter = h < item.FetterInfo.iHeroId.Count ? item.FetterInfo.iHeroId[h] : -1;
            }
        }

        // New entries move to the front and unreached ones to the back, while reached, non-new
        // entries stay in between. New entries later in the loop end up ahead of earlier ones, so
        // new A then new B gives the order B, A.
        for (int i = 0; i < m_lstFetterItem.Count; i++)
        {
            if(m_lstFetterItem[i].m_bIsNew)
                m_lstFetterItem[i].transform.SetAsFirstSibling();
            else if(!m_lstFetterItem[i].m_bReach)
                m_lstFetterItem[i].transform.SetAsLastSibling();
        }
        // Resets the content position so the reordered list starts at its top.
        list._goItemParent.transform.localPosition = Vector3.zero;
    }

    public void UpDateRedState()
    {
        if(m_lstFetterItem != null)
        for(int i = 0;i < m_lstFetterItem.Count; i++)
        {
                if (FetterData.IsShowRedPoint())
                    m_lstFetterItem[i].RedPoint.SetActive(FetterData.lstRedFetterIDs.Contains(m_lstFetterItem[i].FetterInfo.iID));
                else
                    m_lstFetterItem[i].RedPoint.SetActive(false);
        }
        // Main scene red point 4 mirrors the overall fetter red-point flag.
        MainScenePanel.GetInst().m_RedPoint[4].SetActive(FetterData.IsShowRedPoint());
    }
}
