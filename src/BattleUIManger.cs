/*
 * Battle UI root held as a static singleton. Awake loads the skill-note texts, sets the
 * guided-battle flag and power setup for the battle type, and creates the damage-number and
 * guide-dialogue pools. The other methods handle notes, pausing, auto fight and the opening sound
 * through global flags on MainController and CharacterInMap.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Assets.Code.UI.Common;

public class BattleUIManger : MonoBehaviour {

    public GameObject m_objSkillMsgUIParent;

    public GameObject _SceneShade;
    public GameObject _DamageNumParent;
    public GameObject _GuideDialogueParent;
    //画布
    public Canvas _Canves;
    //摄像机
    public Camera _Camera;

    public List<GameObject> _lstHideSceneShadeObj;
    private bool bNewHand = false;
    public GameObject NewHandObj;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before the panel wakes and
    /// after it is destroyed.
    /// </summary>
    static public BattleUIManger inst;

    private List<string> listSkillNote = new List<string>();

    public static BattleUIManger GetInst()
    {
        return inst;
    }

    private void OnDestroy()
    {
        inst = null;

    }


    private void Awake()
    {
        inst = this;
        // Order matters because ShowNote(int) indexes this list by code. Index 6 holds text
        // "61021", indexes 7 to 15 hold "20006" to "20014", and a code outside 0 to 15 throws.
        listSkillNote.Clear();
        listSkillNote.Add(ConfigData.GetStaticText("20000"));
        listSkillNote.Add(ConfigData.GetStaticText("20001"));
        listSkillNote.Add(ConfigData.GetStaticText("20002"));
        listSkillNote.Add(ConfigData.GetStaticText("20003"));
        listSkillNote.Add(ConfigData.GetStaticText("20004"));
        listSkillNote.Add(ConfigData.GetStaticText("20005"));
        listSkillNote.Add(ConfigData.GetStaticText("61021"));
        listSkillNote.Add(ConfigData.GetStaticText("20006"));
        listSkillNote.Add(ConfigData.GetStaticText("20007"));
        listSkillNote.Add(ConfigData.GetStaticText("20008"));
        listSkillNote.Add(ConfigData.GetStaticText("20009"));
        listSkillNote.Add(ConfigData.GetStaticText("20010"));
        listSkillNote.Add(ConfigData.GetStaticText("20011"));
        listSkillNote.Add(ConfigData.GetStaticText("20012"));
        listSkillNote.Add(ConfigData.GetStaticText("20013"));
        listSkillNote.Add(ConfigData.GetStaticText("20014"));
        int iMapType = SceneInit.m_iBattleType;
        // Only battle type 0 can turn the guided flag on. Type 1 and every other type start power
        // setup with false.
        if (iMapType == 0)
        {
            bNewHand = Guide.CheckBattleGuide(iMapType);
            AddPowerManger.InitHeroAddPower(bNewHand);
        }
        else if (iMapType == 1)
        {
            bNewHand = false;
            AddPowerManger.InitHeroAddPower(false);
        }
        else
        {
            AddPowerManger.InitHeroAddPower(false);
        }
        SCR_GameObjectPool.CreateDamageNumPool();
        SCR_GameObjectPool.CreateGuideDialoguePool();

    }

    public void HideUIRoot()
    {
        // Deactivates the great-grandparent, so this object must sit three levels below the object
        // being hidden.
        transform.parent.parent.parent.gameObject.SetActive(false);
    }

    public void ShowNote(int iCode, FightBase fight, ref bool showNote)
    {
        // showNote is set only for this one code and character id; otherwise the caller's value
        // stays as passed.
        if (iCode == 14 && fight.m_CharData.m_iCharID == 1005)
        {
            print("没有使用GM无限技能时看到此信息@李明");
            showNote = true;
        }
        Assets.Code.UI.Common.CSSkillMsgUIMgr.f_instance.SetSkillMsgUI(m_objSkillMsgUIParent, listSkillNote[iCode]);
    }

    /// <summary>
    /// 跳转到新手手动指引
    /// </summary>
    /// <param name="iMsgId">策划配置表中的id</param>
    public void ShowNote(string iMsgId)
    {
        Assets.Code.UI.Common.CSSkillMsgUIMgr.f_instance.SetSkillMsgUI(m_objSkillMsgUIParent, ConfigData.GetStaticText(iMsgId));
    }

    public void ShowPanel(bool bShow)
    {
        this.gameObject.SetActive(bShow);
    }

    public void ShowTimiNote()
    {
        StopCoroutine("_ShowTimiNote");
        StartCoroutine(_ShowTimiNote());
    }

    IEnumerator _ShowTimiNote()
    {
        bool bNext = true;
        // Measures wall-clock time rather than scaled game time, so the one-second wait still ends
        // while timeScale is zero.
        DateTime nowtime = System.DateTime.Now;
        do
        {
            //显示1秒
            yield return null;
            DateTime time = System.DateTime.Now;
            if((time-nowtime).TotalSeconds >=(double)1.0)
            {
                bNext = false;
            }
        }
        while (bNext);
    }

    public void ResetCamSpeed()
    {

        MainController.bPauseGame = false;
    }

    public void AutoFighting(bool bAuto)
    {
        MainController.bIsAutoFighting = bAuto;
        SetAutoFight(bAuto);
    }

    public void SystemEvent()
    {
        // Ignored after game over or while the guide has paused play.
        if (MainController.bGameOver || NewHand.bPause)
        {
            return;
        }
        CSTimeScaleMgr.f_instance.IsPauseTime(true);
        Pause.GetInit().ShowPanel(true);
        SceneTime.b_IsPause = true;
        CharacterInMap.PauseHeros(Enum_EntitySide.Mine, true);
        MainController.bPauseGame = true;
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, false, false, false);
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.HERO, false, false, false);
    }

    private void SetAutoFight(bool bAuto)
    {
        // Mine heroes and Mine officials are handled by two coroutines that run side by side.
        StartCoroutine(_SetAutoFight(CharacterInMap.m_listHeroFightMine, bAuto));
        StartCoroutine(_SetAutoFight(CharacterInMap.m_listOfficialFightMine, bAuto));
    }

    IEnumerator _SetAutoFight(List<FightBase> list,bool bAuto)
    {
        if (bAuto)
        {
            for(int i = 0;i<list.Count;i++)
            {
                // Waits a single frame when time is stopped, then goes on.
                if (Time.timeScale == 0)
                {
                    yield return null;
                }
                // Stops part-way if auto fight is switched off during the stagger.
                if (!MainController.bIsAutoFighting)
                    yield break;
                if (list[i] == null)
                    continue;
                if (list[i].m_CharData == null)
                    continue;
                list[i].m_CharData.m_fViewRange = 100;
                if (list[i].m_bCenter)
                    list[i].ChangePower(0);
                // A scaled wait, so the half-second gap between units stretches while time is
                // slowed or stopped.
                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            // Turning auto fight off restores every unit's starting view range at once, with no
            // stagger.
            for (int index = 0; index < list.Count; ++index)
            {
                CharData charData = list[index].m_CharData;
                charData.m_fViewRange = charData.m_firstViewRange;
            }
        }
    }

    public bool NewHandFun()
    {
        // True only for a guided battle of type 0, and as a side effect NewHandObj is pointed at
        // this object.
        if (bNewHand)
        {
            NewHandObj = this.gameObject;
            if (SceneInit.m_iBattleType == 0)
            {
                return true;
            }
        }
        return false;
    }

    public void PlayFightBeginAni()
    {

        StartCoroutine(_playFightBeginAni());
    }

    IEnumerator _playFightBeginAni()
    {
        // The second effect plays from the first effect's completion callback and is skipped if
        // the game has ended by then.
        AudioHelper.GetInst().PlayEffect(53, 0f, delegate ()
        {
            if (!MainController.bGameOver)
            {
                AudioHelper.GetInst().PlayEffect(56, 0f, null, -1, 1f, 0f, 1f, true);
            }
            
        }, -1, 1f, 0f, 1f, false);
        yield return new WaitForSeconds(1f);
    }
}
