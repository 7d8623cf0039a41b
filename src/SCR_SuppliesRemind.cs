/*
 * A reminder popup with a back button that just hides it and a go-ahead button that hides it and
 * then sends the player to the bag. Awake fills the texts and also sets the static instance that
 * GetInst returns. Going ahead either opens the bag panel, with CSUISkipMgr recording each UI
 * change, or, if the bag is already open, steps back with ToLastUIState. Both paths hide
 * DiamondToRes and end by calling BagRect.ShowDrums.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;

public class SCR_SuppliesRemind : MonoBehaviour {

    public UnityEngine.UI.Button _BackBtn;

    public UnityEngine.UI.Button _GoAheadBtn;

    public UnityEngine.UI.Text _GoDesTxt;

    public UnityEngine.UI.Text _GoTxt1;

    public UnityEngine.UI.Text _GoBackBtnTxt;

    public UnityEngine.UI.Text _GoAheadBtnTxt;

    private static SCR_SuppliesRemind m_Inst;

    public static SCR_SuppliesRemind GetInst()
    {
        return m_Inst;
    }

    private void Awake()
    {
        m_Inst = this;
        _GoDesTxt.text = ConfigData.GetStaticText("80202");
        _GoTxt1.text = ConfigData.GetStaticText("80203");
        _GoBackBtnTxt.text = ConfigData.GetStaticText("40067");
        _GoAheadBtnTxt.text = ConfigData.GetStaticText("80204");
    }

    private void Start() {
        EventTriggerListener.Get(this._BackBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnClickBackBtn);
        EventTriggerListener.Get(this._GoAheadBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnClickGoAheadBtn);
    }

    private void OnClickBackBtn(GameObject go) {
        AudioHelper.GetInst().PlayEffect(17, 0f, null, -1, 1f, 0f, 1f, false);
        base.gameObject.SetActive(false);
    }

    private void OnClickGoAheadBtn(GameObject go) {
        base.gameObject.SetActive(false);
        // With the bag closed, BeginSaveUIState runs first, then DiamondToRes is hidden, the money
        // mask is shown and _uiLayerB is activated if needed. Each change is recorded before the
        // bag opens.
        if (!BagPanel.GetInst().gameObject.activeSelf) {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            DiamondToRes.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(DiamondToRes.GetInst().gameObject);
            PlayerMoneyInfo.f_instance.m_MoneyMask.SetActive(true);
            CSUISkipMgr.f_instance.RecordOpenedUI(PlayerMoneyInfo.f_instance.m_MoneyMask);
            if (!MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf) {
                MainSceneLoader.f_instance._uiLayerB.gameObject.SetActive(true);
                CSUISkipMgr.f_instance.RecordOpenedUI(MainSceneLoader.f_instance._uiLayerB.gameObject);
            }
            BagPanel.GetInst().bagRect.Open();
        }
        else {
            // With the bag already open, ToLastUIState runs first, then DiamondToRes is hidden
            // directly and the change is not recorded.
            CSUISkipMgr.f_instance.ToLastUIState();
            DiamondToRes.GetInst().gameObject.SetActive(false);
        }
        AudioHelper.GetInst().PlayEffect(4, 0f, null, -1, 1f, 0f, 1f, false);
        BagRect.GetInst().ShowDrums();
    }
}
