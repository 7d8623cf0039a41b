/*
 * Lets the player log in with another account through SCR_SDKToAndroid.FacebookLogin or
 * GoogleLogin, both passed true, and closes through CSUISkipMgr.ToLastUIState. When neither bind
 * flag is set, a confirmation box with text key 81010 appears first and the login runs only from
 * its confirm callback. Otherwise the login starts at once.
 */
using UnityEngine;
using GameLogic.Load;
using UnityEngine.UI;

namespace Assets.Code.UI.SecondUI.Account
{
	class SCR_SwitchAccount : MonoBehaviour
	{
		public GameObject _goFaceBook;
		public GameObject _goGameCenter;
		public GameObject _goClose;
		public GameObject _goGCImage;
		public GameObject _goGCText;

		public Text[] _arrText;

		void Start()
		{
			EventTriggerListener.Get(_goFaceBook).onClick = new EventTriggerListener.VoidDelegate(ShowFaceBookPanel);
			EventTriggerListener.Get(_goGameCenter).onClick = new EventTriggerListener.VoidDelegate(ShowGameCenterPanel);
			EventTriggerListener.Get(_goClose).onClick = new EventTriggerListener.VoidDelegate(CloseSwitchAccount);
			
			_arrText[0].text = ConfigData.GetStaticText("81002");
			_arrText[1].text = ConfigData.GetStaticText("81009");
            // The GC button's image and label are set at runtime, from the common atlas and static
            // text key 81080.
            _goGCImage.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("common/google");
            _goGCText.GetComponent<Text>().text = ConfigData.GetStaticText("81080");
	
			// The FB button stays in the layout but is made invisible and non-interactable, so
			// only the GC login can be reached here.
			_goFaceBook.transform.GetComponent<CanvasGroup>().alpha = 0;
			_goFaceBook.transform.GetComponent<Button>().interactable = false;
		}

		private void ShowFaceBookPanel(GameObject go)
		{
			if (!SCR_SDKToAndroid.m_bIsBindFB && !SCR_SDKToAndroid.m_bIsBindGL)
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81010"),
					() => { SCR_SDKToAndroid.GetInst().FacebookLogin(true); },
					0, 100, null, ConfigData.GetStaticText("81013"),
					ConfigData.GetStaticText("81012"), true, "white", 30);
			}
			else
			{
				SCR_SDKToAndroid.GetInst().FacebookLogin(true);
			}
		}

		private void ShowGameCenterPanel(GameObject go)
		{
			if (SCR_SDKToAndroid.m_bIsBindFB == false && SCR_SDKToAndroid.m_bIsBindGL == false)
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81010"),
					() => { SCR_SDKToAndroid.GetInst().GoogleLogin(true); },
					0, 100, null, ConfigData.GetStaticText("81013"),
					ConfigData.GetStaticText("81012"), true, "white", 30);
			}
			else
			{
				SCR_SDKToAndroid.GetInst().GoogleLogin(true);
			}
		}

		private void CloseSwitchAccount(GameObject go)
		{
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
		}
	}
}
