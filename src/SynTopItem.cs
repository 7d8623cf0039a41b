/*
 * Shows one item slot: assigning Info loads the icon and background sprites, applies the format
 * marker, and shows the piece overlay only for type 6.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

/// <summary>
/// 合成的素材则使用  materItem
/// 需要的材料则使用  suborItem
/// </summary>
public class SynTopItem : MonoBehaviour
{
    public Image Icon;
    public Image IconBg;

    public GameObject Frame;
    public GameObject Arrow;
    public Image Piece;//碎片
    public Text Format;

    ItemInfo info;
    public ItemInfo Info
    {
        set
        {
            // The setter expects a non-null item; the getter returns the last one assigned.
            info = value;
            Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
            IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
            ItemData.FormatCtrl(Format, info.iFormatIndex, null);
            Piece.gameObject.SetActive(info.iType == 6);//如果是统领碎片则将碎片的部件显示（通过items表内的type判断）
        }
        get { return info; }
    }
}
