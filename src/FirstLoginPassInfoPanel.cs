/*
 * Lists the cities of one chapter. ShowInfo collects every City_Common row whose ZoneId matches,
 * clears the previous items under m_ParentObj, and creates one FirstLoginPassItem per city at its
 * PassPosition. Clicking an item reaches OnClickPass, which shows the city description in an OK
 * box and sends the id to FirstLoginMainPanel.ShowPanel on confirm.
 */
using System;
using System.Collections;
using UnityEngine;

//选择关卡界面
public class FirstLoginPassInfoPanel : MonoBehaviour
{
    public FirstLoginPassItem m_PassItem;
    public GameObject m_ParentObj;

    private ArrayList m_PassArr;

    public static FirstLoginPassInfoPanel inst;

    public static FirstLoginPassInfoPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        // Clears the static reference so GetInst returns null after destruction.
        inst = null;
    }

    void Awake()
    {
        inst = this;
        this.gameObject.SetActive(false);
    }
    #region 命令方法


    private ConfigRow m_AreaInfoCfg;
    private ConfigTable m_BattleInfoCfg;
    private ArrayList m_PassIdArr;
    private string m_MapName;

    //更新章节内信息（包括每个关卡的解锁信息）
    public void ShowInfo(int iZoneId)
    {
        this.gameObject.SetActive(true);

        m_AreaInfoCfg = ConfigData.GetValue("State_Common", iZoneId.ToString());
        //地图资源图片
        m_MapName = "Texture/Map" + "/" + m_AreaInfoCfg.GetValue("ChaperMap");

        m_PassIdArr = new ArrayList();
        //遍历BattleData找到ZoneId等于该章节ID的战场,并将他们添加到m_PassIdArr中

        m_BattleInfoCfg = ConfigData.GetValue("City_Common");
        int tmpZoneId = 0;
        foreach (var de in m_BattleInfoCfg.m_Data)
        {
            tmpZoneId = int.Parse(ConfigData.GetValue("City_Common", de.Key, "ZoneId"));
            if (tmpZoneId == iZoneId)
                m_PassIdArr.Add(int.Parse(de.Key));
        }

        int i = 0;
        // Destroy only removes objects at the end of the frame, so childCount does not shrink
        // inside this loop and every old child is visited.
        for (i = 0; i < m_ParentObj.transform.childCount; i++)
        {
            Destroy(m_ParentObj.transform.GetChild(i).gameObject);
        }
        m_PassArr = new ArrayList();

        for (i = 0; i < m_PassIdArr.Count; i++)
        {
            FirstLoginPassItem item = Instantiate(m_PassItem);

            string postion = ConfigData.GetValue("City_Common", m_PassIdArr[i].ToString(), "PassPosition");
            InitItem(item, postion);

            m_PassArr.Add(item);
            item.ShowInfo((int)m_PassIdArr[i]);
        }
    }

    void InitItem(FirstLoginPassItem ItemObj, string sPostionStr)
    {
        ItemObj.transform.SetParent(m_ParentObj.transform);
        // PassPosition holds "x,y,z", parsed as three floats in local space.
        string[] PosArr = sPostionStr.Split(',');
        ItemObj.transform.localPosition = new Vector3(float.Parse(PosArr[0]), float.Parse(PosArr[1]), float.Parse(PosArr[2]));
        // Resets the scale after reparenting.
        ItemObj.transform.localScale = Vector3.one;
    }
    #endregion

    void OnBackFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(SoundCode.BackButton);

        this.gameObject.SetActive(false);
    }

    public void OnClickPass(int passId)
    {
        // The callback keeps passId and reopens name input for that city once the box is
        // confirmed.
        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetValue("City_Common", passId.ToString(), "PassRoleDes"), () =>	
        {
            FirstLoginMainPanel.GetInst().ShowPanel(passId);
        }, MsgBoxType.MbOk);
        MsgBoxPanel.GetInst().ShowTitle(ConfigData.GetValue("City_Common", passId.ToString(), "PassName"));
    }
}
