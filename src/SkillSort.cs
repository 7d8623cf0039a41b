/*
 * Keeps a singleton queue of fighters waiting for the skill camera animation, where the front
 * entry is the one that plays. Awake publishes the instance, and InitSkillSort must run before any
 * other call because it creates the list. PlaySkill adds a fighter only if it is absent and starts
 * the camera only if the camera is idle. SkillBeBreak removes an entry and waits 0.1 s before
 * starting the next one. SkillRemove replays the new front entry immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SkillSort : MonoBehaviour
{
    private static SkillSort m_Init;
    private List<FightBase> SkillList;
    public static SkillSort GetInst()
    {
        return m_Init;
    }

    void Awake()
    {
        m_Init = this;
    }

    void OnDestroy()
    {
        m_Init = null;
    }

    public void InitSkillSort()
    {
        SkillList = new List<FightBase>();
    }

    public void PlaySkill(FightBase Fight)
    {
        if (IsInList(Fight) == false)
        {
            SkillList.Add(Fight);
            if (MainController.m_CameraAniCallBack.m_bActive == false)
                MainController.m_CameraAniCallBack.RePlay(Fight, true);
        }
    }

    public void SkillBeBreak(FightBase Fight)
    {
        if (removeSkill(Fight))
        {
            // Stopping the coroutines cancels any pending delay, so repeated breaks leave only one
            // PlayNextSkill waiting.
            StopAllCoroutines();
            StartCoroutine(PlayNextSkill());
        }
    }

    public void SkillRemove(FightBase Fight)
    {
        SkillList.Remove(Fight);
        if (SkillList.Count > 0)
        {
            // This replays the front entry with false regardless of whether the camera is active.
            MainController.m_CameraAniCallBack.RePlay(SkillList[0], false);
        }
    }
    IEnumerator PlayNextSkill()
    {
        yield return new WaitForSeconds(0.1f);
        if (SkillList.Count > 0 && MainController.m_CameraAniCallBack.m_bActive == false)
            MainController.m_CameraAniCallBack.RePlay(SkillList[0], true);
    }

    /// <summary>
    /// Only the first match is removed, but since PlaySkill rejects duplicates, there is at most
    /// one.
    /// </summary>
    bool removeSkill(FightBase Fight)
    {
        for (int i = 0; i < SkillList.Count; i++)
        {
            if (Fight == SkillList[i])
            {
                SkillList.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    bool IsInList(FightBase Fight)
    {
        for (int i = 0; i < SkillList.Count; i++)
        {
            if (Fight == SkillList[i])
            {
                return true;
            }
        }
        return false;
    }
}
