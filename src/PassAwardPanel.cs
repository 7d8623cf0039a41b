/*
 * Shows up to three star-threshold rewards for one zone and sends claim requests for them.
 * ShowInfo stores the zone, the player's star count and the reward list, then loads the zone's
 * claimed record from BattleData and uses it to set each button and "received" mark. Pressing a
 * button sends a claim request for that threshold. ReFreshFun redraws the panel with the stored
 * arguments and then updates two other panels. ChangeAwardBoxState works out a status code for any
 * zone, but it overwrites the shared m_StarInfo field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
// 这是章节主界面 点击章节节点后 的界面

public class PassAwardPanel : MonoBehaviour
{
    public Button m_GetBtn1;
    public Button m_GetBtn2;
    public Button m_GetBtn3;
    public Image m_GetSign1;
    public Image m_GetSign2;
    public Image m_GetSign3;
    public Text[] m_StarValue;

    public Award_Item[] m_AwardItemCon;
    

    public GameObject m_CloseBtn;

    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null until Awake has run and again
    /// after the panel is destroyed.
    /// </summary>
    public static PassAwardPanel inst;

    int m_ZoneId;
    int m_StarNum;
    Dictionary<string, string> m_MapInfoCfg;
    List<PassStarInfo> m_StarInfoArr;
    bool m_bNormal = false;

    /// <summary>
    /// Null means the zone has no claimed record, so every threshold is treated as unclaimed and is
    /// enabled once the star count reaches it.
    /// </summary>
    ZoneStarInfo m_StarInfo = null;
    int m_BtnIndex;

    public static PassAwardPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;

        EventTriggerListener.Get(m_GetBtn1.gameObject).onClick = OnGetFun;
        EventTriggerListener.Get(m_GetBtn2.gameObject).onClick = OnGetFun;
        EventTriggerListener.Get(m_GetBtn3.gameObject).onClick = OnGetFun;
        EventTriggerListener.Get(m_CloseBtn).onClick = OnCloseFun;
        m_GetSign1.gameObject.SetActive(false);
        m_GetSign2.gameObject.SetActive(false);
        m_GetSign3.gameObject.SetActive(false);
        // The panel hides itself at startup and only becomes visible when ShowInfo is called.
        gameObject.SetActive(false);

        m_Text1.text = ConfigData.GetStaticText("60103");
        m_Text2.text = ConfigData.GetStaticText("60103");
        m_Text3.text = ConfigData.GetStaticText("60103");
        m_Text4.text = ConfigData.GetStaticText("80051");
        m_GetSign1.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu");
        m_GetSign2.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu");
        m_GetSign3.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu");
    }

    //bNormal true 为普通模式  false 为英雄模式 默认为英雄模式
    public void ShowInfo(int nZoneId, int nStarNum, List<PassStarInfo> nStarInfoArr,bool bNormal = false)
    {
        m_bNormal = bNormal;
        // All buttons start disabled, and SetBtnState enables only the thresholds already reached.
        // Only the first three entries get a button. m_StarValue and m_AwardItemCon are indexed
        // for every entry, so they must be at least as long as the list.
        m_GetBtn1.interactable = false;
        m_GetBtn2.interactable = false;
        m_GetBtn3.interactable = false;
        gameObject.SetActive(true);
        m_ZoneId = nZoneId;
        m_StarNum = nStarNum;
        m_StarInfoArr = nStarInfoArr;
        m_StarInfo = BattleData.GetZoneStarInfo(nZoneId, bNormal);
        for (int i = 0; i < m_StarInfoArr.Count; i++)
        {
            PassStarInfo tmpInfo = m_StarInfoArr[i];
            if (i ==0)
            {
                SetBtnState(i, tmpInfo.iStarNum, m_GetBtn1, m_GetSign1);
            }
            else if (i == 1)
            {
                SetBtnState(i, tmpInfo.iStarNum, m_GetBtn2, m_GetSign2);
            }
            else if (i == 2)
            {
                SetBtnState(i, tmpInfo.iStarNum, m_GetBtn3, m_GetSign3);
            }

            m_StarValue[i].text = tmpInfo.iStarNum.ToString();
            
            // Item id 1 means diamonds and 2 means coins; any other id is looked up locally. If
            // that lookup returns null, the slot keeps whatever it showed before.
            if (tmpInfo.iItemId == 1)
            {
                m_AwardItemCon[i].SetInfo(ResType.DIAMOND, RoleResData.GetBigIcon(ResType.DIAMOND), tmpInfo.iItemNum.ToString(),false);
            }
            else if (tmpInfo.iItemId == 2)
            {
                m_AwardItemCon[i].SetInfo(ResType.COIN, RoleResData.GetBigIcon(ResType.COIN), tmpInfo.iItemNum.ToString(), false);
            }
            else
            {
                ItemInfo iteminfo = ItemData.GetLocalItemInfo(tmpInfo.iItemId);
                if (iteminfo != null)
                {
                    m_AwardItemCon[i].SetInfo(iteminfo, tmpInfo.iItemNum,false);
                }
            }
        }
    }

    /// <summary>
    /// A threshold counts as claimed when its exact star value appears in iStarNumList. For
    /// example, the list {3,6} with NeedNum 6 gives true, and with NeedNum 5 gives false. Callers
    /// must make sure m_StarInfo is not null first.
    /// </summary>
    bool GetAwardState(int NeedNum)
    {
        bool tmpbool = false;
        for (int i = 0; i < m_StarInfo.iStarNumList.Length; i++)
        {
            if (m_StarInfo.iStarNumList[i] == NeedNum)
            {
                tmpbool = true;
                break;
            }
        }
        return tmpbool;
    }

    /// <summary>
    /// Leads to one of three outcomes: claimed hides the button and shows the mark; otherwise the
    /// button is shown and enabled only if m_StarNum is at least the threshold. For example, 5
    /// stars against a threshold of 6 gives a visible but disabled button.
    /// </summary>
    bool SetBtnState(int nIndex, int nStarNum, Button btnObj, Image nStateSign)
    {
        if (m_StarInfo == null)
        {
            nStateSign.gameObject.SetActive(false);
            btnObj.gameObject.SetActive(true);
            if (m_StarNum >= nStarNum)
            {
                btnObj.interactable = true;
            }
            else
            {
                btnObj.interactable = false;
            }
        }     
        else if (GetAwardState(nStarNum))
        {
            btnObj.gameObject.SetActive(false);
            nStateSign.gameObject.SetActive(true);
        }
        else
        {
            btnObj.gameObject.SetActive(true);
            nStateSign.gameObject.SetActive(false);

            if (m_StarNum >= nStarNum)
            {
                btnObj.interactable = true;
            }
            else
            {
                btnObj.interactable = false;
            }
        }
        return btnObj.interactable;
    }

    // 返回 0无提示 1 可领取 2 全部领取完毕
    public int ChangeAwardBoxState(int iZoneId, int nStarNum, List<PassStarInfo> nStarInfoArr, bool isNormal = true)
    {
        // Returns 1 at the first unclaimed threshold already reached. When that happens the loop
        // breaks before flagging that index, so 2 cannot also result. Unlike ShowInfo, this method
        // defaults to normal mode.
        int tmpInt = 0;
        // One slot per threshold, so 2 is returned only when the first three are all claimed. A
        // list with fewer than three entries never yields 2.
        bool[] tmpBool = new bool[]{false,false,false};
        m_StarInfo = BattleData.GetZoneStarInfo(iZoneId, isNormal);
        if (nStarInfoArr != null)
        {
            for (int i = 0; i < nStarInfoArr.Count; i++)
            {
                PassStarInfo tmpInfo = nStarInfoArr[i];
                if (m_StarInfo == null)
                {
                    if (nStarNum >= tmpInfo.iStarNum)
                    {
                        tmpInt = 1;
                        break;
                    }
                }
                else if (!GetAwardState(tmpInfo.iStarNum))
                {
                    if (nStarNum >= tmpInfo.iStarNum)
                    {
                        tmpInt = 1;
                        break;
                    }
                 }
                else
                {
                    tmpBool[i] = true;
                }
            }
        }
        if (tmpBool[0] && tmpBool[1] && tmpBool[2])
        {
            tmpInt = 2;
        }
        return tmpInt;
    }

    /// <summary>
    /// Hides the panel without the sound effect that OnCloseFun plays.
    /// </summary>
    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    void OnCloseFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        gameObject.SetActive(false);
    }

    void OnGetFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(18);

        int tmpNum = 0;
        
        // The clicked object picks the threshold. If it matches none of the three buttons, tmpNum
        // stays 0 and a claim for 0 stars is still sent.
        if (obj == m_GetBtn1.gameObject)
        {
            m_BtnIndex = 0;
            tmpNum = m_StarInfoArr[0].iStarNum;
        }
        else if (obj == m_GetBtn2.gameObject)
        {
            m_BtnIndex = 1;
            tmpNum = m_StarInfoArr[1].iStarNum;
        }
        else if (obj == m_GetBtn3.gameObject)
        {
            m_BtnIndex = 2;
            tmpNum = m_StarInfoArr[2].iStarNum;
        }

        GetAwardFun(tmpNum);
    }

    public void ReFreshFun()
    {
        // Redraws only while the panel is visible, which also reloads m_StarInfo after
        // ChangeAwardBoxState may have replaced it. The two other panels are updated for m_ZoneId
        // either way.
        if (gameObject.activeSelf)
        {
            ShowInfo(m_ZoneId, m_StarNum, m_StarInfoArr,m_bNormal);
        }
        PassInfoPanel.GetInst().UpdataStartCanAward();
        SCR_ChapterPanel.GetInst().UpdataStarAwardEffectByID(m_ZoneId);
    }

    void GetAwardFun(int nStarNum)
    {
        //发送（角色id，区域id，区域类型，nStarNum） 领取区域奖励消息
        ArrayList tmpArray = new ArrayList();
        tmpArray.Add(RoleData.m_iRoleId);
        tmpArray.Add(m_ZoneId);
        // The mode is sent as 0 for normal and 1 for hero, matching m_bNormal as set by ShowInfo.
        tmpArray.Add(m_bNormal ? 0 : 1);
        tmpArray.Add(nStarNum);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ZONE_STAR, tmpArray);
    }
}
