/*
 * Shows one item's frame, icon and name with a change button. SetData stores the hero id on the
 * button's listener and the item info on the frame's listener, and the handlers read them back: a
 * click sends a compose-change request with the role id and hero id, and holding the frame shows
 * tips until release.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameLogic.Load;

public class ChangeItem : MonoBehaviour
{

    public Image frame;
    public Image icon;

    public Text nameLb;

    public GameObject changeBtn;
    public Text changeBtnTxt;

    void Start()
    {
        EventTriggerListener.Get(changeBtn).onClick = OnChangeClick;
        EventTriggerListener.Get(frame.gameObject).onPress = OnShowTipPress;

        changeBtnTxt.text = ConfigData.GetStaticText("80223");
    }

    public void SetData(ItemInfo itemInfo, int heroId)
    {
        frame.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
        icon.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIcon);
        nameLb.text = itemInfo.sDisplayName;

        // Must run before any click or press, since the handlers cast these stored parameters.
        EventTriggerListener.Get(changeBtn).parameter = heroId;
        EventTriggerListener.Get(frame.gameObject).parameter = itemInfo;
    }

    void OnChangeClick(GameObject go)
    {
        int heroId = (int)EventTriggerListener.Get(go).parameter;

        ArrayList arr = new ArrayList() { RoleData.m_iRoleId, heroId };

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_COMPOSE_CHANGE, arr, false, false);
    }

    void OnShowTipPress(GameObject go, bool state)
    {
        ItemInfo item = (ItemInfo)EventTriggerListener.Get(go).parameter;

        if (state)
            TipsManager.GetInst().ShowTips(gameObject, Enum_Tips.PropItems, PreferredPanel.GetTipsData(item.iListID), PreferredPanel.GetColliderPos(go));
        else
            TipsManager.GetInst().HideTips();
    }

}
