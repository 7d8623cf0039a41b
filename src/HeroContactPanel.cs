/*
 * Shows heroes as a grid of choice items and reuses clones kept by their position index. Open
 * activates the panel and, by default, fills it. The fill walks HeroData.SortData in order and
 * creates or reactivates one item per index. It places each item in a five-column grid and shows
 * its mark when any of the hero's contacts is in HeroData.CanActiveContact. Close resets the
 * resource depth and hides every pooled item, and the next fill reuses those items.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class HeroContactPanel : MonoBehaviour
{

    public GameObject ListRect;
    public GameObject ListPanel;
    public ContactRect ContactRect;
    public GameObject Specimen;
    public GameObject CloseBtn;
    public int OriginX;
    public int originY;
    public int IntervalH;
    public int IntervalV;
    /// <summary>
    /// Static and shared with other code: it is set to the tapped item just before ContactRect
    /// opens.
    /// </summary>
    public static ChoiceItem clickedOne;

    private static HeroContactPanel _inst;

    /// <summary>
    /// Keys are display indices starting at 0, and items stay here after Close, only deactivated,
    /// so later fills reuse them instead of cloning again.
    /// </summary>
    private Dictionary<int, ChoiceItem> GoList = new Dictionary<int, ChoiceItem>();
    private PanelTween panelTween;

    public static HeroContactPanel GetInst()
    {
        return _inst;
    }

    void Awake()
    {
        panelTween = new PanelTween(ListPanel);
    }

    void Start()
    {
        BaseData.GetInst().SetBackBtnFun(CloseBtn);

        // The instance is registered in Start, so GetInst returns null until the first Start has
        // run; Start then hides the panel, and only Open makes it visible.
        _inst = this;
        gameObject.SetActive(false);
    }

    public void SetData()
    {
        YieldItems();
    }

    private void YieldItems()
    {
        var heroEquips = HeroData.SortData();

        for (int i = 0; i < heroEquips.Count; i++)
        {
            HeroInfo info = (HeroInfo)heroEquips[i];
            ChoiceItem item = null;
            // Only indices below the current hero count are touched; a new clone is made only when
            // no item exists yet for that index.
            if (!GoList.ContainsKey(i))
            {
                item = CostomInstantate();
                GoList.Add(i, item);
            }
            else
            {
                item = GoList[i];
                item.gameObject.SetActive(true);
            }
            SetPos(item.gameObject, i);
            item.Info = info;
            // Heroes with iLevel 0 get the false color state from WTag.ColorCtrl, and heroes at
            // level 1 or above get the true state.
            var truth = info.iLevel >= 1;
            item.Mark.gameObject.SetActive(RedPointJudgeFunc(info));
            WTag.ColorCtrl(item.gameObject, truth);
        }
    }

    private bool RedPointJudgeFunc(HeroInfo heroInfo)
    {
        // Returns true at the first contact whose iID is in CanActiveContact; a hero with no
        // contacts gives false.
        bool truth = false;

        for (int i = 0; i < heroInfo.ContactInfos.Count; i++)
        {
            if (HeroData.CanActiveContact.Contains(heroInfo.ContactInfos[i].iID))
            {
                return true;
            }
        }

        return truth;
    }

    private ChoiceItem CostomInstantate()
    {
        // The clone is parented to the list panel, so the local position and scale set next are
        // relative to it.
        var obj = Instantiate(Specimen, ListPanel.transform, false) as GameObject;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        ChoiceItem ci = obj.GetComponent<ChoiceItem>();
        // Pooled items hide their level display and use the mark as a red point, offset 50 units
        // right and up from the item's centre.
        ci.Level.gameObject.SetActive(false);
        ci.Mark.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Zjm_013");
        ci.Mark.transform.localPosition = new Vector3(50, 50, 0);
        return ci;
    }


    private void SetPos(GameObject go, int index)
    {
        // Worked case: index 7 gives fillX 7 % 5 = 2 and fillY 1, because index / 5 is integer
        // division before CeilToInt. The item lands at OriginX + 2·IntervalH, originY − IntervalV,
        // so rows grow downward.
        var fillX = index <= 4 ? index : index % 5;
        var fillY = Mathf.CeilToInt(index / 5);
        int x = fillX * IntervalH;
        int y = fillY * IntervalV;
        go.transform.localPosition = new Vector3(OriginX + x, originY - y, 0);
    }

    private void Reset()
    {
        // Indexes GoList by 0 to Count−1, which relies on the keys being contiguous from 0, as the
        // fill loop keeps them.
        for (int i = 0; i < GoList.Count; i++)
        {
            GoList[i].gameObject.SetActive(false);
        }
    }

    private void OnCloseClick(GameObject go)
    {
    }

    /// <summary>名将点击选项事件  </summary>
    private void OnItemClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null, -1, 1f, 0, 1, false);

        // Stores the tapped item for the contact view, then hides the list before opening
        // ContactRect.
        clickedOne = go.GetComponent<ChoiceItem>();
        ListRect.gameObject.SetActive(false);
        ContactRect.Open();
    }

    public void Open(bool isSetData = true)
    {
        gameObject.SetActive(true);
        if (isSetData)
            SetData();
    }

    public void Close()
    {
        MainScenePanel.GetInst().SetResouceDepth(0);
        gameObject.SetActive(false);
        Reset();
    }
}
