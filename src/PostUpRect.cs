/*
 * Runs a popup that compares a hero's five stats before and after a post upgrade. Awake registers
 * the singleton, hooks the close button, saves each stat row's starting position, hands itself to
 * the hero list's post panel and hides itself; Start fills in the row titles. Open shows the popup
 * and calls SetData, which takes the old values and the clicked hero from HeroBasicPanel, builds
 * new values and fills both item views and both stat columns. Closing refreshes the character
 * panel, the post panel and the red state before hiding.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using GameLogic.Load;
using Assets.Code.Framework;

public class PostUpRect : MonoBehaviour
{

    public Image UpOrder;
    public ChoiceItem OldItem = null;
    public ChoiceItem NewItem = null;
    public GameObject CloseBtn = null;
    public ScrollRect scrollView;
    
    public GameObject[] Value; 
    public Text[] ValueTit; 
    public Text[] OldValue;   
    public Text[] NewValue;   
    public Text m_Text1;       
    //英雄信息
    private HeroInfo NewheroInfo;


    //5个属性序号
    private const int Atk = 0;
    private const int Hp = 1;
    private const int Force = 2;
    private const int ResouceFulness = 3;
    private const int RuleWorld = 4;
    /// <summary>
    /// Titles in the same order as the index constants and as ValueSet fills the columns: attack,
    /// HP, force, resourcefulness, rule.
    /// </summary>
    private string[] ValueStr;
    //五维
    private HeroValues heroOldValues;
    private HeroValues heroNewValues;

    //防止误操作的遮罩层
    private GameObject m_goMask = null;
    private static PostUpRect _inst;
    /// <summary>
    /// Starting local position of each Value row by index, captured in Awake so ValuePosUpdate can
    /// undo earlier shifts.
    /// </summary>
    private Dictionary<int, Vector3> OriginalPos = new Dictionary<int, Vector3>();
    public static PostUpRect GetInst()
    {
        return _inst;
    }
    string addMsg;
    string subMsg;
    void Awake()
    {
        // The singleton must be set before the post panel reads it through GetInst below.
        _inst = this;
        EventTriggerListener.Get(CloseBtn.gameObject).onClick = OnCloseClick;
        for (int i = 0; i < Value.Length; i++)
        {
            OriginalPos.Add(i,Value[i].transform.localPosition);
        }

        HeroListPanel.GetInst().postPanel.postUpRect = GetInst();
        // Hiding at the end of Awake makes the popup start closed until Open shows it.
        this.gameObject.SetActive(false);

        UpOrder.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/PJTS");
        m_Text1.text = ConfigData.GetStaticText("80097");

    }
    void OnCloseClick(GameObject go)
    {
        // Refreshes the character and post panels and the red state before hiding, then shows the
        // equip guide.
        AudioHelper.GetInst().PlayEffect(9, 0);

        HeroListPanel heroListUI = HeroListPanel.GetInst();
        heroListUI.characterPanel.SetData();
        heroListUI.postPanel.SetData();
        BatmanData.ChangeRedState();
        Close();
        Lock.ShowEquipGuide();
    }

    void Start()
    {
        // ValueTit must have at most five entries, or the loop reads past ValueStr.
        ValueStr = new string[] { HeroListPanel.StrAttack, HeroListPanel.StrHp, HeroListPanel.StrForce, HeroListPanel.StrResourceFulness, HeroListPanel.StrRuleWorld };
        //五维
        for (int i = 0; i < ValueTit.Length; i++)
            ValueTit[i].text = ValueStr[i];


    }


    private void ClickMask(GameObject go)
    {
        // Same refresh and close as the close button, without the sound or the equip guide.
        HeroListPanel heroListUI = HeroListPanel.GetInst();
        heroListUI.characterPanel.SetData();
        heroListUI.postPanel.SetData();
        BatmanData.ChangeRedState();
        Close();
    }




    private void SetData()
    {
        // The old values are whatever HeroBasicPanel kept from before the upgrade; the new values
        // are rebuilt from the hero's current info.
        heroOldValues = HeroBasicPanel.oldValues;
        NewheroInfo = HeroBasicPanel.ClickedOne.info;
        heroNewValues = new HeroValues(NewheroInfo);

        ItemCtrl();
        LbEffectCtrl();
    }

    /// <summary>
    /// 升级前，专属道具的状态
    /// </summary>
    private void ItemCtrl()
    {
        OldItem.Info = NewheroInfo;
        // Both views share the same hero info, but the old view shows one quality lower; for
        // example, 4 is shown as 3.
        OldItem.Quality = NewheroInfo.iQuality - 1;

        NewItem.Info = NewheroInfo;

        PropertyCtrl();
    }

    /// <summary>
    /// 职位升级属性加成
    /// </summary>
    public void PropertyCtrl()
    {

        ValueSet(OldValue, heroOldValues);
        ValueSet(NewValue, heroNewValues);


    }

    public static void ValueSet(Text[] values, HeroValues heroValues)
    {
        // The array needs at least five Text entries, written in ValueStr order.
        values[0].text = heroValues.fAttack.ToString();
        values[1].text = heroValues.iHp.ToString();
        values[2].text = heroValues.fForce.ToString();
        values[3].text = heroValues.fResourcefulness.ToString();
        values[4].text = heroValues.fRuleWorld.ToString();
    }

    /// <summary>
    /// 职位升级属性增加部分控制
    /// </summary>
    private void ValueCtrl()
    {

        // A row is shown only when the stored old stat differs from the hero's current stat.
        Value[0].gameObject.SetActive(!(heroOldValues.fAttack == NewheroInfo.iAttack));
        Value[1].gameObject.SetActive(!(heroOldValues.iHp == NewheroInfo.iHp));
        Value[2].gameObject.SetActive(!(heroOldValues.fForce == NewheroInfo.iForce));
        Value[3].gameObject.SetActive(!(heroOldValues.fResourcefulness == NewheroInfo.iResourcefulness));
        Value[4].gameObject.SetActive(!(heroOldValues.fRuleWorld == NewheroInfo.iRuleWorld));
        ValuePosUpdate();
    }

    private void ResetValuePos()
    {
        for (int i = 0; i < Value.Length; i++)
        {
            Value[i].transform.localPosition = OriginalPos[i];
        }
    }

    private void ValuePosUpdate()
    {
        // Resetting first keeps the shifts from piling up across calls.
        ResetValuePos();
        int count = Value.Length;
        for (int i = 0; i < Value.Length; i++)
        {
            count -= UpDateCtrl(i);
        }
    }

    private int UpDateCtrl(int index)
    {
        int result = 0;
        // This uses activeInHierarchy, so every row counts as hidden while the popup itself is
        // inactive. Each hidden row moves every later row up 41 units; with rows 1 and 3 hidden,
        // row 2 rises 41 and row 4 rises 82.
        if (!Value[index].gameObject.activeInHierarchy)
        {
            result = 1;
            for (int i = 0; i < Value.Length; i++)
            {
                if (i > index)
                {
                    Value[i].transform.localPosition += new Vector3(0, 41f, 0);
                }
            }
        }
        return result;
    }

    private void EffectCtrl(bool isShow)
    {
        HeroEffectCtrl heroEffectCtrl = HeroEffectCtrl.GetInst();
        // While the effect shows, the camera viewport starts at 0.6 of the screen height;
        // otherwise it starts at the bottom.
        heroEffectCtrl.EffectCamera.rect = new Rect(0f, isShow? 0.6f : 0f, 1.0f, 1.0f);
        heroEffectCtrl.EffectController(heroEffectCtrl.Sjmb, heroEffectCtrl.Sjmb.transform.localPosition, isShow);
    }

    private void LbEffectCtrl()
    {
        float val = HeroChoice.CalcFightingCapacity(NewheroInfo, 1f);

        // AtkVal must parse as an integer, or int.Parse throws.
        float addVal = val - int.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);

    }

    public void Open()
    {
        this.gameObject.SetActive(true);
        SetData();
        // The mask is toggled only when one has been set.
        if (m_goMask != null)
        {
            m_goMask.SetActive(true);
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        if (m_goMask != null)
        {
            m_goMask.SetActive(false);
        }
    }
}
