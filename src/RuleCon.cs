/*
 * Rules popup. Awake fills the title and text, turning each "#r" into a line break. Open shows and
 * records the popup, and a mask click returns to the previous UI state.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;

public class RuleCon : MonoBehaviour
{
	public Image _MaskImg;
	public Text _TitleTxt;
	public Text _RuleTxt;
	
	void Awake()
	{
		EventTriggerListener.Get(_MaskImg.gameObject).onClick = OnMaskFun;
		_TitleTxt.text = ConfigData.GetStaticText("60308");
		_RuleTxt.text = ConfigData.GetStaticText("82031").Replace("#r","\n");
	}

	public void Open()
	{
		this.gameObject.SetActive(true);
		CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
	}

	void OnMaskFun(GameObject go)
	{
		CSUISkipMgr.f_instance.ToLastUIState();
	}
}
