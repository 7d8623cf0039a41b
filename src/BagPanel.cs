/*
 * Hosts the bag screen and its sub-rects and keeps a static instance set in Awake. Show pushes the
 * panel onto the panel stack or pops it off. ItemRefresh lets other code redraw the intro and bag
 * rects, but only while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using Load = GameLogic.Load;

using Assets.Code.UI.Common;

public class BagPanel : MonoBehaviour
{
    public GameObject BackBtn;
    public GameObject MainBackBtn;

    public static BagPanel GetInst()
    {
        return inst;
    }

    public Image MainPanel;
    public BagRect bagRect;
    public IntroRect introRect;
    public SellRect sellRect;
    public SynRect synRect;
    public DetailRect detailRect;
    public UseRect UseRect;

    Transform _transform;
    float _OrgPosZ;
    private static BagPanel inst;

    #region unity
    void Awake()
    {
        inst = this;

        _transform = transform;
        _OrgPosZ = _transform.localPosition.z;
        // Writes back the z just read, so the position is left unchanged.
        _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _OrgPosZ);
        EventTriggerListener.Get(MainBackBtn).onClick = OnCloseAll;

        // The panel starts hidden; Show(true) both activates it and pushes it onto the stack.
        gameObject.SetActive(false);

        MainPanel.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
    }


    void Start()
    {	        
    }

    #endregion

    #region delegate
    public static void ItemRefresh()
    {
        if ((GetInst() != null) && GetInst().gameObject.activeInHierarchy)
        {
            GetInst().introRect.SetData();
            GetInst().bagRect.AssignItem();
        }
    }
    #endregion

    public void Close()
    {
        Show(false);
    }
	
	public void Show(bool isShow)
	{
		if(isShow )
		{
			PanelStackManager.PushPanel(this._transform,null,null);
		}
        else
        {
            // Hiding resets the UI layer to UILayerA before popping the panel from the stack.
            SCR_UILayerMgr.ms_instance.SetUILayer("UILayerA");

            PanelStackManager.PopPanel(_transform);
        }
		this.gameObject.SetActive(isShow);
	}

	public void OnCloseAll(GameObject go)
	{
        // Restores the hero-panel UI state saved by the main scene and flags the main scene as
        // active; it does not call Show.
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);

        GameObject goMainCamera = GameObject.Find("MainCamera");
        MainUIManager.f_instance.m_bMainScene = true;
    }
}
