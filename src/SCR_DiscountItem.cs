/*
 * Fills one reward cell for a discount offer, showing either an item or a hero. A nonzero itemID
 * selects the item container, falling back to a resource type when no item config exists.
 * Otherwise a nonzero heroID fills the hero container with name, icon, title frame and stars. Each
 * branch also hooks a tip onto its icon.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

public class SCR_DiscountItem : MonoBehaviour
{
    public GameObject ItemCon;
    public Image ItemIconImg;//物品图标
    public Image ItemQualityImg;//物品底框
    public GameObject ItemPieceImg;//碎片
    
    public GameObject HeroCon;
    public Image HeroIconImg;//英雄头像图标
    public Image HeroQualityImg;//英雄头像底框
    public Image HeroTitImg;//英雄头像头衔
    public GameObject[] StarArr;//英雄星级
    public Text NameTxt;
    public Text NumTxt;

    public void SetItemInfo(int itemID, int itemNum,int heroID)
    {
        // Exactly one of the two containers is active, chosen only by whether itemID is nonzero.
        ItemCon.SetActive(itemID != 0);
        HeroCon.SetActive(itemID == 0);

        if (itemID != 0)
        {
            ItemInfo itemCfg = ItemData.GetLocalItemInfo(itemID);
            if (itemCfg != null)
            {
                NameTxt.text = itemCfg.sDisplayName;
                ItemIconImg.sprite = CSLoadAtlas.f_instance.LoadSprite(itemCfg.sIcon);
                ItemQualityImg.sprite = CSLoadAtlas.f_instance.LoadSprite(itemCfg.sIconBg);
                // The piece marker appears only for item type 9.
                ItemPieceImg.SetActive(itemCfg.iType == 9);
                TipsManager.GetInst().InitTipItem(ItemIconImg.gameObject, Enum_Tips.PropItems, itemID, 0, 0);

            }
            else 
            {
                // With no item config, the ID is cast to ResType and shown as a resource with its
                // special tip.
                ItemIconImg.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetBigIcon((ResType)itemID));
                NameTxt.text = RoleResData.GetStatic((ResType)itemID);
                TipsManager.GetInst().InitTipItem(ItemIconImg.gameObject, Enum_Tips.Special, RoleResData.GetSpecialTipsId((ResType)itemID), 0, 0);
            }
            NumTxt.text = itemNum.ToString();
        }
        else
        {
            // With both IDs zero, the hero container is shown but its texts and sprites keep
            // whatever they held before.
            if (heroID != 0)
            {
                HeroInfo heroCfg = HeroData.GetLocalHeroInfo(heroID, true);

                if (heroCfg != null)
                {
                    NameTxt.text = heroCfg.sHeroName;
                    NumTxt.text = "1";
                    HeroIconImg.sprite = CSLoadAtlas.f_instance.LoadSprite(heroCfg.sIconName);
                    HeroTitImg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(heroCfg.iQuality));
                    for (int k = 0; k < StarArr.Length;k++ )
                    {
                        // Example: star level 3 with five star objects activates the first three.
                        StarArr[k].SetActive(k + 1 <= heroCfg.iStarLevel);
                    }
                    TipsManager.GetInst().InitTipItem(HeroIconImg.gameObject, Enum_Tips.OtherHero, heroID, 0, 0);  
                }
            }
        }
    }
}
