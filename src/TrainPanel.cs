/*
 * A singleton panel for a timed activity in which paying gold raises a hero's progress value
 * toward a limit. Start hides the panel and calls InitData, which reads the activity row for
 * ActivityData.m_nowTimeHeroAcID and the hero's row to fill texts, costs and the hero item. The
 * train button sends a request whose reply, in UpdataTrainResult, adds result lines and sets two
 * properties. _iTrainValue updates the slider and starts a card reveal when the limit is hit;
 * _iAddTrainValue spawns a floating gain label. Timed Invoke calls drive the card's later
 * animation and its closing, which also closes the panel.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Load;
using Assets.Code.UI.Common;
using DG.Tweening;
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class TrainPanel : MonoBehaviour 
{
    public GameObject RulePanel;
    public GameObject CloseRuleBtn;

    public Button HelpBtn;
    public Button CloseTrainBtn;
    public Button TrainBtn;
    public Scrollbar Scrollbar;
    public Slider TrainSlider;
    public Text CostNumText;
    public Text PrograssText;
    public Text TitleText;
    public Text HeroIntroduce;
    public Text TrainingText;
    public Text CompleteText;
    public Text CanGetHero;
    public Text TrainOnceText;
    public Text RuleTitleText;
    public Text RuleText;
    public Text TipText;
    public Text FormationText;

    public UGUIList ResultList;
    public HeroItem _HeroItem;
    public CardItem _CardItem;

    public int _iActivityID;
    /// <summary>
    /// Static, so these hold the values from the most recent InitData.
    /// </summary>
    public static int _iHeroID;
    public int _iValueLimit;
    public int _iCostNum;
    public int _iItemID;
    public static string _sEndTime;
    public bool _bIsGet;
   
    ConfigTable TimeLimitAward_Common;
    ConfigTable TimeLimitHero_Common;

    private static TrainPanel m_Inst;

    public static TrainPanel GetInst()
    {
        return m_Inst; 
    }


    public int m_iTrainValue;
    /// <summary>
    /// Only an exact match with _iValueLimit clears the activity id, disables training and shows
    /// the card; the slider is updated on every set.
    /// </summary>
    public int _iTrainValue
    {
        get { return m_iTrainValue; }
        set 
        { 
            m_iTrainValue = value;
            if(value == _iValueLimit)
            {
                ActivityData.m_nowTimeHeroAcID = 0;
                TrainBtn.interactable = false;
                ShowCardItem();
            }
            SetSliderValue();
        }
    }


    public int m_iAddTrainValue;
    /// <summary>
    /// Every assignment spawns a new floating label, even for an unchanged value.
    /// </summary>
    public int _iAddTrainValue
    {
        get { return m_iAddTrainValue; }
        set
        {
            m_iAddTrainValue = value;
            CreatAddValueItem();
        }
    }
    

    // Use this for initialization
	void Awake () 
	{
        // Handlers are wired in Awake, so they exist before Start hides the panel.
        m_Inst = this;
        EventTriggerListener.Get(CloseRuleBtn).onClick = OnCloseRuleBtn;
        EventTriggerListener.Get(HelpBtn.gameObject).onClick = OnHelpBtn;
        EventTriggerListener.Get(CloseTrainBtn.gameObject).onClick = OnCloseTrainBtn;
        EventTriggerListener.Get(TrainBtn.gameObject).onClick = OnTrainOnceBtn;
        EventTriggerListener.Get(_HeroItem.gameObject).onClick = OnHeroItemClick;
        _CardItem.m_ConfirmBtn.onClick.AddListener(CloseCardItem);
	}
	
	void Start () 
	{
        gameObject.SetActive(false);
        // InitData reads the activity id current at Start, so the panel shows that activity's
        // data.
        InitData();
	}

    public void ShowPanel()
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        SetSliderValue();
        CreateResultItem();
    }

    public void ClosePanle()
    {
        gameObject.SetActive(false);
    }

    private void InitData()
    {
        _iActivityID = ActivityData.m_nowTimeHeroAcID;
        TimeLimitHero_Common = ConfigData.GetValue("TimeLimitHero_Common");
        var Row = TimeLimitHero_Common.GetRow(_iActivityID.ToString());
        // With no row for the activity, the rest is skipped and the limit, cost and texts keep
        // their previous values.
        if (Row == null) return;
        _iHeroID = int.Parse(Row.GetValue("HeroId"));
        _iValueLimit = int.Parse(Row.GetValue("MaxLikability"));
        _iCostNum = int.Parse(Row.GetValue("Consume"));
        CostNumText.text = _iCostNum.ToString();
        TitleText.text = Row.GetValue("Title");
        HeroIntroduce.text = Row.GetValue("Describe");
        // Indexes the live activity data by id, so that entry must exist for this activity.
        _sEndTime = ActivityData.m_TimeLimitHeroData[_iActivityID].sEndTime;
        RuleText.text = string.Format(Row.GetValue("ActivityDes"), _sEndTime);

        var heroRow = ConfigData.GetValue("Hero_Common", _iHeroID.ToString());
        _HeroItem.DesName.text = heroRow.GetValue("HeroName");
        _HeroItem.IconName = heroRow.GetValue("LastPhoto");
        _HeroItem.Star = int.Parse(heroRow.GetValue("StarLevel"));
        _HeroItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.NewQualityColor(int.Parse(heroRow.GetValue("Quality"))));
        _HeroItem.FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(int.Parse(heroRow.GetValue("Quality"))));
        _HeroItem.FrameTitBg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.NewQualityBgColor(int.Parse(heroRow.GetValue("Quality"))));

        CanGetHero.text = _HeroItem.DesName.text;
        TrainingText.text = ConfigData.GetStaticText("80268");
        CompleteText.text = ConfigData.GetStaticText("80269");
        TrainOnceText.text = ConfigData.GetStaticText("80270");
        RuleTitleText.text = ConfigData.GetStaticText("80318");
        TipText.text = ConfigData.GetStaticText("80097");
        FormationText.text = ConfigData.GetStaticText("81065");
    }
    
    private void SetSliderValue()
    {
        // Fill ratio and progress text. Example: value 30 with limit 100 gives 0.3 and "30/100".
        TrainSlider.value = _iTrainValue / float.Parse(_iValueLimit.ToString());
        PrograssText.text = string.Format("{0}/" + _iValueLimit, _iTrainValue);
        // The scrollbar is reset to 0 a tenth of a second later, not at once.
        Invoke("ResetValue", 0.1f);
    }

    private void ResetValue()
    {
        Scrollbar.value = 0;
    }

    public void CreateResultItem()
    {
        // Each pending award string becomes one row, and the list is cleared afterwards so no row
        // appears twice.
        for(int i = 0;i < ActivityData.m_TimeLimitHeroAward.Count;i ++)
        {
            GameObject go = ResultList.Append();
            go.GetComponent<TrainResult>().SetResult(ActivityData.m_TimeLimitHeroAward[i]);
        }
        // Past 10 rows only the oldest one is removed per call.
        if (ResultList._goItemParent.childCount > 10)
        {
            Destroy(ResultList._goItemParent.GetChild(0).gameObject);
        }
        ActivityData.m_TimeLimitHeroAward.Clear();
    }

    private void CreatAddValueItem()
    {
        GameObject go = CSPrefabMgr.f_instance.CreateGameObject("PRE_TrainAddValue");
        // The new object's label is moved onto the slider and both are destroyed after 0.8 s by
        // TrainResult.SetAddValue.
        go.GetComponent<TrainResult>().SetAddValue(_iAddTrainValue, TrainSlider.transform);
    }

    private void OnCloseRuleBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        RulePanel.gameObject.SetActive(false);
    }

    private void OnHelpBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        RulePanel.gameObject.SetActive(true);
    }

    private void OnCloseTrainBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    private void OnTrainOnceBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(92);
        // Gold equal to the cost is also refused; 100 gold with a cost of 100 shows the message.
        if(RoleData.GoldNum <= _iCostNum)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30041"), null, 2);
            return;
        }
        System.Collections.ArrayList pass = new System.Collections.ArrayList
        {
            RoleData.m_iRoleId,
            ActivityData.m_nowTimeHeroAcID 
        };
        
        // The reply is handled by UpdataTrainResult.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TIME_HERO_BUY, pass);
    }

    public void UpdataTrainResult(ByteBuffer data)
    {
        bool isSucceeded = data.readBoolean();
        if (isSucceeded)
        {
            // Reply order: current value, activity id, award, added value, result text and gold
            // spent, then three hero or item lists and activity data.
            int nowValue = data.readInt();
            int id = data.readInt();
            int award = data.readInt();
            int addValue = data.readInt();
            string text = data.readUTF();
            int goldNum = data.readInt();
            RoleData.GoldNum -= goldNum;

            // The record is stored first so CreateResultItem can show it at once.
            ActivityData.SetTimeHeroRecord(id, award, addValue, text);
            CreateResultItem();
            if(ActivityData.m_TimeLimitHeroData.ContainsKey(id))
            {
                ActivityData.m_TimeLimitHeroData[id].iNowLikability = nowValue;
                // Set before _iAddTrainValue, so the slider and any card reveal update before the
                // floating label appears.
                _iTrainValue = nowValue;
                _iAddTrainValue = addValue;
            }
            int num = data.readInt();
            // Type 1 entries are heroes; every other type is read as an item. The loop index is
            // passed along with each entry.
            for (int i = 0; i < num; ++i)
            {
                int type = data.readInt();
                // type == 1 门客
                if (type == 1)
                {
                    HeroService.AddHeroInfo(data, false, true, i);
                }
                else
                    ItemService.AddItemInfo(data, null, null, null, true, i, false, false);
            }
            int num1 = data.readInt();
            for (int i = 0; i < num1; ++i)
            {
                // Each hero in this list also clears the current activity id.
                HeroService.AddHeroInfo(data, false, true, i);
                ActivityData.m_nowTimeHeroAcID = 0;
            }

            int num2 = data.readInt();
            for (int i = 0; i < num2; ++i)
            {
                HeroService.AddHeroInfo(data, false, true, i);
            }
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
            // The main scene panel may not exist, so it is checked before its hero display is
            // updated.
            if (MainScenePanel.GetInst() != null)
            {
                MainScenePanel.GetInst().ShowTimeHero();
            }
        }
    }

    private void ShowCardItem()
    {
        _CardItem.m_CardImg.texture = CSAssetsMgr.f_instance.LoadTexture("NewRes/Textures/UITex/CardSkill/" + ConfigData.GetValue("Hero_Common", _iHeroID.ToString(), "LuckCardPhoto"));
        _CardItem.m_QualityImg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.NewQualityColor(int.Parse(ConfigData.GetValue("Hero_Common", _iHeroID.ToString(), "Quality"))));
        int rareOrder = HeroData.GetRareOrderByHeroID(_iHeroID);
        _CardItem.m_RareOrder.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroItem.GetPathByRareOrder(rareOrder));
        _CardItem.gameObject.SetActive(true);
        ResetCardItem();
        // If the hero is owned, the card shrinks and moves up after 3.5 s; either way the card
        // closes after 9 s.
        if(IsGetThisHero())
        {
            Invoke("ShowAdvanceFun", 3.5f);
        }
        Invoke("CloseCardItem", 9);
        _CardItem.GetComponent<AudioSource>().Play();
    }

    private void ResetCardItem()
    {
        // Undoes the scale and move made by ShowAdvanceFun so a repeated reveal starts from the
        // base state.
        _CardItem.m_Card.transform.localScale = Vector3.one;
        _CardItem.m_Card.transform.localPosition = Vector3.zero;
        FormationText.gameObject.SetActive(false);
    }

    private bool IsGetThisHero()
    {
        // Ownership means any entry in HeroData.ServerData with this hero's list id.
        foreach(KeyValuePair<int, HeroInfo> node in HeroData.ServerData)
        {
            if(_iHeroID == node.Value.iListID)
            {
                return true;
            }
        }
        return false;
    }

    private void ShowAdvanceFun()
    {
        _CardItem.m_Card.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
        _CardItem.m_Card.transform.DOLocalMoveY(40, 0.3f);
        _CardItem.m_CardBg.gameObject.SetActive(false);
        FormationText.gameObject.SetActive(true);
    }

    private void CloseCardItem()
    {
        AudioHelper.GetInst().PlayEffect(9);
        // Stops the 9 s close timer so a confirm click does not also trigger a second close.
        CancelInvoke("CloseCardItem");
        _CardItem.gameObject.SetActive(false);
        ClosePanle();
    }

    private void OnHeroItemClick(GameObject go)
    {
        // An owned hero, or one whose value reached the limit, opens the hero list as usual;
        // otherwise the list scrolls to the locked hero and plays an animation chosen by its kind.
        if(IsGetThisHero() || _iTrainValue >= _iValueLimit)
        {
            _bIsGet = true;
            HeroBasicPanel.f_instance.isUrlLink = true;
            MainScenePanel.GetInst().OnOpenHeroList(go);
            HeroBasicPanel.f_instance.isUrlLink = false;
        }
        else
        {
            int index = SCR_HeroList.GetInst().GetIndexByID(_iHeroID);
            HeroItem _item = SCR_HeroList.GetInst()._HeroList[index];
            // isUrlLink stays true only while the hero list is being opened.
            HeroBasicPanel.f_instance.isUrlLink = true;
            MainScenePanel.GetInst().OnOpenHeroList(go);
            _item.SuoMask(_item.gameObject);
            SCR_HeroList.GetInst().ReSetValue(GetValueByIndex(index));
            // Each kind string chooses one animation; a kind matching none of them plays no
            // animation.
            if(_item.info.m_sKind.Equals("单兵"))
            {
                MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHuman@start");
            }
            if(_item.info.m_sKind.Equals("火炮") || _item.info.m_sKind.Equals("战车"))
            {
                MainHeroListScene.f_instance.ShowAnimator("ANI_ShowTank@start");
            }
            if(_item.info.m_sKind.Equals("支援"))
            {
                MainHeroListScene.f_instance.ShowAnimator("ANI_ShowZhiyuan@start");
            }
            HeroBasicPanel.f_instance.isUrlLink = false;
        }
        ClosePanle();
        CSUISkipMgr.f_instance.RecordClosedUI(gameObject);
    }
    
    private float GetValueByIndex(int index)
    {
        // Scroll value for the hero's position. With 20 heroes, index 3 gives 1 - 5/20 = 0.75;
        // index 16 or higher gives 0.
        float value = 0;
        if(index < SCR_HeroList.GetInst()._HeroList.Count - 4)
        {
            value = 1.00f - ((index + 2) / float.Parse(SCR_HeroList.GetInst()._HeroList.Count.ToString()));
        }
        return value;
    }
}
