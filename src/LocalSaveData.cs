/*
 * Wraps CSSaveData for string key-value storage under two categories, logic data and global data;
 * deleting writes the text None, which is also what reads return for an empty value.
 */
using Assets.Code.SaveData;
using UnityEngine;
public class LocalSaveData
{
    
    //存储数据,以两个关键字区分
    public static void SaveKeyData(string sKey, string nValue)
    {
        CSSaveData.saveData(sKey, nValue, "逻辑数据");
    }

    //取得配置数据
    public static string GetKeyDate(string sKey)
    {
        string d = "None";
        if (CSSaveData.GetData(sKey) != string.Empty)
        {
            d = CSSaveData.GetData(sKey);
        }
        return d;
        
       
    }

    public static void SaveKeyCommonData(string sKey, string nValue)
    {
        Debug.Log("SaveKeyData  " + sKey +"   "+ nValue);
        CSSaveData.saveData(sKey, nValue, "全局数据");
    }

    public static void DeleteKeyDate(string sKey)
    {
        CSSaveData.saveData(sKey, "None", "逻辑数据");
    }

    public static bool GetVoiceState()
    {
        bool bState = true;
        // Voice is on unless the stored text is exactly Off, so a missing or deleted key counts as
        // on.
        string s = LocalSaveData.GetKeyDate("Voice");
        if (s == "Off")
        {
            bState = false;
        }
        return bState;
    }
}
