/// <summary>
/// 提示框数据: the text, name and icons every tip shows (TipsManager.ShowTips).
/// PerTipsData adds the hero fields, ResTipsData (TipsItem.cs) the item fields.
/// </summary>
public class TipsData
{
    public string sText = string.Empty;
    public string sName = string.Empty;
    public string sIconName = string.Empty;
    public string sIconBg = string.Empty;
}

/// <summary>
/// 武将提示框数据
/// </summary>
public class PerTipsData : TipsData
{
    public int iQuality = 0;
    public int iStarLevel = 0;
    public int iLevel = 0;
}
