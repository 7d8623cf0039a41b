/*
 * Sells skill points for diamonds through a message box, with all state static. ShowPanel loads
 * the per-purchase prices from the SkillPoint column of Rebuy_Common on first use, reads the VIP
 * limit and, below it, offers the next purchase priced at Array[UsedCount]. Confirming calls
 * HandleEnsureBtn, which sends the request. ServerCallBack then applies the role and skill point
 * update, refreshes the skill panel and stores the new used count, or on failure offers recharge.
 */
using System.Collections;
using UnityEngine;

public class DiamondToSkillPoint : MonoBehaviour
{

    public static ArrayList Array;

    public static int UsedCount;

    static int UsedCountLimit;

    public static void ChangeCommon()
    {
        // Replaces the price list; rows with an empty SkillPoint cell are skipped.
        Array = new ArrayList();
        ConfigTable configTbl = ConfigData.GetValue("Rebuy_Common");

        foreach (var item in configTbl.m_Data)
        {
            string resTpl = item.Value.GetValue("SkillPoint");

            if (resTpl != string.Empty)
            {
                int resCount = int.Parse(resTpl);

                Array.Add(resCount);
            }
        }
    }

    public static void ServerCallBack(ByteBuffer data)
    {
        bool bools = data.readBoolean();

        // Reads in payload order: role info, skill points, used count, then activity data.
        if (bools)
        {
            RoleService.UpdateRoleInfo(data);
            RoleService.UpdateRoleSkillPoint(data);
            HeroListPanel.GetInst().skillPanel.SetData();

            UsedCount = data.readInt();
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
        }
        else
        {
            if (MsgBoxPanel.GetInst() && ApplicationEntry.bPay)
            {
                string str = ConfigData.GetStaticText("60021");

                string DiamondNotEnougthText = str.Replace("#r", "\n");

                MsgBoxPanel.GetInst().ShowInfo(DiamondNotEnougthText, HandleRechargeBtn, 0, 100, null, string.Empty
                    , string.Empty, true);
            }

        }
    }

    public static void HandleRechargeBtn()
    {
        //记录为覆盖界面
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();

        BuyDiamond.GetInst().ShowPanel();
    }

    public static void HandleEnsureBtn()
    {
        ArrayList paraList = new ArrayList() { RoleData.m_iRoleId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_DIAMOND_SKILL_POINT, paraList, true, false);
    }

    public static void SetUsedCount(int count)
    {
        UsedCount = count;
    }

    public static void ShowPanel()
    {
        if (MsgBoxPanel.GetInst() == null)
            return;

        // Loaded once; later config changes need an explicit ChangeCommon.
        if (Array == null)
            ChangeCommon();

        UsedCountLimit = VipLevel.GetVIPLevelLimit("SkillPoint");

        if (UsedCount < UsedCountLimit)
        {
            // Needs more tiers than purchases used, e.g. 3 used reads the 4th price at Array[3].
            int diamondPrice = (int)Array[UsedCount];

            int skillPointAdd = int.Parse(ConfigData.GetValue("BuyGold_Common", "1", "SkillPoint"));

            string DiamondToSkillPointText = ConfigData.GetStaticText("60056");
            DiamondToSkillPointText = DiamondToSkillPointText.Replace("#r", "\n");
            // Fills price, fixed skill points, remaining and limit into the text after turning
            // "#r" into line breaks.
            DiamondToSkillPointText = string.Format(DiamondToSkillPointText, diamondPrice, skillPointAdd, UsedCountLimit - UsedCount, UsedCountLimit);

            MsgBoxPanel.GetInst().ShowInfo(DiamondToSkillPointText, HandleEnsureBtn, 0, 100, null
                , string.Empty, string.Empty, true);
        }
        else
        {
            string ComboUseText = ConfigData.GetStaticText("60026");

            MsgBoxPanel.GetInst().ShowInfo(ComboUseText, null, 1, 100, null, string.Empty
                , string.Empty, true);
        }
    }
}
