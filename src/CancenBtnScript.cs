/*
 * A back button kept as a static single instance: it starts hidden, appears through SetGameObject,
 * and on click hides itself, closes the logo selection panel and, when the diamond purchase panel
 * is open, hands the back action to it.
 */
using UnityEngine;
using Assets.Code;
using UnityEngine.UI;


public class CancenBtnScript : MonoBehaviour
{

    public GameObject MainCameraMove;
    public Image m_BackBtnSp;
    public bool MainCameraFlag;
    public bool ClickFlag;

    private static CancenBtnScript m_Inst;
    bool m_BtnClickState = true;

    public static CancenBtnScript GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        gameObject.SetActive(false);
        ClickFlag = false;
        EventTriggerListener.Get(gameObject).onClick = OnCancenBtnClick;
        BaseData.GetInst().SetBackBtnFun(m_BackBtnSp.gameObject);
        m_Inst = this;
    }
    public void OnCancenBtnClick(GameObject go)
    {
        // Clicks are ignored until ChangeBtnState runs, 0.02 seconds after SetGameObject shows the
        // button.
        if (!m_BtnClickState) return;

        // A null go, as when the method is called directly, skips the UI layer switch.
        if (go != null)
            SCR_UILayerMgr.ms_instance.SetUILayer("UILayerA");
        AudioHelper.GetInst().PlayEffect((int)EnumAudioKey.UI_Btn_BackOff);
        ClickFlag = false;
        gameObject.SetActive(false);

        SelectLogoBtn.GetInst().ClosePanel();
        if (BuyDiamond.GetInst().gameObject.activeSelf)
        {
            BuyDiamond.GetInst().BackButton(go);
        }
    }

    public void SetGameObject()
    {
        m_BtnClickState = false;
        Invoke("ChangeBtnState", 0.02f);

        gameObject.SetActive(true);
    }

    void ChangeBtnState()
    {
        m_BtnClickState = true;
        CancelInvoke("ChangeBtnState");
    }
}
