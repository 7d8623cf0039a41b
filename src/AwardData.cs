/*
 * Turns one award definition into currency amounts, hero counts and item counts, either from a row
 * of the Award_Common config table or from an award string sent by the server. The constructor's
 * flag picks the source; both parse the same "id:count" list, where ids that resolve as heroes go
 * to m_HeroDic and ids that resolve as items go to m_ItemDic. Only the config path fills the
 * currency fields and the sorted resource map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AwardData
{  
    public string m_ID;     //奖励表id
    public int m_Diamond;   //钻石
    public int m_Coin;      //金币
    public int m_Food;      //魔法水晶
    public int m_LegionToken; //神迹徽章
    public int m_FetterCoin;//天命点
    public int m_Strenth;//体力
    public int m_Exp;//经验
    public int m_PVPToken;//竞技场货币
    /// <summary>
    /// Only positive amounts are added, and SortedDictionary iterates by ascending key, so the
    /// order is 0,1,2,3,20,30,31,60 for whichever are present.
    /// </summary>
    public SortedDictionary<int, int> m_ResDic;     //key(0, '钻石'), key(1, '金币'), key(2, '体力'), key(3, '魔法水晶'), key(30, 'PVP'), key(31, '徽章')
    public Dictionary<int, int> m_HeroDic;        //key(id), value(num)            //Award表 Item(城主任务)
    /// <summary>
    /// Keyed by the entry's position in the award string, so the same item listed twice keeps two
    /// entries.
    /// </summary>
    public Dictionary<int, KeyValuePair<int, int>> m_ItemDic;   //key(id), value(pair(id,num))   //物品 道具


    public AwardData(string id,bool bIsSer = false)
    {
        if (!bIsSer)
        {
            Init(id);
        }
        else
        {
            InitSerData(id);
        }
        
    }

    public void Init(string id)
    {
        // When the row is missing, a message is logged and every field keeps its default,
        // including the null collections.
        if (ConfigData.GetValue("Award_Common", id) == null)
        {
            Debug.Log(string.Format(ConfigData.GetStaticText("60109"), id));
        }
        else
        {
            m_ID = id;
            m_Diamond = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "Diamond"));
            m_Coin = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "Coin"));
            m_Strenth = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "Strenth"));
            m_Food = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "Food"));
            m_LegionToken = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "LegionToken"));
            m_FetterCoin = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "FetterCoin"));
            m_PVPToken = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "PVPToken"));
            m_Exp = int.Parse(ConfigData.GetValue("Award_Common", m_ID, "Exp"));

            m_ItemDic = new Dictionary<int, KeyValuePair<int, int>>();
            m_HeroDic = new Dictionary<int, int>();

            string itemStr = ConfigData.GetValue("Award_Common", m_ID, "Item");
            if (itemStr != string.Empty)
            {
                // Strips quotes and braces so a JSON-like value such as {"1001":2,"2003":5}
                // becomes "1001:2,2003:5" before splitting.
                itemStr = itemStr.Replace("\"", string.Empty);
                itemStr = itemStr.Replace("{", string.Empty);
                itemStr = itemStr.Replace("}", string.Empty);
                if (itemStr != string.Empty)
                {
                    string[] subStrs = itemStr.Split(',');
                    for (int i = 0; i < subStrs.Length; ++i)
                    {
                        string[] tempStr = subStrs[i].Split(':');
                        // Hero lookup comes first, so an id known as both hero and item is counted
                        // as a hero; m_HeroDic.Add throws if a hero id repeats.
                        if (HeroData.GetLocalHeroInfo(int.Parse(tempStr[0]), true) != null)
                        {
                            m_HeroDic.Add(int.Parse(tempStr[0]), int.Parse(tempStr[1]));
                        }
                        else if (ItemData.GetLocalItemInfo(int.Parse(tempStr[0])) != null)
                        {
                            m_ItemDic.Add(i, new KeyValuePair<int, int>(int.Parse(tempStr[0]), int.Parse(tempStr[1])));
                        }
                        else
                        {
                            Debug.Log(string.Format(ConfigData.GetStaticText("60109"), tempStr[0]));
                            // Parsing stops at the first id that is neither hero nor item, so
                            // later entries and the resource map below are not filled.
                            return;
                        }
                    }

                }
            }

            m_ResDic = new SortedDictionary<int, int>();

            if (m_Diamond > 0)
            {
                m_ResDic.Add(0, m_Diamond);
            }

            if (m_Coin > 0)
            {
                m_ResDic.Add(1, m_Coin);
            }

            if (m_LegionToken > 0)
            {
                m_ResDic.Add(31, m_LegionToken);
            }
            if (m_FetterCoin > 0)
            {
                m_ResDic.Add(60, m_FetterCoin);
            }
            if (m_Strenth > 0)
            {
                m_ResDic.Add(2, m_Strenth);
            }
            if (m_Food > 0)
            {
                m_ResDic.Add(3, m_Food);
            }
            if (m_PVPToken > 0)
            {
                m_ResDic.Add(30, m_PVPToken);
            }
            if (m_Exp > 0)
            {
                m_ResDic.Add(20, m_Exp);
            }
        }
    }

    /// <summary>
    /// Same "id:count" parsing as Init for a server-sent string; no currency fields are read and
    /// m_ResDic is not created here.
    /// </summary>
    public void InitSerData(string sAwardStr)
    {
        m_ItemDic = new Dictionary<int, KeyValuePair<int, int>>();
        m_HeroDic = new Dictionary<int, int>();

        if (sAwardStr != string.Empty)
        {
           
            sAwardStr = sAwardStr.Replace("\"", string.Empty);
            sAwardStr = sAwardStr.Replace("{", string.Empty);
            sAwardStr = sAwardStr.Replace("}", string.Empty);
            if (sAwardStr != string.Empty)
            {
                string[] subStrs = sAwardStr.Split(',');
                for (int i = 0; i < subStrs.Length; ++i)
                {
                    string[] tempStr = subStrs[i].Split(':');
                    if (HeroData.GetLocalHeroInfo(int.Parse(tempStr[0]), true) != null)
                    {
                        m_HeroDic.Add(int.Parse(tempStr[0]), int.Parse(tempStr[1]));
                    }
                    else if (ItemData.GetLocalItemInfo(int.Parse(tempStr[0])) != null)
                    {
                        m_ItemDic.Add(i, new KeyValuePair<int, int>(int.Parse(tempStr[0]), int.Parse(tempStr[1])));
                    }
                    else
                    {
                        Debug.Log(string.Format(ConfigData.GetStaticText("60109"), tempStr[0]));
                        return;
                    }
                }
            }
           
        }
    }

  
}
