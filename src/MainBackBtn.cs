/*
 * Back button for main-scene panels. OpenMainBackButton shows the button, records it with
 * CSUISkipMgr and remembers the opened panel and the CommonMask objects. OnClickMainBackButton
 * closes the recruit views if they are up and restores the hero panel state, and IsClear empties
 * the remembered lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainBackBtn : MonoBehaviour
{
    /// <summary>
    /// 返回
    /// </summary>
    public Button MainBackButton;
    public Image MainPanel;
	public Camera MainCamera;
	public GameObject m_MainCanvas;
	private static MainBackBtn m_Inst;
	private List<GameObject> lstPanel = new List<GameObject>();
	private List<GameObject> Mask = new List<GameObject>();
	public static MainBackBtn f_instance
	{
		get
		{
			return MainBackBtn.m_Inst;
		}
	}
	private void Awake()
	{
		MainBackBtn.m_Inst = this;
		this.MainBackButton.gameObject.SetActive(false);
		this.MainPanel.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
	}
	private void Start()
	{
		EventTriggerListener.Get(this.MainBackButton.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnClickMainBackButton);
	}
	public void OnClickMainBackButton(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(9, 0f, null, -1, 1f, 0f, 1f, false);
		// The recruit branch runs when the luck animation is showing or the recruit panel is
		// active. It hides the animation, the guide figure and the panel, and replays the main
		// background.
		bool flag = (RecruitAwardPanel.GetInst().m_LuckAni != null && RecruitAwardPanel.GetInst().m_LuckAni.activeSelf) || RecruitPanel.GetInst().gameObject.activeSelf;
		if (flag)
		{
			// Unity's bool conversion of a GameObject is false for null or destroyed objects.
			bool flag2 = RecruitAwardPanel.GetInst().m_LuckAni;
			if (flag2)
			{
				RecruitAwardPanel.GetInst().m_LuckAni.SetActive(false);
			}
			MainUIManager.f_instance.m_GuidMan.gameObject.SetActive(false);
			MainHeroListScene.f_instance.ShowAnimator("ANI_Showchouka@end");
			MainUIManager.f_instance.m_MainBGAni.Play();
			RecruitPanel.GetInst().ClosePanel();
		}
		Assets.Code.UI.Common.CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
		Guide.GetInst().CheckGuide();
	}
	public void OpenMainBackButton(GameObject go)
	{
		bool flag = !base.gameObject.activeSelf;
		if (flag)
		{
			base.gameObject.SetActive(true);
			Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(base.gameObject);
		}
		// Each call appends every CommonMask object again, so the list can hold duplicates until
		// IsClear.
		GameObject[] array = GameObject.FindGameObjectsWithTag("CommonMask");
		for (int i = 0; i < array.Length; i++)
		{
			this.Mask.Add(array[i]);
		}
		this.lstPanel.Add(go);
	}
	public void IsOpen(bool isShow)
	{
		base.gameObject.SetActive(isShow);
		if (isShow)
		{
			Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(base.gameObject);
		}
		else
		{
			Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(base.gameObject);
		}
	}
	public void IsClear()
	{
		this.Mask.Clear();
		this.lstPanel.Clear();
	}
	public void IsResState()
	{
		// Acts once for each time EquipAcquire.BasicCtrl is set. It clears the flag and restores
		// the hero list's back navigation and the resource depth.
		bool basicCtrl = EquipAcquire.BasicCtrl;
		if (basicCtrl)
		{
			EquipAcquire.BasicCtrl = false;
			HeroListPanel.GetInst().msgPanel.isCanBack = true;
			HeroListPanel2nd.GetInst().gameObject.SetActive(true);
			MainScenePanel.GetInst().SetResouceDepth(0, false, 0);
		}
	}
}
