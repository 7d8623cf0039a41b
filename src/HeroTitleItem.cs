/*
 * Handles one selectable title slot: SetInfo assigns the title id and icon, SetStatus refreshes
 * the in-use marker, and a click asks the server to equip the title.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameLogic.Load;
using System;

public class HeroTitleItem : MonoBehaviour {

    public Button m_UseBtn;
    public Image m_Icon;
    public Image m_UseF;
    
    /// <summary>
    /// This stays 0 until SetInfo runs, so a click before that acts on id 0.
    /// </summary>
    private int _TitleID = 0;

	void Awake () 
    {
        m_UseF.gameObject.SetActive(false);	
        m_UseBtn.onClick.AddListener(OnUseTitleFun);
	}

    private void OnUseTitleFun()
    {
        AudioHelper.GetInst().PlayEffect(18);
        // Title 1 is accepted even when it is not in the owned list; any other unowned title shows
        // a message naming where it is earned.
        if (RoleData.m_listTitles.Contains(_TitleID) || _TitleID == 1)
        {
            ArrayList  rArrayList = new ArrayList() { RoleData.m_iRoleId, _TitleID};
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_SETTING_TITLE, rArrayList);
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(
                        String.Format(ConfigData.GetStaticText("81053"), ConfigData.GetValue("PlayerTitle_Common", _TitleID.ToString(), "PassName")), null, 2);
        }
    }

    public void SetStatus()
    {
        m_UseF.gameObject.SetActive(RoleData.m_iTiTleId == _TitleID);
    }

    public void SetInfo(int id, string sIconName)
    {
        m_Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(sIconName);
        m_UseF.gameObject.SetActive(RoleData.m_iTiTleId == id);
        _TitleID = id;
    }
}
