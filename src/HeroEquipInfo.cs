/*
 * Unity UI component that shows one item: assigning ItemInfo loads its background and icon sprites
 * through the atlas loader, shows the piece marker only for item type 6, and formats then hides
 * the optional Format text. The assigned value must be non-null because its fields are read at
 * once.
 */
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class HeroEquipInfo : MonoBehaviour
{
    public Image IconBg;
    public Image Icon;
    public Image Piece;
    public Image Plus;
    public Text Info;
    public Text Format;
    public int TypeIndex;
    private ItemInfo m_info;

    public ItemInfo ItemInfo
    {
        get
        {
            return this.m_info;
        }
        set
        {
            this.m_info = value;
            this.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(this.m_info.sIconBg);
            this.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(this.m_info.sIcon);
            this.Piece.gameObject.SetActive(this.m_info.iType == 6);
            // Format is optional; a null reference skips formatting entirely.
            if (this.Format != null)
            {
                ItemData.FormatCtrl(null, this.m_info.iFormatIndex, this.Format);
                this.Format.gameObject.SetActive(false);
            }
        }
    }
}
