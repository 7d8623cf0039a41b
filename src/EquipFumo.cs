/*
 * Drives the star-upgrade view for an equipped post item. SetData loads the item, the clicked hero
 * and the quality's upgrade row into static fields. ValueSet then shows the icon, title, coin and
 * reputation costs, and the five attributes before and after the next star. OnUpClick sends the
 * upgrade request only when both costs are met. Setting the static UpRes shows the outcome and, on
 * success, refreshes related panels; ShowEf plays timed star and frame effects that refresh the
 * panels again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class EquipFumo : MonoBehaviour {
    public Text Tit;
    public PostItem postItem;
    public Text[] OldTit;
    public Text[] OldValue;
    public Text[] NewTit;
    public Text[] NewValue;
    public Text CoinPrice;
    public Text AchievePrice;

    /// <summary>
    /// Indexes into the five-slot attribute arrays; rule world sits at 2 and polity at 3, the same
    /// order that TitStr and CalcValue use.
    /// </summary>
    private const int force = 0;
    private const int resourcefulness = 1;
    private const int ruleWorld = 2;
    private const int polity = 3;
    private const int charm = 4;

    public GameObject UpBtn;

    public GameObject StarEf;
    public GameObject FrameEf;

    /// <summary>
    /// Set by SetData and read by ValueSet, OnUpClick and ShowEf, so SetData must run before any of
    /// them.
    /// </summary>
    public static ItemInfo Info;
    public static HeroInfo heroInfo;
    public static FumoInfo fumoInfo;
    private int NeedCoin;
    private int NeedAchive;
    private Color normalColor = new Color(0x3D / 255f, 0x1d / 255f, 0x08 / 255f);
    /// <summary>
    /// Taken from HeroEquipPanel by SetData, or loaded by GetFumoInfo while still null.
    /// </summary>
    private static ConfigTable PopularityLevel_Common;
    private List<string> TitStr;
    private static bool upRes;
    /// <summary>
    /// Setting false shows only the failure text. Setting true shows the success text, refreshes
    /// resources and experience, and returns to the equipped view once the star count is reached.
    /// </summary>
    public static bool UpRes
    {
        get { return upRes; }
        set
        {
            upRes = value;
            if (!value)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40172"), null, 2, 100, null,
                    string.Empty, string.Empty, true, "white", 30);
                return;
            }
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40171"), null, 2, 100, null,
                string.Empty, string.Empty, true, "white", 30);

            // Drops the last three digits of the list id, e.g. 123456 becomes "123"; an id of
            // three digits or fewer throws.
            string fumoIconId = Info.iListID.ToString().Substring(0, Info.iListID.ToString().Length - 3);
            ItemInfo info = ItemData.GetItemInfo(int.Parse(fumoIconId));
            // This local fumoInfo shadows the static field, which stays unchanged.
            FumoInfo fumoInfo = GetFumoInfo(info.iQuality);
            HeroEquipPanel.GetInst().RefreshResource();

            HeroListPanel.GetInst().characterPanel.ExpSet(true);
            // Count is the star total for the quality, so the view switches only once the star
            // level reaches it.
            if (fumoInfo.Count <= info.iTacticsStar)
            {
                HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Equiped;
                HeroListPanel.GetInst().postPanel.SetData();
                HeroEquipPanel.GetInst().FumoPanel.SetData();
            }
        }
    }

    // Use this for initialization  
    void Start()
    {
        EventTriggerListener.Get(UpBtn).onClick = OnUpClick;
        TitStr = new List<string>
        {
            String.Format("{0}:",HeroListPanel.StrForce),
            String.Format("{0}:",HeroListPanel.StrResourceFulness),
            String.Format("{0}:",HeroListPanel.StrRuleWorld),
            String.Format("{0}:",HeroListPanel.StrPolity),
            String.Format("{0}:",HeroListPanel.StrCharm),
        };
        // OldTit and NewTit must each hold at least five Text entries.
        for (int i = 0; i < TitStr.Count; i++)
        {
            OldTit[i].text = TitStr[i];
            NewTit[i].text = TitStr[i];
        }
    }
    private void OnUpClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)AUDIO_VALUE.AUDIO_VALUE_BTN_CLICK);
        // The request goes out only when both costs from ValueSet are covered; the two checks
        // below run independently, so a player short of both sees both messages.
        if (RoleData.CoinNum >= NeedCoin && RoleData.ReputationNum >= NeedAchive)
        {
            //请求升星  
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_UP_STAR, new ArrayList{
                RoleData.m_iRoleId, Info.iListID
            });
        }
        if (RoleData.CoinNum < NeedCoin)
        {
            // The callback saves the current UI state before opening the coin exchange view.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40092"), delegate
            {
                Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                DiamondToRes.GetInst().ShowByType("Coin");
            }, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
        }
        if (RoleData.ReputationNum < NeedAchive)
        {
            //未达到升级条件
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40173"), null, 2, 100, null,
                string.Empty, string.Empty, true, "white", 30);
        }
    }
    public void SetData()
    {
        PopularityLevel_Common = HeroEquipPanel.GetInst().PopularityLevel_Common;
        Info = ItemData.GetItemInfo(HeroPostPanel.postItem.ItemId);
        heroInfo = HeroBasicPanel.ClickedOne.info;
        // GetFumoInfo returns null when the quality has no table row, and ValueSet needs a
        // non-null result.
        fumoInfo = GetFumoInfo(Info.iQuality);
        ValueSet();
    }
    //赋值  
    void ValueSet()
    {
        postItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIcon);
        postItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIconBg);
        postItem.StarCtrl(Info);
        Tit.text = String.Format("{0}•{1}", heroInfo.sStarTitle, Info.sDisplayName);
        // Past the last entry the cost falls back to 0; e.g. with Coins {100,200,300}, star 1
        // costs 200 and star 3 costs 0.
        CoinPrice.text = (NeedCoin =
                            fumoInfo.Coins.Length == Info.iTacticsStar ? 0 : fumoInfo.Coins[Info.iTacticsStar]).ToString();
        AchievePrice.text = (NeedAchive =
            fumoInfo.Reputations.Length == Info.iTacticsStar ? 0 : fumoInfo.Reputations[Info.iTacticsStar]).ToString();
        CoinPrice.color = RoleData.CoinNum < NeedCoin ? Color.red : normalColor;
        AchievePrice.color = RoleData.ReputationNum < NeedAchive ? Color.red : normalColor;
        // Current multiplier: 1 at star 0, otherwise 1 plus the previous star's percent; e.g. star
        // 2 with Proportions {10,20,30} gives 1.2.
        float propertion = Info.iTacticsStar == 0 ? 1f : 1f + fumoInfo.Proportions[Info.iTacticsStar - 1] / 100f;
        int[] OldValues = CalcValue(propertion, Info);
        OldValue[0].text = OldValues[0].ToString();
        OldValue[1].text = OldValues[1].ToString();
        OldValue[3].text = OldValues[3].ToString();
        OldValue[2].text = OldValues[2].ToString();
        OldValue[4].text = OldValues[4].ToString();
        // Next multiplier uses the current star's percent, so star 2 gives 1.3; at the last star
        // it is 0 and every new value shows 0.
        float newPropertion =
            fumoInfo.Proportions.Length == Info.iTacticsStar ? 0f : 1f + fumoInfo.Proportions[Info.iTacticsStar] / 100f;
        int[] NewValues = CalcValue(newPropertion, Info);
        NewValue[0].text = NewValues[0].ToString();
        NewValue[1].text = NewValues[1].ToString();
        NewValue[3].text = NewValues[3].ToString();
        NewValue[2].text = NewValues[2].ToString();
        NewValue[4].text = NewValues[4].ToString();
    }

    public static FumoInfo GetFumoInfo(int Quality)
    {
        if (PopularityLevel_Common == null)
        {
            PopularityLevel_Common = ConfigData.GetValue("PopularityLevel_Common");
        }
        FumoInfo info = null;
        // Rows are keyed by the quality number as text; a missing row leaves info null.
        ConfigRow row = PopularityLevel_Common.GetRow(Quality.ToString());
        if (row != null)
        {
            info = new FumoInfo();
            info.Quality = Quality;
            info.Count = int.Parse(row.GetValue("Count"));
            info.Reputations = CutData(row.GetValue("Reputation"), info.Count);
            info.Coins = CutData(row.GetValue("Coin"), info.Count);
            info.Proportions = CutData(row.GetValue("Proportion"), info.Count);
            info.ReturnReputations = CutData(row.GetValue("ReturnReputation"), info.Count);
        }
        return info;
    }
    /// <summary>
    /// Scales the five base attributes by the multiplier and rounds each, e.g. fForce 45 at 1.2
    /// gives 54. With isCover true the rounded values are written back into the ItemInfo, so later
    /// calls scale from them.
    /// </summary>
    public static int[] CalcValue(float propertion, ItemInfo Info, bool isCover = false)
    {
        int[] values = new int[5];
        float Force = Info.fForce;
        float Resourcefulness = Info.fResourcefulness;
        float Polity = Info.fPolity;
        float RuleWorld = Info.fRuleWorld;
        float Charm = Info.fCharm;
        Force = Force * propertion;
        Resourcefulness = Resourcefulness * propertion;
        Polity = Polity * propertion;
        RuleWorld = RuleWorld * propertion;
        Charm = Charm * propertion;
        values[0] = MathematicalTool.RoundToInt(Force);
        values[1] = MathematicalTool.RoundToInt(Resourcefulness);
        values[3] = MathematicalTool.RoundToInt(Polity);
        values[2] = MathematicalTool.RoundToInt(RuleWorld);
        values[4] = MathematicalTool.RoundToInt(Charm);
        if (isCover)
        {
            Info.fForce = values[0];
            Info.fResourcefulness = values[1];
            Info.fPolity = values[3];
            Info.fRuleWorld = values[2];
            Info.fCharm = values[4];
        }
        return values;
    }
    public static int[] CutData(string Str, int Count)
    {
        // Brackets become spaces and are trimmed, so "[10,20,30]" yields {10,20,30}; an empty or
        // non-numeric entry makes int.Parse throw FormatException.
        Str = Str.Replace('[', ' ').Replace(']', ' ').Trim();
        string[] StrArray = Str.Split(',');
        int[] IntArray = new int[StrArray.Length];
        for (int i = 0; i < StrArray.Length; i++)
        {
            IntArray[i] = int.Parse(StrArray[i]);
        }
        return IntArray;
    }
    public void ShowEf(FumoInfo fumoInfo, ItemInfo itemInfo)
    {
        // Effects play only while the item is below its quality's star count.
        if (itemInfo.iTacticsStar < fumoInfo.Count)
        {
            StarEf.gameObject.SetActive(true);
            int val = Info.iTacticsStar <= 5 ? Info.iTacticsStar : Info.iTacticsStar - 5;
            FrameEf.gameObject.SetActive(true);
            // Invoke finds these methods by name, so renaming HideFrameEf or HideEf stops the
            // timers; the star effect ends after 0.2 s and the frame after 0.6 s.
            Invoke("HideFrameEf", 0.6f);
            Invoke("HideEf", 0.2f);

        }
    }
    /// <summary>
    /// Ends the star effect and refreshes the post and fumo panels so they show the new star.
    /// </summary>
    void HideEf()
    {
        StarEf.gameObject.SetActive(false);
        HeroListPanel.GetInst().postPanel.SetData();
        HeroEquipPanel.GetInst().FumoPanel.SetData();
    }
    void HideFrameEf()
    {
        FrameEf.gameObject.SetActive(false);
    }
    public void Open()
    {
        this.gameObject.SetActive(true);
        SetData();
    }
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
