/*
 * One row in a list of joinable legions: setting Info fills the icon, name, level, member count
 * and join requirement, and the join button checks the player's level and the legion's capacity
 * locally before sending the role and legion ids as a join request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using GameLogic.Load;

public class LegionInfoItem : MonoBehaviour
{

    public Image m_IconImg;
    public Image m_FarmeImg;
    public Text m_NameTxt;
    public Text m_LevelTxt;
    public Text m_CountTxt;
    public Text m_EnterLockTxt;
    public Button m_JoinBtn;
    public Text m_JoinBtnTxt;


    private LegionInfo info;

    /// <summary>
    /// Write-only; OnJoinBtn reads the stored info, so set this before the button is used.
    /// </summary>
    public LegionInfo Info
    {
        set
        {
            info = value;

            // iIcon indexes NoLegionPanel's icon list, so that panel must exist and the index must
            // be in range.
            m_IconImg.sprite = NoLegionPanel.f_instance.m_IconList[info.iIcon].m_IconImg.sprite;
            m_NameTxt.text = info.sName;
            m_LevelTxt.text = string.Format(ConfigData.GetStaticText("80004"), info.iLevel);
            m_CountTxt.text = string.Format(ConfigData.GetStaticText("80005"), info.iPlayerNumber.ToString(), ConfigData.GetValue("LegionBasic", info.iLevel.ToString(), "PlayerCountLimit"));
            // A positive iJoinLv shows the required level whatever bType is; at zero, bType
            // chooses between two texts; a negative value leaves the text as it was.
            if (info.iJoinLv > 0 && info.bType)
            {
                m_EnterLockTxt.text = ConfigData.GetStaticText("80010") + info.iJoinLv;
            }
            else if (info.iJoinLv > 0 && !info.bType)
            {
                m_EnterLockTxt.text = ConfigData.GetStaticText("80010") + info.iJoinLv;
            }
            else if (info.iJoinLv ==0 && !info.bType)
            {
                m_EnterLockTxt.text = ConfigData.GetStaticText ("80180");
            }
            else if (info.iJoinLv == 0 && info.bType)
            {
                m_EnterLockTxt.text = ConfigData.GetStaticText ("80181");
            }
        }
    }


    void Awake()
    {
        m_JoinBtn.onClick.AddListener(OnJoinBtn);
        m_JoinBtnTxt.text = ConfigData.GetStaticText("80128");
    }

    void OnJoinBtn()
    {
        if (RoleData.RoleLv < info.iJoinLv)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80182"), null, 2, 100);
            return;
        }

        // Blocks only when the count exactly equals the LegionBasic cap for this level.
        if (info.iPlayerNumber == int.Parse(ConfigData.GetValue("LegionBasic", info.iLevel.ToString(), "PlayerCountLimit")))
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80183"), null, 2, 100);
            return;
        }

        AudioHelper.GetInst().PlayEffect(18);
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        list.Add(info.iId);

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_JOINLEGION, list, true, false);
    }
}
