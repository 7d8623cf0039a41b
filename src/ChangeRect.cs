/*
 * Shows a popup that steps through items one at a time, with each item's icon, name and a total
 * from its return count times its reputation value. Callers fill the static ItemIds and
 * ReturnCounts lists at matching indices, then call Open on the instance stored in Awake. Each OK
 * click moves to the next entry; after the last one, it clears both lists and hides the panel.
 */
using System;
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ChangeRect : MonoBehaviour
{
    public Text Tit;
    public Text Des;
    public Text ChangeNum;
    public Image IconBg;
    public Image Icon;
    public Text Name;

    public static List<int> ReturnCounts = new List<int>();
    public static List<int> ItemIds = new List<int>(); 

    private int m_showIndex = 0;

    private PanelTween panelTween;

    private static ChangeRect _inst;

    public static ChangeRect GetInst()
    {
        return _inst;
    }

    void Awake()
    {
        _inst = this;
        panelTween = new PanelTween(gameObject);
        gameObject.SetActive(false);
    }


    public void OnOkClick(GameObject go)
    {
        // With one item, Count - 1 is 0, so the first click closes the panel.
        if (ItemIds.Count - 1 <= m_showIndex)
        {
            ItemIds.Clear();
            ReturnCounts.Clear();
            Close();
        }
        else
        {
            m_showIndex += 1;
            SetData();
        }
    }

	void Start ()
	{
        Tit.text = ConfigData.GetStaticText("40154");
        Des.text = ConfigData.GetStaticText("40155");
	}

    private void SetData()
    {
        ItemInfo itemInfo = ItemData.GetLocalItemInfo(ItemIds[m_showIndex]);
        IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
        Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIcon);

        Name.text = itemInfo.sDisplayName;
        // For example, a count of 3 and a reputation of 50 show "x " followed by SetNumStrFun's
        // text for 150.
        ChangeNum.text = string.Format("x {0}",
            BaseData.GetInst().SetNumStrFun(ReturnCounts[m_showIndex]*itemInfo.iReputation));
    }

    public void Open()
    {
        m_showIndex = 0;
        gameObject.SetActive(true);
       
        SetData();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
