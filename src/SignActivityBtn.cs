/*
 * The sign-in entry in the activity type list. Clicking it hides the panel's date label, sends the
 * daily check request with the role id and marks the button as selected.
 */
using System.Collections;
using System.Net.NetworkInformation;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class SignActivityBtn : MonoBehaviour
{
    public Image m_Bg;
    public GameObject m_RedSign;
    public Text m_NameTxt;

	void Awake()
	{
		EventTriggerListener.Get(gameObject).onClick = OnSignTypeBtn;
        m_NameTxt.text = ConfigData.GetStaticText("80267");
	}
	
	public void OnSignTypeBtn(GameObject go)
	{
		ActivityPanel.GetInst().m_Day.gameObject.SetActive(false);
        ArrayList arr = new ArrayList();
        arr.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_DAILY_CHECK_TIME, arr, false);
        ChangeBtnState(true);
	}

	public void ChangeBtnState(bool bState)
	{
		// Selecting the entry also sets the panel's title to the sign-in image and clears every
		// category's highlight. Deselecting it only resets this button's own background.
		if(bState)
		{
            ActivityPanel.GetInst().m_TitleImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/Hdzy_qiandaobiaoti");
			ActivityPanel.GetInst().ChangeNullSelect();
		}
        m_Bg.sprite = CSLoadAtlas.f_instance.LoadSprite(bState ? @"BattleUI/tongyonganniu04" : @"common/tongyonganniu01");
	}
}
