/*
 * Handles recharge and VIP replies from the server, choosing a branch by the first byte of the
 * buffer. Opcodes 1, 2 and 3 share Recharge, which reads the result flag, VIP level and coin
 * total. It then passes the same buffer in turn to the role, quest, title, item and activity
 * readers. Because every reader pulls its fields in sequence, each branch must read in exactly the
 * server's order. IsSuccess is shared static state holding the flag of the latest recharge or
 * month-award reply.
 */
using UnityEngine;
using System.Collections;

public class RechargeVipService : IService
{
    public static ArrayList Ids = new ArrayList();
    private const int DIAMOND_SERVICE = 1;
    private const int DIAMONDFIRST_SERVICE = 2;
    private const int APP_STORE_RECHARGE = 3;
    private const int GET_MONTH_AWARD = 4;
    /// <summary>
    /// 累充同步
    /// </summary>
    private const int RECHARGE_SERVER_SYNC = 6;
    private const int RECHARGE_SERVER_AB = 23;
    /// <summary>
    /// Overwritten by opcodes 1 to 4 with the first boolean of the reply; on false those branches
    /// read nothing further.
    /// </summary>
    public static bool IsSuccess;
    private static int Num;
    /// <summary>
    /// Each branch must consume exactly the bytes the server wrote for that opcode, since the
    /// buffer is read sequentially and any extra or missing read shifts every later field.
    /// </summary>
    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        int op = data.readByte();
        switch (op)
        {
            case DIAMOND_SERVICE:
                Recharge(data);
                break;
            case DIAMONDFIRST_SERVICE:
                Recharge(data);
                break;
            case APP_STORE_RECHARGE:
                Recharge(data);
                break;
            case GET_MONTH_AWARD:
                IsSuccess = data.readBoolean();
                if (IsSuccess)
                {
                    // int.Parse throws if the server's text is not a valid integer; the id is kept
                    // until every section below has been read, then passed to the panel.
                    int id = int.Parse(data.readUTF());                             // data.readInt()会使javascript崩溃
                    
                    RoleService.UpdateRoleInfo(data);
                    QuestPanel.UpdateAllQuests(data);
                    RoleService.AddTitles(data);
                    // Count prefix followed by that many item records, each consumed by
                    // AddItemInfo.
                    int updateMarketItemNum = data.readInt();

                    for (int i = 0; i < updateMarketItemNum; i++)
                    {
                        ItemService.AddItemInfo(data);                    
                    }

                    QuestActivity.UpdateAllActivities(data);
                    ActivityData.SetActivityState(data);
                    ActivityData.SetActiMainActionCount(data);
                    
                    // The award data above is applied to the shared stores even when the month
                    // card panel is not open; only the panel callback is skipped.
                    if (MonthCardPanel.GetInst())
                    {
                        MonthCardPanel.GetInst().GetAward_SCB(id);
                    }
                    
                }
                break;
            case RECHARGE_SERVER_SYNC:
                string strdata = data.readUTF();
                BuyDiamond.GetInst().RechargeFromServer(strdata);
                break;
            case RECHARGE_SERVER_AB:
                // On false no further field is read for this opcode.
                bool bIsSuccess = data.readBoolean();
                if (bIsSuccess)
                {
                    string url = data.readUTF();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// On failure only the flag is read and BuyDiamond.RechargeLoop is called; on success the
    /// fields below are read in server order.
    /// </summary>
    private void Recharge(ByteBuffer data)
    {
        IsSuccess = data.readBoolean();
        if (IsSuccess)
        {
            // Read before any of this reply's data is applied, then handed to
            // BuyDiamond.Recharge_SCB at the end.
            bool isFirst = BuyDiamond.IsFirstRecharge();
            int id = data.readInt(); //传入的id
            // The previous level is kept in OldVipLv before being replaced, so both the old and
            // new values are available afterwards.
            RoleData.OldVipLv = RoleData.VipLv;
            RoleData.VipLv = data.readInt();
            if (RoleData.VipLv > 0)
            {
                BaseData.ShowVipCheckState();
            }
            RoleData.CountCoin = data.readInt();
            // Used only by the final else branch below, where it is added to the purchase record
            // for this id.
            int count = data.readInt();

            RoleService.UpdateRoleInfo(data);
            QuestPanel.UpdateAllQuests(data);
            RoleService.AddTitles(data);
            int updateItemNum = data.readInt();//item
            for (int i = 0; i < updateItemNum; i++)
            {
                ItemService.AddItemInfo(data);
            }
            //算是否提醒vip:根据下面的那个isVipCode
            bool isVipCode = data.readBoolean();

            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);

            // The recharge id's Type in Recharge_Common picks the handling: "1" passes the
            // MONTH_COUNT limit to the month card panel, "2" the QUARTERLY_COUNT limit, and any
            // other value adds count via BuyDiamond.AddCount; int.Parse throws if the configured
            // limit is not numeric.
            if (ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") == "1")
            {
                string limit = ConfigData.GetValue("InitValues_Common", "MONTH_COUNT", "Value");
                MonthCardPanel.GetInst().Recharge_SCB(id, isVipCode, int.Parse(limit));
                BuyDiamond.m_BuyDiamondItems[id].UpdateData(false);
            }
            else if (ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") == "2")
            {
                string limit = ConfigData.GetValue("InitValues_Common", "QUARTERLY_COUNT", "Value");
                MonthCardPanel.GetInst().Recharge_SCB(id, isVipCode, int.Parse(limit));
                BuyDiamond.m_BuyDiamondItems[id].UpdateData(false);
            }
            else{                
                BuyDiamond.AddCount(id, count);
            }

            if(BuyDiamond.GetInst() != null)
            {
                BuyDiamond.GetInst().Recharge_SCB(id, isFirst);
            }
           
            Connecting.GetInst().ForceHide();
            
        }
        else
        {
            BuyDiamond.GetInst().RechargeLoop();
        }
    }
}
