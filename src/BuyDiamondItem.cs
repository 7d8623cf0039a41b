/*
 * Drives one entry in a diamond recharge list. Init parses a config row into m_Info, picking the
 * price column by country, and InitData sets the icon and badge. UpdateData then picks which bonus
 * count to draw as digit sprites. For rows whose Recharge_Common Type is not "0", it shows the
 * time left on the card instead, switching to an hourly coroutine countdown when less than a day
 * remains. SetPrice separately builds the price out of per-character sprite objects under
 * PriceParent. The static instance is whichever item woke last, and other panels use it to read
 * the country price column.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Assets.Code.Framework;
using UnityEngine.UI;
using System;

public class BuyDiamondItem : MonoBehaviour {

	public Image DiamondGiftText;
	public Image m_FirstPay;
	/// <summary>
	/// Digit sprites for the bonus count: index 0 holds the ones digit and index 3 the thousands,
	/// so ShowSendNum needs at least four entries.
	/// </summary>
	public Image[] m_Nums;
    public Image Icon;
    public Text m_DataTime;
    /// <summary>
    /// m_Sec is the wait in seconds before the first hourly step of CountDown, and m_Hour is the
    /// number of hours still shown; UpdateData sets both.
    /// </summary>
    int m_Sec;
    int m_Hour;
    [HideInInspector]
    public int m_ListID;
    [HideInInspector]
    public RechargeInfo m_Info;

    public Transform PriceParent;

    static BuyDiamondItem m_Inst;

    /// <summary>
    /// Each Awake overwrites m_Inst, so this returns the item that woke last, or null before any
    /// has woken.
    /// </summary>
    public static BuyDiamondItem GetInst()
    {
        return m_Inst;
    }

    private void Awake()
    {
        m_Inst = this;
        DiamondGiftText.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zengzuanshi");
        // Only the English layout is repositioned; other languages keep the prefab positions.
        if (SCR_GameMain.f_eLanguage == Language.EN){
            ResetUI();
        }
    }

    void ResetUI()
    {
        for (int i = 0; i < m_Nums.Length; i++)
        {
            // Keeps each digit's x and z and moves it to y = -14.
            m_Nums[i].transform.localPosition = new Vector3(m_Nums[i].transform.localPosition.x, -14, m_Nums[i].transform.localPosition.z);
        }
        m_FirstPay.transform.localPosition = new Vector3(68, 15, 0);
        m_FirstPay.transform.localScale = new Vector3(2f, 2f, 2f);
    }

    /// <summary>
    /// Must run before InitData or UpdateData, since both read m_Info. int.Parse and float.Parse
    /// throw if a column is empty or not a number.
    /// </summary>
    public void Init(int id, ConfigRow data)
    {
        m_Info.ListID = id;
        // The price column depends on the country: US reads PriceInUS, while an unlisted country
        // reads plain Price.
        m_Info.Price = float.Parse(data.GetValue(GetPriceByCountry()));
        m_Info.Diamond = int.Parse(data.GetValue("Diamond"));
        m_Info.DiamondGift = int.Parse(data.GetValue("DiamondGift"));
        m_Info.FirstDiamondGift = int.Parse(data.GetValue("FirstDiamondGift"));
        m_Info.DailyDiamondGift = int.Parse(data.GetValue("DailyDiamondGift"));
        m_Info.sIcon = data.GetValue("Icon");
        m_Info.sDiamondGiftImg = data.GetValue("DiamondGiftIcon");

        m_Info.sName = data.GetValue("Name");
        
        SetIAPID(data);
        InitData();
        // The remaining-time label starts hidden; only UpdateData shows it.
        m_DataTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the config column name for prices. It reads only the static country, so any instance
    /// gives the same answer, which is why GiftInfo can call it through GetInst.
    /// </summary>
    public string GetPriceByCountry()
    {
        string sPriceByCountry = "Price";
        switch (SCR_GameMain.f_eCountry)
        {
            case Country.CN:
                sPriceByCountry += "InCN";
                break;
            case Country.US:
                sPriceByCountry += "InUS";
                break;
            case Country.CA:
                sPriceByCountry += "InCA";
                break;
            case Country.PH:
                sPriceByCountry += "InPH";
                break;
            case Country.NO:
                sPriceByCountry += "InNO";
                break;
            case Country.SE:
                sPriceByCountry += "InSE";
                break;
            default:
                break;
        }
        return sPriceByCountry;
    }

    

    void SetIAPID(ConfigRow data)
    {
        m_Info.sIAPID = data.GetValue("JQID12");
    }

    public void InitData()
    {
        m_ListID = m_Info.ListID;
        Icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_Info.sIcon);
        // A non-empty DiamondGiftIcon value selects the first-charge badge sprite; otherwise the
        // repeat-charge sprite is used.
        if (m_Info.sDiamondGiftImg != null && !m_Info.sDiamondGiftImg.Equals(string.Empty))
        {
            isFirstPay(true);
        }
        else
        {
            isFirstPay(false);
        }
    }

    /// <summary>
    /// Picks one bonus to show by priority: the daily gift, then the first-purchase gift when
    /// isFirstBuy, then the plain gift. Example: with daily 0, first 100 and gift 50, isFirstBuy
    /// true shows 100 and isFirstBuy false shows 50.
    /// </summary>
    public void UpdateData(bool isFirstBuy)
    {
        if (m_Info.DailyDiamondGift > 0)//每日赠送
        {
            DiamondGiftText.gameObject.SetActive(true);
            isFirstPay(isFirstBuy);
            ShowSendNum(m_Info.DailyDiamondGift);
        }
        else if (isFirstBuy && m_Info.FirstDiamondGift > 0)
        {
            DiamondGiftText.gameObject.SetActive(true);
            isFirstPay(isFirstBuy);
            ShowSendNum(m_Info.FirstDiamondGift);
        }
        else if (m_Info.DiamondGift > 0)
        {
            DiamondGiftText.gameObject.SetActive(true);
            isFirstPay(isFirstBuy);
            ShowSendNum(m_Info.DiamondGift);
        }else{
            isFirstPay(isFirstBuy);
            DiamondGiftText.gameObject.SetActive(false);
        }
        // The list id comes from the EventTriggerListener parameter on this object, which must
        // already hold an int. It keys both Recharge_Common and MonthCardData.CardCfgData.
        int id = (int)EventTriggerListener.Get(gameObject).parameter;
       
        m_DataTime.gameObject.SetActive(false);
        // Any Type other than "0" is treated as a timed card: the bonus text is hidden and the
        // card's end time decides what follows.
        if (ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") != "0")
        {
            DiamondGiftText.gameObject.SetActive(false);
            MonthCardInfo info = MonthCardData.CardCfgData[id];
            // An empty or already-passed end time means there is no active card, so the label
            // stays hidden and any running countdown is stopped.
            if (info.sEndTime == string.Empty || DateTime.ParseExact(info.sEndTime, TimeManager.TimeFormatStr, null) <= TimeManager.GetInst().ServerTime)
            {
                m_DataTime.gameObject.SetActive(false);
                StopCrtine();
            }
            else
            {
                m_DataTime.gameObject.SetActive(true);
                DateTime endTime = TimeManager.GetInst().ServerNowTime;
                if (ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") == "1")
                {//月卡
                    string monthCount = ConfigData.GetValue("InitValues_Common", "MONTH_COUNT", "Value");
                    endTime = info.sEndTime != string.Empty ? DateTime.ParseExact(info.sEndTime, TimeManager.TimeFormatStr, null) : DateTime.Now.AddDays(int.Parse(monthCount));
                }else if(ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") == "2"){
                    string monthCount = ConfigData.GetValue("InitValues_Common", "MONTH_COUNT", "Value");
                    endTime = info.sEndTime != string.Empty ? DateTime.ParseExact(info.sEndTime, TimeManager.TimeFormatStr, null) : DateTime.Now.AddDays(int.Parse(monthCount));
                }
                var LeftTime = endTime - TimeManager.GetInst().ServerNowTime;
                // With more than a day left, whole days are shown rounded down (3.7 days shows 3),
                // and the hourly countdown is not started.
                if (LeftTime.TotalDays > 1)
                {
                    int day = Mathf.FloorToInt((float)LeftTime.TotalDays);
                    m_DataTime.text = string.Format(ConfigData.GetStaticText("60086"), day);
                    MonthCardData.ChangeRedState();
                }
                else
                {
                    // Under a day, m_Hour is the hours rounded up and m_Sec the seconds left in
                    // the partial hour. Example: 5 h 30 min gives TotalHours 5.5, so m_Hour is 6,
                    // and 19800 - 5*3600 = 1800, so the first step waits 1800 s.
                    m_Hour = Mathf.CeilToInt((float)LeftTime.TotalHours);
                    m_Sec = Mathf.CeilToInt((float)LeftTime.TotalSeconds) - LeftTime.Hours * 3600;
                    Invoke("StartCrtine", 0);
                }
            }
        }
    }

    public void StartCrtine()
    {
        // Started by name so that StopCrtine can stop it with StopCoroutine(string), which only
        // finds coroutines started that way.
        StartCoroutine("CountDown");
    }

    public void StopCrtine()
    {
        StopCoroutine("CountDown");
    }

    /// <summary>
    /// Shows the hour count, waits m_Sec for the first step and a full 3600 s for each later one,
    /// and counts down; the last hour shows text 60088 instead of a number. When the hours run out,
    /// the card's end time is cleared and the red-dot state is refreshed. Continuing the example: 6
    /// shows for 1800 s, then 5, 4, 3 and 2 for an hour each, then 60088 for the final hour.
    /// </summary>
    IEnumerator CountDown()
    {
        while (m_Hour > 0)
        {
            if (m_Hour > 1)
            {
                m_DataTime.text = string.Format(ConfigData.GetStaticText("60087"), m_Hour);
            }
            else
            {
                m_DataTime.text = ConfigData.GetStaticText("60088");
            }
            yield return new WaitForSeconds(m_Sec);
            m_Sec = 3600;
            m_Hour--;
        }
        int id = (int)EventTriggerListener.Get(gameObject).parameter;
        StopCoroutine("CountDown");
        MonthCardData.CardCfgData[id].sEndTime = string.Empty;
        MonthCardData.ChangeRedState();
    }

    /// <summary>
    /// Chooses the first-charge or repeat-charge badge sprite; in English, the badge object is
    /// hidden for repeat charges.
    /// </summary>
    public void isFirstPay(bool isFirst){
        if (isFirst)
        {
            m_FirstPay.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/shouchong");
        }
        else 
        {
            m_FirstPay.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zaichong");
            if (SCR_GameMain.f_eLanguage == Language.EN)
            {
                m_FirstPay.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示赠送数量字符
    /// </summary>
    public void ShowSendNum(int num)
    {
        // Splits num into decimal digits; for example, 1250 gives thousand 1, hundred 2, ten 5 and
        // single 0.
        int thousand = num/1000;
        int hundred = num%1000/100;
        int ten = num%100/10;
        int single = num%10;
        // A digit slot is hidden only when it and every higher digit are zero, so leading zeros
        // disappear but inner and trailing zeros show. For 50, slots 3 and 2 are hidden while 5
        // and 0 are shown.
        if (thousand == 0)
        {
            m_Nums[3].gameObject.SetActive(false);
        }
        else
        {
            m_Nums[3].gameObject.SetActive(true);
            m_Nums[3].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/Z_" + thousand);
        }
        if (hundred == 0 && thousand == 0)
        {
            m_Nums[2].gameObject.SetActive(false);
        }
        else
        {
            m_Nums[2].gameObject.SetActive(true);
            m_Nums[2].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/Z_" + hundred);
        }
        if (ten == 0 && hundred == 0 && thousand == 0)
        {
            m_Nums[1].gameObject.SetActive(false);
        }
        else
        {
            m_Nums[1].gameObject.SetActive(true);
            m_Nums[1].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/Z_" + ten);
        }

        if (single == 0 && ten == 0 && hundred == 0 && thousand == 0)
        {
            m_Nums[0].gameObject.SetActive(false);
        }
        else
        {
            m_Nums[0].gameObject.SetActive(true);
            m_Nums[0].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/Z_" + single);
        }
        // A count of zero hides the bonus text as well as every digit.
        if (num == 0)
        {
            DiamondGiftText.gameObject.SetActive(false);
        }
        else
        {
            DiamondGiftText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates one Image per price character under PriceParent; each call adds new children without
    /// removing older ones. Each glyph sits at its running right edge minus half of count*16,
    /// centring the row. Example 4.99 (four glyphs, half-width 32): 4 at -16, the dot at 24-32+4 =
    /// -4, 9 at 8 and 9 at 24, with the sign at -56/2-16 = -44.
    /// </summary>
    public void SetPrice()
    {
        Vector2 sign = new Vector2(16, 32);
        Vector2 dotSign = new Vector2(8, 32);
        Vector3 countrySign = new Vector3(32, 32, 0);
        string imgName = "pricenum";
        List<string> priceSigns = GetImageNameByPrice();
        float offsetSignX = 0;
        for (int i = 0; i < priceSigns.Count; i++)
        {
            // The format string has no placeholder, so the object name is just pricenum plus the
            // index.
            GameObject img = new GameObject(string.Format(imgName + i, "null"), typeof(Image));
            img.transform.SetParent(PriceParent);
            img.transform.localScale = Vector3.one;
            
            if (priceSigns[i] == "money_dian")//如果为小数点
            {
                offsetSignX += dotSign.x;
                img.GetComponent<RectTransform>().sizeDelta = dotSign;
                // For NO and SE, every glyph shifts left by half the sign width to leave room for
                // the sign on the right.
                if (SCR_GameMain.f_eCountry == Country.NO || SCR_GameMain.f_eCountry == Country.SE)
                {
                    img.transform.localPosition = new Vector3(offsetSignX - sign.x * priceSigns.Count / 2 + dotSign.x / 2 - countrySign.x / 2, 0, 0);
                }
                else
                {
                    img.transform.localPosition = new Vector3(offsetSignX - sign.x * priceSigns.Count / 2+dotSign.x/2, 0, 0);
                }
            }
            else
            {
                offsetSignX += sign.x;
                img.GetComponent<RectTransform>().sizeDelta = sign;
                if (SCR_GameMain.f_eCountry == Country.NO || SCR_GameMain.f_eCountry == Country.SE)
                {
                    img.transform.localPosition = new Vector3(offsetSignX - sign.x * priceSigns.Count / 2 - countrySign.x / 2, 0, 0);
                }
                else
                {
                    img.transform.localPosition = new Vector3(offsetSignX - sign.x * priceSigns.Count / 2, 0, 0);
                }
            }
            img.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(string.Format("Atlas_En/"+priceSigns[i], "null")); 
        }

        GameObject countryImg = new GameObject("priceSign", typeof(Image));
        countryImg.transform.SetParent(PriceParent);
        countryImg.transform.localScale = Vector3.one;
        countryImg.GetComponent<RectTransform>().sizeDelta = countrySign;
        countryImg.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(string.Format("Atlas_En/" + GetPriceSignName(), "null"));
        countryImg.GetComponent<Image>().preserveAspect = true;
        // NO and SE place the kr sign after the digits (at 56/2+16 = 44 for 4.99); other countries
        // put it before them.
        if (SCR_GameMain.f_eCountry == Country.NO || SCR_GameMain.f_eCountry == Country.SE)
        {
            countryImg.transform.localPosition = new Vector3(offsetSignX / 2 + countrySign.x / 2, 0, 0);
        }
        else
        {
            countryImg.transform.localPosition = new Vector3(-offsetSignX / 2 - countrySign.x / 2, 0, 0);
        }
    }

    /// <summary>
    /// Returns the sprite name of the currency sign; US, CA and any unlisted country keep the
    /// default.
    /// </summary>
    public string GetPriceSignName()
    {
        string countrySign = "meiyuan";
        switch (SCR_GameMain.f_eCountry)
        {
            case Country.CN:
                countrySign = "RMB";
                break;
            case Country.US:
                break;
            case Country.CA:
                break;
            case Country.PH:
                countrySign = "feilvbin";
                break;
            case Country.NO:
                countrySign = "kr";
                break;
            case Country.SE:
                countrySign = "kr";
                break;
            default:
                break;
        }
        return countrySign;
    }
    /// <summary>
    /// Maps each character of the price's default string form to a sprite name, dropping anything
    /// other than digits and '.'. Example: 0.99 gives money0, money_dian, money9, money9, and a
    /// whole price like 6 gives just money6.
    /// </summary>
    public List<string> GetImageNameByPrice()
    {
        char[] num = m_Info.Price.ToString().ToCharArray();
        List<string> priceList = new List<string>();
        for (int i = 0; i < num.Length; i++)
        {
            switch (num[i])
            {
                case '0':
                    priceList.Add("money0");
                    break;
                case '1':
                    priceList.Add("money1");
                    break;
                case '2':
                    priceList.Add("money2");
                    break;
                case '3':
                    priceList.Add("money3");
                    break;
                case '4':
                    priceList.Add("money4");
                    break;
                case '5':
                    priceList.Add("money5");
                    break;
                case '6':
                    priceList.Add("money6");
                    break;
                case '7':
                    priceList.Add("money7");
                    break;
                case '8':
                    priceList.Add("money8");
                    break;
                case '9':
                    priceList.Add("money9");
                    break;
                case '.':
                    priceList.Add("money_dian");
                    break;
                default:
                    break;
            }
        }
        return priceList;
    }
}
