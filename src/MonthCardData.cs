/*
 * Builds the month-card list from the recharge configuration, overlays the server's end time and
 * daily claim flag for each card, and lights the shop tab's red dot when any card can be claimed
 * today. InitData recreates CardCfgData and empties MonthCardID before InitCfgData refills them,
 * and only then reads the buffer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Code.Framework;

public class MonthCardData 
{
	public static Dictionary<int ,MonthCardInfo> CardCfgData;
	public static List<int> MonthCardID = new List<int>();


	public static void InitData(ByteBuffer data)
	{
        CardCfgData = new Dictionary<int, MonthCardInfo>();
        MonthCardID.Clear();

        InitCfgData();

        // Buffer layout: an int count, then for each card an id string parsed as int, an end-time
        // string and a boolean that marks today's reward as claimable.
        int num = data.readInt();
        bool IsRed = false;
		for (int i = 0; i < num; i++)
		{
			int Key = int.Parse(data.readUTF());

            if (CardCfgData.ContainsKey(Key))
            {
                MonthCardInfo info = CardCfgData[Key];

                info.sEndTime = data.readUTF();
                info.bIsTodayCanGet = data.readBoolean();
                // InitCfgData has already added every configured id, so this check keeps each id
                // in the list once.
                if (!MonthCardID.Contains(Key))
                {
                    MonthCardID.Add(Key); 
                }
                if (info.bIsTodayCanGet)
                {
                    IsRed = true;                    
                }
            }
		}
        BaseData.ChangeRedState(1005, (int)MainTabType.ShopBtnClass, IsRed);
    } 

    public static void InitCfgData()
    {
        ConfigTable MonthCardCfg = ConfigData.GetValue("Recharge_Common");
        foreach(KeyValuePair<string,ConfigRow>iter in MonthCardCfg.m_Data)
        {
            ConfigRow Row = iter.Value;
            // Only rows whose Type equals the month-card or old-card purchase type become cards;
            // int.Parse throws on a missing or non-numeric Type.
            if (int.Parse(Row.GetValue("Type")) == (int)ShoppingType.op_Card_Month
                || int.Parse(Row.GetValue("Type")) == (int)ShoppingType.op_Card_Old) 
            {
                MonthCardInfo info = new MonthCardInfo ();
                info.sEndTime = string.Empty;
                // The price column comes from GetPriceByCountry, for example PriceInUS for
                // Country.US.
                info.iPrice = float.Parse(ConfigData.GetValue("Recharge_Common", iter.Key, GetPriceByCountry()));
                info.sName = ConfigData.GetValue("Recharge_Common", iter.Key, "Name");
                info.sDisplayName = ConfigData.GetValue("Lan_Recharge_Client", iter.Key, "Description1");
                info.sAwardId = ConfigData.GetValue("Recharge_Common", iter.Key, "AwardId");
                info.sIcon = ConfigData.GetValue("Recharge_Common", iter.Key, "Icon");

                // Dictionary.Add throws if the table yields the same id twice.
                CardCfgData.Add(int.Parse(iter.Key), info);
                MonthCardID.Add(int.Parse(iter.Key));
            }
        }

    }

    static public string GetPriceByCountry()
    {
        // Countries not listed below fall through to the bare Price column.
        string strCfgName = "Price";
        switch (SCR_GameMain.f_eCountry)
        {
            case Country.CN:
                strCfgName += "InCN";
                break;

            case Country.US:
                strCfgName += "InUS";
                break;

            case Country.CA:
                strCfgName += "InCA";
                break;

            case Country.PH:
                strCfgName += "InPH";
                break;

            case Country.NO:
                strCfgName += "InNO";
                break;

            case Country.SE:
                strCfgName += "InSE";
                break;

            default:
                break;
        }

        return strCfgName;
    }
	
	//更改红点状态
	public static void ChangeRedState(){
		// Recomputes the same flag as InitData from the stored cards; CardCfgData is null until
		// InitData has run.
		bool IsRed=false;
		foreach(var Item in MonthCardData.CardCfgData){
			if(Item.Value.bIsTodayCanGet ){
				IsRed=true;
				break;
			}
		}
        BaseData.ChangeRedState(1005, (int)MainTabType.ShopBtnClass, IsRed);

	}


}
