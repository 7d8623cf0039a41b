/*
 * Battle popups for skill use, kept per side. FirstReminder replays a side's first-skill effect
 * for one second; PassiveReminder takes a free slot from a ring of four Reminder objects per side,
 * fills it, and restarts a four-second timer after which that side's active reminders close one by
 * one in descending iOrderNum. GetInst returns the instance from Awake until OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillUIReminder : MonoBehaviour
{
    [SerializeField]
    Reminder[] m_MineReminder=new Reminder[4];
    [SerializeField]
    Reminder[] m_EnemyReminder=new Reminder[4];

    [SerializeField]

    FisrtSkill m_MinefirstSkill;
    [SerializeField]
    FisrtSkill m_EnemyfirstSkill;

    [SerializeField]
    Vector3[] m_VecPos = null;

    //记录当前出现位置
    private int m_iMineLastNum = 0;
    /// <summary>
    /// Enemy counterpart of m_iMineLastNum; both are passed by ref to Reminder.UpWard, which may
    /// move them.
    /// </summary>
    private int m_iEnemyLastNum = 0;

    static SkillUIReminder Inst = null;
    
    public static SkillUIReminder GetInst()
    {
        return Inst;
    }

    void OnDestroy()
    {
        Inst = null;
    }
    
    void Awake()
    {
        Inst = this;

        TriggerManager m_TM = TriggerManager.GetInst();
        m_TM.init();

        for (int i = 0; i < m_MineReminder.Length; ++i)
        {
            // All slots share one position array; mine slots get an x offset of 375 and enemy
            // slots -375.
            m_MineReminder[i].m_VecPos = m_VecPos;
            m_MineReminder[i].m_Offest = new Vector3(375, 0, 0);
        }

        for (int i = 0; i < m_EnemyReminder.Length; ++i)
        {
            m_EnemyReminder[i].m_VecPos = m_VecPos;
            m_EnemyReminder[i].m_Offest = new Vector3(-375, 0, 0);
        }

        m_iMineLastNum = 0;
        m_iEnemyLastNum = 0;
    }

    //首次释放技能
    public void FirstReminder(Enum_EntitySide side, int iheroId, string skillname)
    {
        // Any side other than Mine uses the enemy first-skill effect.
        FisrtSkill info=null;
        if(side==Enum_EntitySide.Mine)
            info=m_MinefirstSkill;
        else
            info=m_EnemyfirstSkill;

        //显示动画效果
        StartCoroutine(ShowEffect(info.Effect));
    }

    IEnumerator ShowEffect(GameObject effect)
    {
        // An effect still active from an earlier call is switched off for one frame and back on so
        // it plays from the start.
        if (!effect.activeSelf)
        {
            effect.SetActive(true);
            effect.GetComponent<ParticleEffect>().UnPauseInScale();
        }
        else
        {
            effect.SetActive(false);
            //等一帧，再show
            yield return null;
            effect.SetActive(true);
            effect.GetComponent<ParticleEffect>().UnPauseInScale();
        }
        
        yield return new WaitForSeconds(1);

        effect.SetActive(false);
    }

    //非首次被动技弹出
    public void PassiveReminder(Enum_EntitySide side, int iHeroId, string sSkillName)
    {
        Reminder info=null;
        if (side == Enum_EntitySide.Mine)
        {
            info = GetMineReminder();

            // The string form lets StopCoroutine cancel a pending run, so each new reminder
            // restarts this side's four-second wait.
            StopCoroutine("DisMineAppear");
            StartCoroutine("DisMineAppear");
        }
        else
        {
            info = GetEnemyReminder();

            StopCoroutine("DisEnemyAppear");
            StartCoroutine("DisEnemyAppear");
        }
        
        info.Init(iHeroId,sSkillName);
    }

    IEnumerator DisMineAppear()
    {
        yield return new WaitForSeconds(4);

        //取出开启的reminder
        List<Reminder> remlist = new List<Reminder>();
        for(int i=0;i<m_MineReminder.Length;++i)
        {
            if (m_MineReminder[i].bActivate)
            {
                remlist.Add(m_MineReminder[i]);
            }
        }

        //进行排序
        for (int i = 0; i < remlist.Count; ++i)
        {
            // Selection-style sort in descending iOrderNum: pass i brings the largest remaining to
            // position i, which closes right away. Example: orders 1, 3, 2 close as 3, 2, 1.
            for (int j = i+1; j < remlist.Count; ++j)
            {
                if (remlist[i].iOrderNum < remlist[j].iOrderNum)
                {
                    Reminder temp = remlist[i];
                    remlist[i] = remlist[j];
                    remlist[j] = temp;
                }
            }

            remlist[i].Disappear();

            // 0.08 s between closes staggers the disappearance.
            yield return new WaitForSeconds(.08f);
        }

        remlist.Clear();
        remlist = null;
    }

    IEnumerator DisEnemyAppear()
    {
        yield return new WaitForSeconds(4);

        //取出开启的reminder
        List<Reminder> remlist = new List<Reminder>();
        for (int i = 0; i < m_EnemyReminder.Length; ++i)
        {
            if (m_EnemyReminder[i].bActivate)
            {
                remlist.Add(m_EnemyReminder[i]);
            }
        }

        //进行排序
        for (int i = 0; i < remlist.Count; ++i)
        {
            for (int j = i + 1; j < remlist.Count; ++j)
            {
                if (remlist[i].iOrderNum < remlist[j].iOrderNum)
                {
                    Reminder temp = remlist[i];
                    remlist[i] = remlist[j];
                    remlist[j] = temp;
                }
            }

            remlist[i].Disappear();

            yield return new WaitForSeconds(.08f);
        }

        remlist.Clear();
        remlist = null;
    }

    Reminder GetMineReminder()
    {
        // Walks four slots from m_iMineLastNum, wrapping with modulo 4, and returns the first
        // inactive one; each active slot passed is moved with UpWard, which can change
        // m_iMineLastNum and, as the bound is re-read each pass, the end of the walk. Example:
        // start 2, slot 2 active, slot 3 free returns slot 3.
        for (int i = m_iMineLastNum;i<m_iMineLastNum+4;++i )
        {
            int cur=i%4;
            if (m_MineReminder[cur].bActivate)
            {
                m_MineReminder[cur].UpWard(ref m_iMineLastNum);
            }
            else
            {
                return m_MineReminder[cur];
            }
        }

        // Reached when the walk finds no free slot; the caller then receives null.
        Debug.LogError("error");
        return null;
    }

    Reminder GetEnemyReminder()
    {
        for (int i = m_iEnemyLastNum; i < m_iEnemyLastNum + 4; ++i)
        {
            int cur = i % 4;
            if (m_EnemyReminder[cur].bActivate)
            {
                m_EnemyReminder[cur].UpWard(ref m_iEnemyLastNum);
            }
            else
            {
                return m_EnemyReminder[cur];
            }
        }

        Debug.LogError("error");
        return null;
    }
}
