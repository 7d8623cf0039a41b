/*
 * Drives a character's pooled head health bar and passes health, shield and power ratios to UI
 * callbacks. Awake takes a bar of type 1 from the pool, parents it under the fighter's head UI
 * node and hides it; Camp entities get no bar. ChangeBlood shows the bar once the battle has
 * begun, updates its fill and army count, and restarts a 5-second timer that Update counts down
 * before hiding the bar again. InitUIBooldAndPower supplies the callbacks, and UpdateManaShield
 * places a shield overlay after the current fill.
 */
using Assets.Code.Army;
using Assets.Code.Data;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class BloodProgress : MonoBehaviour
{
    public GameObject _bloodObject;
    private BloodMgr _bloodObj;
    /// <summary>
    /// Seconds left before the bar hides itself; ShowBlood resets it to 5.
    /// </summary>
    private float _fSpaceTime;
    private Vector3 _bloodPos;
    private Transform _HeadUIParent;
    private UIButtonBloodChangeCallBack uiButtonBlood;
    private UIButtonPowerChangeCallBack uiButtonPower;
    private UIButtonShieldChangeCallBack UIButtonShield;
    private Enum_EntitySide m_enumSide;
    private Enum_KindType m_enumKindType;
    private ConfigTable CharTable;
    private CharData chardata;
    /// <summary>
    /// Set after the first ChangeBlood so that the bar offset is parsed from config only once.
    /// </summary>
    private bool isChange;
    public Image ManaShield_Floor;
    public Image ManaShield_Surface;
    /// <summary>
    /// Bar width used to turn a fill amount into a local x offset for the shield overlay.
    /// </summary>
    private int _iwidth;

    private void Awake()
    {
        this._HeadUIParent = base.transform.GetComponent<FightBase>().m_HeadUIParent;
        this._fSpaceTime = 5f;
        EntityDataBase component = base.GetComponent<EntityDataBase>();
        Enum_EntitySide side = component.m_enumSide;
        Enum_EntityType entityType = component.m_enumType;
        this.m_enumKindType = component.m_enumKindType;
        this.m_enumSide = side;
        this.CharTable = ConfigData.GetValue("Hero_Common");
        if (entityType != Enum_EntityType.Camp)
        {
            this._bloodObj = PoolHandler.GetInst().GetBloodProgress(1);
            this._bloodObj.transform.SetParent(this._HeadUIParent);
            this._bloodObj.transform.localScale = Vector3.one;
            if (side == Enum_EntitySide.Mine)
            {
                // Only the player's side swaps the fill sprite; other sides keep the pooled bar's
                // default.
                this._bloodObj.m_BloodImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_shibingxuetiaolan");
            }
            this.HideBlood();
            this._iwidth = 0x36;
            this.ManaShield_Floor = this._bloodObj.m_FloorImg;
            this.ManaShield_Surface = this._bloodObj.m_SurfaceImg;
            this._bloodObject = this._bloodObj.gameObject;
        }
    }

    private void Update()
    {
        this._fSpaceTime -= Time.deltaTime;
        if ((this._fSpaceTime < 0f) && (this._bloodObj != null))
        {
            this.HideBlood();
        }
    }

    private void OnDestroy()
    {
        UnityEngine.Object.Destroy(this._bloodObj);
    }

    /// <summary>
    /// Computes two ratios. hpRate (charCurHp / charHp) fills the head bar, and totalHpRate (curHp
    /// / charMaxHp) goes to the button callback; both are clamped at 0. For example, charCurHp 30
    /// and charHp 120 give a fill of 0.25.
    /// </summary>
    public void ChangeBlood(float curHp, float charMaxHp, float charCurHp, float charHp, bool test = false)
    {
        if (this.chardata == null)
        {
            this.chardata = base.GetComponent<CharData>();
        }
        if (!this.isChange)
        {
            string str = this.CharTable.GetValue(this.chardata.m_iCharID.ToString(), "BloodPos");
            if (str == string.Empty)
            {
                this._bloodPos = Vector3.zero;
            }
            else
            {
                // BloodPos is a comma-separated x,y,z offset in the bar's local space, and each of
                // the three parts must parse as an integer.
                string[] strArray = str.Split(new char[] { ',' });
                if (((strArray[0] != null) && (strArray[1] != null)) && (strArray[2] != null))
                {
                    this._bloodPos = new Vector3((float) int.Parse(strArray[0]), (float) int.Parse(strArray[1]), (float) int.Parse(strArray[2]));
                }
                else
                {
                    this._bloodPos = Vector3.zero;
                }
            }
            this.isChange = true;
        }
        if (SCR_CameraMoveAni.m_bIsBeginBattle)
        {
            this.ShowBlood(this._bloodPos);
        }
        float hpRate = Mathf.Max((float) 0f, (float) (charCurHp / charHp));
        float totalHpRate = Mathf.Max((float) 0f, (float) (curHp / charMaxHp));
        this._bloodObj.m_BloodImg.fillAmount = hpRate;
        this._bloodObj.m_ArmyNumTxt.text = "x" + CSArmyMgr.GetCardArmyCurNumByID(this.chardata.m_iCharID, this.chardata.m_enumSide);
        if (this.uiButtonBlood != null)
        {
            this.uiButtonBlood(totalHpRate);
        }
        // Once the total reaches 0, the bar hides and the blood and power callbacks are dropped,
        // so later calls no longer reach the UI buttons. A zero hpRate on its own only hides the
        // bar.
        if (totalHpRate <= 0f)
        {
            this.HideBlood();
            this.uiButtonBlood = null;
            this.uiButtonPower = null;
        }
        if (hpRate <= 0f)
        {
            this.HideBlood();
        }
    }

    public void ChangePower(float curPower, float value)
    {
        if (this.uiButtonPower != null)
        {
            this.uiButtonPower(curPower, value);
        }
    }

    public void HideBlood()
    {
        this._bloodObj.gameObject.SetActive(false);
    }

    public void InitUIBooldAndPower(UIButtonBloodChangeCallBack uiBlood, UIButtonShieldChangeCallBack uiShield, UIButtonPowerChangeCallBack uiPower)
    {
        this.uiButtonBlood = uiBlood;
        this.UIButtonShield = uiShield;
        this.uiButtonPower = uiPower;
    }

    public void ShowBlood(Vector3 pos)
    {
        this._fSpaceTime = 5f;
        this._bloodObj.transform.localPosition = pos;
        this._bloodObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// shieldRate goes to the shield callback. A value of 1 or less hides both overlay images. A
    /// larger value shows the floor image starting where the health fill ends, with a fill of value
    /// / m_fMaxHp. For example, a health fill of 0.5 places it at x = 0.5 × 54 = 27.
    /// </summary>
    public void UpdateManaShield(float curAllShield, float charAllMaxHp, float value, CharData data)
    {
        float shieldRate = Mathf.Max((float) 0f, (float) (curAllShield / charAllMaxHp));
        if (this.UIButtonShield != null)
        {
            this.UIButtonShield(shieldRate);
        }
        if (value <= 1f)
        {
            this.ManaShield_Floor.gameObject.SetActive(false);
            this.ManaShield_Surface.gameObject.SetActive(false);
        }
        else
        {
            this.ManaShield_Floor.gameObject.SetActive(true);
            float shieldPosX = this._bloodObj.m_BloodImg.fillAmount * this._iwidth;
            this.ManaShield_Floor.transform.localPosition = new Vector3(shieldPosX, 0f, 0f);
            this.ManaShield_Floor.fillAmount = value / data.m_fMaxHp;
        }
    }
}
