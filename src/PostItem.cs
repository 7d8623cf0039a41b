/*
 * Drives one UI slot that shows a government post and the item equipped in it. Setting PostInfo
 * stores the post and copies its name and quality. StateCtrl resets the slot to a greyed baseline,
 * then applies the sprites, position and size that go with the chosen State. EquipCallBack applies
 * an item's icon, background and quality, then calls StarCtrl, which picks a sprite and visibility
 * for each star from the item's star count and a quality row in the "PopularityLevel_Common"
 * config table. StateCtrl reads the stored post, so PostInfo must be set before it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;
using Assets.Code.Load;
using Assets.Code.Framework;

public class PostItem : MonoBehaviour
{
    //临时状态（UnActive第一个在用）
    //UnActive_ItemLack 缺少装备
    //UnActive_ItemCanGet 缺道具，可以前往得到
    //UnActive_CanActive 可装备，但是没激活
    //UnActive_LevelLack 可装备，但是等级不符
    //Active_CanNotEquip 激活，但是没有装备(缺少装备或等级不够)
    //Active_HaveNotEquip 激活，但是没有装备(两者都不缺)
    //Active_CanEquip 激活，可装备(已装备)
    public enum State : int
    {
        /// <summary>
        /// Only UnActive_ItemCanGet, UnActive_CanActive, UnActive_LevelLack, Active_CanEquip and
        /// UnActive_ItemLack have their own branch in StateCtrl; the other values get only its
        /// shared baseline layout.
        /// </summary>
        Detail,   //点击之后的详细信息
        UnActive_ItemLack,
        UnActive_ItemCanGet,  
        UnActive_CanActive,
        UnActive_LevelLack,
        Active_CanNotEquip,
        Active_HaveNotEquip,
        Active_CanEquip,
        Active,
        UnActive,
    }

    public Image Icon;//这个是装备图标。
    public Image IconBg;
    public Text Name;//这个是装备名
    public Image IconImg;//这个是原来的图标
    /// <summary>
    /// StateCtrl overwrites this with the state it applies, so Active holds only until the first
    /// call.
    /// </summary>
    public State PostState = State.Active;
    public Image Plus;//加号，减号的图标
    public Image Info;//品级提示，或者跳转，或者未装备，或者等级提示的图标
    public Image IconMask;
    public Image AnBg;
    public GameObject Shadow;
    public Image[] Stars;  //直接使用
    public GameObject RectMsg;//品级提示，或者跳转
    public GameObject RectState;//未装备，或者等级提示
    public int ItemId;//如果是GetStateItem，这个是道具id
    public int Seat;
    /// <summary>
    /// Both the PostInfo setter and EquipCallBack write this, so it holds whichever ran last.
    /// </summary>
    public int Quality;
    public float Proporty;
    private HeroGovPostInfo info;

    /// <summary>
    /// Setting this copies the post's quality into Quality and, when a Name label is assigned, the
    /// post's name into it.
    /// </summary>
    public HeroGovPostInfo PostInfo
    {
        get{ return info; }
        set
        {
            info = value;
            if (Name != null)
                Name.text = info.sGovPostName;
            Quality = info.iQuality;
        }
    }

    /// <summary>
    /// 职位控制
    /// </summary>
    /// <param name="Info"></param>
    public void StarCtrl(ItemInfo Info)
    {
        // The row key is the item's quality and the column is Count. For example, quality 3 with
        // Count "4" gives childQuality 3, so stars 0 to 3 show; with no entry it falls back to 3 -
        // 1 = 2. A non-numeric Count makes int.Parse throw.
        ConfigTable popData = ConfigData.GetValue("PopularityLevel_Common");
        string quality = popData.GetValue(Info.iQuality.ToString(), "Count");
        int childQuality = (quality == null)? (Info.iQuality - 1): int.Parse(quality) - 1;
        if (Stars != null)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // At quality 1 or lower every star is hidden, whatever the star count.
                if(Info.iQuality > 1)
                {
                    // For up to five stars, indices below iTacticsStar take the first sprite and
                    // the rest take the second; for example, 3 lights indices 0 to 2.
                    if(Info.iTacticsStar <= 5)
                    {
                        Stars[i].sprite = (i <= Info.iTacticsStar - 1) ? 
                            CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_lan") : CSLoadAtlas.f_instance.LoadSprite("BattLeUI/xingxing_hui");
                    }
                    else
                    {
                        // Above five, the count wraps onto a second tier. For example, 7 gives
                        // form 2, so indices 0 and 1 take another sprite and the rest take the
                        // sprite used for lit first-tier stars.
                        int form = Info.iTacticsStar - 5;
                        Stars[i].sprite = (i <= form - 1) ? 
                            CSLoadAtlas.f_instance.LoadSprite("BattLeUI/xiaoxingxing") : CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_lan");
                    }


                    // Visibility depends only on quality, not on star count, so unlit stars still
                    // show up to childQuality.
                    Stars[i].gameObject.SetActive(i <= childQuality);
                }
                else
                {
                    Stars[i].gameObject.SetActive(false);
                }
            }
        }

  

    }
    
    /// <summary>
    /// 装备控制
    /// </summary>
    /// <param name="state"></param>
    public void StateCtrl(State state)
    {
        // This baseline runs before the switch: greyed post icon, default frame, message box
        // hidden, and state box, shadow, Info and Plus shown. Every call therefore starts from the
        // same layout, whatever state came before.
        AnBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.Icon);
        AnBg.material = CSAssetsMgr.f_instance.LoadMaterial("MAT_UIGrey");
        IconMask.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
        PostState = state;
        SetPos(RectMsg, false);
        SetPos(RectState, true);
        SetPos(Shadow, true);
        SetPos(Info.gameObject, true);
        SetPos(Plus.gameObject, true);
        // A state with no case keeps only the baseline, and Plus and Info keep whatever sprites
        // they already had.
        switch(state)
        {
            case State.UnActive_ItemCanGet:

                Plus.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/lanjia");

                Info.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/kehuoqu");
                Info.transform.localPosition = new Vector3(0, -19f, 0f);
                RectTransform valInfoMin = Info.gameObject.GetComponent<RectTransform>();
                // The English layout gets a larger badge than other languages.
                if (SCR_GameMain.f_eLanguage == Language.EN)
                {
                    valInfoMin.sizeDelta = new Vector2(120, 60);
                }
                else
                {
                    valInfoMin.sizeDelta = new Vector2(76, 42);                
                }
                break;

            case State.UnActive_CanActive:
                Plus.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/lvjia");
                Info.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/kezhuangbei");
                Info.transform.localPosition = new Vector3(0, -19f, 0f);
                RectTransform valInfoMin3 = Info.gameObject.GetComponent<RectTransform>();
                if (SCR_GameMain.f_eLanguage == Language.EN)
                {
                    valInfoMin3.sizeDelta = new Vector2(120, 60);
                }
                else
                {
                    valInfoMin3.sizeDelta = new Vector2(76, 42);
                }
                break;

            case State.UnActive_LevelLack:
                Plus.sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/jiahao");
                Info.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/weizhuangbei");
                Info.transform.localPosition = new Vector3(0, -19f, 0f);
                RectTransform valInfoMin2 = Info.gameObject.GetComponent<RectTransform>();
                if (SCR_GameMain.f_eLanguage == Language.EN)
                {
                    valInfoMin2.sizeDelta = new Vector2(100, 50);
                }
                else
                {
                    valInfoMin2.sizeDelta = new Vector2(76, 42);
                }
                break;

            // This is the only state that removes the grey material. Info becomes the post's own
            // icon in a quality-coloured frame, moved near the centre and sized 85 by 85.
            case State.Active_CanEquip:
                Plus.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/lvjia");
                AnBg.material = null;

                Info.sprite = CSLoadAtlas.f_instance.LoadSprite(info.Icon);
                IconMask.sprite = CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(info.iQuality));
                Info.transform.localPosition = new Vector3(3.5f, 2f, 0f);
                RectTransform valInfoMin4 = Info.gameObject.GetComponent<RectTransform>();
                valInfoMin4.sizeDelta = new Vector2(85, 85);
                break;

            // Besides its badge, this case is the only one that hides the shadow.
            case State.UnActive_ItemLack:
                SetPos(RectMsg, false);
                SetPos(RectState, true);
                Plus.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baijia");
                Info.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/wuzhuangbei");
                Info.transform.localPosition = new Vector3(0, -19f, 0f);
                RectTransform valInfoMin1 = Info.gameObject.GetComponent<RectTransform>();

                if (SCR_GameMain.f_eLanguage == Language.EN)
                {
                    valInfoMin1.sizeDelta = new Vector2(120, 60);
                }
                else
                {
                    valInfoMin1.sizeDelta = new Vector2(76, 42);
                }
                SetPos(Shadow.gameObject, false);
                break;
        }
    }

    /// <summary>
    /// 设置显示状态
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isShow"></param>
    private void SetPos(GameObject go, bool isShow)
    {
        // This only toggles activation; it does not move the object.
        go.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 更换装备回调
    /// </summary>
    /// <param name="itemInfo"></param>
    public void EquipCallBack(ItemInfo itemInfo)
    {
        // After this call the icon, background, Quality and stars all reflect the item rather than
        // the post.
        Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIcon);
        IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
        Quality = itemInfo.iQuality;
        StarCtrl(itemInfo);
    }
}
