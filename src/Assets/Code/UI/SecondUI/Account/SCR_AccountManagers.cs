/*
 * Shows the bind state of two external accounts and lets the player bind, unbind, open a
 * configured URL or close. RefreshFBAndGCBtnState reads the static SCR_SDKToAndroid.m_bIsBindFB
 * and m_bIsBindGL flags. For each of the FB and GC rows it activates exactly one of the bind,
 * unbind or cannot buttons. The bind and unbind handlers pass straight to SCR_SDKToAndroid.
 * SCR_Account calls the refresh every time it opens this panel.
 */
using UnityEngine;
using GameLogic.Load;
using UnityEngine.UI;
using Assets.Code.UI.Common;

namespace Assets.Code.UI.SecondUI.Account
{
	class SCR_AccountManagers : MonoBehaviour
    {
		public GameObject _goFBBindButton;
		public GameObject _goFBUnBindButton;
		public GameObject _goFBCannotButton;
		
		public GameObject _goGCBindButton;
		public GameObject _goGCUnBindButton;
		public GameObject _goGCCannotButton;
		public GameObject _goCallButton;
		public GameObject _goCloseButton;
		public GameObject _goGCImage;
		
		public Text[] _arrText;

		public static SCR_AccountManagers f_pAccountManagers;
		
		void Awake()
		{
			f_pAccountManagers = this;
		}
		
		void Start()
		{
			EventTriggerListener.Get(_goFBBindButton).onClick = new EventTriggerListener.VoidDelegate(ShowFBBindPanel);
			EventTriggerListener.Get(_goFBUnBindButton).onClick = new EventTriggerListener.VoidDelegate(ShowFBUnBindPanel);
			EventTriggerListener.Get(_goFBCannotButton).onClick = new EventTriggerListener.VoidDelegate(ShowFBCannotPanel);
			
			EventTriggerListener.Get(_goGCBindButton).onClick = new EventTriggerListener.VoidDelegate(ShowGCBindPanel);
			EventTriggerListener.Get(_goGCUnBindButton).onClick = new EventTriggerListener.VoidDelegate(ShowGCUnBindPanel);
			EventTriggerListener.Get(_goGCCannotButton).onClick = new EventTriggerListener.VoidDelegate(ShowGCCannotPanel);
			
			EventTriggerListener.Get(_goCallButton).onClick = new EventTriggerListener.VoidDelegate(ShowCallPanel);
			EventTriggerListener.Get(_goCloseButton).onClick = new EventTriggerListener.VoidDelegate(CloseAccountManagers);
						
			// _arrText needs ten entries. Indices 1 and 5 hold the FB and GC row state texts, and
			// RefreshFBAndGCBtnState rewrites them.
			_arrText[0].text = ConfigData.GetStaticText("81001");
			_arrText[1].text = ConfigData.GetStaticText("81004");
			_arrText[2].text = ConfigData.GetStaticText("81006");
			_arrText[3].text = ConfigData.GetStaticText("81007");
			_arrText[4].text = ConfigData.GetStaticText("81006");
			_arrText[5].text = ConfigData.GetStaticText("81004");
			_arrText[6].text = ConfigData.GetStaticText("81006");
			_arrText[7].text = ConfigData.GetStaticText("81007");
			_arrText[8].text = ConfigData.GetStaticText("81006");
			_arrText[9].text = ConfigData.GetStaticText("81008");
            _goGCImage.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("common/google");
			
			// The FB bind button's parent is hidden, and every Button beneath it is made
			// non-interactable, including inactive ones because of the true argument, so the FB
			// row cannot be used from this panel.
			_goFBBindButton.transform.parent.gameObject.SetActive(false);
			var components = _goFBBindButton.transform.parent.GetComponentsInChildren<Button>(true);
			foreach (var item in components)
			{
				item.interactable = false;
			}
		}
		
		public void RefreshFBAndGCBtnState()
		{
            // FB is checked first, so if both flags were set this branch wins. Whichever account
            // is bound, the other row shows its cannot button, so this view never offers binding a
            // second account.
            if (SCR_SDKToAndroid.m_bIsBindFB)
            {
                _arrText[1].text = ConfigData.GetStaticText("81005");
                _arrText[5].text = ConfigData.GetStaticText("81004");
				_goFBBindButton.SetActive(false);
				_goFBUnBindButton.SetActive(true);
				_goFBCannotButton.SetActive(false);
				
				_goGCBindButton.SetActive(false);
				_goGCUnBindButton.SetActive(false);
				_goGCCannotButton.SetActive(true);
            }
            else if (SCR_SDKToAndroid.m_bIsBindGL)
            {
                _arrText[1].text = ConfigData.GetStaticText("81004");
                _arrText[5].text = ConfigData.GetStaticText("81005");
				_goFBBindButton.SetActive(false);
				_goFBUnBindButton.SetActive(false);
				_goFBCannotButton.SetActive(true);
				
				_goGCBindButton.SetActive(false);
				_goGCUnBindButton.SetActive(true);
				_goGCCannotButton.SetActive(false);
            }
            else
            {
                _arrText[1].text = ConfigData.GetStaticText("81004");
                _arrText[5].text = ConfigData.GetStaticText("81004");
				
				_goFBBindButton.SetActive(true);
				_goFBUnBindButton.SetActive(false);
				_goFBCannotButton.SetActive(false);
				
				_goGCBindButton.SetActive(true);
				_goGCUnBindButton.SetActive(false);
				_goGCCannotButton.SetActive(false);
            }
		}

		private void ShowFBBindPanel(GameObject go)
		{
			SCR_SDKToAndroid.GetInst().BindFacebook();
		}

		private void ShowFBUnBindPanel(GameObject go)
		{
			SCR_SDKToAndroid.GetInst().UnBindFacebook();
		}

		private void ShowFBCannotPanel(GameObject go)
		{
			// An information box for the blocked row, with mode 1 and empty button texts; the GC
			// handler below shows the same message.
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81015"), null, 1,
				100, null, string.Empty, string.Empty, true, "white", 30);
		}

		private void ShowGCBindPanel(GameObject go)
		{
			SCR_SDKToAndroid.GetInst().BindGoogle();
		}

		private void ShowGCUnBindPanel(GameObject go)
		{
			SCR_SDKToAndroid.GetInst().UnBindGoogle();
		}
		
		private void ShowGCCannotPanel(GameObject go)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81015"), null, 1,
				100, null, string.Empty, string.Empty, true, "white", 30);
		}

		private void ShowCallPanel(GameObject go)
		{
			// The address comes from the CALL_URL row of InitValues_Common and is passed to
			// Application.OpenURL, which opens it outside the game.
			string tUrl = ConfigData.GetValue("InitValues_Common", "CALL_URL", "Value");
			Application.OpenURL(tUrl);
		}

		private void CloseAccountManagers(GameObject go)
		{
            CSUISkipMgr.f_instance.ToLastUIState();
		}
	}
}
