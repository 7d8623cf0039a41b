/*
 * Fills one bag slot, either from an ItemInfo or from loose values: frame, icon, fragment mark,
 * name, count, format text, tooltip and a green or red dot. Prefabs may leave some widgets
 * unassigned, so the frame and texts are reached through background1, num1, Format1 and
 * f_textNameLb, which fall back to shared placeholder objects; writes to an absent widget land
 * there instead of failing. The Info setter is the main entry and runs the IconName, Quality, Name
 * and HaveNum setters in that order, while the SetInfo overloads set the same parts from separate
 * arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using Load = GameLogic.Load;

public class BagItem : MonoBehaviour {
    public Image background;
    public Image icon;
    public Image piece;
    public Image mark;
    public Text nameLb;
    public Text num;
    public Image numbg;
    public Text Format;
    public Text numForStr;
    public Image greenPoint;

    /// <summary>
    /// Shared by every BagItem; num1, Format1 and f_textNameLb all return the same Text on it, so
    /// their writes overwrite one another.
    /// </summary>
    public static GameObject statictext;
    public static GameObject staticimage;
    public int iQuality = 0;
    public int iHaveNum = 0;
    public string sHaveNum = string.Empty;
    public int iListId = 0;
	
    public GameObject[] extensions;
	
    public ItemInfo info;

    public Image background1
    {
        get
        {
            // Returns a real Image even when background is unassigned, creating staticimage and
            // its Image on first use and reusing them for every slot.
            if (background != null) return background;
            if (staticimage == null)
                staticimage = new GameObject("staticimage");

            Image i = staticimage.GetComponent<Image>();
            if (i == null)
            {
                i = staticimage.AddComponent<Image>();
                // The placeholder is kept out of raycasts so it never catches pointer input.
                i.raycastTarget = false;
            }
            return i;
        }
    }

    public Text num1
    {
        get
        {
            if (num != null) return num;
            if (statictext == null)
                statictext = new GameObject("statictext");

            Text i = statictext.GetComponent<Text>();
            if (i == null)
            {
                i = statictext.AddComponent<Text>();
                i.raycastTarget = false;
            }
            return i;
        }
    }

    public Text Format1
    {
        get
        {
            if (Format != null) return Format;
            if (statictext == null)
                statictext = new GameObject("statictext");

            Text i = statictext.GetComponent<Text>();
            if (i == null)
            {
                i = statictext.AddComponent<Text>();
                i.raycastTarget = false;
            }
            return i;
        }
    }

    public Text f_textNameLb
    {
        get
        {
            if (nameLb != null) return nameLb;
            if (statictext == null)
                statictext = new GameObject("statictext");

            Text i = statictext.GetComponent<Text>();
            if (i == null)
            {
                i = statictext.AddComponent<Text>();
                i.raycastTarget = false;
            }
            return i;
        }
    }

    public ItemInfo Info
    {
        get {
            return info;
        }
        set {
            info = value;
            // info is stored before Quality runs, so the frame comes from the item's own sIconBg;
            // a null value throws here.
            IconName = info.sIcon;
            Quality = info.iQuality;

            if(piece != null)
            {
                // Type 9 marks a fragment.
                piece.gameObject.SetActive(info.iType == 9);
                if (piece.gameObject.activeSelf)
                {
                    piece.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("Item/suipian");
                }
            }
                
            if (f_textNameLb != null)
                Name = info.sDisplayName;

            if(num1 != null)
            HaveNum = info.iHaveNum;

            if (Format1 != null)
                ItemData.FormatCtrl(null, info.iFormatIndex, Format1);

            if (greenPoint != null)
                greenPoint.gameObject.SetActive(false);
        }
    }

    public string Name
    {
        get
        {
            return f_textNameLb.text;
        }
        set
        {
            f_textNameLb.text = value;
        }
    }

    public int Quality
    {
        get { return iQuality; }
        set
        {
            if (background1 != null)
            {
                iQuality = value;
                // With Info set, the frame comes from the item's sIconBg and the quality is only
                // stored; without it, the frame comes from ItemData.QualityColor.
                if (Info != null)
                    background1.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(Info.sIconBg);
                else
                    background1.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(iQuality));
                
                background1.gameObject.SetActive(true);
            }
        }
    }

    public int ListId
    {
        get {
            return iListId;
        }
        set
        {
            iListId = value;
            // Every assignment, including zero or a negative id, registers a tooltip.
            TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.PropItems, iListId, 0, 0);


        }
    }

    public string IconName
    {
        set {
            if (icon != null)
                icon.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(value);
        }
    }

    public int HaveNum
    {
        get { return iHaveNum; }
        set
        {
            iHaveNum = value;
            // A numeric count hides the numForStr label if it is showing.
            if (numForStr != null && numForStr.gameObject.activeSelf)
                numForStr.gameObject.SetActive(false);
            // The text is only rewritten above 1; for 0 or 1 just the background is hidden, and
            // num1 keeps the text it last showed.
            if (iHaveNum > 1)
            {
                num1.text = iHaveNum.ToString();
                if(numbg != null)
                    numbg.gameObject.SetActive(true);
            }
            else
            {
                if (numbg != null)
                    numbg.gameObject.SetActive(false);
            }
        }
    }
    public string HaveNumStr
    {
        get { return sHaveNum; }
        set
        {
            sHaveNum = value;
            num1.text = sHaveNum;
            // 1 + string.Empty is "1", so the background shows for any string except null or "1".
            numbg.gameObject.SetActive(sHaveNum != null && sHaveNum != 1 + string.Empty);
        }
    }

    public void ShowTween(bool isShow)
    {
    }

    public void ShowNum(bool isShow)
    {
        if(numbg != null)
            numbg.gameObject.SetActive(isShow);
    }

    public void SetItemInfo(ResType nType, string IconName, string HaveNum)
    {
        this.IconName = IconName;
        this.HaveNum = int.Parse(HaveNum);
        if (background1 != null)
        {
            // Resource slots get a fixed frame sprite, and format index -1 is passed to
            // FormatCtrl.
            background1.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
        }
        ItemData.FormatCtrl(null, -1, Format1);
        TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.Special, RoleResData.GetSpecialTipsId(nType), 0, 0);
    }

    public void SetInfo(int nListId, string IconName, string IconBgName, int Quality, string HaveNum, int format)
    {
        ListId = nListId;
        this.IconName = IconName;
        // Quality is stored directly rather than through the Quality setter, so the frame comes
        // from IconBgName.
        iQuality = Quality;
        if (background1 != null)
        {
            background1.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(IconBgName);
        }
        HaveNumStr = HaveNum;
        ItemData.FormatCtrl(null, format, Format1);
    }

    public void SetInfo(int nListId, string IconName, string IconBgName, int Quality, int HaveNum, int format)
    {

        ListId = nListId;
        this.IconName = IconName;

        if (background1 != null)
        {
            background1.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(IconBgName);
        }

        if(piece != null)
        {
            // Whether the fragment mark shows depends on looking up the type of nListId.
            piece.gameObject.SetActive(ItemData.GetItemType(nListId) == 9);
            if (piece.gameObject.activeSelf)
            {
                piece.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("Item/suipian");
            } 
        }

        iQuality = Quality;
        this.HaveNum = HaveNum;
        ItemData.FormatCtrl(null, format, Format1);

    }

    public void GpCtrl()
    {
        // The dot shows only when NeedItemList has an entry above zero for this item. info must
        // have been set through Info, because the SetInfo overloads leave it unset.
        bool called = ItemData.NeedItemList
          .ContainsKey(info.iListID) && ItemData.NeedItemList[info.iListID] > 0;

        if (greenPoint != null)
        {
            greenPoint.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("common/lvdian");
            greenPoint.gameObject.SetActive(called);
        }

    }

    public void RpCtrl()
    {
        if (greenPoint != null)
        {
            greenPoint.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("common/hongdian");
            // The red dot is visible only while the bag panel is active, and BagPanel.GetInst must
            // already return an instance.
            greenPoint.gameObject.SetActive(BagPanel.GetInst().gameObject.activeInHierarchy);
        }
    }
}
