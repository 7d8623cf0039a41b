/*
 * Drives the root account panel. It hides itself on Awake, is opened through ShowAccountPanel, and
 * sends its buttons to the account-management and switch-account sub-panels, to a new-game
 * confirmation, or to closing. Each panel change first calls BeginSaveUIState on CSUISkipMgr, then
 * calls RecordClosedUI or RecordOpenedUI for every object it hides or shows; the close button
 * calls ToLastUIState. The static f_pAccount points at the latest instance so other code can reach
 * the panel.
 */
using UnityEngine;
using GameLogic.Load;
using UnityEngine.UI;
using Assets.Code.UI.Common;

namespace Assets.Code.UI.SecondUI.Account
{
	class SCR_Account : MonoBehaviour
	{
		public GameObject _goBackGround;
		public GameObject _goSwitchAccountBG;
		public GameObject _goAccountManagersBG;

        public GameObject _goAccountManagers;
		public GameObject _goSwitchAccount;
		public GameObject _goNewGame;
		public GameObject _goCloseBtn;
		
		public Text[] _arrText;

		public static SCR_Account f_pAccount;

		void Awake()
		{
			// The reference is stored before the object deactivates itself, so it is set even
			// though the panel starts hidden.
			f_pAccount = this;
			base.gameObject.SetActive(false);
		}

		void Start()
		{
			EventTriggerListener.Get(_goAccountManagers).onClick = new EventTriggerListener.VoidDelegate(ShowAccountManagersPanel);
			EventTriggerListener.Get(_goSwitchAccount).onClick = new EventTriggerListener.VoidDelegate(ShowSwitchAccountPanel);
			EventTriggerListener.Get(_goNewGame).onClick = new EventTriggerListener.VoidDelegate(ShowNewGamePanel);
			EventTriggerListener.Get(_goCloseBtn).onClick = new EventTriggerListener.VoidDelegate(CloseAccountPanel);
			// _arrText needs at least four entries, and each one gets its static text by key.
			_arrText[0].text = ConfigData.GetStaticText("81000");
			_arrText[1].text = ConfigData.GetStaticText("81001");
			_arrText[2].text = ConfigData.GetStaticText("81002");
			_arrText[3].text = ConfigData.GetStaticText("81003");
		}

        public void ShowAccountPanel()
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            base.gameObject.SetActive(true);
            CSUISkipMgr.f_instance.RecordOpenedUI(base.gameObject);
        }

        private void ShowAccountManagersPanel(GameObject go)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            _goBackGround.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(_goBackGround);
            _goAccountManagersBG.SetActive(true);
            // The refresh runs on every opening, after activation, so the bind buttons follow the
            // current SCR_SDKToAndroid flags.
            _goAccountManagersBG.GetComponent<SCR_AccountManagers>().RefreshFBAndGCBtnState();
            CSUISkipMgr.f_instance.RecordOpenedUI(_goAccountManagersBG);
        }

        private void ShowSwitchAccountPanel(GameObject go)
        {
           CSUISkipMgr.f_instance.BeginSaveUIState();
           _goBackGround.SetActive(false);
           CSUISkipMgr.f_instance.RecordClosedUI(_goBackGround);
           _goSwitchAccountBG.SetActive(true);
           CSUISkipMgr.f_instance.RecordOpenedUI(_goSwitchAccountBG);
        }

		private void ShowNewGamePanel(GameObject go)
		{
			// Only the prompt text depends on whether any account is bound; both confirm callbacks
			// call NewGame(true).
			if (!SCR_SDKToAndroid.m_bIsBindFB && !SCR_SDKToAndroid.m_bIsBindGL)
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81011"),
					() => { SCR_SDKToAndroid.GetInst().NewGame(true); },
					0, 100, null, ConfigData.GetStaticText("81013"),
					ConfigData.GetStaticText("81012"), true, "white", 30);
			}
			else
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81014"),
					() => { SCR_SDKToAndroid.GetInst().NewGame(true); },
					0, 100, null, ConfigData.GetStaticText("81013"),
					ConfigData.GetStaticText("81012"), true, "white", 30);
			}
		}

		private void CloseAccountPanel(GameObject go)
		{
            CSUISkipMgr.f_instance.ToLastUIState();
		}
	}
}
