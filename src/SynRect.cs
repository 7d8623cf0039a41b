/*
 * Drives an item-composition panel. Open takes the item last clicked in the bag, looks up its
 * local recipe and shows the panel. InitCtrl then lays out one slot per consumed ingredient,
 * showing owned and required counts, and records in isMatch whether every requirement is met. The
 * compose button sends a server request only when isMatch holds and the coin balance covers the
 * cost; otherwise it shows a message. Pressing the main item or a slot shows tips for the list id
 * stored on its listener and hides them on release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SynRect : MonoBehaviour
{
	public Text TitleTxt;
	public GameObject SynBtn;
	public Text SynLb;
	public Text CostTit;
	public Text CostNum;
    public GameObject Bottom;
	public BagItem MainItem;
	public BagItem SuborSpecimen;
    public GameObject CloseBtn;

	private ItemInfo itemInfo;
	private ItemInfo mainItemInfo;
	private bool isMatch;
	private Dictionary<int, BagItem> ItemList = new Dictionary<int, BagItem>();

	// Use this for initialization
	void Start () {
		EventTriggerListener.Get(SynBtn).onClick = OnSynClick;
		EventTriggerListener.Get(MainItem.gameObject).onPress = OnShowTipsClick;
		EventTriggerListener.Get(CloseBtn).onClick = OnCloseClick;

		TitleTxt.text = ConfigData.GetStaticText("80225");
		SynLb.text = ConfigData.GetStaticText("80226");
		CostTit.text = ConfigData.GetStaticText("80227");
	}
	
	public void SetData(){
		InitCtrl();
	}

	private void OnSynClick(GameObject go){
		AudioHelper.GetInst().PlayEffect(60);
		if(isMatch){
			// Checked only after ingredients match, so a shortage message takes priority over a
			// coin message.
			if(RoleData.CoinNum >= mainItemInfo.iConsumeCoin)
				CommonCommand.ExecuteShort(
					Client2ServerList.GetInst().C2S_ITEM_COMPOSE, new System.Collections.ArrayList{
						RoleData.m_iRoleId,
						mainItemInfo.iListID
					});
			else
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40191"));			
		}else
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40192"));
	}

	private void OnShowTipsClick(GameObject go, bool state){
		int iListId = (int)EventTriggerListener.Get(go).parameter;
		if(state){
			ShowTips(iListId, go);
		}else{
			TipsManager.GetInst().HideTips();	
		}	
	}

	private void ShowTips(int iListId, GameObject go){ 
		TipsData data = PreferredPanel.GetTipsData(iListId);
		if(this != null)
			TipsManager.GetInst().ShowTips(this.gameObject, Enum_Tips.PropItems, data, go.transform.position);
	}

	public void InitCtrl(){
		// Starts true and is cleared below by the first ingredient whose owned count is short.
		isMatch = true;
		MainItem.Info = mainItemInfo;
        // The cost row is hidden when the recipe costs no coins.
        Bottom.gameObject.SetActive(MainItem.info.iConsumeCoin > 0);
		CostNum.text = mainItemInfo.iConsumeCoin.ToString();
		int length = mainItemInfo.Consume.Count;
		// Centers the row at 140 spacing: with 3 ingredients x is -140, giving slots at -140, 0
		// and 140.
		float x = length > 1 ? (length - 1) * -70 : 0;
		float w = 140.0f;
		int j = 0;
		ResetItems();
		foreach(KeyValuePair<int,int> kvp in mainItemInfo.Consume){
			ItemInfo info = ItemData.GetItemInfo(kvp.Key);
			BagItem item;
			// Slot 0 is the specimen itself and later slots are clones. All are cached by index
			// and reused on later opens.
			if(!ItemList.ContainsKey(j)){
				if(j != 0)
					item = (BagItem)Instantiate(SuborSpecimen);
				else
					item = SuborSpecimen;
				ItemList.Add(j, item);
			}else{
				item = ItemList[j];
			}

            // Extension 0 is shown on every slot except the first.
            item.extensions[0].gameObject.SetActive(j != 0);
			item.Info = info;
			// Owned count is red when below the requirement and green otherwise, followed by
			// "/required".
			item.Name = string.Format("{2}{0}</color>{3}/{1}</color>", info.iHaveNum, kvp.Value, info.iHaveNum < kvp.Value ? "<color=#eb1010>" : "<color=#00ff19>", "<color=#ffc091>");
			GameObject go = item.gameObject;
			go.gameObject.SetActive(true);
			go.transform.SetParent(this.gameObject.transform);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(x + (w * j), SuborSpecimen.gameObject.transform.localPosition.y, 0);
			EventTriggerListener.Get(go).parameter = item.info.iListID;
			EventTriggerListener.Get(go).onPress = OnShowTipsClick;
			if(isMatch && info.iHaveNum < kvp.Value)
				isMatch = false;
			j ++;
		}																	
	}

	/// <summary>
	/// Keys run 0 to Count-1, so indexing by j reaches every cached slot. This hides slots left
	/// over from a longer recipe.
	/// </summary>
	private void ResetItems(){
		for(int j = 0; j < ItemList.Count; j ++){
			ItemList[j].gameObject.SetActive(false);
		}
	}

	public void Open(){
		itemInfo = BagRect.clickInfo;
		mainItemInfo = ItemData.GetLocalItemInfo(itemInfo.iItemId);
		// Without recipe data the panel stays hidden.
		if(mainItemInfo == null || mainItemInfo.Consume == null)
			return;
		EventTriggerListener.Get(MainItem.gameObject).parameter = mainItemInfo.iListID;
		this.gameObject.SetActive(true);
		SetData();
	}

	public void OnCloseClick(GameObject go){
		Close();
	}
	
	public void Close(){
		this.gameObject.SetActive(false);
	}


}
