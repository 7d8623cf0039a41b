/*
 * Shows a level-up popup that compares the PlayerLevel_Common rows for the old and current levels
 * in paired labels, with an optional unlock line. A click on the backdrop or the back button hides
 * it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class RoleLvUpPanel : MonoBehaviour
{
	public Image LevelUp;
    public Button m_BackBtn;

    public GameObject m_InfoCon;
    public Text[] m_CurRoleInfo;
    public Text[] m_CurRoleValue;
    public Text[] m_NextRoleInfo;
	public Text m_ReLockTxt;

    public GameObject m_Panel;

    /// <summary>
    /// DealScene places the panel at the origin in the "MainInterface" scene and at z -1800
    /// anywhere else.
    /// </summary>
    private Vector3 m_PanelPos1 = new Vector3(0, 0, 0);
    private Vector3 m_PanelPos2 = new Vector3(0, 0, -1800);

    private ConfigRow m_OldLvInfoCfg;
    private ConfigRow m_NewLvInfoCfg;

    static public RoleLvUpPanel inst;

	static public RoleLvUpPanel GetInst()
	{
		return inst;
	}

    void Awake()
    {
        inst = this;
		LevelUp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/ZHGSJ");
    }

	void Start()
	{
		gameObject.SetActive(false);
		EventTriggerListener.Get(m_Panel).onClick = OnBackFun;
		EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;
	}

	public void ShowInfo(int nRoleOldLv)
	{
		// At level 100 or above, the method returns before any sound or display.
		if (RoleData.RoleLv >= 100)
		{
			return;
		}

		AudioHelper.GetInst().PlayEffect(16);

		gameObject.SetActive(true);
        m_OldLvInfoCfg = ConfigData.GetValue("PlayerLevel_Common", nRoleOldLv.ToString());
        m_NewLvInfoCfg = ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString());

        m_CurRoleInfo[0].text = ConfigData.GetStaticText("30053");
		m_CurRoleValue[0].text = nRoleOldLv.ToString();

        // The old value is current strength minus the old level's AddVita; for example, 130
        // strength and AddVita 10 gives 120.
        int mAddon = RoleResData.GetCount(ResType.STRENTH) - int.Parse(m_OldLvInfoCfg.GetValue("AddVita"));
        m_CurRoleInfo[1].text = ConfigData.GetStaticText("30054");
        m_CurRoleValue[1].text = mAddon.ToString();

        m_CurRoleInfo[2].text = ConfigData.GetStaticText("30055");
		m_CurRoleValue[2].text = int.Parse(m_OldLvInfoCfg.GetValue("VitaLimit")).ToString();
        
        m_CurRoleInfo[3].text = ConfigData.GetStaticText("30056");
		m_CurRoleValue[3].text = int.Parse(m_OldLvInfoCfg.GetValue("HeroLvLimit")).ToString();

        m_NextRoleInfo[0].text = RoleData.RoleLv.ToString();
		m_NextRoleInfo[1].text = RoleResData.GetCount(ResType.STRENTH).ToString();
        m_NextRoleInfo[2].text = int.Parse(m_NewLvInfoCfg.GetValue("VitaLimit")).ToString();
		m_NextRoleInfo[3].text = int.Parse(m_NewLvInfoCfg.GetValue("HeroLvLimit")).ToString();

		// Unlock 0 hides the unlock line and moves the info block to y -25; any other value shows
		// text "30057" followed by the number and uses y -6.5.
		if(int.Parse(m_NewLvInfoCfg.GetValue("Unlock")) == 0)
		{
			m_ReLockTxt.gameObject.SetActive(false);
			m_InfoCon.transform.localPosition = new Vector3(0, -25, 0);
		}
		else
		{
			m_ReLockTxt.gameObject.SetActive(true);
			m_ReLockTxt.text = string.Format("{0}{1}", ConfigData.GetStaticText("30057"), int.Parse(m_NewLvInfoCfg.GetValue("Unlock")));
			m_InfoCon.transform.localPosition = new Vector3(0, -6.5f, 0);
		}
		
		// Runs after the labels are filled, on every shown level-up.
		BatmanData.ChangeRedState();
	}

    void DealScene()
    {
        if (SceneManager.GetActiveScene().name == "MainInterface")
        {
            transform.localPosition = m_PanelPos1;
        }
        else
        {
            transform.localPosition = m_PanelPos2;
        }
        gameObject.SetActive(true);
    }
    
	void OnBackFun(GameObject obj)
	{
        gameObject.SetActive(false);
	}
}
