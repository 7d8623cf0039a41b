/*
 * Shows the tactic item equipped in the selected hero slot. It displays the item's five attributes
 * with a bonus from its star and quality, a block for its exclusive-hero effect, and its
 * description. SetData reads the item from HeroPostPanel.postItem and the hero from
 * HeroBasicPanel.ClickedOne, so both must be set before Open. Removing the item goes from the
 * UnSnatch button to a confirm dialog. On OK, the equip skill is removed locally and a remove
 * command is sent to the server. The button on the RemoveReturn dialog refreshes the post panel
 * and closes the tool and equip panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Code.Data;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

//类描述：已经装备了服饰的显示
public class EquipEquiped : MonoBehaviour
{
    public Text[] ValueTits;
    /// <summary>
    /// Attribute row order. ValueTits and Values both use it, with rule-world at index 2 and polity
    /// at index 3.
    /// </summary>
    private const int force = 0;
    private const int resourcefulness = 1;
    private const int ruleWorld = 2;
    private const int polity = 3;
    private const int charm = 4;
    public Text Tit;

    public PostItem postItem;

    public GameObject RemoveReturn;             //卸下干将对话框
    public GameObject RemoveReturnBtn;
    public Text RemoveReturnNum;
    public Text RemoveReturnTopTit;

    public GameObject RemoveSure;               //卸下战神令对话框
    public GameObject RemoveSureCancel;
    public GameObject RemoveSureOk;
    public Text RemoveSureTopTit;

    public Text[] Values;
    public GameObject UnSnatch;
    private static ItemInfo Info;
    public static int returnReputation;

    //工匠谱
    public GameObject ExcRect;                      //工匠谱区域
    public Text ExcTit;                             // 工匠谱级别、解锁状态
    public Text ExcMsg;                             // 工匠谱描述
    /// <summary>
    /// Left at -1 until SetData has read it from config once.
    /// </summary>
    private int excActiveLv = -1;                   // 工匠谱激活所需战神令阶级

    private HeroInfo heroInfo;
    private List<String> TitStr;

    public Text Des;
    private static bool removeRes = false;

    private Color activeTitColor = new Color(243f / 255f, 223f / 255f, 184f / 255f);
    private Color unactiveTitColor = new Color(194f / 255f, 194f / 255f, 194f / 255f);
    private Color activeMsgColor = new Color(94f / 255f, 46f / 255f, 27f / 255f);
    private Color unactiveMsgColor = new Color(108f / 255f, 81f / 255f, 70f / 255f);

    /// <summary>
    /// The setter has side effects. Setting it to false shows a "cannot remove" message, and every
    /// assignment refreshes the red-dot state.
    /// </summary>
    public static bool RemoveRes
    {
        get { return removeRes; }
        set
        {
            removeRes = value;
            if (value == false)
            {
                //装备不能被卸下
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40109"), null, MsgWndTemplateDef.MWTT_ONLY_OK, 100, null, "", "");
            }
            HeroData.ChangeRedState();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Binds the four buttons, hides both dialogs and writes the five attribute titles.
        // ValueTits must have at least five entries.
        EventTriggerListener.Get(this.UnSnatch).onClick = OnSnatchClick;
        EventTriggerListener.Get(this.RemoveSureCancel).onClick = OnCancelClick;
        EventTriggerListener.Get(this.RemoveSureOk).onClick = OnOkClick;
        EventTriggerListener.Get(this.RemoveReturnBtn).onClick = OnReturnClick;


        RemoveSureTopTit.text = ConfigData.GetStaticText("40127");
        RemoveReturnTopTit.text = ConfigData.GetStaticText("40128");

        RemoveReturn.gameObject.SetActive(false);
        RemoveSure.gameObject.SetActive(false);

        TitStr = new List<string>();
        TitStr.Add(string.Format("{0}:", HeroListPanel.StrForce));
        TitStr.Add(string.Format("{0}:", HeroListPanel.StrResourceFulness));
        TitStr.Add(string.Format("{0}:", HeroListPanel.StrRuleWorld));
        TitStr.Add(string.Format("{0}:", HeroListPanel.StrPolity));
        TitStr.Add(string.Format("{0}:", HeroListPanel.StrCharm));

        for (int i = 0; i < TitStr.Count; i++)
        {
            ValueTits[i].text = TitStr[i];
        }


    }

    private void OnSnatchClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        RemoveSure.gameObject.SetActive(true);
    }

    private void OnCancelClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        //取消卸下战神令并还原装备属性
        RemoveSure.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the equip skill from the hero on the client before sending the server command. It
    /// uses heroInfo, so SetData must have run before this.
    /// </summary>
    private void OnOkClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        RemoveSure.gameObject.SetActive(false);
        //卸下战神令并还原装备属性
        //装备属性相关currentItemBasicInfo

        SkillDataManager.GetInst().RemoveEquipSkill(HeroPostPanel.postItem.ItemId, heroInfo);

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_REMOVE_EQUIP,
            new ArrayList() { RoleData.m_iRoleId, HeroBasicPanel.ClickedOne.info.iListID, HeroPostPanel.postItem.Seat }, false);

    }

    private void OnReturnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        RemoveReturn.gameObject.SetActive(false);
        //装备属性相关currentItemBasicInfo
        HeroListPanel.GetInst().postPanel.SetData();
        HeroPostToolPanel.GetInst().Close();

        HeroEquipPanel.GetInst().Close();
    }

    public void SetData()
    {
        if (excActiveLv == -1)
        {
            // Loaded only once and then cached for the lifetime of the component.
            excActiveLv = int.Parse(ConfigData.GetValue("InitValues_Common", "HERO_EXC_ACTIVE_LV", "Value"));
        }

        Info = ItemData.GetItemInfo(HeroPostPanel.postItem.ItemId, false);
        heroInfo = HeroBasicPanel.ClickedOne.info;
        ValueSet();

        Des.color = Color.white;

        Tit.text = string.Format("{0}•{1}", heroInfo.sStarTitle, Info.sDisplayName);
        Des.text = string.Format("<color=#3d1d08>{0}</color>", ConfigData.GetValue("Lan_TacticItem_Comon", Info.iListID.ToString(), "Description"));
        SkillBaseInfo skillinfo = SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(Info.iExcEffect, heroInfo);
        // The exclusive block is shown when the item names an exclusive hero. It counts as active
        // only for that hero at exactly the configured star. Example: with a configured value of
        // 4, the right hero with a 3-star item still shows as inactive.
        bool isHave = Info.iExcHero == 0 ? false : true;
        bool isActive = Info.iExcHero == HeroBasicPanel.ClickedOne.info.iListID && Info.iTacticsStar == excActiveLv;

        ColorSet(isActive);

        ExcRect.SetActive(isHave);
        DesCtrl(isHave);

        if (skillinfo != null && isHave)
        {
            ExcTit.transform.parent.gameObject.SetActive(true);
            ExcTit.text = string.Format("{0}专属({1})",
                HeroData.GetLocalHeroInfo(Info.iExcHero).sHeroName,
                (isActive ? "已激活" : "未激活"));
            ExcMsg.text = Info.sExcMsg;
        }

        // Runs after the block above. When there is no skill info or no exclusive hero, this
        // overwrites its title with a static text and clears the message.
        if (skillinfo == null || Info.iExcHero == 0)
        {
            ExcTit.text = string.Format(ConfigData.GetStaticText("40170"));
            ExcMsg.text = string.Empty;
        }
        postItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIcon);
        postItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIconBg);

        postItem.StarCtrl(Info);
    }

    /// <summary>
    /// 工匠谱被激活的颜色设置
    /// </summary>
    /// <param name="isActive"></param>
    private void ColorSet(bool isActive)
    {
        ExcTit.color = isActive ? activeTitColor : unactiveTitColor;
        ExcMsg.color = isActive ? activeMsgColor : unactiveMsgColor;
    }

    public void ShowLbEffect()
    {
        FumoInfo mInfo = EquipFumo.GetFumoInfo(Info.iQuality);

        // The bonus rate is Proportions[star-1] / 100. Example: at star 2 with Proportions[1] =
        // 30, the rate is 0.3, so a force of 50 gives 15. With no fumo info or a star of 0, the
        // rate is 0 and the raw values are shown instead.
        float coffe = mInfo == null || Info.iTacticsStar == 0 ? 0f : mInfo.Proportions[Info.iTacticsStar - 1] * 1f / 100;
        StringBuilder str = new StringBuilder();
        if (coffe > 0f)
        {
            int f = MathematicalTool.RoundToInt(Info.fForce * coffe);
            int r = MathematicalTool.RoundToInt(Info.fResourcefulness * coffe);
            int p = MathematicalTool.RoundToInt(Info.fPolity * coffe);
            int rw = MathematicalTool.RoundToInt(Info.fRuleWorld * coffe);
            int c = MathematicalTool.RoundToInt(Info.fCharm * coffe);
            str.AppendLine(string.Format("{1}-{0}", f, HeroListPanel.StrForce));
            str.AppendLine(string.Format("\n{1}-{0}", r, HeroListPanel.StrResourceFulness));
            str.AppendLine(string.Format("\n{1}-{0}", p, HeroListPanel.StrPolity));
            str.AppendLine(string.Format("\n{1}-{0}", rw, HeroListPanel.StrRuleWorld));
            str.AppendLine(string.Format("\n{1}-{0}", c, HeroListPanel.StrCharm));
        }
        else
        {
            str.AppendLine(string.Format("{1}-{0}", Info.fForce, HeroListPanel.StrForce));
            str.AppendLine(string.Format("\n{1}-{0}", Info.fResourcefulness, HeroListPanel.StrResourceFulness));
            str.AppendLine(string.Format("\n{1}-{0}", Info.fPolity, HeroListPanel.StrPolity));
            str.AppendLine(string.Format("\n{1}-{0}", Info.fRuleWorld, HeroListPanel.StrRuleWorld));
            str.AppendLine(string.Format("\n{1}-{0}", Info.fCharm, HeroListPanel.StrCharm));
        }

        SCR_TextEffect.f_instance.ShowTextEffect(str.ToString(), new Vector3(-158f, -12f, 0), HeroEquipPanel.GetInst().gameObject, ETextColor.e_Red);
    }

    /// <summary>
    /// 值 
    /// </summary>
    private void ValueSet()
    {

        FumoInfo mInfo = EquipFumo.GetFumoInfo(Info.iQuality);

        // Uses the same rate as ShowLbEffect. The bonus is appended as a second colored number
        // only when the rate is non-zero.
        float coffe = mInfo == null || Info.iTacticsStar == 0 ? 0f : mInfo.Proportions[Info.iTacticsStar - 1] * 1f / 100;

        //装备属性相关currentItemBasicInfo
        string f = string.Format("<color=#931e1e>{0}</color>", Info.fForce);
        string r = string.Format("<color=#931e1e>{0}</color>", Info.fResourcefulness);
        string p = string.Format("<color=#931e1e>{0}</color>", Info.fPolity);
        string rw = string.Format("<color=#931e1e>{0}</color>", Info.fRuleWorld);
        string c = string.Format("<color=#931e1e>{0}</color>", Info.fCharm);

        // 当战神令是四星时，要显示属性加成
        if (coffe != 0f)
        {
            f += string.Format(" <color=#b5e61d>+{0}</color>", MathematicalTool.RoundToInt(Info.fForce * coffe));
            r += string.Format(" <color=#b5e61d>+{0}</color>", MathematicalTool.RoundToInt(Info.fResourcefulness * coffe));
            p += string.Format(" <color=#b5e61d>+{0}</color>", MathematicalTool.RoundToInt(Info.fPolity * coffe));
            rw += string.Format(" <color=#b5e61d>+{0}</color>", MathematicalTool.RoundToInt(Info.fRuleWorld * coffe));
            c += string.Format(" <color=#b5e61d>+{0}</color>", MathematicalTool.RoundToInt(Info.fCharm * coffe));
        }

        Values[0].text = f;
        Values[1].text = r;
        // Polity goes into slot 3 and rule-world into slot 2, matching the title order set in
        // Start.
        Values[3].text = p;
        Values[2].text = rw;
        Values[4].text = c;
        for (int i = 0; i < Values.Length; i++)
        {
            // The label color is set to white so the inline color tags decide how the text looks.
            Values[i].color = Color.white;
        }
    }

    /// <summary>
    /// 显示状态
    /// </summary>
    /// <param name="isHave"></param>
    private void DesCtrl(bool isHave)
    {
        // Keeps the description's current width and changes only its position and height. It is
        // shorter when the exclusive block takes space and taller when that block is hidden.
        if (isHave)
        {
            Des.transform.localPosition = new Vector3(-17, -65, 0);
            RectTransform r = Des.GetComponent<RectTransform>();
            r.sizeDelta = new Vector2(r.rect.width, 184);
        }
        else
        {
            Des.transform.localPosition = new Vector3(-17, -150, 0);
            RectTransform r = Des.GetComponent<RectTransform>();
            r.sizeDelta = new Vector2(r.rect.width, 283);
        }
    }

    public void Open()
    {
        // Activates first, then refreshes from the current hero slot.
        gameObject.SetActive(true);
        SetData();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

}
