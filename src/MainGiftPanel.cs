/*
 * Main-screen gift button: clicking it opens the gift info through BuyDiamond, and ShowPanel
 * chooses its sprite by first-recharge state.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using Assets.Code.Load;
using UnityEngine.UI;
using LitJson;

public class MainGiftPanel : MonoBehaviour
{
    public GameObject _goDouble;
    public static MainGiftPanel m_Inst;
    public static MainGiftPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
    }

    void Start()
    {
        EventTriggerListener.Get(gameObject).onClick = OnBtn;
        ShowPanel(true);
    }

    void OnBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerB");
        PlayerMoneyInfo.f_instance.IsShow(false);
        BuyDiamond.GetInst().ShowGiftInfo(0);
    }

    public void ShowPanel(bool isShow)
    {
        // When lock 98 reports 0, the button is left unchanged; when payment is off, it is hidden.
        if (Lock.CheckLockState(98) == 0)
        {
            return;
        }
        if(!ApplicationEntry.bPay)
        {
            gameObject.SetActive(false);
            return;
        }
        // isShow only holds in the first-recharge case, since the other branch activates the
        // button anyway.
        gameObject.SetActive(isShow);
        //是否首冲
        if (BuyDiamond.IsFirstRecharge())
        {
            GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("MainLineUI/shouchonganniu");
            _goDouble.gameObject.SetActive(true);
        }
        else
        {
            GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("MainLineUI/xianshitehui");
            gameObject.SetActive(true);
        }
    }
}
