/// <summary>
/// 一个充值档位的数据, 由 BuyDiamondItem.Init 从 Recharge_Common 的一行填入
/// 结构体: BuyDiamondItem.m_Info 不需要先 new 就可以赋值
/// </summary>
public struct RechargeInfo
{
    public int ListID;              // 档位id (行号)
    public float Price;             // 当前国家的价格
    public int Diamond;             // 钻石
    public int DiamondGift;         // 赠送钻石
    public int FirstDiamondGift;    // 首充赠送
    public int DailyDiamondGift;    // 每日赠送
    public string sIcon;            // 图标
    public string sDiamondGiftImg;  // 赠送图标
    public string sName;            // 名称
    public string sIAPID;           // 商店商品id
}
