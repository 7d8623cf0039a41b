/*
 * Keeps a static dictionary of equipment items keyed by list ID. Items are stored one at a time
 * through SeEquipData and read back by lookup or count. The Equip_Common table and the dictionary
 * are both created on the first store.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipData : MonoBehaviour
{
    public static ConfigTable Data;

    public static Dictionary<int, EquipInfo> AllData;

    public static Dictionary<int, EquipInfo> GetAll()
    {
        return AllData;
    }

    public static void SeEquipData(EquipInfo Info)
    {
        if(Data == null)
        {
            Data = ConfigData.GetValue("Equip_Common");
        }

        if(AllData == null)
        {
            AllData = new Dictionary<int, EquipInfo>();
        }

        // The caller's iListID is used as a row key in Equip_Common and replaced by that row's ID
        // column, so the dictionary key is the table's ID.
        Info.iListID = int.Parse(Data.GetValue(Info.iListID.ToString(), "ID"));

        // A repeated ID overwrites the earlier entry, so the last stored info wins.
        if (!AllData.ContainsKey(Info.iListID))
        {
            AllData.Add(Info.iListID, Info);
        }
        else
        {
            AllData[Info.iListID] = Info;
        }
    }

    public static EquipInfo GetEquipInfo(int ID)
    {
        return AllData.ContainsKey(ID) ? AllData[ID] : null;
    }
    /// <summary>
    /// 装备数量
    /// </summary>
    /// <returns></returns>
    public static int GetEquipCount()
    {
        return AllData == null ? 0 : AllData.Count;
    }
}

 

 

public class EquipInfo : ItemInfo
{
   
}
