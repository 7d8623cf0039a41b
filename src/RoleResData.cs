/*
 * Maps resource types to icon paths, display-name text, tips ids and acquisition panels, and reads
 * and writes the matching balances and counters. Those values are statics on RoleData, FamilyPanel
 * and the explore limit table. The icon, name and tips lookups are plain switches that fall back
 * to an empty string or a fixed id. AddCount applies a delta and SetCount an absolute value to the
 * same balances, and both refresh the shop panel for the shop currencies when that panel exists.
 * SetCount also re-evaluates BatmanData's red state, and GetCount reads the balances back,
 * returning 0 for any type it does not list.
 */
using UnityEngine;

public class RoleResData
{

    /// <summary>
    /// Returns the small icon sprite path for a resource. SKILL_POINT and any unlisted type give an
    /// empty string, so callers must handle having no icon.
    /// </summary>
    public static string GetIcon(ResType type)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                return "MainLineUI/caopiao";
            case ResType.COIN:
                return "MainLineUI/ziyuan";
            case ResType.STRENTH:
                return "MainLineUI/ranliaotu";
            case ResType.FOOD:
                return "Zjm_009";
            case ResType.SKILL_POINT:
                return string.Empty;
            case ResType.REPUTATION:
                return "Zjm_030";
            case ResType.EXP:
                return "MainLineUI/TB_exp";
            case ResType.PVP_TOKEN:
                return "MainLineUI/JJC_huobi";
            case ResType.FAMILY_TOKEN:
                return "BattleUI/JT_huobi";
            case ResType.EIGHT_FIGURE:
                return "BattleUI/YZ_jingbi_X";
            case ResType.FETTER_COIN:
                return "BattleUI/TB_sjsx";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Large-icon counterpart of GetIcon, with the same empty-string fallback. PVP_TOKEN and
    /// EIGHT_FIGURE resolve to the same path, and FAMILY_TOKEN uses the same path as its small
    /// icon.
    /// </summary>
    public static string GetBigIcon(ResType type)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                return "Item/money";
            case ResType.COIN:
                return "Item/wuzi";
            case ResType.STRENTH:
                return "Item/Item_tili02";
            case ResType.FOOD:
                return "A_Qd_005";
            case ResType.SKILL_POINT:
                return string.Empty;
            case ResType.REPUTATION:
                return "A_Qd_009";
            case ResType.EXP:
                return "Item/TB_exp";
            case ResType.PVP_TOKEN:
                return "Item/TB_jjchb";
            case ResType.FAMILY_TOKEN:
                return "BattleUI/JT_huobi";
            case ResType.EIGHT_FIGURE:
                return "Item/TB_jjchb";
            case ResType.FETTER_COIN:
                return "Item/xzhuobi";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the display name through ConfigData static text. SKILL_POINT and unlisted types
    /// return an empty string without doing any lookup.
    /// </summary>
    public static string GetIconName(ResType type)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                return ConfigData.GetStaticText("11000");
            case ResType.COIN:
                return ConfigData.GetStaticText("11001");
            case ResType.STRENTH:
                return ConfigData.GetStaticText("11002");
            case ResType.FOOD:
                return ConfigData.GetStaticText("11003");
            case ResType.SKILL_POINT:
                return string.Empty;
            case ResType.REPUTATION:
                return ConfigData.GetStaticText("11004");
            case ResType.EXP:
                return ConfigData.GetStaticText("11005");
            case ResType.PVP_TOKEN:
                return ConfigData.GetStaticText("11006");
            case ResType.FAMILY_TOKEN:
                return ConfigData.GetStaticText("11008");
            case ResType.EIGHT_FIGURE:
                return ConfigData.GetStaticText("11007");
            case ResType.FETTER_COIN:
                return ConfigData.GetStaticText("11009");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Unlike GetIconName, this always performs a lookup. SKILL_POINT gets its own text id, and an
    /// unlisted type falls back to DIAMOND's id, so the result is DIAMOND's text rather than empty.
    /// </summary>
    public static string GetStatic(ResType type)
    {
        string staticId;
        switch (type)
        {
            case ResType.DIAMOND:
                staticId = "11000";
                break;
            case ResType.COIN:
                staticId = "11001";
                break;
            case ResType.STRENTH:
                staticId = "11002";
                break;
            case ResType.FOOD:
                staticId = "11003";
                break;
            case ResType.SKILL_POINT:
                staticId = "11030";
                break;
            case ResType.REPUTATION:
                staticId = "11004";
                break;
            case ResType.EXP:
                staticId = "11005";
                break;
            case ResType.PVP_TOKEN:
                staticId = "11006";
                break;
            case ResType.FAMILY_TOKEN:
                staticId = "11008";
                break;
            case ResType.EIGHT_FIGURE:
                staticId = "11007";
                break;
            case ResType.FETTER_COIN:
                staticId = "11009";
                break;
            default:
                staticId = "11000";
                break;
        }

        return ConfigData.GetStaticText(staticId);
    }

    /// <summary>
    /// STRENTH, FOOD and SKILL_POINT share tips id 1003. The default 1001 equals DIAMOND's id, so
    /// an unknown type shows DIAMOND's tips.
    /// </summary>
    public static int GetSpecialTipsId(ResType type)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                return 1001;
            case ResType.COIN:
                return 1002;
            case ResType.STRENTH:
                return 1003;
            case ResType.FOOD:
                return 1003;
            case ResType.SKILL_POINT:
                return 1003;
            case ResType.REPUTATION:
                return 1004;
            case ResType.EXP:
                return 1007;
            case ResType.PVP_TOKEN:
                return 1005;
            case ResType.FAMILY_TOKEN:
                return 1008;
            case ResType.EIGHT_FIGURE:
                return 1006;
            case ResType.FETTER_COIN:
                return 1009;
            default:
                return 1001;
        }
    }

    /// <summary>
    /// Only DIAMOND, COIN, STRENTH, FOOD and SKILL_POINT open a panel; every other type returns
    /// with no effect. COIN and FOOD share the DiamondToRes panel and are told apart by the string
    /// key.
    /// </summary>
    public static void ShowPanel(ResType type)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                BuyDiamond.GetInst().ShowPanel(null, 0);
                break;
            case ResType.COIN:
                DiamondToRes.GetInst().ShowByType("Coin");
                break;
            case ResType.STRENTH:
                StrenthShow.GetInst().ShowPanel();
                break;
            case ResType.FOOD:
                DiamondToRes.GetInst().ShowByType("Food");
                break;
            case ResType.SKILL_POINT:
                DiamondToSkillPoint.ShowPanel();
                break;
        }

    }

    /// <summary>
    /// Stores a usage counter for the given type. Purchase counters go to the owning panel class
    /// and per-activity counts to static fields, while DIAMOND and FOOD are accepted but ignored.
    /// </summary>
    public static void SetUsedCount(ResType type, int count)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                break;
            case ResType.COIN:
                DiamondToRes.SetUsedCount(count, "Coin");
                break;
            case ResType.STRENTH:
                // STRENTH usage is recorded in DiamondToRes under the "Strenth" key, even though
                // ShowPanel opens StrenthShow for this type.
                DiamondToRes.SetUsedCount(count, "Strenth");
                break;
            case ResType.FOOD:
                break;
            case ResType.SKILL_POINT:
                DiamondToSkillPoint.SetUsedCount(count);
                break;

            case ResType.EliteBattle:
                RoleData.m_iZoneWarCount = count;
                break;
            case ResType.CapitalBattle:
                RoleData.m_iCapitalCount = count;
                break;
            case ResType.EBFWar:
                RoleData.m_iEBFWarCount = count;
                break;
            case ResType.VipCount:
                RoleData.m_VipCount = count;
                break;
            case ResType.ChatWorldUseCount:
                RoleData.m_iChatWorldUseCount = count;
                break;
            case ResType.Family_PrestigeUpCount:
                FamilyPanel.m_FamilyInfo.m_PrestigeUpCount = count;
                break;
            case ResType.Family_WeiAffinityCount:
                // The three affinity counters use fixed slots 0, 1 and 2 of m_FamilyAffinityInfo.
                // That array must therefore hold at least three entries before these types are
                // set.
                FamilyPanel.m_FamilyAffinityInfo[0].m_AffinityCount = count;
                break;
            case ResType.Family_ShuAffinityCount:
                FamilyPanel.m_FamilyAffinityInfo[1].m_AffinityCount = count;
                break;
            case ResType.Family_WuAffinityCount:
                FamilyPanel.m_FamilyAffinityInfo[2].m_AffinityCount = count;
                break;
            case ResType.Family_AffinityFreeRefreshCount:
                FamilyPanel.m_FamilyInfo.m_AffinityFreeRefreshCount = count;
                break;
            case ResType.Family_AffinityRefreshCount:
                FamilyPanel.m_FamilyInfo.m_AffinityRefreshCount = count;
                break;
            default:
                // Values of 1000 and above are stored in m_ExploreLimitCount under the raw enum
                // value, so 1003 writes index 1003. Any other unlisted type below 1000 is dropped.
                if ((int)type >= 1000)
                {
                    // A second update for the same explore id overwrites the stored value.
                    RoleData.m_ExploreLimitCount[(int)type] = count;
                }
                break;
        }
    }

    /// <summary>
    /// Adds a signed delta to a balance. Types with no case here, such as FETTER_COIN and
    /// RESEARCHCOIN, are ignored.
    /// </summary>
    public static void AddCount(ResType type, int count)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                RoleData.GoldNum += count;
                // The shop refresh runs only when a ShopPanel instance exists, so changing a
                // balance outside the shop needs no panel.
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.COIN:
                RoleData.CoinNum += count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.STRENTH:
                // CastStrengthUpdate runs before the balance changes, and only for a negative
                // delta; adding strength skips it.
                if (count < 0)
                {
                    StrenthShow.CastStrengthUpdate();
                }
                RoleData.StrengthNum += count;
                break;
            case ResType.FOOD:
                RoleData.FoodNum += count;
                break;
            case ResType.SKILL_POINT:
                RoleData.m_iSkillPoint += count;
                break;
            case ResType.REPUTATION:
                RoleData.ReputationNum += count;
                break;
            case ResType.EXP:
                RoleData.ReputationNum += count;
                break;
            case ResType.PVP_TOKEN:
                RoleData.m_iPVPToken += count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.FAMILY_TOKEN:
                RoleData.m_iFamilyToken += count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.EIGHT_FIGURE:
                RoleData.m_iEFCoin += count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
        }
    }

    /// <summary>
    /// Overwrites a balance with an absolute value. EXP, as in AddCount, is the reputation balance.
    /// </summary>
    public static void SetCount(ResType type, int count)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                RoleData.GoldNum = count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.COIN:
                RoleData.CoinNum = count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.STRENTH:
                // This runs before the assignment, so it compares the old value with the new one
                // and fires only on an increase. For example, setting 40 to 50 fires it, while 50
                // to 40 does not, which is the opposite direction from AddCount.
                if (RoleData.StrengthNum < count)
                {
                    StrenthShow.CastStrengthUpdate();
                }
                RoleData.StrengthNum = count;
                break;
            case ResType.FOOD:
                RoleData.FoodNum = count;
                break;
            case ResType.SKILL_POINT:
                RoleData.m_iSkillPoint = count;
                break;
            case ResType.REPUTATION:
                RoleData.ReputationNum = count;
                break;
            case ResType.EXP:
                RoleData.ReputationNum = count;
                break;
            case ResType.PVP_TOKEN:
                RoleData.m_iPVPToken = count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.FAMILY_TOKEN:
                RoleData.m_iFamilyToken = count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            case ResType.EIGHT_FIGURE:
                RoleData.m_iEFCoin = count;
                if (ShopPanel.GetInst() != null)
                {
                    ShopPanel.GetInst().OnUpdateRes();
                }
                break;
            // RESEARCHCOIN is written only here. GetCount has no case for it and returns 0.
            case ResType.RESEARCHCOIN:
                RoleData.ResearchCoin = count;
                break;
        }

        // Runs after every call whatever the type, including types the switch ignored, whenever a
        // BatmanPanel instance exists.
        if (BatmanPanel.GetInst() != null)
        {
            BatmanData.ChangeRedState();
        }
    }

    /// <summary>
    /// Reads the balances for the types AddCount handles. Any other type, including FETTER_COIN and
    /// RESEARCHCOIN, falls through to 0.
    /// </summary>
    public static int GetCount(ResType type)
    {
        switch (type)
        {
            case ResType.DIAMOND:
                return RoleData.GoldNum;
            case ResType.COIN:
                return RoleData.CoinNum;
            case ResType.STRENTH:
                return RoleData.StrengthNum;
            case ResType.FOOD:
                return RoleData.FoodNum;
            case ResType.SKILL_POINT:
                return RoleData.m_iSkillPoint;
            case ResType.REPUTATION:
                return RoleData.ReputationNum;
            case ResType.EXP:
                return RoleData.ReputationNum;
            case ResType.PVP_TOKEN:
                return RoleData.m_iPVPToken;
            case ResType.FAMILY_TOKEN:
                return RoleData.m_iFamilyToken;
            case ResType.EIGHT_FIGURE:
                return RoleData.m_iEFCoin;
        }

        return 0;
    }
}
