using UnityEngine;

/// <summary>
/// Country of the store account. None (0) is the unset value, which SCR_GameMain replaces by the
/// country of the currency.
/// </summary>
public enum Country
{
    None = 0,
    CN,
    US,
    CA,
    PH,
    NO,
    SE,
}

/// <summary>
/// Currency of the store account; None (0) is unset and is replaced by the country's currency.
/// </summary>
public enum Currency
{
    None = 0,
    CNY,
    USD,
    CAD,
    PHP,
    NOK,
    SEK,
}

/// <summary>
/// Game language. The name is saved ("Language") and handed to the SDK, so it is parsed back by
/// name. ZH is the second spelling of simplified Chinese.
/// </summary>
public enum Language
{
    EN = 0,
    zh_CN = 1,
}

/// <summary>
/// Tabs of the main screen that carry a red point; the value is the red point's index.
/// </summary>
public enum MainTabType
{
    ShopBtnClass = 2,
}

/// <summary>
/// Values of the shop table's "Type" column for the goods that are month cards.
/// </summary>
public enum ShoppingType
{
    op_Card_Month = 2,
    op_Card_Old = 3,
}

/// <summary>
/// Picks the English or the Chinese version of a UI prefab.
/// </summary>
public static class LanguageTool
{
    /// <summary>
    /// In English the prefab "En/<name>" is loaded when it exists; otherwise, and in Chinese, the
    /// prefab of that name itself. Returns null when neither exists.
    /// </summary>
    public static GameObject UIToEnglishOrNot(string sPrefabName)
    {
        GameObject prefab = null;
        if (Assets.Code.Framework.SCR_GameMain.f_eLanguage == Language.EN)
        {
            prefab = Resources.Load("En/" + sPrefabName) as GameObject;
        }
        if (prefab == null)
        {
            prefab = Resources.Load(sPrefabName) as GameObject;
        }
        return prefab;
    }
}
