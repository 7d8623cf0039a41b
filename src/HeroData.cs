/*
 * Keeps hero state in static members shared across the game: config tables loaded once by
 * LoadConfigData, the heroes the server reports (ServerData), hero objects built from the
 * Hero_Common table (LocalData), and the contact state behind red dots. Most public readers call
 * LoadConfigData first, which also creates both dictionaries, so any method that touches
 * ServerData or LocalData without calling it needs an earlier call. GetLocalData turns a table row
 * into a HeroInfo, adding advance and star bonuses, contact pairs and skill IDs, while SetHeroData
 * stores server heroes. InitContactsData should follow the server load; after it,
 * CheckSingleContact and CheckSingleContactForEquip keep CanActiveContact and the red dots
 * current.
 */
using System;
using System.Collections.Generic;
using Assets.Code.SaveData;
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英雄公共数据
/// </summary>
public class HeroData : MonoBehaviour
{
    //英雄数据config表
    public static ConfigTable HeroCommon;
    //英雄技能config表
    public static ConfigTable HeroSkill;
    //英雄进阶config表
    public static ConfigTable HeroAdvance;
    //英雄品质config表
    public static ConfigTable HeroQuality;
    //英雄星级config表
    public static ConfigTable HeroUpStar;
    /// <summary>
    /// Star title text table read by GetStarTitle, keyed by the hero ID followed by the star level.
    /// </summary>
    public static ConfigTable Lan_HeroUpStar;
    //英雄星级经验config表
    public static ConfigTable HeroUpStarExp;
    //英雄等级经验config表
    public static ConfigTable HeroExp;
    //副职位
    public static ConfigTable HeroSubPost;
    //文职位
    public static ConfigTable HeroGovPost;
    /// <summary>
    ///  君主头衔数据。
    /// </summary>
    public static ConfigTable HeroTitle;
    /// <summary>
    /// 人物羁绊数据。
    /// </summary>
    public static ConfigTable HeroFetter;

    public static bool isRefresh = false;

    /// <summary>
    /// 服务器上的单英雄数据
    /// </summary>
    public static Dictionary<int, HeroInfo> ServerData;
    /// <summary>
    /// 本地创建出来的单英雄数据
    /// </summary>
    public static Dictionary<int, HeroInfo> LocalData;
    /// <summary>
    /// 所有已获得英雄的羁绊等级（key:羁绊ID，value:羁绊等级）
    /// </summary>
    public static Dictionary<int, int> ContactLvs = new Dictionary<int, int>();
    /// <summary>
    /// 所有与装备有关的羁绊
    /// </summary>
    public static Dictionary<int, int> ContactIdForEquip = new Dictionary<int, int>();
    /// <summary>
    /// 可以激活的羁绊ID
    /// </summary>
    public static List<int> CanActiveContact = new List<int>();

    /// <summary>
    /// Guards LoadConfigData so the tables and both dictionaries are created once; later calls
    /// leave ServerData and LocalData and their contents in place.
    /// </summary>
    static bool isLoadData = false;
    /// <summary>
    /// 羁绊数据是否初始化
    /// </summary>
    public static bool isInitContactData = false;

    /// <summary>
    /// Level-up material item IDs, parsed from InitValues_Common HERO_UP_EXP on the first
    /// isSingleCanEquip call and kept from then on.
    /// </summary>
    private static string[] proportyIds;    //升级属性材料

    /// <summary>
    /// Zero means not yet read; isSingleCanEquip loads SET_EQUIP_QUALITY into it and compares hero
    /// quality against it for filled equipment slots. If the table value is itself 0, it is read
    /// again on every call.
    /// </summary>
    private static int LimitQuality = 0;    //当英雄品质>=LimitQuality时，可能有可穿戴的装备
    /// <summary>
    /// 英雄未获得头像
    /// </summary>
    public static List<string> star_activePics = new List<string> { "Ty_004", "A_Ty_044", "A_Ty_047", "A_Ty_049", "A_Ty_050", "A_Ty_051", "A_Ty_052", "A_Ty_053" };
    /// <summary>
    /// Maps the city codes produced by GetCity to sprite names; GetHeroCitySprite indexes this
    /// dictionary directly.
    /// </summary>
    public static Dictionary<int, string> citySprite = new Dictionary<int, string> { { 1, "Wjyc_005" }, { 2, "Wjyc_006" }, { 3, "Wjyc_007" }, { 4, "Bb_026" } };
    /// <summary>
    /// 加载ConfigData数据
    /// </summary>
    private static void LoadConfigData()
    {
        if (!isLoadData)
        {
            // Set first and never reset anywhere in this class, so the tables are read at most
            // once per run.
            isLoadData = true;
            // 读静态表数据
            HeroCommon = ConfigData.GetValue("Hero_Common");
            HeroSkill = ConfigData.GetValue("HeroSkill_Common");
            HeroAdvance = ConfigData.GetValue("HeroAdvance_Common");
            HeroQuality = ConfigData.GetValue("HeroQuality_Common");
            HeroUpStar = ConfigData.GetValue("HeroUpStar_Common");
            Lan_HeroUpStar = ConfigData.GetValue("Lan_HeroUpStar_Common");
            HeroUpStarExp = ConfigData.GetValue("HeroUpStarExp_Common");
            HeroExp = ConfigData.GetValue("HeroLevel_Common");
            HeroSubPost = ConfigData.GetValue("HeroSubPost_Common");
            HeroGovPost = ConfigData.GetValue("HeroGovPost_Common");
            HeroTitle = ConfigData.GetValue("PlayerTitle_Common");
            HeroFetter = ConfigData.GetValue("HeroContacts_Common");
            // The role's title sprite and name are copied into RoleData only on this first load,
            // so a title set later is not picked up here.
            if (RoleData.RoleTitle > 0)
            {
                string tempStr = RoleData.RoleTitle.ToString();
                RoleData.sTitleSprite = HeroTitle.GetValue(tempStr, "SpriteName");
                RoleData.sTitleName = HeroTitle.GetValue(tempStr, "Name");
            }
            // These are the only places the two dictionaries are created, so ClearCache,
            // IsHaveInServer, InitContactsData and ResetServerInfo rely on an earlier call having
            // run LoadConfigData.
            ServerData = new Dictionary<int, HeroInfo>();
            LocalData = new Dictionary<int, HeroInfo>();
        }
    }

    public static ConfigTable GetHeroTitleDic()
    {
        return HeroTitle;
    }
    /// <summary>
    /// Returns null while HeroTitle is unloaded instead of loading it; otherwise returns the named
    /// column of row iRow.
    /// </summary>
    public static string GetTitleByParam(int iRow, string sName)
    {
        string strKey = iRow.ToString();
        if (HeroTitle != null)
        {
            return HeroTitle.GetValue(strKey, sName);
        }
        return null;
    }
    public static List<HeroInfo> GetAll()
    {
        LoadConfigData();
        // Returns a new list over the server heroes, so callers may reorder it without touching
        // ServerData; the order follows dictionary enumeration.
        return new List<HeroInfo>(ServerData.Values);
    }
    /// <summary>
    /// Builds a hero for every Hero_Common row whose CanSpawn is nonzero, owned or not. With isNew
    /// true, each call yields new table-built HeroInfo objects rather than the server ones, so
    /// server-side level and equipment are absent.
    /// </summary>
    public static List<HeroInfo> GetAllHero()
    {
        LoadConfigData();
        List<HeroInfo> allHeros = new List<HeroInfo>();
        foreach (var item in HeroCommon.m_Data)
        {
            // CanSpawn must be an integer; a blank cell makes int.Parse throw.
            if (int.Parse(GetParamByID(int.Parse(item.Key), "CanSpawn")) == 0)
            {
                continue;
            }
            int HeroId = int.Parse(item.Key);
            HeroInfo info = GetLocalData(HeroId, true);
            allHeros.Add(info);
        }
        return allHeros;
    }
    public static void ClearCache()
    {
        // Drops only the server heroes and contact levels. LocalData, CanActiveContact and
        // ContactIdForEquip keep their contents, and the hero list panel is closed as well.
        ServerData.Clear();
        ContactLvs.Clear();
        if (HeroListPanel.GetInst() != null)
        {
            HeroListPanel.GetInst().Close(true);
        }
    }
    /// <summary>
    /// Lists spawnable heroes the server does not report, split by whether the player holds enough
    /// of the compose item. isCanGet true returns heroes whose held count is at least iComposeNum;
    /// false returns those below it. For example, with iComposeNum 30, holding 30 puts the hero
    /// only in the true list, and holding 29 puts it only in the false list.
    /// </summary>
    public static List<HeroInfo> GetLocalAnother(bool isCanGet = false)
    {
        LoadConfigData();
        var list = new List<HeroInfo>();
        foreach (var item in HeroCommon.m_Data)
        {
            if (int.Parse(GetParamByID(int.Parse(item.Key), "CanSpawn")) == 0)
            {
                continue;
            }
            int HeroId = int.Parse(item.Key);
            if (!ServerData.ContainsKey(HeroId))
            {
                //服务器上面没有的英雄
                HeroInfo info = GetLocalData(HeroId, false);
                // A compose ID of 1 counts as no item, so the held count is 0. Such a hero lands
                // in the true list only when iComposeNum is 0 or less.
                ItemInfo itemInfo = (info.iComposeId == 1) ? null : ItemData.GetItemInfo(info.iComposeId, false);
                int tmpCount = (itemInfo == null ? 0 : itemInfo.iHaveNum);
                if ((tmpCount >= info.iComposeNum) && isCanGet)
                {
                    // isNew is false here, so AdvanceInfo is written onto the cached LocalData
                    // object that other callers share. Heroes in the other list keep whatever
                    // AdvanceInfo they already had.
                    info.AdvanceInfo = GetAdvanceInfo(info.iListID, info.iQuality);//未获取的英雄不为其赋进阶值
                    list.Add(info);
                }
                else if ((tmpCount < info.iComposeNum) && !isCanGet)
                {
                    list.Add(info);
                }
            }
        }
        return list;
    }
    /****  Server Function  ****/
    public static void SetHeroData(HeroInfo Info)
    {
        // Inserts or replaces the server hero under iListID, then refreshes its skill IDs; contact
        // state is not rechecked here.
        LoadConfigData();
        if (!ServerData.ContainsKey(Info.iListID))
        {
            ServerData.Add(Info.iListID, Info);
        }
        else
        {
            ServerData[Info.iListID] = Info;
        }
        GetSkillId(Info);
    }

    /// <summary>
    /// 获取字段值
    /// </summary>
    /// <param name="iCharID">英雄ID</param>
    /// <param name="sField">字段</param>
    /// <returns>返回字段值</returns>
    public static string GetParamByID(int iCharID, string sField)
    {
        // Does not call LoadConfigData, so HeroCommon must already be loaded when this runs.
        return HeroCommon.GetValue(iCharID.ToString(), sField);
    }

    /// <summary>
    /// Fills LocalData for IDs 1001 through 1039; IDs without a Hero_Common row return null and are
    /// skipped. Because isNew is true, an ID that is already cached is rebuilt, but the cached
    /// object is kept.
    /// </summary>
    public static void InitHeroData()
    {
        //填充英雄数据表ID头39个数据
        for (int i = 1001; i <= 1039; ++i)
        {
            GetLocalData(i, true);//初始英雄 但保存到本地缓存中 前端数据
        }

    }
    /// <summary>
    /// 初始化羁绊数据
    /// </summary>
    public static void InitContactsData()
    {
        // Re-reads the contact table here, so this method does not depend on LoadConfigData for
        // it.
        HeroFetter = ConfigData.GetValue("HeroContacts_Common");
        ContactIdForEquip.Clear();
        //加载所有与装备有关的羁绊
        foreach (var item in HeroFetter.m_Data)
        {
            // The HeroId cell is a bracketed, comma-separated list; for example "[1001,700123]"
            // becomes "1001" and "700123". Every entry must parse as an int.
            string[] heroIds = item.Value.GetValue("HeroId").Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
            for (int i = 0; i < heroIds.Length; i++)
            {
                int heroId = int.Parse(heroIds[i]);
                // IDs above 700000 are treated as equipment item IDs. Each is mapped to the first
                // contact that lists it, so later contacts naming the same item are not recorded.
                if (heroId > 700000 && !ContactIdForEquip.ContainsKey(heroId))
                {
                    ContactIdForEquip.Add(heroId, int.Parse(item.Key));
                }
            }
        }
        //检测英雄身上的所有信息
        foreach (var item in ServerData)
        {
            CheckSingleContact(item.Value);
        }
        // One red-dot refresh covers every contact added by the loop above.
        ChangeContactRedState();
        // Set last, so CheckSingleContact skipped its per-add red-dot refresh during the loop;
        // CheckSingleContactForEquip returns early until this is true.
        isInitContactData = true;
    }

    /// <summary>
    /// 检测单个英雄的羁绊信息
    /// </summary>
    public static void CheckSingleContact(HeroInfo heroInfo)
    {
        // Works from the ContactInfos built by GetContactInfos, so a hero whose Fetters cell was
        // empty has nothing to check.
        List<HeroContactInfo> contactInfos = heroInfo.ContactInfos;
        for (int i = 0; i < contactInfos.Count; i++)
        {
            var contact = contactInfos[i];
            // A contact with a level above 0 no longer needs activating, so it is removed from
            // CanActiveContact and skipped. A leveled contact that is not in the list falls
            // through but is not re-added, because the add below requires no level or level 0.
            if (ContactLvs.ContainsKey(contact.iID) && ContactLvs[contact.iID] > 0
                && CanActiveContact.Contains(contact.iID))
            {
                CanActiveContact.Remove(contact.iID);
                continue;
            }
            bool isHaveAll = true;//默认为都已经拥有
            for (int j = 0; j < contact.iHeroId.Length; j++)
            {
                var heroId = contact.iHeroId[j];
                //临时羁绊
                if (heroId < 700000 && !IsHaveInServer(heroId)
                    || heroId >= 700000 && !ItemData.IsHaveInServer(heroId, ItemData.ItemType.All))
                {
                    isHaveAll = false;
                    break;
                }
            }
            if (isHaveAll)//羁绊中的所有
            {
                // Adds the contact only when it has no level yet; the Contains check keeps
                // CanActiveContact free of duplicates.
                if (!ContactLvs.ContainsKey(contact.iID) || (ContactLvs.ContainsKey(contact.iID) && ContactLvs[contact.iID] == 0))
                {
                    if (!CanActiveContact.Contains(contact.iID))
                    {
                        CanActiveContact.Add(contact.iID);
                        // Before InitContactsData finishes, additions wait for its single refresh.
                        if (isInitContactData)//当羁绊数据初始化完毕后，改变羁绊红点状态
                        {
                            ChangeContactRedState();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 检查单个羁绊是否可以激活（给装备）
    /// </summary>
    /// <param name="equipId"></param>
    public static void CheckSingleContactForEquip(int equipId)
    {
        // Returns early unless the item is equipment, appears in ContactIdForEquip, and contact
        // data has been initialised.
        if (ItemData.GetItemType(equipId) != (int)ItemData.ItemType.Equip || !ContactIdForEquip.ContainsKey(equipId)
            || !isInitContactData)
        {
            return;
        }
        int contactId = ContactIdForEquip[equipId];
        // Re-reads the contact's full HeroId list from the table, so every member is checked, not
        // just the first two kept in ContactInfos.
        string[] equipIds = ConfigData.GetValue("HeroContacts_Common", contactId.ToString(), "HeroId").Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
        bool isHaveAll = true;//默认为都已经拥有
        for (int j = 0; j < equipIds.Length; j++)
        {
            int heroId = int.Parse(equipIds[j]);
            //临时羁绊
            if (heroId < 700000 && !IsHaveInServer(heroId)
                || heroId >= 700000 && !ItemData.IsHaveInServer(heroId, ItemData.ItemType.All))
            {
                isHaveAll = false;
                break;
            }
        }
        if (isHaveAll)//羁绊中的所有
        {
            // Unlike CheckSingleContact, this does not consult ContactLvs. The contact is added
            // whenever every member is held and it is not already listed, and the red dot is
            // refreshed at once.
            if (!CanActiveContact.Contains(contactId))
            {
                CanActiveContact.Add(contactId);
                ChangeContactRedState();
            }
        }
    }
    /// <summary>
    /// 获取本地数据信息
    /// </summary>
    private static HeroInfo GetLocalData(int Id, bool isNew = true)
    {
        // LoadConfigData runs first, so HeroCommon is loaded before the row lookup.
        LoadConfigData();
        ConfigRow Row = HeroCommon.GetRow(Id.ToString());
        if (Row == null)
        {
            return null;
        }
        LoadConfigData();
        HeroInfo Info = null;
        // With isNew false, the cached object is returned as-is and is shared with every other
        // caller that received it.
        if (!isNew && LocalData.ContainsKey(Id))//缓存中有取出来
        {
            return LocalData[Id];
        }
        else if ((!isNew && !LocalData.ContainsKey(Id)) || isNew)//无论缓存中有没有，都要重新产生一次
        {
            Info = new HeroInfo();
            Info.iListID = Id;
            Info.sPrefabPath = Row.GetValue("PrefabPath");
            Info.sNewPerfabPaht = Row.GetValue("NewPerfabPath");
            Info.sIconName = Row.GetValue("Icon");
            Info.sLastPhoto = Row.GetValue("LastPhoto");
            Info.sHeroName = Row.GetValue("HeroName");
            Info.iQuality = int.Parse(Row.GetValue("Quality"));
            // Frame and title sprite names come from HeroQuality columns for this quality and are
            // empty when absent.
            Info.sIconBgName = QualityColor(Info.iQuality);
            Info.sNewIconBgName = NewQualityColor(Info.iQuality);
            Info.sFrameTitBg = NewQualityBgColor(Info.iQuality);
            Info.sFrameTit = FrameTit(Info.iQuality);
            // A blank Hero_Rare gives -1, matching GetRareOrderByHeroID.
            Info.iHeroRare = string.IsNullOrEmpty(Row.GetValue("Hero_Rare")) ? -1 : int.Parse(Row.GetValue("Hero_Rare"));
            Info.iStarLevel = int.Parse(Row.GetValue("StarLevel"));
            Info.iHp = int.Parse(Row.GetValue("Hp"));
            Info.fAttackRange = float.Parse(Row.GetValue("AttackRange"));
            Info.iRunSpeed = int.Parse(Row.GetValue("RunSpeed"));
            // City is semicolon-separated; for example "1;3" gives {1, 3}.
            Info.iCity = GetCity(Row.GetValue("City"));
            Info.iType = int.Parse(Row.GetValue("Type"));
            Info.m_sKind = Row.GetValue("Kind");
            Info.m_sArmyType = Row.GetValue("ArmyType");
            Info.m_sDisArmyType = Row.GetValue("DisArmyType");
            Info.iAttack = int.Parse(Row.GetValue("Attack"));
            Info.iHp = int.Parse(Row.GetValue("Hp"));
            Info.iComposeId = int.Parse(Row.GetValue("ComposeId"));
            Info.iComposeNum = int.Parse(Row.GetValue("ComposeNum"));
            Info.iMaxPower = int.Parse(Row.GetValue("MaxPower"));
            Info.iDefence = int.Parse(Row.GetValue("Defence"));
            Info.iForce = int.Parse(Row.GetValue("Force"));
            Info.iResourcefulness = int.Parse(Row.GetValue("Resourcefulness"));
            Info.iRuleWorld = int.Parse(Row.GetValue("RuleWorld"));
            Info.iPolity = int.Parse(Row.GetValue("Polity"));
            Info.iCharm = int.Parse(Row.GetValue("Charm"));
            // Set before ResetHeorInfo runs, so iFightCap holds the table attack without the
            // advance or star bonuses.
            Info.iFightCap = Info.iAttack;              //战斗力  
            Info.fCriticalRatio = float.Parse(Row.GetValue("CriticalRatio"));
            Info.fBlockRatio = float.Parse(Row.GetValue("BlockRatio"));
            Info.fBearDamageRatio = float.Parse(Row.GetValue("BearDamageRatio"));
            Info.fDamageRatio = float.Parse(Row.GetValue("DamageRatio"));
            Info.sDescription = Row.GetValue("Description");
            Info.sFormationPos = Row.GetValue("FormationPos");
            Info.sDisFormationPos = Row.GetValue("DisFormationPos");
            // Formation text for front, middle and back (前, 中, 后) maps to 1, 2 and 3, and empty
            // text maps to 4. Any other text leaves uFormationPos at its default.
            if (Info.sFormationPos.Equals("前"))
            {
                Info.uFormationPos = 1;
            }
            else if (Info.sFormationPos.Equals("中"))
            {
                Info.uFormationPos = 2;
            }
            else if (Info.sFormationPos.Equals("后"))
            {
                Info.uFormationPos = 3;
            }
            else if (Info.sFormationPos.Equals(string.Empty))
            {
                Info.uFormationPos = 4;
            }
            Info.sNotaion = Row.GetValue("Notation");
            Info.sAcquire = Row.GetValue("Acquire");
            Info.sFetter = Row.GetValue("Fetters");
            Info.fAttackCD = float.Parse((Row.GetValue("AttackCD")).ToString());
            Info.iAttackNum = int.Parse(Row.GetValue("AttackNum"));
            Info.iSoldierNum = int.Parse(Row.GetValue("SoldierNum"));
            Info.iArmyNum = int.Parse(Row.GetValue("ArmyNum"));
            Info.iAllSoldierNum = int.Parse(Row.GetValue("AllSoldierNum"));
            Info.iHitRatio = int.Parse(Row.GetValue("HitRatio"));
            string tempStr = Row.GetValue("FightPowerScale");
            // A blank FightPowerScale means a scale of 1.
            Info.fFightPowerScale = tempStr.Equals(string.Empty) ? 1f : float.Parse(tempStr);
            // Order matters here: bonuses are applied to the base stats just read, and then
            // contacts and skills are filled in on the finished object.
            ResetHeorInfo(Info);
            GetContactInfos(Info);
            GetSkillId(Info);
            // Only the first object built for an ID is cached. Later isNew builds return new
            // objects that are not stored, so LocalData keeps the earliest one.
            if (!LocalData.ContainsKey(Id))
            {
                LocalData.Add(Info.iListID, Info);
            }
        }
        return Info;
    }

    /// <summary>
    /// 计算并重置静态HeroInfo信息
    /// </summary>
    private static void ResetHeorInfo(HeroInfo info)
    {
        //计算进阶
        string advanceKey = string.Format(info.iListID + info.iQuality.ToString());
        // Keys are the hero ID followed by the level digits: hero 1001 at quality 3 gives "10013",
        // and at star 2 gives "10012". Both rows must exist, or reading them below throws.
        string starKey = string.Format(info.iListID + info.iStarLevel.ToString());
        ConfigRow advance = HeroAdvance.GetRow(advanceKey);
        ConfigRow star = HeroUpStar.GetRow(starKey);
        int _attack = info.iAttack;
        int _hp = info.iHp;
        int _force = info.iForce;
        int _resourcefulness = info.iResourcefulness;
        int _rulerWorld = info.iRuleWorld;
        // Attack and Hp each add two percentage bonuses, floored separately. Example: attack 105
        // with advance 15 and star 10 gives 105 + floor(15.75) + floor(10.5) = 105 + 15 + 10 =
        // 130.
        info.iAttack = _attack + Mathf.FloorToInt(_attack * int.Parse(advance.GetValue("Attack")) / 100f) + Mathf.FloorToInt(_attack * int.Parse(star.GetValue("Attack")) / 100f);
        info.iHp = _hp + Mathf.FloorToInt(_hp * int.Parse(advance.GetValue("Hp")) / 100f) + Mathf.FloorToInt(_hp * int.Parse(star.GetValue("Hp")) / 100f);
        // Force, Resourcefulness and RuleWorld take flat additions rather than percentages;
        // Defence, Polity and Charm are left unchanged.
        info.iForce = _force + int.Parse(advance.GetValue("Force")) + int.Parse(star.GetValue("Force"));
        info.iResourcefulness = _resourcefulness + int.Parse(advance.GetValue("Resourcefulness")) + int.Parse(star.GetValue("Resourcefulness"));
        info.iRuleWorld = _rulerWorld + int.Parse(advance.GetValue("RuleWorld")) + int.Parse(star.GetValue("RuleWorld"));
    }
    /// <summary>
    /// 获取英雄属性值
    /// </summary>
    public static float[] GetHeroPropertyValues(HeroInfo heroInfo)
    {
        // Slots follow a fixed order: 0 attack, 1 defence, 2 hp, 3 force, 4 resourcefulness, 5
        // rule world, 6 polity, 7 charm, 8 critical ratio, 9 block ratio, 10 attack CD, 11 total
        // soldiers, 12 hit ratio. Every slot except 8 and 9 adds the hero's fAdd bonus to the base
        // value.
        float[] properties = new float[13];

        properties[0] = heroInfo.iAttack + heroInfo.fAddAttack;
        properties[1] = heroInfo.iDefence + heroInfo.fAddDefence;
        properties[2] = heroInfo.iHp + heroInfo.fAddHp;
        properties[3] = heroInfo.iForce + heroInfo.fAddForce;
        properties[4] = heroInfo.iResourcefulness + heroInfo.fAddResourcefulness;
        properties[5] = heroInfo.iRuleWorld + heroInfo.fAddRuleWorld;
        properties[6] = heroInfo.iPolity + heroInfo.fAddPolity;
        properties[7] = heroInfo.iCharm + heroInfo.fAddCharm;
        properties[8] = heroInfo.fCriticalRatio;
        properties[9] = heroInfo.fBlockRatio;
        properties[10] = heroInfo.fAttackCD + heroInfo.fAddAttackTime;
        properties[11] = heroInfo.iAllSoldierNum + heroInfo.fAddAllSoldierNum;
        properties[12] = heroInfo.iHitRatio + heroInfo.fAddHitRatio;
        return properties;
    }
    //英雄-单机-开始前重置为进入场景前的s_HeroInfo里边的值
    public static void ResetServerInfo(bool isEbf = true)
    {
        // Iterates ServerData, so LoadConfigData must already have run.
        foreach (KeyValuePair<int, HeroInfo> item in ServerData)
        {
            HeroInfo Info = item.Value;
            if (isEbf)// 1v3 1pv上阵英雄给跳过了
            {
                // Resets current HP to full (base plus bonus) and power to zero. The save writes
                // "None" under a key built from the role ID and 6; that key is the same for every
                // hero, so the same write repeats once per hero.
                Info.fResHp = Info.iHp + Info.fAddHp;
                Info.fPower = 0;
                CSSaveData.saveData(string.Format("HeroChoice_{0}_{1}_{2}", RoleData.m_iRoleId, 6, string.Empty), "None",
                    "逻辑数据");
            }
            else //单机塔防-开始前重置为进入场景前的s_HeroInfo里边的值
            {
                // Tower mode keeps its own HP and power fields, which are reset the same way, and
                // it clears the soldier count; the other mode's fields are left untouched.
                Info.fTowerResHp = Info.iHp + Info.fAddHp;
                Info.fTowerPower = 0;
                Info.iSoliderNum = 0;
            }
        }
    }

    /// <summary>
    /// 转换英雄城市
    /// </summary>
    public static int[] GetCity(string City)
    {
        // Every part must parse as an int, so an empty City cell throws.
        string[] arr = City.Split(';');
        int[] iArr = new int[arr.Length];
        for (int i = 0; i < arr.Length; ++i)
        {
            iArr[i] = int.Parse(arr[i]);
        }
        return iArr;
    }

    /// <summary>
    /// 查看服务器上是否拥有
    /// </summary>
    public static bool IsHaveInServer(int Id)
    {
        // Requires ServerData to exist; a key mapped to null counts as not owned.
        return ServerData.ContainsKey(Id) && ServerData[Id] != null;
    }
    /// <summary>
    /// 获取英雄星级称号
    /// </summary>
    public static string GetStarTitle(int listId, int starLevel)
    {
        // The key is the hero ID followed by the star level, so 1001 at star 4 gives "10014"; a
        // missing title yields an empty string.
        string Key = string.Format("{0}{1}", listId, starLevel);
        string result = Lan_HeroUpStar.GetValue(Key, "StarTitle");
        return result == null ? string.Empty : result;
    }
    /// <summary>
    /// 通过英雄ID获取技能表数据
    /// </summary>
    public static void GetSkillId(HeroInfo info)
    {
        // With no skill row, the hero's skill fields are left unchanged.
        ConfigRow ChRow = HeroSkill.GetRow(info.iListID.ToString());
        if (ChRow != null)
        {
            SkillDataManager dataManager = SkillDataManager.GetInst();
            // Refreshes the equipment-driven skill IDs first; the base skill IDs are then resolved
            // through the manager with this hero.
            dataManager.UpdateEquipSkillIDByHero(info);
            info.iMainSkillID = (ChRow.GetValue("MainSkillID").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("MainSkillID")), info).ID : 0;
            // Cleared and refilled with exactly nine entries, SkillID1 to SkillID9, so each index
            // stays fixed; a blank column puts 0 in its slot.
            info.SkillIds.Clear();
            info.SkillIds.Add((ChRow.GetValue("SkillID1").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID1")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID2").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID2")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID3").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID3")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID4").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID4")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID5").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID5")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID6").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID6")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID7").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID7")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID8").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID8")), info).ID : 0);
            info.SkillIds.Add((ChRow.GetValue("SkillID9").Length > 0) ? dataManager.GetSkillBaseInfoBySkillID(int.Parse(ChRow.GetValue("SkillID9")), info).ID : 0);
        }
    }
    /// <summary>
    /// 获取英雄的羁绊信息
    /// </summary>
    public static void GetContactInfos(HeroInfo info)
    {
        // An empty Fetters cell leaves ContactInfos untouched.
        if (info.sFetter == string.Empty)
            return;
        // The cell is a braced, comma-separated list of contact IDs; for example "{101,102}" gives
        // "101" and "102". IDs missing from HeroContacts_Common are skipped.
        string[] arr = info.sFetter.Replace("{", string.Empty).Replace("}", string.Empty).Trim().Split(',');
        for (int i = 0; i < arr.Length; i++)
        {
            if (HeroFetter.m_Data.ContainsKey(arr[i]))
            {
                var contactRow = HeroFetter.GetRow(arr[i]);
                HeroContactInfo contactInfo = new HeroContactInfo();
                contactInfo.iID = int.Parse(arr[i]);
                contactInfo.sName = contactRow.GetValue("Name");
                contactInfo.sDesc = contactRow.GetValue("Desc");
                contactInfo.iPropertyId = contactRow.GetValue("PropertyId");
                // Only the first two IDs of the contact's HeroId list are kept in iHeroId. The
                // list needs at least two entries, and CutGovPostId returns null for an empty
                // cell.
                string[] temp = CutGovPostId(contactRow.GetValue("HeroId"));
                contactInfo.iHeroId[0] = int.Parse(temp[0]);
                contactInfo.iHeroId[1] = int.Parse(temp[1]);
                // Entries are appended, so each call adds to whatever ContactInfos already holds;
                // GetLocalData calls this once, on a new object.
                info.ContactInfos.Add(contactInfo);
            }
            else
            {
                continue;
            }
        }
    }
    /// <summary>
    /// 获取属性效果文本
    /// </summary>
    /// <param name="propertyId"></param>
    public static string GetContactEffectDesc(string propertyId)
    {
        string content = string.Empty;
        // Reads HeroContactsMath_Common on every call rather than keeping it.
        ConfigTable propertyTable = ConfigData.GetValue("HeroContactsMath_Common");
        // Strips brackets and quotes, so ["5","6"] becomes "5" and "6".
        string[] properties = propertyId.Replace("[", string.Empty).Replace("]", string.Empty).Replace("\"", string.Empty).Split(',');
        for (int i = 0; i < properties.Length; i++)
        {
            string pID = properties[i];
            if (propertyTable.m_Data.ContainsKey(pID))
            {
                var prow = propertyTable.GetRow(pID);
                // Each found ID adds "DisplayName-Formula". A comma follows every entry that is
                // not last in the input, so an unknown last ID leaves a trailing comma. Example:
                // IDs 5 and 6, both found, give "A-x,B-y".
                content += string.Format("{0}-{1}", prow.GetValue("DisplayName"), prow.GetValue("Formula")) + (properties.Length > 1 && i < properties.Length - 1 ? "," : string.Empty);
            }
        }
        return content;
    }
    /// <summary>
    /// 检查获取所有当前所有正在激活状态的羁绊信息
    /// </summary>
    /// <param name="HeroId">英雄ID</param>
    /// <param name="isCheckServer">是否还检测服务器上面是否存在</param>
    public static List<Dictionary<int, int>> GetActiveContacts(List<int> HeroId, bool isCheckServer = false)
    {
        // Each result entry is a one-pair dictionary {hero: partner} naming two heroes from HeroId
        // whose contact applies.
        List<Dictionary<int, int>> ActiveFetters = new List<Dictionary<int, int>>();
        for (int i = 0; i < HeroId.Count; i++)
        {
            // Heroes are rebuilt from the table (isNew true), so only the table contact lists
            // count, not server-side levels.
            var info = HeroData.GetLocalHeroInfo(HeroId[i]);
            for (int j = 0; j < info.ContactInfos.Count; j++)
            {
                HeroContactInfo fetter = info.ContactInfos[j];
                for (int k = 0; k < fetter.iHeroId.Length; k++)
                {
                    int thisHeroId = fetter.iHeroId[k];
                    //检查是否本身 && 队伍中是否含有这个英雄 || 检查是否本身 && 队伍中是否含有这个英雄 && 服务器上面存在
                    if ((isCheckServer == false && thisHeroId != info.iListID && HeroId.Contains(thisHeroId))
                        || (isCheckServer && thisHeroId != info.iListID && HeroId.Contains(thisHeroId) && IsHaveInServer(thisHeroId)))
                    {
                        bool isAdd = true;
                        // A pair is recorded when the list is empty, or when some existing entry
                        // maps one of the two heroes to a different partner; otherwise it is
                        // dropped. Trace: if 1001 and 1002 name each other, 1001 adds {1001:1002}.
                        // For 1002, the only entry maps 1001 to 1002, so isAdd stays true and the
                        // reverse pair is not added.
                        for (int l = 0; l < ActiveFetters.Count; l++)
                        {
                            Dictionary<int, int> dic = ActiveFetters[l];
                            if ((dic.ContainsKey(info.iListID) && dic[info.iListID] != thisHeroId)
                                    || (dic.ContainsKey(thisHeroId) && dic[thisHeroId] != info.iListID))
                            {
                                isAdd = false;
                            }
                        }
                        if (!isAdd || ActiveFetters.Count == 0)
                        {
                            ActiveFetters.Add(new Dictionary<int, int>() { { info.iListID, thisHeroId } });
                        }
                    }
                }
            }
        }
        return ActiveFetters;
    }
    /// <summary>
    /// 单一羁绊数量对象是否正在激活中
    /// </summary>
    /// <param name="heroId1">英雄1</param>
    /// <param name="heroId2">英雄2</param>
    /// <param name="isCheckServer">是否还检测服务器上面是否存在</param>
    /// <returns></returns>
    public static bool IsContactActive(int heroId1, int heroId2, bool isCheckServer = false)
    {
        bool bIsActive = false;
        // Runs the full pair search on just these two heroes and checks both directions, because
        // either hero may have produced the entry.
        var allActiveContact = GetActiveContacts(new List<int> { heroId1, heroId2 }, isCheckServer);
        for (int i = 0; i < allActiveContact.Count; i++)
        {
            Dictionary<int, int> data = allActiveContact[i];
            if ((data.ContainsKey(heroId1) && data[heroId1] == heroId2) || (data.ContainsKey(heroId2) && data[heroId2] == heroId1))
            {
                bIsActive = true;
                break;
            }
        }
        return bIsActive;
    }
    /// <summary>
    /// 在给定的羁绊列表中，两个英雄的羁绊是否激活
    /// </summary>
    public static bool IsContactActive(List<Dictionary<int, int>> fetters, int heroId1, int heroId2)
    {
        bool bIsActive = false;
        for (int i = 0; i < fetters.Count; i++)
        {
            Dictionary<int, int> data = fetters[i];
            if ((data.ContainsKey(heroId1) && data[heroId1] == heroId2) || (data.ContainsKey(heroId2) && data[heroId2] == heroId1))
            {
                bIsActive = true;
                break;
            }
        }
        return bIsActive;
    }
    /// <summary>
    /// 获取装备ID对应的羁绊ID
    /// </summary>
    public static int GetContactIdByEquipId(int itemId)
    {
        // Returns 0 for items tied to no contact, and also before InitContactsData has filled the
        // map.
        return ContactIdForEquip.ContainsKey(itemId) ? ContactIdForEquip[itemId] : 0;
    }

    public enum SortType
    {
        Level,  // 等级
        Quality,    //品质
        StarLevel,  //星级
        HeroType,   //英雄职业
        ID          //英雄编号
    }
    /// <summary>
    /// 英雄列表中是否有可穿的装备
    /// </summary>
    public static bool IsCanEquip()
    {
        bool bIsCanEquip = false;
        // Any unowned hero whose compose items are already held turns this on before owned heroes
        // are examined; GetLocalAnother(true) also sets AdvanceInfo on those cached heroes.
        if (GetLocalAnother(true).Count > 0)//第一层之前检测
        {
            return true;
        }
        if (ServerData != null)
        {
            //把字典转换到HeroInfo类型的list列表
            List<HeroInfo> heroInfoList = new List<HeroInfo>(ServerData.Values);
            // The first owned hero that passes isSingleCanEquip with all checks on ends the scan.
            for (int i = 0; i < heroInfoList.Count; i++)
            {
                var heroInfo = heroInfoList[i];
                //判断英雄的属性是否能提升
                if (isSingleCanEquip(heroInfo))
                {
                    return true;
                }
            }
        }
        return bIsCanEquip;
    }
    /// <summary>
    /// 判断当前选中的单元格是否可以装备
    /// </summary>
    /// <param name="heroInfo"></param>
    /// <param name="checkEquip">检测装备升级</param>
    /// <param name="checkAchievement">检测功绩值</param>
    /// <param name="checkSkill">检测技能升级</param>
    /// <param name="checkProperty">检测属性升级</param>
    /// <param name="usedForHero">用于英雄（装备、升级技能）</param>
    public static bool isSingleCanEquip(HeroInfo heroInfo, bool checkEquip = true, bool checkAchievement = true,
        bool checkSkill = true, bool checkProperty = true, bool usedForHero = true, bool checkContactRext = true)
    {
        bool bIsCanEquip = false;
        // Both lazily loaded values persist across calls and across heroes.
        if (proportyIds == null)
        {
            string tempValue = ConfigData.GetValue("InitValues_Common", "HERO_UP_EXP", "Value");
            proportyIds = tempValue.Replace('[', ' ').Replace(']', ' ').Trim().Split(',');
        }
        if (LimitQuality == 0)
        {
            LimitQuality = int.Parse(ConfigData.GetValue("InitValues_Common", "SET_EQUIP_QUALITY", "Value"));
        }
        if (heroInfo != null)
        {
            // The hero level cap for the current role level, used by the material check;
            // NEED_SKILL_POINT is the number of skill points an upgrade needs.
            int heroLimitLv = int.Parse(ConfigData.GetValue("PlayerLevel_Common",
                RoleData.RoleLv.ToString(), "HeroLvLimit"));
            int needSkillPoint = int.Parse(ConfigData.GetValue("InitValues_Common",
                "NEED_SKILL_POINT", "Value"));
            //升级技能的判断
            if (checkSkill)
            {
                // Skills are read by slot id j + 1, so the slots run from 1 to Skills.Count.
                for (int j = 0; j < heroInfo.Skills.Count; j++)
                {
                    int id = j + 1;
                    int skillLV = heroInfo.Skills[id];
                    bool isTopLevel = skillLV >= HeroSkillPanel.GetSkillLevelLimit(id, heroInfo.iLevel);
                    string isCanUpLevel = HeroSkillPanel.GetSkillMoney(skillLV, j);
                    // A skill qualifies when it is below its level cap, has an upgrade cost, the
                    // player's coins cover that cost, skill upgrading is unlocked, and skill
                    // points suffice. The first qualifying skill decides the whole result through
                    // the HERO_SKILL lock, and no later category is checked.
                    if (!isTopLevel && isCanUpLevel != string.Empty && RoleData.CoinNum >= int.Parse(isCanUpLevel)
                        && Lock.CheckLockState((int)BtnOrder.SKILL_LV_UP) > 0 && RoleData.m_iSkillPoint >= needSkillPoint)
                    {
                        if (Lock.OnClickCheckLock((int)BtnOrder.HERO_SKILL) > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            //升级装备的判断
            if (checkEquip)
            {
                // Checks six equipment slots, ids 1 to 6, each paired with the government post at
                // the same index of the hero's sub post; AdvanceInfo and its SubPostInfo must be
                // set.
                for (int i = 0; i < 6; i++)
                {
                    int id = i + 1;
                    int equipID = heroInfo.Equips.ContainsKey(id) ? heroInfo.Equips[id] : 0;
                    HeroGovPostInfo govInfo = heroInfo.AdvanceInfo.SubPostInfo.GovPostInfos.Count >= id ? heroInfo.AdvanceInfo.SubPostInfo.GovPostInfos[i] : null;
                    if (govInfo != null)
                    {
                        // ItemCalc returns two flags for the post's Consume: index 0 says whether
                        // the slot can be unlocked, and index 1 says whether the needed goods are
                        // held.
                        bool[] tempBoo = ItemData.ItemCalc(govInfo.Consume);
                        bool isCanUnlock = tempBoo[0];  //是否可以解锁装备栏
                        bool isHaveGoods = tempBoo[1];  //是否拥有装备（仓库中或者已装备）
                        bool isFitLv = heroInfo.iLevel >= govInfo.iHeroLevel;//等级满足
                        bool isFitQua = heroInfo.iQuality >= LimitQuality;//品质足够
                        bool isHaveUsedEquip = ItemData.CanUseEquips.Count > 0;  //是否有可用的装备
                        if (usedForHero)
                        {
                            // For hero use, an equipID of 0 qualifies when the level fits and the
                            // slot can be unlocked. An equipID of 1 qualifies when level and
                            // quality fit and any usable equipment exists.
                            bool boo1 = equipID == 0 && isFitLv && isCanUnlock;
                            bool boo2 = equipID == 1 && isFitLv && isFitQua && isHaveUsedEquip;
                            if (boo1 || boo2)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Outside hero use, only slots with equipID 0 count, either by holding
                            // the goods or by being unlockable at a fitting level.
                            if (equipID == 0)
                            {
                                bool boo1 = isFitLv && !isCanUnlock && isHaveGoods;
                                bool boo2 = isFitLv && isCanUnlock;
                                if (boo1 || boo2)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                //特殊的状态点检测
                //功绩值
                if (checkAchievement)
                {
                    // Reached only with checkEquip true: the achievement, property and contact
                    // checks all sit inside that block, so with checkEquip false the method
                    // returns false without running them.
                    HeroAchieveInfo achievementInfo = heroInfo.AchieveInfo;
                    if (achievementInfo != null)
                    {
                        for (int i = 0; i < achievementInfo.AchieveIds.Count; i++)
                        {
                            int tmpId = achievementInfo.AchieveIds[i];
                            ItemInfo tmpInfo = ItemData.GetItemInfo(tmpId, true);
                            // Star-up qualifies when the hero is below star 5 and holds at least
                            // StarLimitExp(star) of an achievement item; for example, a threshold
                            // of 50 at star 2 needs 50 held. The STAR_UP lock then decides the
                            // result.
                            if (tmpInfo.iHaveNum >= StarLimitExp(heroInfo.iStarLevel) && heroInfo.iStarLevel < 5)
                            {
                                if (Lock.CheckLockState((int)BtnOrder.STAR_UP) > 0)
                                {
                                    return true;
                                }
                                return false;
                            }
                        }
                    }
                }
                //属性
                if (checkProperty && proportyIds != null)
                {
                    for (int i = 0; i < proportyIds.Length; i++)
                    {
                        int tmpId = int.Parse(proportyIds[i]);
                        ItemInfo tmpInfo = ItemData.GetItemInfo(tmpId, true);
                        // Holding any level-up material while the hero is under the level cap
                        // returns false at once, so the contact check below is never reached for
                        // that hero.
                        if (tmpInfo.iHaveNum > 0 && heroInfo.iLevel < heroLimitLv)
                        {
                            return false;
                        }
                    }
                }
                //羁绊
                if (checkContactRext)
                {
                    bool isCanActive = false;
                    for (int i = 0; i < heroInfo.ContactInfos.Count; i++)
                    {
                        // The first contact of this hero already in CanActiveContact decides the
                        // result through the HERO_RELATIONSHIP lock; with none, the result is
                        // false.
                        if (CanActiveContact.Contains(heroInfo.ContactInfos[i].iID))
                        {
                            if (Lock.OnClickCheckLock((int)BtnOrder.HERO_RELATIONSHIP) > 0)
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                    return isCanActive;
                }
            }
        }
        return bIsCanEquip;
    }

    /// <summary>
    /// 得到英雄的稀有系数
    /// </summary>
    public static int GetRareOrderByHeroID(int heroID)
    {
        string sKey = HeroCommon.GetValue(heroID.ToString(), "Hero_Rare");
        // Returns -1 when the cell is blank or missing.
        return string.IsNullOrEmpty(sKey) ? -1 : int.Parse(sKey);
    }

    /// <summary>
    /// 通过英雄ID获取技能表数据
    /// </summary>
    public static ConfigRow GetSkillIDByHeroID(int iHeroID)
    {
        return HeroSkill.GetRow(iHeroID.ToString());
    }

    /// <summary>
    /// 获取英雄进阶信息
    /// </summary>
    public static HeroAdvanceInfo GetAdvanceInfo(int HeroId, int Quality)
    {
        // The key is the hero ID followed by the quality, so 1001 and 3 give "10013", which also
        // becomes iListId. Returns null when that row is absent.
        string Key = string.Format("{0}{1}", HeroId, Quality);
        ConfigRow Row = HeroAdvance.GetRow(Key);
        if (Row == null)
        {
            return null;
        }
        HeroAdvanceInfo Info = new HeroAdvanceInfo();
        Info.iListId = int.Parse(Key);
        Info.iHeroId = int.Parse(Row.GetValue("HeroId"));
        Info.iQuaility = int.Parse(Row.GetValue("Quality"));
        Info.iAttack = int.Parse(Row.GetValue("Attack"));
        Info.iDefence = int.Parse(Row.GetValue("Defence"));
        Info.iHp = int.Parse(Row.GetValue("Hp"));
        // The quality row must exist, because the cost, equipment quality and proportion all come
        // from it.
        ConfigRow Qrow = HeroQuality.GetRow(Info.iQuaility.ToString());
        Info.iMoney = int.Parse(Qrow.GetValue("Money"));
        Info.iEquipQuality = int.Parse(Qrow.GetValue("EquipQuality"));
        Info.fProportion = float.Parse(Qrow.GetValue("Proportion"));
        // SubPostInfo is null when the SubPostId has no row.
        Info.SubPostInfo = GetSubPostInfo(int.Parse(Row.GetValue("SubPostId")));
        return Info;
    }

    /// <summary>
    /// 获取英雄升星功绩信息
    /// </summary>
    public static HeroAchieveInfo GetAchieveInfo(int HeroId, int Star)
    {
        // key selects the row for this star, while arkey always selects the star-1 row.
        string key = String.Format("{0}{1}", HeroId, Star);
        string arkey = String.Format("{0}{1}", HeroId, 1);
        ConfigRow Row = HeroUpStar.GetRow(key);
        if (Row == null)
        {
            return null;
        }
        ConfigRow Rowa = HeroUpStar.GetRow(arkey);//对应星级的道具手册
        HeroAchieveInfo Info = new HeroAchieveInfo()
        {
            iListId = int.Parse(key),
            iHeroId = int.Parse(Row.GetValue("HeroId")),
            iStar = int.Parse(Row.GetValue("Star")),
            //一开始给空，战斗结束之后才能点击，因此对于武将介绍信息来说，
            //取自数据库的数据为空英雄自身quality为几阶，
            //AchieveIds为1对应的道具只会有一个，却按解析“;”为多个，
            //因此需要把上一层“1”级对应的道具手册展示至UI层，跳过此处数据
            AchieveIds = { int.Parse(Rowa.GetValue("Item1")) },
            iForce = int.Parse(Row.GetValue("Force")),
            iResourcefulness = int.Parse(Row.GetValue("Resourcefulness")),
            iRuleWorld = int.Parse(Row.GetValue("RuleWorld")),
            iPolity = int.Parse(Row.GetValue("Polity")),
            iCharm = int.Parse(Row.GetValue("Charm")),
            iAttack = int.Parse(Row.GetValue("Attack")),
            iDefence = int.Parse(Row.GetValue("Defence")),
            iHp = int.Parse(Row.GetValue("Hp"))
        };

        return Info;
    }

    /// <summary>
    /// 获取英雄副职位信息
    /// </summary>
    public static HeroSubPostInfo GetSubPostInfo(int SubId)
    {
        ConfigRow Row = HeroSubPost.GetRow(SubId.ToString());
        if (Row == null)
        {
            return null;
        }
        HeroSubPostInfo Info = new HeroSubPostInfo();
        Info.iSubPostId = SubId;
        Info.sSubPostName = Row.GetValue("SubPostName");
        Info.sDescription = Row.GetValue("Description");
        // Resolves each ID of the bracketed GovPostId list in order. IDs without a row add null
        // entries, which isSingleCanEquip skips. The cell must not be empty, because CutGovPostId
        // returns null for it.
        string[] arr = CutGovPostId(Row.GetValue("GovPostId"));
        Info.GovPostInfos.Clear();
        for (int i = 0; i < arr.Length; i++)
        {
            Info.GovPostInfos.Add(GetGovPostInfo(int.Parse(arr[i])));
        }
        return Info;
    }

    /// <summary>
    /// 获取英雄文职位信息
    /// </summary>
    public static HeroGovPostInfo GetGovPostInfo(int GovId)
    {
        ConfigRow Row = HeroGovPost.GetRow(GovId.ToString());
        if (Row == null)
        {
            return null;
        }
        HeroGovPostInfo Info = new HeroGovPostInfo();
        Info.iGovPostId = GovId;
        Info.sGovPostName = Row.GetValue("GovPostName");
        Info.sDescription = Row.GetValue("Description");
        Info.iHeroLevel = int.Parse(Row.GetValue("HeroLevel"));
        Info.fAttack = float.Parse(Row.GetValue("Attack"));
        Info.fDefence = float.Parse(Row.GetValue("Defence"));
        Info.fHp = float.Parse(Row.GetValue("Hp"));
        Info.Icon = Row.GetValue("Icon");
        // Consume is parsed as comma-separated id:count pairs once braces and quotes become
        // spaces, and int.Parse accepts the leftover spaces. Example: {"3001":5} gives key 3001
        // with value 5. An empty cell makes CutConsumeItemId return null.
        string[] arr = CutConsumeItemId(Row.GetValue("Consume"));
        Info.Consume.Clear();
        for (int i = 0; i < arr.Length; i++)
        {
            string[] tempArr = arr[i].Split(':');
            int key = int.Parse(tempArr[0]);
            int value = int.Parse(tempArr[1]);
            Info.Consume.Add(key, value);
        }
        return Info;
    }

    /// <summary>
    /// 切割文职位ID
    /// </summary>
    private static string[] CutGovPostId(string Value)
    {
        // Returns null on an empty value rather than an empty array, so callers index the result
        // only for non-empty cells.
        if (Value.Length == 0)
        {
            return null;
        }
        // Brackets become spaces and are trimmed away, so "[1,2]" gives "1" and "2".
        Value = Value.Replace('[', ' ').Replace(']', ' ').Trim();
        return Value.Split(',');
    }

    /// <summary>
    /// 切割消耗道具
    /// </summary>
    /// <returns></returns>
    private static string[] CutConsumeItemId(string Value)
    {
        if (Value.Length == 0)
        {
            return null;
        }
        // Braces and quotes become spaces, leaving the comma-separated pairs that GetGovPostInfo
        // splits on ':'.
        Value = Value.Replace('{', ' ').Replace('}', ' ').Replace('\"', ' ').Trim();
        return Value.Split(',');
    }

    /// <summary>
    /// 星级控制
    /// </summary>
    /// <param name="isNormal">isNormal:是普通星级显示，反知裂星星</param>
    public static void StarCtrl(Image[] Stars, int orgStarLevel, int calcValue = 5, bool isSetPostion = true, bool isNormal = true)
    {
        // A star level of zero or less hides every star.
        if (orgStarLevel <= 0)//s_HeroStarLv=0时，不显示星星
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].gameObject.SetActive(false);
            }
            return;
        }
        // Stars are grouped in tiers of calcValue: curStar counts completed tiers, and leaveStar
        // counts stars into the next tier. With calcValue 5, level 7 gives curStar 1 and leaveStar
        // 2, while level 5 gives curStar 1, leaveStar 0 and isCountEqual true.
        float countValue = orgStarLevel * 1f / calcValue;
        bool isCountEqual = (int)countValue == countValue;
        int curStar = Mathf.FloorToInt(countValue);
        int leaveStar = orgStarLevel - curStar * calcValue;
        for (int i = 0; i < Stars.Length; i++)
        {
            var star = Stars[i];
            // Once at least one tier is full, every star shows. Below that, normal mode shows only
            // the first leaveStar stars, while non-normal mode shows all of them, because curStar
            // is never below 0.
            star.gameObject.SetActive((curStar >= (isNormal ? 1 : 0)) ? true : (i < leaveStar));
            // This picks the sprite tier for the leading stars: level 7 gives index 1, so its
            // first two stars use star_activePics[1], and level 5 gives index 0.
            int index = isCountEqual ? curStar - 1 : curStar;
            string spriteName = string.Empty;
            if (star_activePics.Count - 1 >= index)
            {
                spriteName = star_activePics[index];
            }
            // Stars past leaveStar show the previous tier, star_activePics[curStar - 1] (index 0
            // at level 7), or a grey sprite in non-normal mode below one full tier. At level 5,
            // leaveStar is 0, so every star takes star_activePics[0].
            if (i >= leaveStar && star.gameObject.activeSelf)
            {
                spriteName = !isNormal && curStar < 1 ? "BattleUI/xingxing_hui" : (star_activePics.Count - 1 >= index
                    ? star_activePics[curStar - 1] : star_activePics[star_activePics.Count - 1]);
            }
            // An index beyond star_activePics leaves an empty name for the leading stars.
            star.sprite = CSLoadAtlas.f_instance.LoadSprite(spriteName);
        }
    }

    /// <summary>
    /// 获取英雄普通颜色
    /// </summary>
    public static string QualityColor(int qualityLevel)
    {
        // A missing quality row gives an empty sprite name rather than null; NewQualityColor,
        // NewQualityBgColor, SubColor and FrameTit behave the same way.
        string sTemplate = HeroQuality.GetValue(qualityLevel.ToString(), "HeroFrame");
        return (sTemplate == null) ? string.Empty : sTemplate;
    }

    /// <summary>
    /// 获取英雄新版星级颜色
    /// </summary>
    public static string NewQualityColor(int qualityLevel)
    {
        string sTemplate = HeroQuality.GetValue(qualityLevel.ToString(), "NewHeroFrame");
        return (sTemplate == null) ? string.Empty : sTemplate;
    }

    /// <summary>
    /// 获取英雄新版星级背景颜色
    /// </summary>
    public static string NewQualityBgColor(int qualityLevel)
    {
        string sTemplate = HeroQuality.GetValue(qualityLevel.ToString(), "FrameTitleBg");
        return (sTemplate == null) ? string.Empty : sTemplate;
    }

    /// <summary>
    /// 获取英雄副职位颜色
    /// </summary>
    public static string SubColor(int qualityLevel)
    {
        string sTemplate = HeroQuality.GetValue(qualityLevel.ToString(), "SubFrame");
        return (sTemplate == null) ? string.Empty : sTemplate;
    }

    /// <summary>
    /// 获取英雄文职位颜色
    /// </summary>
    public static string GovColor(int qualityLevel)
    {
        string s = string.Empty;
        // Qualities 1 to 4 each have a fixed sprite; any other value, including 0, gets the last
        // one.
        if (qualityLevel == 1)
        {
            s = "BattleUI/touxiangbiankuang01_wudi";
        }
        else if (qualityLevel == 2)
        {
            s = "BattleUI/lvkuang_a";
        }
        else if (qualityLevel == 3)
        {
            s = "BattleUI/lankuang_a";
        }
        else if (qualityLevel == 4)
        {
            s = "BattleUI/zikuang_a";
        }
        else
        {
            s = "BattleUI/chengkuang_a";
        }
        return s;
    }

    /// <summary>
    /// 获取英雄名字托框颜色
    /// </summary>
    public static string FrameTit(int qualityLevel)
    {
        string sTemplate = HeroQuality.GetValue(qualityLevel.ToString(), "FrameTitle");
        return (sTemplate == null) ? string.Empty : sTemplate;
    }

    /// <summary>
    /// 获取技能Id
    /// </summary>
    public static int SkillId(int HeroId, int StarLevel)
    {
        // Star level n reads column SkillID(n-1), so star 3 reads SkillID2; a missing or blank
        // value gives -1.
        string Key = string.Format("SkillID{0}", (StarLevel - 1));
        string Template = HeroSkill.GetValue(HeroId.ToString(), Key);
        return (Template != null) ? (Template.Length == 0 ? -1 : int.Parse(Template)) : -1;
    }

    /// <summary>
    /// 根据ID获取某英雄
    /// </summary>
    /// <param name="ID">英雄ID</param>
    /// <returns>某英雄</returns>
    public static HeroInfo GetHeroInfo(int ID, bool isCheckLocal = false)
    {
        LoadConfigData();
        // Server data takes priority. With isCheckLocal, an unowned ID returns a freshly built
        // table hero; otherwise it returns null.
        return ServerData.ContainsKey(ID) ? ServerData[ID] : (isCheckLocal ? HeroData.GetLocalHeroInfo(ID) : null);
    }
    public static bool ContainsHero(int ID)
    {
        LoadConfigData();
        return ServerData.ContainsKey(ID);
    }
    /// <summary>
    /// 在没有从服务器上更新数据的情况下，从本地获取所有英雄信息
    /// </summary>
    public static HeroInfo GetLocalHeroInfo(int ID, bool isNew = true)
    {
        LoadConfigData();
        // With the default isNew true, each call builds a new object; pass false to reuse the
        // cached one.
        return GetLocalData(ID, isNew);
    }
    /// <summary>
    /// 根据ID获取某战斗英雄
    /// </summary>
    /// <param name="nId">英雄ID</param>
    /// <returns>某战斗英雄</returns>
    public static HeroInfo GetBattleHero(int nId)
    {
        HeroInfo Info = null;
        EightFigureInfo eightInfo = BattleData.m_EightFigureInfo;
        // Linear search of the defending heroes that returns null when none matches; every entry
        // must be non-null.
        for (int i = 0; i < eightInfo.m_DefendHeroInfos.Length; ++i)//斯端英雄数据
        {
            HeroInfo heroInfo = eightInfo.m_DefendHeroInfos[i];
            if (heroInfo.iListID == nId)
            {
                Info = heroInfo;
                break;
            }
        }
        return Info;
    }

    /// <summary>
    /// 根据ID获取某闯关英雄
    /// </summary>
    /// <param name="nId">英雄ID</param>
    /// <returns>闯关英雄</returns>
    public static TowerRobotInfo GetTowerHero(int nId)
    {
        TowerRobotInfo Info = null;
        // Linear search of the tower robots by hero ID; returns null when none matches.
        for (int i = 0; i < ZoneData.m_TowerRobotArr.Count; ++i)
        {
            TowerRobotInfo heroInfo = ZoneData.m_TowerRobotArr[i];
            if (heroInfo.iHeroId == nId)
            {
                Info = heroInfo;
                break;
            }
        }
        return Info;
    }

    /// <summary>
    /// 获取等级Exp
    /// </summary>
    public static int HeroLimitExp(int Level)
    {
        string iExp = HeroExp.GetValue(Level.ToString(), "Exp");
        // Returns 0 when the level has no row.
        return iExp != null ? int.Parse(iExp) : 0;
    }

    /// <summary>
    /// 获取星级Exp(功绩值)
    /// </summary>
    public static int StarLimitExp(int Level)
    {
        string strExp = HeroUpStarExp.GetValue(Level.ToString(), "Exp");
        // Returns 0 when the star level has no row, which isSingleCanEquip then treats as a
        // threshold any held count meets.
        return strExp == null ? 0 : int.Parse(strExp);
    }

    /// <summary>
    ///  英雄--穿衣服--预留
    /// </summary>
    public static void ChangeRedState()
    {
        // On only when the hero feature is unlocked and IsCanEquip returns true. The same flag
        // drives both red-dot holders, and the side panel refreshes only while it is active in the
        // hierarchy.
        bool isOpenNow = Lock.CheckLockState((int)BtnOrder.HERO) > 0 && IsCanEquip();
        //换装小红点
        BaseData.ChangeRedState(1002, 1, isOpenNow);
        //侧边栏小红点
        PassInfoPanel.ChangeRedState(2, isOpenNow);
        //英雄当前信息界面中的点头像时的换装提示红点消失
        if (PassInfoPanel.GetInst() != null && PassInfoPanel.GetInst().gameObject.activeInHierarchy)
        {
            PassInfoPanel.GetInst().RedSignCtrl();//侧边栏英雄红点刷新
        }
    }
    public static void ChangeContactRedState()
    {
        // The contact red dot uses slot 4 of the same entry whose slot 1 holds the equip dot. It
        // is on when relationships are unlocked and at least one contact can be activated.
        BaseData.ChangeRedState(1002, 4, Lock.CheckLockState((int)BtnOrder.HERO_RELATIONSHIP) > 0 && CanActiveContact.Count > 0);
    }

    /// <summary>
    /// 返回服务器上的英雄数量
    /// </summary>
    public static int GetHeroCount()
    {
        // Returns 0 before LoadConfigData has created ServerData.
        return ServerData == null ? 0 : ServerData.Count;
    }
    /// <summary>
    /// 得到城市的资源管理的城市标志
    /// </summary>
    public static string GetHeroCitySprite(int City)
    {
        // Codes outside 1 to 4 throw KeyNotFoundException.
        return citySprite[City];
    }

    /// <summary>
    /// 根据排序类型返回排序后的服务器英雄数据
    /// </summary>
    public static System.Collections.ArrayList SortData()
    {
        // Sorting a copy leaves ServerData untouched; the order is whatever HeroFixSort defines.
        System.Collections.ArrayList temp = new System.Collections.ArrayList(GetAll());
        temp.Sort(new HeroFixSort());
        return temp;
    }
    /// <summary>
    /// 获取排序后的本地英雄数据
    /// </summary>
    public static System.Collections.ArrayList SortLocalData(bool b_canGet = false)
    {
        // With b_canGet true, GetLocalAnother also sets AdvanceInfo on the cached heroes it
        // returns.
        System.Collections.ArrayList temp = new System.Collections.ArrayList(GetLocalAnother(b_canGet));
        temp.Sort(new HeroFixSort());
        return temp;
    }
    /// <summary>
    /// 获取排序后的所有英雄数据（主要用在英雄动态合成上边）
    /// </summary>
    public static System.Collections.ArrayList SortAllData()
    {
        // Built from fresh table objects on every call, so server-side state is not reflected.
        System.Collections.ArrayList temp = new System.Collections.ArrayList(GetAllHero());
        temp.Sort(new HeroFixSort());
        return temp;
    }

    /// <summary>
    /// 根据开放等级排序
    /// </summary>
    /// <returns></returns>
    public static System.Collections.ArrayList SortDataByPolity()
    {
        // Uses the same server list as SortData but orders it with HeroPolitySort instead.
        System.Collections.ArrayList temp = new System.Collections.ArrayList(GetAll());
        temp.Sort(new HeroPolitySort());
        return temp;
    }
}
