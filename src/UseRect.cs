/*
 * Lists heroes that can be fed the exp item currently selected in the bag. Open reads that item's
 * id, clears the per-hero tally and adds one ExpUpItem per hero. A click applies the item once;
 * press-and-hold starts OnLongPress, which repeats every 0.1 s after 0.6 s, and SpeedAdd, which
 * grows the static Speed, and release stops both and restores Speed. ExpUp checks the level cap,
 * the owned count and the AddExp result, and records accepted uses per hero in HeroIds, which
 * SendMessage packs into a buffer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic;

public class UseRect : MonoBehaviour
{
    public GameObject Panel;
    public Text Tit;
    public UGUIList List;
    public GameObject CloseBtn;
    /// <summary>
    /// Multiplied by SpeedAdd while a press is held and set back to 0.03 on release.
    /// </summary>
    public static float Speed = 0.03f;
    public Camera EffectCamera;

    private int ItemId;
    private int ItemCount;
    private PanelTween panelTween;
    /// <summary>
    /// Maps hero list id to the number of items applied to it; cleared by ResetData on each Open.
    /// </summary>
    private Dictionary<int, int> HeroIds = new Dictionary<int, int>();
    /// <summary>
    /// Holds each ExpUpItem created by AssignItem so ClearEffect can reach them on Close.
    /// </summary>
    private List<ExpUpItem> Items = new List<ExpUpItem>();
    /// <summary>
    /// Set to true at the start of each ExpUp and to false when a use is refused, which makes the
    /// long-press loop stop all coroutines.
    /// </summary>
    private bool isCanLongPress = true;

    void Awake()
    {
        panelTween = new PanelTween(Panel);
    }

    void Start()
    {
        BaseData.SetCamSize(EffectCamera.gameObject);
        Tit.text = ConfigData.GetStaticText("40116");
        EventTriggerListener.Get(CloseBtn).onClick = OnCloseClick;
    }

    private void OnCloseClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClose);
    }

    private void OnMaskClick(GameObject go)
    {
    }

    public void Open()
    {
        gameObject.SetActive(true);

        ResetData();

        AssignItem();
    }

    private void ResetData()
    {
        ItemId = 0;
        ItemCount = 0;

        ItemId = BagPanel.GetInst().introRect.bagItem.info.iListID;

        HeroIds.Clear();
    }

    public void Close()
    {
        gameObject.SetActive(false);

        ClearEffect();
    }

    void CloseCallBack()
    {
    }

    private void ClearEffect()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].ClearEffect();
        }
    }

    private void AssignItem()
    {
        List.Clear();
        ArrayList SortedHeroData = HeroData.SortData();

        // One click delegate and one press delegate are shared by all list items; the pressed
        // object tells them which hero is meant.
        EventTriggerListener.VoidDelegate del = (go) =>
        {
            AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonBtn);
            ExpUp(go, false);
        };

        EventTriggerListener.BoolDelegate boolDel = (go, state) =>
        {
            if (state)
            {
                StartCoroutine(OnLongPress(go, state));
                // Started by name; StopAllCoroutines on release ends it together with OnLongPress
                // and any other coroutine on this component.
                StartCoroutine("SpeedAdd");
            }
            else
            {
                StopAllCoroutines();
                Speed = 0.03f;
            }
        };
        for (int i = 0; i < SortedHeroData.Count; i++)
        {
            GameObject item = List.Append();
            ExpUpItem etum = item.GetComponent<ExpUpItem>();
            etum.Info = (HeroInfo)SortedHeroData[i];

            EventTriggerListener.Get(item).onClick = del;
            EventTriggerListener.Get(item).onPress = boolDel;

            Items.Add(etum);
        }

        List.ShowOrHide(true);
    }

    IEnumerator OnLongPress(GameObject go, bool isPress)
    {
        yield return new WaitForSeconds(0.6f);
        // Always true here, because the only caller starts this coroutine inside the pressed
        // branch.
        if (isPress)
        {
            while (true)
            {
                if (isCanLongPress)
                {
                    ExpUp(go, true);

                }
                else
                {
                    // Stopping all coroutines also ends this loop and SpeedAdd, so no further uses
                    // are tried until the next press.
                    StopAllCoroutines();
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    IEnumerator SpeedAdd()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            // Grows by a factor of 1.5 every 0.3 s: 0.03, then 0.045, then 0.0675.
            Speed *= 1.5f;
        }
    }

    private void ExpUp(GameObject go, bool isLongPress)
    {
        isCanLongPress = true;

        ExpUpItem etum = go.GetComponent<ExpUpItem>();

        // The hero's level may not exceed the HeroLvLimit configured for the current role level.
        if (etum.Info.iLevel <= int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "HeroLvLimit")))
        {
            // ItemCount counts uses accepted since Open; with 5 owned, the sixth attempt is
            // refused.
            if (ItemCount < ItemData.GetItemInfo(ItemId, false).iHaveNum)
            {
                ExpUpItem.Result res = etum.AddExp(ItemData.GetLocalItemInfo(ItemId).iExp, isLongPress);
                if (res == ExpUpItem.Result.CanUse)
                {
                    if (!HeroIds.ContainsKey(etum.Info.iListID))
                    {
                        // The first use for a hero adds it with 1, and later uses increment it.
                        HeroIds.Add(etum.Info.iListID, 1);
                    }
                    else
                    {
                        HeroIds[etum.Info.iListID]++;
                    }

                    ItemCount++;
                }
                else if (res == ExpUpItem.Result.CanNotUse)
                {
                    // Every refusal hides the effect camera, shows a message and blocks further
                    // long-press uses.
                    EffectCamera.gameObject.SetActive(false);
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40027"), null, 1);
                    isCanLongPress = false;
                }
            }
            else
            {
                EffectCamera.gameObject.SetActive(false);
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40028"), null, 1);
                isCanLongPress = false;
            }
        }
        else
        {
            EffectCamera.gameObject.SetActive(false);
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40122"), null, 1);
            isCanLongPress = false;
        }
    }

    private void SendMessage()
    {
        // Nothing is sent when no item was applied.
        if (HeroIds.Count == 0)
        {
            return;
        }

        // Writes two fixed header bytes, the device id, the role id, the hero count and the item
        // id, then one id/count pair per hero.
        ByteBuffer data = new ByteBuffer();
        data.writeByte((byte)0x04);
        data.writeByte((byte)0x04);

        data.writeUTF(SystemInfo.deviceUniqueIdentifier);
        data.writeInt(RoleData.m_iRoleId);
        data.writeInt(HeroIds.Count);
        data.writeInt(ItemId);
        foreach (System.Collections.Generic.KeyValuePair<int, int> kvp in HeroIds)
        {
            data.writeInt(kvp.Key);
            data.writeInt(kvp.Value);
        }

        SocketHandler.GetInst().ShortSend(data);
    }
}
