/*
 * Runs a popup shown after a hero's star upgrade: it compares the five stats before and after and
 * can show a newly unlocked skill. Awake registers the singleton, hooks the close button, hides
 * the panel and the skill row, and sets the button texts and banner sprite. Open saves the UI
 * state on first show, plays a sound, loads data from HeroBasicPanel and stores a callback.
 * Closing restores the last UI state and then runs that callback. SetSkillData fills and shows the
 * skill row only for heroes at five stars or fewer.
 */
using UnityEngine.UI;
using UnityEngine;
using Assets.Code.UI.Common;
using GameLogic.Load;

public delegate void AttachCallBack();

public class PostUpStarRect : MonoBehaviour
{
    public GameObject CloseBtn = null;

    public ChoiceItem OldItem = null;
    public ChoiceItem NewItem = null;

    //属性增加显示 
    public GameObject[] Value;   //增加属性背景接
    public Text[] ValueTit;   //属性名称
    public Text[] OldValue;   //提升前属性值
    public Text[] NewValue;   //提升后属性值
    //英雄信息
    private HeroInfo NewheroInfo;
    /// <summary>
    ///  按钮上文字
    /// </summary>
    public Text m_Text1;

    public Text m_Text2;

    //5个属性序号

    private const int Atk = 0;
    private const int Hp = 1;
    private const int Force = 2; 
    private const int Res = 3;
    private const int Rule = 4;
    private string[] ValueStr;
    //五维
    private HeroValues heroOldValues;
    private HeroValues heroNewValues;
    //激活技能信息
    public GameObject SkillItem;
    public Image SkillIcon;
    public Text SkillChange;
    public Text SkillName;
    public Text SkillDes;
    //升降星
    public Image UpStar;    
    /// <summary>
    /// Each Open replaces this, and it runs on each close click.
    /// </summary>
    private AttachCallBack m_Callback;
    private float m_Calvale;
    //单例
    private static PostUpStarRect _inst;
    public static PostUpStarRect GetInst()
    {
        return _inst;
    }

    void Awake()
    {

        _inst = this;
        EventTriggerListener.Get(CloseBtn).onClick = OnCloseClick;

        // The panel and the skill row start hidden; Open shows the panel and SetSkillData shows
        // the row.
        this.gameObject.SetActive(false);
        this.SkillItem.SetActive(false);

        m_Text1.text = ConfigData.GetStaticText("80097");   
        m_Text2.text = ConfigData.GetStaticText("80098");  

        UpStar.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/SXCG");
    }
    // Use this for initialization
    void Start()
    {
        ValueStr = new string[] { HeroListPanel.StrAttack, HeroListPanel.StrHp, HeroListPanel.StrForce, HeroListPanel.StrResourceFulness, HeroListPanel.StrRuleWorld };

        for (int i = 0; i < ValueTit.Length; i++)
            ValueTit[i].text = ValueStr[i];
    }

    private void SetData()
    {
        heroOldValues = HeroBasicPanel.oldValues;
        NewheroInfo = HeroBasicPanel.ClickedOne.info;
        heroNewValues = new HeroValues(NewheroInfo);

        ItemCtrl();
    }

    public void SetSkillData(string m_IconName,string m_Name,string m_Des)
    {
        // Above five stars the row is hidden and the icon and texts are left unchanged. For
        // example, level 6 returns early, while level 5 shows and fills the row.
        if (HeroBasicPanel.ClickedOne.Info.iStarLevel > 5)
        {
            this.SkillItem.SetActive(false);
            return;
        }
        else
        {
            this.SkillItem.SetActive(true);
        }
        SkillIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(m_IconName);
        SkillName.text = m_Name;
        SkillDes.text = m_Des;
    }
    void ItemCtrl()
    {
        OldItem.Info = NewheroInfo;
        // The old view shows one star fewer than the current level; for example, 4 is shown as 3.
        OldItem.StarCtrl(NewheroInfo.iStarLevel - 1);

        NewItem.Info = NewheroInfo;
        PropertyCtrl();
    }

    /// <summary>
    /// 职位升级属性增加部分控制
    /// </summary>
    public void PropertyCtrl()
    {

        ValueSet(OldValue, heroOldValues);
        ValueSet(NewValue, heroNewValues);

    }

    public static void ValueSet(Text[] values, HeroValues heroValues)
    {
        values[0].text = heroValues.fAttack.ToString();
        values[1].text = heroValues.iHp.ToString();
        values[2].text = heroValues.fForce.ToString();
        values[3].text = heroValues.fResourcefulness.ToString();
        values[4].text = heroValues.fRuleWorld.ToString();
    }



    // 打开界面

    public void Open(AttachCallBack callback)
    {
        // UI state is saved and recorded only when the panel goes from hidden to shown, so a
        // second Open while visible just reloads data and replaces the callback.
        if (!this.gameObject.activeSelf)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

            this.gameObject.SetActive(true);
            MainBackBtn.f_instance.IsOpen(false);
        }
        AudioHelper.GetInst().PlayEffect(103, 0);
        SetData();
        // This hides the skill row for heroes above five stars, using the hero info just loaded by
        // SetData.
        if (NewheroInfo.iStarLevel > 5)
        {
            this.SkillItem.gameObject.SetActive(false);
        }

        m_Callback = callback;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    void OnCloseClick(GameObject go)
    {
        // The previous UI state is restored before the callback runs; a null callback is skipped.
        CSUISkipMgr.f_instance.ToLastUIState();
        if (m_Callback != null)
        {
            m_Callback();
        }
    }
}
