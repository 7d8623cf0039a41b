/*
 * Lets the player choose how many soldiers to add in exchange for coins. Open calls SetData, which
 * reads the per-unit cost from config by batman level, works out how many the coins can buy and
 * how many fit under the limit, and starts the count at 1, or at 0 when full. OK checks capacity
 * and coins before sending the exchange request, and the ExchangeRes setter handles the answer:
 * failure shows a message, and success updates the red state, closes the dialog and refreshes
 * BatmanPanel.
 */
using UnityEngine;
using System.Collections;
using GameLogic;

public class ExchangeRect : MonoBehaviour
{
    public GameObject Panel;
    public GameObject SubBtn;
    public GameObject AddBtn;
    public GameObject MaxBtn;
    public GameObject CancelBtn;
    public GameObject OkBtn;
    int ProvisionNeed;
    int number ;
    int MaxCount;
    PanelTween panelTween;
    int AddCount;
    /// <summary>
    /// Sub is shown only above 1, and Add hides only when SoldierCount + value equals LimitCount
    /// exactly; with 8 soldiers and a limit of 10, a value of 2 hides Add.
    /// </summary>
    int AddNumber
    {
        get
        {
            return number;
        }
        set
        {
            number= value;
            SubBtn.gameObject.SetActive(number > 1);
            AddBtn.gameObject.SetActive(!(BatmanPanel.SoldierCount + value == BatmanPanel.LimitCount));
        }
    }
    static bool result;
    public static bool ExchangeRes
    {
        set
        {
            result = value;
            if (!value)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40140"), null, 0);
            }
            else
            {
                BatmanData.ChangeRedState();
                GetInst().Close();
                BatmanPanel.GetInst().SetData();
            }
        }
        get
        {
            return result;
        }
    }
    static ExchangeRect inst;
    public static ExchangeRect GetInst()
    {
        return inst;
    }
    void Awake()
    {
        // Registered in Awake and hidden right away, so GetInst works even while the dialog is
        // inactive.
        inst = this;
        panelTween = new PanelTween(Panel);
        gameObject.SetActive(false);
    }
    private void OnAddClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonBtn);
    }
    private void OnMaxClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClick);
        // If the coins cannot pay for filling the remaining capacity, the affordable count is
        // used; with a cost of 50, 120 coins and 5 free slots, 120 < 250 gives MaxCount 2. A
        // result of 0 leaves the count as it was.
        int num = RoleData.CoinNum < AddCount * ProvisionNeed ? MaxCount : AddCount;
        if (num != 0)
            AddNumber = num;
    }
    private void OnCancelClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClose);
        Close();
    }
    private void OnOkClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonOK);
        // Checks capacity first, then coins for AddNumber units, and sends nothing when the count
        // is 0.
        if (BatmanPanel.SoldierCount + AddNumber <= BatmanPanel.LimitCount)
        {
            if (RoleData.CoinNum >= AddNumber * ProvisionNeed)
            {
                if (AddNumber != 0)
                {
                    ArrayList args = new ArrayList() { RoleData.m_iRoleId, AddNumber };
                    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATMAN_EXCHANGE, args, false, false);
                }
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60054"), () =>
                {
                    DiamondToRes.GetInst().ShowByType("Coin");
                }, 0);
            }
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40141"), null, 1);
        }
    }
    public void Start()
    {
    }

    public void SetData()
    {
        ProvisionNeed = int.Parse(ConfigData.GetValue("BatmanLevel_Common", RoleData.m_iBatmanLv.ToString(), "Consume"));
        // The 1f forces float division before flooring: 120 coins at 50 each gives 2.4, which
        // floors to 2.
        MaxCount = Mathf.FloorToInt(RoleData.CoinNum * 1f / ProvisionNeed);
        // Free slots under the limit; this is 0 or negative once SoldierCount reaches LimitCount.
        AddCount = BatmanPanel.LimitCount - BatmanPanel.SoldierCount;
        AddNumber = BatmanPanel.SoldierCount >= BatmanPanel.LimitCount ? 0 : 1;
    }
    public void Open()
    {
        SetData();
        gameObject.SetActive(true);
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
