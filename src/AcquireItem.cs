/*
 * Keeps one AcquireInfo and passes it to another panel when clicked. The info has to be set
 * through the AcquierInfo property, AddClickListener or AddListener before any click, because
 * every click handler forwards the stored value as it is.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using UnityEngine.UI;

public class AcquireItem : MonoBehaviour {

	public Image Icon;
	public Text Name;
	
	private AcquireInfo m_acquierInfo = null;

	void Awake ()
	{
        // A Button must be on the same GameObject, or the listener cannot be attached. Its click
        // always goes to BasicAcquirePanel.
        Button button = this.GetComponent<Button>();
		button.onClick.AddListener (ToEquipAcquireClick);
	}

    
	public AcquireInfo AcquierInfo
	{
		set
		{
			m_acquierInfo = value;
		}
		get
		{
			return m_acquierInfo;
		}
	}

	public void AddClickListener (AcquireInfo acquierInfo)
	{
		m_acquierInfo = acquierInfo;
	}

	void ToEquipAcquireClick ()
	{
		BasicAcquirePanel.GetInst().OnClick(m_acquierInfo);
	}
    public void AddListener(AcquireInfo acquierInfo,bool bIsNeedFunc = true)
    {
        m_acquierInfo = acquierInfo;
    }
    void SetListener(GameObject go)
    {
       
        CSUISkipMgr.f_instance.BeginSaveUIState();
        EquipAcquire.GetInst().OnAcquireClick(m_acquierInfo);
    }

	/// <summary>
	/// Before recording the function-button container as closed, this hides it so that CSUISkipMgr
	/// can later restore it.
	/// </summary>
	public void ToYanFaClick ()
	{
		EquipDetails.f_instance.OnYanFaAcquireClick (m_acquierInfo);
		PassInfoPanel.GetInst().m_FunBtnCon.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().m_FunBtnCon);
	}

	public void ToWeaponAcquireClick ()
	{
		HeroWeaponAcquirePanel.f_instance.OnWeaponAcquireClick (m_acquierInfo);
	}
}
