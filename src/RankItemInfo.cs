/*
 * Fills one row of a ranking list with a rank, a name and level or clan fields, a description line
 * and an optional rank-change arrow. The owning panel creates the rows and calls InitInfo once on
 * each pooled row, so the first three positions show a picture instead of a number. After that it
 * calls a ShowInfo overload whenever new data arrives, and each overload switches the row between
 * its player layout and its clan layout. A click reports the stored list position back to
 * RankPanel, which uses it to index its current data list.
 */
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RankItemInfo.cs
/// 排行榜Item
/// </summary>

public class RankItemInfo : MonoBehaviour
{
    /// <summary>
    /// 名次文本
    /// </summary>
    public Text numberTxt;
    /// <summary>
    /// 名次图
    /// </summary>
    public Image numberPic;
    /// <summary>
    /// 箭头
    /// </summary>
    public Image arrow;
    /// <summary>
    /// 变化父对象
    /// </summary>
    public GameObject compareObj;
    /// <summary>
    /// 相比变化名次
    /// </summary>
    public Text compareTxt;
    /// <summary>
    /// 头像
    /// </summary>
    public Image Icon;
    /// <summary>
    /// 等级
    /// </summary>
    public Text levelTxt;
    /// <summary>
    /// 昵称
    /// </summary>
    public Text nameTxt;
    /// <summary>
    /// 描述
    /// </summary>
    public Text describeTxt;
    public GameObject SelfPic;
    public GameObject UIObj;

    //氏族
    public Text m_ClanState;
    public GameObject m_ShowClan;
    public GameObject m_ShowNormal;
    public Text m_clanFamName;
    public Text m_clanLeaderName;

    /// <summary>
    /// Loaded in Awake; the player and PVP overload of ShowInfo looks up the photo id in it and
    /// reads the SpriteName column for the icon.
    /// </summary>
    private ConfigTable HeroIconTab;//图标和优先级资源

    /// <summary>
    /// Picture names for positions 1 to 3, picked by InitInfo as arrNumPIc[index - 1].
    /// </summary>
    private string[] arrNumPIc = new string[] { "PHB_jin", "PHB_yin", "PHB_tong" };
    /// <summary>
    /// Index into the panel's current data list, set by the list-based ShowInfo overloads and
    /// passed back unchanged on click.
    /// </summary>
    private int _iPosition;                                 // 所在位置

    private void Awake()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(OnClickFun);

        HeroIconTab = ConfigData.GetValue("PlayerTitle_Common");
    }

    private void OnClickFun()
    {
        // GetInst returns the instance stored by RankPanel.Awake, so a click only reaches the
        // panel once that Awake has run.
        RankPanel.GetInst().OnClickItem(_iPosition);
    }

    public void SetRankItem(bool isClan)
    {
        // Clan rows show the state character and clan texts, player rows show the icon and normal
        // texts; this call makes exactly one of the two groups visible.
        m_ClanState.gameObject.SetActive(isClan);
        Icon.gameObject.SetActive(!isClan);

        m_ShowClan.SetActive(isClan);
        m_ShowNormal.SetActive(!isClan);
    }

    /// <summary>
    /// 显示数值
    /// </summary>
    public void ShowInfo(int iCurNum, int iOldNum, int iOther, int iCompare, string sContent, bool isClan)
    {
        SetRankItem(isClan);
        numberPic.gameObject.SetActive(false);

        // The two branches mark an unranked entry differently: the clan branch treats 0 as no
        // rank, the player branch treats -1, and both print "--".
        if (isClan)
        {
            string val = ConfigData.GetValue("State_Common", RankPanel.selfClan.StateId.ToString(), "ChaperName");
            // Only the first character of the state's config name is shown; a missing config value
            // shows the fallback character instead.
            m_ClanState.text = val == null ? "空" : val[0].ToString();
            m_clanFamName.text = RoleData.m_sFamilyName + "氏";
            m_clanLeaderName.text = RankPanel.selfClan.FamilayLeaderName;

            //数值显示
            numberTxt.text = iCurNum == 0 ? "--" : iCurNum.ToString();
            //对比信息&变更
            compareObj.SetActive((iCurNum == 0) ? false : true);
        }
        else
        {
            //数值显示
            numberTxt.text = iCurNum == -1 ? "--" : iCurNum.ToString();


            //对比信息&变更
            compareObj.SetActive(((iCompare == 0) && (iOldNum >= 0)) ? true : false);
            Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleData.sTitleSprite);


            levelTxt.text = "Lv." + RoleData.RoleLv;
            nameTxt.text = RoleData.RoleName;
        }

        // The description reads "content:value", for example content "Power" with 1200 gives
        // "Power:1200"; a value of -1 prints a dash instead.
        if (sContent != null && sContent.Length > 0)
        {
            if (iOther == -1)
            {
                describeTxt.text = string.Format("{0}:{1}", sContent, "——");
            }
            else
            {
                describeTxt.text = string.Format("{0}:{1}", sContent, iOther);
            }
        }
        else
        {
            describeTxt.text = string.Empty;
        }

        // The change is only shown when comparison is on (iCompare 0) and an old rank exists; for
        // example current 5 and old 8 give the text "3" and the sprite picked for a false 5 > 8
        // test.
        if ((iCompare == 0) && (iOldNum >= 0))
        {
            if ((iCurNum == -1) || (iCurNum == iOldNum))
            {
                compareTxt.text = "——";
                arrow.gameObject.SetActive(false);
            }
            else
            {
                arrow.sprite = CSLoadAtlas.f_instance.LoadSprite(iCurNum > iOldNum ? "A_JJC_011" : "A_JJC_010");
                compareTxt.text = Mathf.Abs(iCurNum - iOldNum).ToString();
                arrow.gameObject.SetActive(true);
            }
        }
    }

    public void ShowInfo(int index, int iPlayerID, string sName, int iLevel, int iOther, int iPhoto, int iTitle, string sContent, int iPosition, bool bIsShow = true)
    {
        _iPosition = iPosition;
        levelTxt.text = "Lv." + iLevel;
        nameTxt.text = sName;
        // InitInfo hides the number text on the rows in pool slots 1 to 3, so those rows keep
        // their picture and the text is left untouched.
        if (numberTxt.gameObject.activeSelf)
        {
            numberTxt.text = index.ToString();
        }
        Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroIconTab.GetValue(iPhoto.ToString(), "SpriteName"));
        if (sContent != null && sContent.Length > 0)
        {
            describeTxt.text = string.Format("{0}:{1}", sContent, iOther);
        }
        else
        {
            describeTxt.text = string.Empty;
        }
        // bIsShow hides the description entirely; RankPanel passes false for the tab at index 2.
        describeTxt.gameObject.SetActive(bIsShow);

        SetRankItem(false);
    }

    public void ShowInfo(int index, int stateId, string clanName, string clanLeaderName, string iOther, string sContent, int iPosition, bool bIsShow = true)
    {
        _iPosition = iPosition;
        // Same state lookup as the self-clan branch: the first character of the name, or the
        // fallback when the value is missing.
        string val = ConfigData.GetValue("State_Common", stateId.ToString(), "ChaperName");
        m_ClanState.text = val == null ? "空" : val[0].ToString();
        m_clanFamName.text = clanName + "氏";
        m_clanLeaderName.text = clanLeaderName;

        if (numberTxt.gameObject.activeSelf)
        {
            numberTxt.text = index.ToString();
        }

        if (sContent != null && sContent.Length > 0)
        {
            describeTxt.text = string.Format("{0}:{1}", sContent, iOther);
        }
        else
        {
            describeTxt.text = string.Empty;
        }
        describeTxt.gameObject.SetActive(bIsShow);

        SetRankItem(true);
    }

    /// <summary>
    /// 初始预加载
    /// </summary>
    public void InitInfo(int index)
    {
        // Index 0 is the hidden spacer slot and indices 4 and up keep the plain number text; only
        // 1, 2 and 3 switch to a picture, so index 2 loads "BattleUI/" plus arrNumPIc[1].
        if (index == 0 || index >= 4)
        {
            return;
        }

        numberPic.gameObject.SetActive(true);
        numberTxt.gameObject.SetActive(false);

        numberPic.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/" + arrNumPIc[index - 1]);
    }
}
