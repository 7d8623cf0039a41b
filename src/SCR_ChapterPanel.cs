/*
 * Drives the chapter-selection screen. It builds fifteen zone items from the State_Common config,
 * marks each one open or locked, highlights and scrolls to the newest chapter, and switches one
 * ScrollRect between a main zone container and an activity container. Awake runs InitZone once, so
 * _ZoneArr and m_KeyID are filled before ShowInfo, the click handlers or the guide helpers index
 * them. ShowInfo then refreshes the lock states, guide markers, newest-chapter animation, scroll
 * position and button masks, in that order. The CapitalWar, FarCampaign and Mimic buttons save the
 * UI state through CSUISkipMgr before handing off to their panels, so back navigation can return
 * here.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using GameLogic.Load;
using DG.Tweening;
using Assets.Code.UI.Common;

public class SCR_ChapterPanel : MonoBehaviour
{
    public static bool b_ToAcquire = false;

    public UnityEngine.UI.Button _BackBtn;
    public UnityEngine.UI.Button _ExitBtn;
    public UnityEngine.UI.Image MainPanel;

    public UnityEngine.UI.ScrollRect _ScrollRect;
    public GameObject _goMainCon;
    public GameObject _goActivCon;

    public UnityEngine.UI.Button _CapitalWarBtn;

    public UnityEngine.UI.Button _FarCampaignBtn;

    public UnityEngine.UI.Button _MimicBtn;
    public Text CapitalText;
    public Text FarCampaignText;
    public Text MimicText;

    public GameObject _goCapitalWarBtnMask;
    public GameObject _goFarCampaignBtnMask;
    public GameObject _goMimicBtnMask;

    public UnityEngine.UI.Image JingQingQiDai;
    /// <summary>
    /// InitZone replaces this array with fifteen freshly appended items and destroys any items
    /// assigned in the inspector first.
    /// </summary>
    public ZoneItem[] _ZoneArr = null;

    public static SCR_ChapterPanel inst;

    private ZoneItem m_AreaObj = null;
    /// <summary>
    /// True shows _goMainCon and false shows _goActivCon; ChangePanel applies the value to both
    /// containers and to the ScrollRect.
    /// </summary>
    bool m_bTagPanel = true;
    /// <summary>
    /// Static and written only by ShowInfo, so it keeps the last type passed in even after the
    /// panel is destroyed.
    /// </summary>
    public static int m_Type = 1;
    List<GameObject> lstPanel = new List<GameObject>();
    /// <summary>
    /// Keys of the State_Common table, copied in the dictionary's enumeration order; entry i is the
    /// zone id of _ZoneArr[i] and of the index passed to OnClickFun.
    /// </summary>
    private List<string> m_KeyID;
    private int m_CurAreaIndex = 0;

    public static SCR_ChapterPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        // Set here and cleared in OnDestroy, so GetInst returns null before this panel wakes and
        // after it is destroyed.
        inst = this;
        _BackBtn.onClick.AddListener(OnBackFun);
        _ExitBtn.onClick.AddListener(OnExitFun);
        _FarCampaignBtn.onClick.AddListener(OnFarCampaign);
        _MimicBtn.onClick.AddListener(OnEmpyreanAge);
        _CapitalWarBtn.onClick.AddListener(OnCapatial);

        InitZone();

      
        // m_bTagPanel still holds its initial true here, so the main zone container starts
        // visible.
        _goMainCon.SetActive(m_bTagPanel);
        _goActivCon.SetActive(!m_bTagPanel);

        CapitalText.text = ConfigData.GetStaticText("81029");
        FarCampaignText.text = ConfigData.GetStaticText("81030");
        MimicText.text = ConfigData.GetStaticText("81031");
        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
        JingQingQiDai.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/jingqingqida");
    }

    public void UpdataStarAwardEffectByID(int uZoneID)
    {
        for(int i = 0; i < _ZoneArr.Length; i++)
        {
            // Stops at the first zone with that id, so only one item refreshes its star-award
            // effect.
            if(_ZoneArr[i].m_ZoneID == uZoneID)
            {
                _ZoneArr[i].UpdataStarAwardEffect();
                break;
            }
        }
    }

    // 初始化区域
    public void InitZone()
    {
        // 删除
        int nIndex = 0;
        // Unity's Destroy is deferred to the end of the frame, so the old items linger until then
        // while the new ones are appended.
        if (_ZoneArr.Length > 0)
        {
            for (nIndex = 0; nIndex < _ZoneArr.Length; nIndex++)
            {
                Destroy(_ZoneArr[nIndex].gameObject);
            }
        }

        // 初始化
        m_KeyID = new List<string>(ConfigData.GetValue("State_Common").m_Data.Keys);
        // The count is fixed at fifteen, so State_Common needs at least fifteen keys or
        // m_KeyID[nIndex] goes out of range.
        _ZoneArr = new ZoneItem[15];
        for (nIndex = 0; nIndex < _ZoneArr.Length; nIndex++)
        {
            // Each zone is a new row appended through the UGUIList on _goMainCon, so zones always
            // live under the main container.
            ZoneItem item = (_goMainCon.GetComponent<UGUIList>().Append()).GetComponent<ZoneItem>();
            _ZoneArr[nIndex] = item;
            _ZoneArr[nIndex]._Index = nIndex;
            _ZoneArr[nIndex].m_ZoneID = int.Parse(m_KeyID[nIndex]);
            _ZoneArr[nIndex].ShowInfo();
           
        }

    }

    public void InitZoneID()
    {
        int nIndex = 0;
        int uStarCon = 0;
        int uZoneID = 0;
        for (nIndex = 0; nIndex < _ZoneArr.Length; nIndex++)
        {
            uZoneID = int.Parse(m_KeyID[nIndex]);
            // ChaperConditions names the chapter that must be cleared first, and -1 means the zone
            // has no prerequisite.
            uStarCon = int.Parse(ConfigData.GetValue("State_Common", uZoneID.ToString(), "ChaperConditions"));

            ChaperInfo adventureInfo = BattleData.GetChaperInfo(uStarCon);
            // The zone is open when it has no prerequisite or the prerequisite chapter has at
            // least one star. For example, a condition of 105 whose chapter has iStar 2 opens the
            // zone, while iStar 0 or no record locks it. OnClickFun applies the same rule.
            if ((uStarCon == -1) || (adventureInfo != null && adventureInfo.iStar > 0))
            {
                _ZoneArr[nIndex].InitChapterState(true);		
            }
            else
            {
                _ZoneArr[nIndex].InitChapterState(false);
            }
        }

    }

    // 进入攻城战
    void OnCapatial()
    {
        // Saving the state before the panel hides and is recorded as closed lets CSUISkipMgr
        // reopen it on back navigation.
        CSUISkipMgr.f_instance.BeginSaveUIState();

        gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(gameObject);

        AudioHelper.GetInst().PlayEffect(18);
        CapitalWarPanel.GetInst().ShowInfo(true);
        SCR_GuideUIEffect.ShowGuide(_CapitalWarBtn.gameObject, false, true, GuideType.eGT_Normal, null);
        // 开启攻城战
        Lock.OnClickCheckLock(51);
    }


 

    // 进入八面玲珑
    void OnFarCampaign()
    {
        // With iCpId at 0 the click does nothing: no sound, no state save, and the panel stays
        // open.
        if (BattleData.m_EightFigureInfo.iCpId != 0)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();

            AudioHelper.GetInst().PlayEffect(18);
            CSUISkipMgr.f_instance.RecordClosedUI(gameObject);

            gameObject.SetActive(false);
            EightFigurePanel.GetInst().ShowInfo(false);
            SCR_GuideUIEffect.ShowGuide(_FarCampaignBtn.gameObject, false, true, GuideType.eGT_Normal, null);
            // 开启八面玲珑
            Lock.OnClickCheckLock(50);
        }
    }

    // 进入镜中世界
    void OnEmpyreanAge()
    {
        // A lock state of 0 shows the reminder built from the BattleID of row 64 in
        // EnterLock_Common and leaves before any guide or UI-state step runs.
        if (Lock.CheckLockState(64) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "64", "BattleID"), "0");
            return;
        }
        
        SCR_GuideUIEffect.ShowGuide(_MimicBtn.gameObject, false, true, GuideType.eGT_Normal, null);
        // 开启镜中世界
        Lock.OnClickCheckLock(64);

        CSUISkipMgr.f_instance.BeginSaveUIState();

        // Unlike the other two modes, this panel is neither hidden nor recorded as closed here;
        // only the UI state is saved.
        MainBattleNewPanel.GetInst().ShowPanel();


        AudioHelper.GetInst().PlayEffect(18);
    }

    public void OnActivity()
    {
        // The masks are refreshed before the click-state check, so they update even when the
        // switch itself is blocked.
        CheckEveryActivityLimit();

        if (!SelectLogoBtn.GetInst().m_bBtnClickState)
        {
            return;
        }

        // Switches to the activity container; ChangePanel then swaps the visible container and the
        // ScrollRect content.
        m_bTagPanel = false;

        AudioHelper.GetInst().PlayEffect(10);
        ChangePanel();

        SCR_GuideUIEffect.ShowGuide(MainScenePanel.GetInst()._YanXiBtn.gameObject, false, true, GuideType.eGT_Normal, null);
        // 开启演戏、节日BOSS
        Lock.OnClickCheckLock(52);
        Lock.OnClickCheckLock(54);
        Lock.OnClickCheckLock(69);
    }
    public void OnMainLint()
    {
        if (!SelectLogoBtn.GetInst().m_bBtnClickState)
        {
            return;
        }
        m_bTagPanel = true;
        AudioHelper.GetInst().PlayEffect(10);
        ChangePanel();

    }

    public void OnClickFun(int m_uIndex)
    {
        int uAreaId = int.Parse(m_KeyID[m_uIndex]);
        int uStarCon = int.Parse(ConfigData.GetValue("State_Common", uAreaId.ToString(), "ChaperConditions"));

        // The battle type is reset to 0 even when the zone turns out to be locked.
        SceneInit.m_iBattleType = 0;

        ChaperInfo adventureInfo = BattleData.GetChaperInfo(uStarCon);

        if ((uStarCon == -1) || (adventureInfo != null && adventureInfo.iStar > 0))
        {
            m_AreaObj = _ZoneArr[m_uIndex];
            OnAlphaFun();
        }
        else
        {
			// Locked zones only show static text 30030 in a message box; m_AreaObj keeps its
			// previous value.
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30030"), null, 2, 100, null);
        }

    }

    void OnAlphaFun()
    {
        // 界面打开
        m_AreaObj.OnClickFun(null);

        // Runs after the zone's own click handler, so any coroutine this panel started stops once
        // a zone opens.
        StopAllCoroutines();
    }

    public void SetBackMapPos()
    {

    }
    void ShowMapCon()
    {
        // Only cancels any pending Invoke of this same method.
        CancelInvoke("ShowMapCon");
    }

    public void ShowInfo(int nType, bool bMain = true)
    {
        // Set first so that the final ChangePanel call uses the requested container.
        m_bTagPanel = bMain;

        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);

        // Lock states must be refreshed before the newest chapter is highlighted, since both read
        // the same zone items.
        InitZoneID();

        CheckGuide();

        m_Type = nType;
        m_CurAreaIndex = 0;

        ShowNewestChapter();
        ShowNewestPos();

        CheckEveryActivityLimit();

        // OnActivity can return early when clicks are disabled. m_bTagPanel was already set from
        // bMain, so the ChangePanel below still shows the activity container.
        if (!m_bTagPanel)
        {
            OnActivity();
        }

        ChangePanel();
    }

    void CheckEveryActivityLimit()
    {
        // Each mask covers its button while that button's lock state is zero or less.
        _goCapitalWarBtnMask.SetActive(Lock.CheckLockState(51) <= 0);
        _goFarCampaignBtnMask.SetActive(Lock.CheckLockState(50) <= 0);
        _goMimicBtnMask.SetActive(Lock.CheckLockState(64) <= 0);
    }

    void ShowNewestPos()
    {
        int nIndex = 0;
        // Each zone takes 278 units plus 10 of spacing, so fWidth / _ZoneArr.Length is 288 per
        // zone. With the newest chapter at index 3, the container moves to x = -864.
        float fWidth = 278 * _ZoneArr.Length + 10 * _ZoneArr.Length;
        for (int i = 0; i < _ZoneArr.Length; i++)
        {
            // Matches against the last entry of m_ChaperArr; the loop does not break, so the last
            // matching index wins.
            if (_ZoneArr[i].m_ZoneID == BattleData.m_ChaperArr[BattleData.m_ChaperArr.Count - 1].iZoneID)
            {
                nIndex = i;
            }
        }

        // With fifteen zones, the container scrolls only for indices 1 to 11; index 0 or the last
        // three leave the position as it is.
        if (nIndex > 0 && nIndex <= _ZoneArr.Length - 4)
        {
            _goMainCon.transform.localPosition = new Vector2(-(nIndex * (fWidth / _ZoneArr.Length)), _goMainCon.transform.localPosition.y);
        }

    }

    void ShowNewestChapter()
    {
        int uStarCon = BattleData.GetNewestChapter();

        // -1 enables the animation only on the first zone and leaves the other zones' animation
        // and colour untouched.
        if (uStarCon == -1)
        {
            _ZoneArr[0].m_CurAni.enabled = true;
        }
        else
        {
            for (int i = 0; i < _ZoneArr.Length; i++)
            {
                _ZoneArr[i].m_CurZoneImg.color = Color.white;
                // Every zone is reset to white, and only the zone whose id equals the newest
                // chapter keeps its animation running.
                _ZoneArr[i].m_CurAni.enabled = (_ZoneArr[i].m_ZoneID == uStarCon);
            }
        }
    }

    public void ChangePanel()
    {
        _goMainCon.gameObject.SetActive(m_bTagPanel);
        _goActivCon.gameObject.SetActive(!m_bTagPanel);

        // The ScrollRect's content must follow the visible container, or dragging would move the
        // hidden one.
        _ScrollRect.content = m_bTagPanel ? _goMainCon.GetComponent<RectTransform>() : _goActivCon.GetComponent<RectTransform>();
    }

    public void OnBackFun()
    {
        AudioHelper.GetInst().PlayEffect(9);

        // Back returns to the state saved by the last BeginSaveUIState, while OnExitFun resets to
        // the main scene's hero panel state.
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void ForceClose()
    {
        gameObject.SetActive(false);
    }
    public void OnExitFun()
    {
        AudioHelper.GetInst().PlayEffect(9);

        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
    }



    /// 设置新手引导位置
    ////////////////////////////////////////////////
    public void CheckGuide()
    {
        // 攻城玩法
        if (_CapitalWarBtn != null)
            Lock.CheckLock(51, _CapitalWarBtn.gameObject, new Vector3(20, 60, 0));

        // 八面玲珑
        if (_FarCampaignBtn != null)
            Lock.CheckLock(50, _FarCampaignBtn.gameObject, new Vector3(20, 60, 0));

        // 镜中世界
        if (_MimicBtn != null)
            Lock.CheckLock(64, _MimicBtn.gameObject, new Vector3(20, 60, 0));

        // 回廊
        if (_ZoneArr[0] != null)
        {
            // Lock ids 80, 85 and 90 all anchor their guide marker on the first zone item at the
            // same offset used for the mode buttons.
            Lock.CheckLock(80, _ZoneArr[0].gameObject, new Vector3(20, 60, 0));
            Lock.CheckLock(85, _ZoneArr[0].gameObject, new Vector3(20, 60, 0));
            Lock.CheckLock(90, _ZoneArr[0].gameObject, new Vector3(20, 60, 0));
        }
    }

    public void LockGuide()
    {
        // Consumes the first-zone guide steps set up in CheckGuide, then points the guide effect
        // at that zone.
        Lock.OnClickCheckLock(80);
        Lock.OnClickCheckLock(85);
        Lock.OnClickCheckLock(90);

        SCR_GuideUIEffect.ShowGuide(_ZoneArr[0].gameObject, false, true, GuideType.eGT_Normal, null);
    }
    public ZoneItem GetZoneItemByID(int zoneID)
    {
        ZoneItem zone = new ZoneItem();
        for (int i = 0; i < _ZoneArr.Length; i++)
        {
            // Returns the first zone whose id matches and stops scanning.
            if (zoneID == _ZoneArr[i].m_ZoneID)
            {
                zone = _ZoneArr[i];
                break;

            }

        }

        return zone;

    }
}
