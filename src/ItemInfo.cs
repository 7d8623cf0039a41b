/*
 * Holds one item's client-side state: values copied from configuration tables and from the
 * player's inventory, combat and attribute stats, and display text. The static New and DeleteItem
 * pass lookup and removal straight to ItemData. ItemFixSort reads the quality, price, count,
 * experience and stat fields when ordering lists. AcquireInfo describes one way of obtaining an
 * item.
 */
using UnityEngine;
using Assets.Code.Framework;
using System.Collections.Generic;
/// <summary>
/// There is no constructor logic, and Consume is the only field created up front, so CanSynEquip,
/// AcquireInfos and the strings stay null until filled.
/// </summary>
public class ItemInfo
{
    // 物品列表唯一ID(客户端会特殊操作)
    public int iListID;
    // 物品类型
    public int iType;

    // [同配置表]物品ID
    public int iItemId;

    // 物品品质
    public int iQuality;

    // 物品出售价格
    public int iPrice;

    // [同配置表]使用所消耗的数量
    public int iConsumeNum;

    // [同配置表]使用所消耗的元宝
    public int iConsumeCoin;

    // 持有数量
    public int iHaveNum;

    // 底框id
    public int iFormatIndex;

    // 获得时间（长整型）
    public long lCreateTime;

    // 使用类型
    public int iFunction;
    //功能参数
    public int iNumber;
    //破碎合成
    public int iReturnNum;

    // 是否自动出售
    public int iAutoSell;

    // 是否是一键使用
    public int iIsUseAll;
    
    #region 活动图标用
    public string sEffectPath;


    public float fTime;
    #endregion

    //ITEM封装
    // 静态Item的生成
    public static ItemInfo New(int Id)
    {
        // Returns whatever ItemData.GetLocalItemInfo gives for the id; MailData.AddItem checks
        // that result for null before using it.
        return ItemData.GetLocalItemInfo(Id);
    }

    public static bool DeleteItem(int Id, int type)
    {
      // Passes both the id and the type through and returns ItemData's success flag unchanged.
      return  ItemData.DeleteItemInfo(Id, type);
    }

    //物品使用消耗
    public Dictionary<int, int> Consume = new Dictionary<int, int>();
    // 可以合成的角色
    public List<int> CanSynEquip;

    // [同配置表]物品名称
    public string sDisplayName;
    // 可获取途径列表
    public AcquireInfo[] AcquireInfos; 

    // [同配置表]物品图标
    public string sIcon;
    // 底框路径
    public string sIconBg;

    // [同配置表]物品描述
    public string sDescription;
    public string sDescription2;

    // 物品经验
    public int iExp;
    //玩家等级限制
    public int iLimitLevel;

    //武勇，谋略，政治，内政，魅力
    public float fForce;
    public float fResourcefulness;
    public float fRuleWorld;
    public float fPolity;
    public float fCharm;

    //物品独有属性(客户端会特殊操作)
    //攻击
    public float fAttack;
    //防御
    public float fDefence;
    //血量
    public int iHp;

    // 宝物星级
    public int iTacticsStar;

    // 宝物转生后的强化经验
    public int m_uExp;

    // 声望道具获得的声望
    public int iReputation;

    // 装备道具装备在了哪个卡牌上
    public int iEquipedHero;

    // 新手引导专用活动数量
    public int iNewNum;

    // [同配置表]物品最大持有数量
    public int iLimitNum;

    // 物品专属武将
    public int iExcHero;

    // 物品专属效果
    public int iExcEffect;

    // 物品专属效果文字说明
    public string sExcMsg;
    // 物品专属神迹是否激活
    public bool IsActiveEffect = false;

    // 装备武将id
    public int iWeaponHero;

    public bool bIsWeaponActived;

}

/// <summary>
/// 可获取物品的ways信息
/// </summary>
public class AcquireInfo
{
    public int iBattleType;
    public string sAcquire;
    public bool isCanLink;
}
