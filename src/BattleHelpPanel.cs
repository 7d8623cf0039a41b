/*
 * Shows a map's help panel with its hard-hero entries and recommended heroes, read from the
 * HardInfo_Client config row whose key is the map id. Awake hides the panel, builds two fixed
 * hard-hero items and loads the table. OpenPanel shows the panel, makes any click on it close it,
 * and fills both sections. Recommended items are grown on demand from the m_HeroInfoItem template
 * and are hidden again by ClosePanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleHelpPanel : MonoBehaviour
{
    public GameObject m_HardHeroPos;
    public GameObject m_HeroInfoItem;
    /// <summary>
    /// Always two items, built in Awake; recom_Hero grows to the longest recommendation list seen
    /// and never shrinks.
    /// </summary>
    private List<ReHeroInfoItem> hard_Hero = new List<ReHeroInfoItem>();
    private List<ReHeroInfoItem> recom_Hero = new List<ReHeroInfoItem>();
    private ConfigTable m_HardInfoData;
    private ReHeroInfoItem m_reHeroInfo;
    private int recomNum;
    private PanelTween m_pt;

    private static BattleHelpPanel inst;

    public static BattleHelpPanel GetInst()
    {
        return inst;
    }

    private void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;
        // Runs before InitHardHero, so only the still-empty recommendation list is touched here.
        ClosePanel();
        InitHardHero();
        m_pt = new PanelTween(this.gameObject);
        m_HardInfoData = ConfigData.GetValue("HardInfo_Client");
    }

    ConfigRow nowDataRow;

    public void SetData(int Maps_Id)
    {
        // A missing map id logs an error and leaves the previous contents in place.
        nowDataRow = m_HardInfoData.GetRow(Maps_Id.ToString());
        if (nowDataRow == null)
        {
            Debug.LogError("配置表为空");
            return;
        }
        SetHardInfo();
        SetRecomInfo();
    }

    /// <summary>
    /// 判断是否拥有该武将,不拥有则出现遮罩
    /// </summary>
    /// <param name="Hero_Ids"></param>
    private void SetMask(string[] Hero_Ids)
    {
        for (int i = 0; i < Hero_Ids.Length; i++)
        {
            // Ids and recom_Hero share indexes; an id that is not an integer makes int.Parse
            // throw.
            if (HeroData.ServerData.ContainsKey(int.Parse(Hero_Ids[i])))
            {
                recom_Hero[i].SetMask(false);
            }
        }
    }

    private void SetHardInfo()
    {
        string hardHeroStr = nowDataRow.GetValue("HardHeroId");
        string[] hardHeroIds = hardHeroStr.Split(',');
        // A single id places the first item at x=140 and hides the second.
        if (hardHeroIds.Length == 1)
        {
            hard_Hero[0].ShowInfo(hardHeroIds[0],true);
            hard_Hero[0].SetMask(false);
            hard_Hero[0].transform.localPosition = new Vector3(140f,0f,0f);
            hard_Hero[1].gameObject.SetActive(false);
        }
        else if (hardHeroIds.Length > 1)
        {
            // With two or more ids only the first two are used, placed at x=80 and x=200.
            for (int i = 0; i < hard_Hero.Count; i++)
            {
                hard_Hero[i].ShowInfo(hardHeroIds[i],true);
                hard_Hero[i].SetMask(false);
                hard_Hero[i].gameObject.SetActive(true);
                hard_Hero[i].transform.localPosition = new Vector3(80 + 120 * i, 0f, 0f);
            }
        }
        else
        {
            Debug.LogError("配置表错误");
        }
    }

    private void InitHardHero()
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject item = Instantiate(m_HeroInfoItem);
            item.transform.SetParent(m_HardHeroPos.transform);
            item.transform.localScale = Vector3.one;
            hard_Hero.Add(item.GetComponent<ReHeroInfoItem>());
        }
    }

    private void SetRecomInfo()
    {
        string recomHeroStr = nowDataRow.GetValue("RecommendHeroId");
        string[] recomHeroIds = recomHeroStr.Split(',');
        string recomHeroDesStr = nowDataRow.GetValue("RecommendHeroDes");
        // Descriptions are split on ';' while ids are split on ','; an id without a matching
        // description gets null, e.g. three ids and two texts leave the third null.
        string[] recomHeroDes = recomHeroDesStr.Split(';');
        if (recomHeroIds.Length > recom_Hero.Count)
        {
            InstantiateItem(recomHeroIds.Length, recom_Hero);
        }
        for (int i = 0; i < recomHeroIds.Length; i++)
        {
            if (i >= recomHeroDes.Length)
            {
                recom_Hero[i].ShowInfo(recomHeroIds[i], false, null);
            }
            else
            {
                recom_Hero[i].ShowInfo(recomHeroIds[i], false, recomHeroDes[i]);
            }
        }
        SetMask(recomHeroIds);
    }


    /// <summary>
    /// Adds items until nTempArr holds nCount, e.g. 2 held and 5 needed creates 3; new items go
    /// under the template's parent.
    /// </summary>
    private void InstantiateItem(int nCount, List<ReHeroInfoItem> nTempArr)
    {
        if (nCount <= nTempArr.Count)
            return;
        int size = nCount - nTempArr.Count;
        for (int i = 0; i < size; i++)
        {
            GameObject item = Instantiate(m_HeroInfoItem);
            item.transform.SetParent(m_HeroInfoItem.transform.parent);
            item.transform.localScale = Vector3.one;
            nTempArr.Add(item.GetComponent<ReHeroInfoItem>());
        }
    }

    public void OpenPanel(int Maps_Id)
    {
        gameObject.SetActive(true);
        // Assigned again on each open, so only one close handler is kept.
        EventTriggerListener.Get(gameObject).onClick = OnCloseFun;
        SetData(Maps_Id);
    }

    private void OnCloseFun(GameObject go)
    {
        m_pt.StopTween();
        ClosePanel();
    }

    public void ClosePanel()
    {
        for (int i = 0; i < recom_Hero.Count; i++)
        {
            recom_Hero[i].gameObject.SetActive(false);
        }
        this.gameObject.SetActive(false);
    }
}
