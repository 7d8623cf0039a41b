/*
 * Runs the weapon star-up panel, which has two buttons: one spends a configured item and one
 * spends gold to add experience. A quick press sends one unit to the server. Holding a button
 * builds up units on the weapon panel's progress bar and then sends them all in one request.
 * Pressing reads the cost fields ItemUpNeed and GoldUpNeed and the per-unit experience from
 * SetSingleExp. Progress and server requests go through HeroListPanel's weaponPanel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Code.Load;
using Assets.Code.UI.Common;
class HeroWeaponUpStarPanel : MonoBehaviour
{
    public Button m_PropUpBtn;
    public Text m_PropUpBtnTxt;
    public Image m_PropImg;
    public Text m_PropNumTxt;
    public Button m_GoldUpBtn;
    public Text m_GoldUpBtnTxt;
    public Image m_GoldImg;
    public Text m_GoldNumTxt;
    public GameObject m_RedPointObj;
    public Transform m_ModelTrans;
    private GameObject m_ModelObj;
    /// <summary>
    /// Local placement of the loaded model under m_ModelTrans.
    /// </summary>
    private Vector3 m_ModelPos = new Vector3(0, 0, -50);   
    private Vector3 m_ModelScale = Vector3.one;
    /// <summary>
    /// Path of the model now shown, so LoadWeaponModel can tell when it must rebuild.
    /// </summary>
    private string pathStr = string.Empty;

    /// <summary>
    /// 0 for the item button, 1 for the gold button, taken from the listener parameter set in
    /// Awake.
    /// </summary>
    int clickType;
    /// <summary>
    /// Follows press and release, and AddProcess polls it to tell a tap from a hold.
    /// </summary>
    bool isClick;
    int LvUpUseItemId;
    /// <summary>
    /// Units built up during one hold.
    /// </summary>
    int sumCount;
    [HideInInspector]
    public int ItemUpNeed;
    [HideInInspector]
    public int GoldUpNeed;

    /// <summary>
    /// Stays true while AddProcess runs, so OnUpBtn ignores new presses until it ends.
    /// </summary>
    public bool m_bIsDown;
    int singleItemExp;
    int singleGoldExp;
    private static HeroWeaponUpStarPanel _inst;
    public static HeroWeaponUpStarPanel f_instance
    {
        get{
              return _inst;
           }
    }
    /// <summary>
    /// Both buttons share OnUpBtn and differ only by parameter 0 or 1. The object then hides
    /// itself, so the panel is shown through Open.
    /// </summary>
    void Awake()
    {
        _inst = this;
        LvUpUseItemId = int.Parse(ConfigData.GetValue("InitValues_Common", "HERO_WEAPON_USE_ITEM_ID", "Value"));
        EventTriggerListener.Get(m_PropUpBtn.gameObject).parameter = 0;
        EventTriggerListener.Get(m_PropUpBtn.gameObject).onPress = OnUpBtn;

        EventTriggerListener.Get(m_GoldUpBtn.gameObject).parameter = 1;
        EventTriggerListener.Get(m_GoldUpBtn.gameObject).onPress = OnUpBtn;

        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Refreshes the cost labels and their colours each time the panel is shown.
        if (gameObject.activeSelf)
        {
            SetHoldProp();
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Runs on both press (state true) and release (state false). Release only updates isClick, and
    /// a running AddProcess reacts to it.
    /// </summary>
    void OnUpBtn(GameObject go, bool state)
    {
        clickType = (int)EventTriggerListener.Get(go).parameter;
        isClick = state;
        if (isClick && !m_bIsDown)
        {
            AudioHelper.GetInst().PlayEffect(18);
            // && binds tighter than ||, so this is either item 0 with a known item and enough
            // owned, or gold 1 with enough gold.
            if ((clickType == 0) && (ItemData.GetItemInfo(LvUpUseItemId) != null) && (ItemData.GetItemInfo(LvUpUseItemId).iHaveNum >= ItemUpNeed)|| (clickType == 1) && (RoleData.GoldNum >= GoldUpNeed)) 
            {
                StartCoroutine("AddProcess");
            }
            else
            {
                LackReminder(clickType);
                StopCoroutine("AddProcess");
            }
        }
    }

    /// <summary>
    /// For gold, the message's "#r" becomes a newline. Confirming saves the UI state, hides and
    /// records this panel, and opens the diamond purchase with SetUpUseCount as its callback.
    /// </summary>
    void LackReminder(int type)
    {
        if (type == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81019"));
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81020").Replace("#r","\n"), delegate()
            {
                CSUISkipMgr.f_instance.BeginSaveUIState();
                gameObject.SetActive(false);
                CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);
                BuyDiamond.GetInst().ShowPanel(HeroListPanel.GetInst().weaponPanel.SetUpUseCount);
            }, 0);
        }
    }

    /// <summary>
    /// Sends useCount units: mode 1 spends items and mode 2 spends gold. Nothing is sent at star
    /// LimitLevel-1. A message is shown instead when PanelState is 1, 2 or 3.
    /// </summary>
    void StarUpFuction(int type,int useCount)
    {
        AudioHelper.GetInst().PlayEffect(19);
        if (HeroListPanel.GetInst().weaponPanel.WeaponStar == (HeroListPanel.GetInst().weaponPanel.LimitLevel - 1))
        {
            return;
        }

        if (HeroListPanel.GetInst().weaponPanel.PanelState == 1 || HeroListPanel.GetInst().weaponPanel.PanelState == 2 || HeroListPanel.GetInst().weaponPanel.PanelState == 3)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81021"));
            return;
        }
        if (type == 0)
        {
            CommonCommand.ExecuteShort(
                                        Client2ServerList.GetInst().C2S_HERO_WEAPON_UP_EXP,
                                        new System.Collections.ArrayList() 
                                        {
                                            RoleData.m_iRoleId,
                                            HeroListPanel.GetInst().weaponPanel.m_HeroInfo.iListID,
                                            1, //1代表消耗道具
                                            useCount
                                        },
                                        true, false);
        }
        else
        {
            CommonCommand.ExecuteShort(
                                        Client2ServerList.GetInst().C2S_HERO_WEAPON_UP_EXP,
                                        new System.Collections.ArrayList() 
                                        {
                                            RoleData.m_iRoleId,
                                            HeroListPanel.GetInst().weaponPanel.m_HeroInfo.iListID,
                                            2,
                                            useCount
                                        },
                                        true, false);
        }
    }

    /// <summary>
    /// The loop adds 0.2 to time per 0.1 s wait, so checks run at time 0, 0.2 and then 0.4. A
    /// release seen before 0.4 counts as a tap and sends 1 unit. After that, each pass adds one
    /// unit of experience locally until release, full experience or lack of funds, and then sends
    /// sumCount.
    /// </summary>
    IEnumerator AddProcess()
    {
        m_bIsDown = true;
        float addExp = clickType == 0? singleItemExp: singleGoldExp;
        float time = 0;
        sumCount = 0;
        while (true)
        {
            if (time <= 0.3f && !isClick)
            {
                yield return new WaitForSeconds(0.01f);
                StarUpFuction(clickType, 1);
                StopCoroutine("AddProcess");
                m_bIsDown = false;
            }
            if (time > 0.3f)
            {
                // Affordability counts the unit about to be added. For example, with ItemUpNeed 5
                // and 12 items owned, sumCount can reach 2 but not 3.
                if (isClick && (HeroListPanel.GetInst().weaponPanel.CurrentExp < HeroListPanel.GetInst().weaponPanel.SumExp) &&((clickType == 0 && (sumCount + 1) * ItemUpNeed <= ItemData.GetItemInfo(LvUpUseItemId).iHaveNum)||
                    (clickType == 1 && (sumCount + 1) * GoldUpNeed <= RoleData.GoldNum)))
                {
                    sumCount++;
                    yield return new WaitForSeconds(0.01f);
                    HeroListPanel.GetInst().weaponPanel.CurrentExp += addExp;
                    HeroListPanel.GetInst().weaponPanel.RefreshProgressVal();
                }
                else
                {
                    if (isClick && (HeroListPanel.GetInst().weaponPanel.CurrentExp < HeroListPanel.GetInst().weaponPanel.SumExp))
                    {
                        // Shows the shortage message only while still held with room left, so
                        // running out of funds is the cause.
                        LackReminder(clickType);
                    }
                    // A release with nothing built up still sends one unit. Otherwise the built-up
                    // total is sent.
                    StarUpFuction(clickType, (sumCount == 0 && !isClick) ? 1 : sumCount);
                    yield return new WaitForSeconds(0.01f);
                    StopCoroutine("AddProcess");
                    m_bIsDown = false;
                }
            }
            yield return new WaitForSeconds(0.1f);
            time += 0.2f;
        }
    }

    public void ResetInitData()
    {
        ItemUpNeed = 0;
        GoldUpNeed = 0;
    }

    /// <summary>
    /// Keeps the old values unless WeaponStar lies in 0..LimitLevel-1, which are the keys of
    /// WeaponMath_Common.
    /// </summary>
    public void SetSingleExp()
    {
        if (HeroListPanel.GetInst().weaponPanel.WeaponStar > -1 &&
            HeroListPanel.GetInst().weaponPanel.WeaponStar < HeroListPanel.GetInst().weaponPanel.LimitLevel)
        {
            singleItemExp = int.Parse(ConfigData.GetValue("WeaponMath_Common", HeroListPanel.GetInst().weaponPanel.WeaponStar.ToString(), "ItemExp"));
            singleGoldExp = int.Parse(ConfigData.GetValue("WeaponMath_Common", HeroListPanel.GetInst().weaponPanel.WeaponStar.ToString(), "GoldExp"));
        }
    }

    /// <summary>
    /// Reads the model path for the current WeaponId. When it differs from pathStr, or is empty,
    /// the old model is destroyed and the new one is placed under m_ModelTrans.
    /// </summary>
    public void LoadWeaponModel()
    {
        string path = ConfigData.GetValue("Weapon_Common", HeroListPanel.GetInst().weaponPanel.WeaponId.ToString(), "ModelPath");
        if (pathStr == null || path == string.Empty || pathStr != path)
        {
            pathStr = path;
            GameObject model = CSPrefabMgr.f_instance.CreateGameObjectByPath(pathStr);
            if (m_ModelObj != null)
            {
                Destroy(m_ModelObj);
            }
            if (model != null)
            {
                m_ModelObj = model;
                Transform transform = m_ModelObj.transform;
                transform.SetParent(m_ModelTrans);
                transform.localPosition = m_ModelPos;
                transform.localScale = m_ModelScale;
                // Layer 5 is Unity's built-in UI layer.
                transform.gameObject.layer = 5;
            }
        }
    }
    public void SetUpBtnTxt()
    {
        // Puts the per-unit experience into each button's label text.
        m_PropUpBtnTxt.text = string.Format(ConfigData.GetStaticText(HeroListPanel.GetInst().weaponPanel.m_HeroInfo.iWeaponStar <= -1 ? "81017" : "81017"), singleItemExp);
        m_GoldUpBtnTxt.text = string.Format(ConfigData.GetStaticText(HeroListPanel.GetInst().weaponPanel.m_HeroInfo.iWeaponStar <= -1 ? "81018" : "81018"), singleGoldExp);
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetHoldProp()
    {
        m_PropNumTxt.text = "x" + ItemUpNeed.ToString();
        // A missing item record counts as zero owned. The cost turns red when the player cannot
        // afford one unit.
        m_PropNumTxt.color = (ItemData.GetItemInfo(LvUpUseItemId) != null ? ItemData.GetItemInfo(LvUpUseItemId).iHaveNum : 0) >= ItemUpNeed ? Color.white : Color.red;

        m_GoldNumTxt.text = "x" + GoldUpNeed.ToString();
        m_GoldNumTxt.color = RoleData.GoldNum >= GoldUpNeed ? Color.white : Color.red;
    }
}
