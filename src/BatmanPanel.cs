/*
 * Shows the BatmanInfo entries from BatmanData one page at a time, with a 3D model of the selected
 * entry and buttons for leveling up and recruiting. Static members (BatmanRes, IsAutoRecruit, the
 * soldier counts) are read or set without an instance, but their setters reach the panel through
 * GetInst, which only returns it once Start has run. Open resets the selection to DefaultInfo, and
 * the PageIndex setter picks ClickedInfo and calls SetData, which restores the auto-recruit flag
 * and reloads the model. A level-up click snapshots the current stats, and EffectCtrl later diffs
 * against that snapshot to show floating gain and loss text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameLogic;
using Assets.Code.SaveData;
using System.Collections.Generic;
using System.Text;

public class BatmanPanel : MonoBehaviour
{
    public GameObject Panel;
    public GameObject LeftArrow;
    public GameObject RightArrow;
    public GameObject RedPoint;
    public GameObject LevelUpBtn;
    public GameObject MubingBtn;
    public GameObject AutoMubing;
    public GameObject MubingMark;
    public GameObject BackBtn;
    /// <summary>
    /// Stats of ClickedInfo captured just before a level-up request; EffectCtrl subtracts them from
    /// the current values to get the change.
    /// </summary>
    float oldAtk;
    float oldDefence;
    float oldHp;
    const int Atk = 0;
    const int Dfc = 1;
    const int Hp = 2;
    const int Critical = 3;
    const int Block = 4;
    /// <summary>
    /// First entry with iIsShow == 1 seen by EventCtrl; it is only assigned while null, so later
    /// calls keep the first one found.
    /// </summary>
    BatmanInfo DefaultInfo;
    BatmanInfo ClickedInfo;
    public GameObject ModelCamera;
    public Transform ModelPos;
    BatmanMask Mask;

    Transform _transform;
    static BatmanPanel m_inst;
    GameObject Model;
    public static int ProvisionNeed;
    /// <summary>
    /// Read from config in Start; MubingBtn is shown only while SoldierCount is below it, and
    /// ExchangeRect caps the amount at LimitCount - SoldierCount.
    /// </summary>
    public static int LimitCount;
    public static int SoldierCount;
    public static bool isShowRedPoint;
    PanelTween panelTween;
    int Tag;

    void Awake()
    {
        _transform = transform;
        panelTween = new PanelTween(Panel);
    }


    /// <summary>
    /// Every set updates the mark and writes the value to save data under a key built from the role
    /// id, the same key SetData reads back.
    /// </summary>
    public static bool IsAutoRecruit
    {
        get
        {
            return isAutoRecruit;
        }
        set
        {
            isAutoRecruit = value;
            GetInst().MubingMark.gameObject.SetActive(isAutoRecruit);
            CSSaveData.saveData(string.Format("AutoRecruit{0}", RoleData.m_iRoleId), isAutoRecruit.ToString(), "逻辑数据");
        }
    }
    static bool isAutoRecruit;
    static bool result;
    /// <summary>
    /// A true value refreshes ClickedInfo through EventCtrl and redraws it; EffectCtrl runs for
    /// both true and false, so the stat diff is shown either way.
    /// </summary>
    public static bool BatmanRes
    {
        get
        {
            return result;
        }
        set
        {
            result = value;
            if (value)
            {
                BatmanPanel inst = GetInst();
                inst.EventCtrl();
                inst.SetData();
            }
            GetInst().EffectCtrl();
        }
    }
    int _pageIndex;
    /// <summary>
    /// Out-of-range values return early and change nothing; with 3 entries, 3 or -1 is ignored, 0
    /// hides the left arrow and 2 hides the right one.
    /// </summary>
    public int PageIndex
    {
        get
        {
            return _pageIndex;
        }
        set
        {
            List<BatmanInfo> _infos = BatmanData.GetAll();
            if (value > _infos.Count - 1 || value < 0) return;
            LeftArrow.gameObject.SetActive(value > 0);
            RightArrow.gameObject.SetActive(!(value == _infos.Count - 1));
            _pageIndex = value;
            ClickedInfo = _infos[_pageIndex];
            SetData();
        }
    }
    public static BatmanPanel GetInst()
    {
        return m_inst;
    }
	void Start ()
    {
        // Set here rather than in Awake, so GetInst and the static setters that use it return null
        // before Start.
        m_inst = this;
        gameObject.SetActive(false);
        // int.Parse throws if the config value is not an integer.
        LimitCount = int.Parse(ConfigData.GetValue("InitValues_Common", "INIT_SOLDIER", "Value"));
        Mask = BatmanMask.GetInst();
        EventCtrl();
        BaseData.GetInst().SetBackBtnFun(BackBtn);
    }

    private void OnMubingClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonBtn);
        ExchangeRect.GetInst().Open();
    }


    private void OnAutoMubingClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClick);
        IsAutoRecruit = !IsAutoRecruit;
    }

    private void OnPageCtrl(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClick);
    }
    private void OnBackClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClose);
    }
    /// <summary>
    /// 设置武将信息
    /// </summary>
    public void SetData()
    {
        // Nothing is drawn until an entry has been selected.
        if (ClickedInfo == null) return;
        // A missing save value turns auto-recruit on; otherwise the "True"/"False" text written by
        // the IsAutoRecruit setter is parsed back. Either way the setter writes the value again.
        if (CSSaveData.GetData(string.Format("AutoRecruit{0}", RoleData.m_iRoleId)) != string.Empty)
        {
            IsAutoRecruit = bool.Parse(CSSaveData.GetData(string.Format("AutoRecruit{0}", RoleData.m_iRoleId)));
        }
        else
        {
            IsAutoRecruit = true;
        }

        MubingBtn.gameObject.SetActive(SoldierCount < LimitCount);

        LoadModel();
    }

    private void LoadModel()
    {
        // The old model is destroyed after a short delay, so for that moment the old and new
        // models both exist.
        if (Model != null)
            Destroy(Model, 0.001f);
        // Loads the prefab named by sModel, gives it a capsule collider and parents it at the
        // local origin of ModelPos.
        Model = (GameObject)Instantiate(Resources.Load(ClickedInfo.sModel) as GameObject);
        CapsuleCollider capusle = Model.AddComponent<CapsuleCollider>();
        capusle.radius = 1;
        capusle.height = 2;
        capusle.center = new Vector3(0, 0.85f, 0);
        Model.transform.SetParent(ModelPos);
        Model.transform.localPosition = Vector3.zero;
        Model.transform.localRotation = new Quaternion(0, 0, 0, 0);
        Model.transform.localScale = Vector3.one;
        ModelCamera.SetActive(true);
    }
    /// <summary>
    /// 事件控制
    /// </summary>
    private void EventCtrl()
    {
        List<BatmanInfo> _infos = BatmanData.GetAll();
        int index = CalcIndex(_infos);
        for (int i = 0; i < _infos.Count; i++)
        {
            BatmanInfo info = _infos[i];
            int tmpIndex = i - index;
            tmpIndex = tmpIndex < 0 ? 0 : tmpIndex;
            if (info.iIsShow == 1)
            {
                if (DefaultInfo == null)
                {
                    DefaultInfo = info;
                }
                if (ClickedInfo != null && ClickedInfo.iListID == info.iListID)
                {
                    ClickedInfo = info;
                }
            }
        }
    }

    private void OnLevelUpClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioEffectList.f_CommonClick);
        // Needs the batman level below the role level and enough coins for the current level's
        // provisions; the lack of coins offers a coin purchase through the message box callback.
        if (RoleData.m_iBatmanLv < RoleData.RoleLv)
        {
            if (RoleData.CoinNum >= BatmanData.GetBatmanProvisions(ClickedInfo.iLevel))
            {
                // The snapshot has to be taken before the request is sent, because EffectCtrl
                // compares against it once the result arrives.
                oldAtk = ClickedInfo.fAttack;
                oldDefence = ClickedInfo.fDefence;
                oldHp = ClickedInfo.iHp;
                ArrayList args = new ArrayList() { RoleData.m_iRoleId,ClickedInfo.iListID};
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATMAN_LEVEL_UP, args, true, false);
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60054"), () =>
                {
                    DiamondToRes.GetInst().ShowByType("Coin");
                }, 0);
            }
                
        }
        else
        {
            ShowInfo(ConfigData.GetStaticText("40091"));
        }
    }
    /// <summary>
    /// Counts the hidden entries (iIsShow == 0); for flags [0, 1, 0, 1] it returns 2.
    /// </summary>
    private int CalcIndex(List<BatmanInfo> Infos)
    {
        int index = 0;
        for (int j = 0; j < Infos.Count; j++)
        {
            if (Infos[j].iIsShow == 0)
                index++;
        }
        return index;
    }

    /// <summary>
    /// Gains go into sb with an explicit "+", and losses go into sbSub, where the negative number
    /// already carries its minus sign. For example, attack 120 against a snapshot of 100 gives
    /// "label+20". Unchanged stats append nothing.
    /// </summary>
    public void EffectCtrl()
    {
        StringBuilder sb = new StringBuilder();
        StringBuilder sbSub = new StringBuilder();
        float attackAdd = ClickedInfo.fAttack - oldAtk;
        float defenceAdd = ClickedInfo.fDefence - oldDefence;
        float hpAdd = ClickedInfo.iHp - oldHp;
        if (attackAdd > 0)
        {
            sb.AppendLine(string.Format("{1}+{0}", attackAdd, ConfigData.GetStaticText("40058")));
        }
        else if (attackAdd < 0)
        {
            sbSub.AppendLine(string.Format("{1}{0}", attackAdd, ConfigData.GetStaticText("40058")));
        }
        if (defenceAdd > 0)
        {
            sb.AppendLine(string.Format("{1}+{0}", defenceAdd, ConfigData.GetStaticText("40059")));
        }
        else if (defenceAdd < 0)
        {
            sbSub.AppendLine(string.Format("{1}{0}", defenceAdd, ConfigData.GetStaticText("40059")));
        }
        if (hpAdd > 0)
        {
            sb.AppendLine(string.Format("{1}+{0}", hpAdd, ConfigData.GetStaticText("40057")));
        }
        else if (hpAdd < 0)
        {
            sbSub.AppendLine(string.Format("{1}{0}", hpAdd, ConfigData.GetStaticText("40057")));
        }
        float time = 0.5f;
        // With any loss, the red text shows first for 0.5 seconds and then passes the gains text
        // to OnTextBaginEffect; otherwise the blue gains text shows at once, and it is empty if
        // nothing changed.
        if (sbSub.Length > 0)
        {
            SCR_TextEffect.f_instance.ShowTextEffect(sbSub.ToString(), new Vector3(5, -40), HeroListPanel2nd.GetInst().gameObject, ETextColor.e_Red, time, OnTextBaginEffect, sb.ToString());
        }
        else
        {
            OnTextBaginEffect(sb.ToString());
        }
    }
    /// <summary>
    /// Receives the gains text as an object from the text effect callback and casts it back to
    /// string.
    /// </summary>
    void OnTextBaginEffect(object go)
    {
        SCR_TextEffect.f_instance.ShowTextEffect((string)go, new Vector3(5, -40), HeroListPanel2nd.GetInst().gameObject, ETextColor.e_Blue, 0);
    }
    private void ShowInfo(string info)
    {
        MsgBoxPanel.GetInst().ShowInfo(info, null, 2);
    }
    public void Open()
    {

        // When the lock check returns 0, a reminder is shown and the panel stays closed.
        if (Lock.OnClickCheckLock(9) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }

        // Resets to the first visible entry, and PageIndex moves to that entry's position in the
        // full list.
        ClickedInfo = DefaultInfo;
        // If no entry is shown, FindIndex gives -1 and Max turns it into 0; with an empty list the
        // setter rejects 0 and leaves the page unchanged.
        PageIndex = Mathf.Max(0, BatmanData.GetAll().FindIndex(x => x.iIsShow == 1));
        gameObject.SetActive(true);
        RedPointCtrl();
        // Close pops this same transform, so each Open must be matched by a Close to keep the
        // panel stack balanced.
        PanelStackManager.PushPanel(_transform);
        // Resource depth stays at 53 while the panel is open, and Close puts it back to 0.
        MainScenePanel.GetInst().SetResouceDepth(53, true, 0);


    }

    public void RedPointCtrl()
    {
        RedPoint.gameObject.SetActive(isShowRedPoint);
    }

    public void Close()
    {
        Destroy(Model, 0.001f);
        ModelCamera.SetActive(false);
        gameObject.SetActive(false);
        PanelStackManager.PopPanel(_transform);
        MainScenePanel.GetInst().SetResouceDepth(0, false, 0);
    }
}
