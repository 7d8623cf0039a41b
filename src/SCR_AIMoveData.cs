/*
 * Drives an object through a small state machine set up in the Inspector. Each state plays an
 * animation, optionally walks toward a position, and after its duration picks the next state by
 * weighted random choice. OnEnable restores the position and rotation saved in Awake, rebuilds the
 * name lookup and starts from the first state; OnDisable cancels the pending switch and stops
 * movement.
 */
using System.Collections.Generic;
using UnityEngine;

//------------int Attribute with Property window start--------------
[System.Serializable]
public class CSStateData
{
    [SerializeField]
    public string m_sStateName;
    [SerializeField]
    public string m_sStateAniName;
    [SerializeField]
    public float m_fStateTime;
    [SerializeField]
    public bool m_bIsMove;
    [SerializeField]
    public Vector3 m_vecStatePos;
    [SerializeField]
    public List<CSNextStateData> m_lstNextStateData = new List<CSNextStateData>();
}
//------------int Attribute with Property window end--------------
public class SCR_AIMoveData : MonoBehaviour
{
    //------------int Attribute with Property window start--------------
    [SerializeField]
    public List<CSStateData> f_lstStateData = new List<CSStateData>();

    bool m_bIsBeginMove = false;
    Vector3 vecTargetPos;
    CSStateData m_pCurrentState;
    /// <summary>
    /// Name lookup filled from f_lstStateData; a duplicate name keeps the later entry, and a
    /// next-state name missing here makes ChangeState throw KeyNotFoundException.
    /// </summary>
    Dictionary<string, CSStateData> m_dicStateData = new Dictionary<string, CSStateData>();
    float m_fSpeed;
    Vector3 vecBeginPos;
    Vector3 vecBeginRot;

    void Awake()
    {
        vecBeginPos = gameObject.transform.position;
        vecBeginRot = gameObject.transform.eulerAngles;
    }
    void FixedUpdate()
    {
        if (m_bIsBeginMove)
        {
            // The speed comes from MovePos; MoveTowards clamps at the target, so the object stops
            // there instead of overshooting.
            float fDis = m_fSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, vecTargetPos, fDis);
        }
    }
    void InitStateData()
    {
        for (int i = 0; i < f_lstStateData.Count; i++)
        {
            m_dicStateData[f_lstStateData[i].m_sStateName] = f_lstStateData[i];
        }
    }
    void OnEnable()
    {
        gameObject.transform.position = vecBeginPos;
        gameObject.transform.eulerAngles = vecBeginRot;
        InitStateData();
        BeginState();
    }
    void OnDisable()
    {
        CancelInvoke();
        m_bIsBeginMove = false;
    }
    //--------------call this function to move and play ani
    void BeginState()
    {
        if (f_lstStateData.Count <= 0)
        {
            return;
        }
        CSStateData stateData = f_lstStateData[0];
        ChangeState(stateData.m_sStateName);
    }
    //-------------change state
    void ChangeState(string sStateName)
    {
        // Each state change schedules NextState by Invoke after m_fStateTime, so states keep
        // chaining until OnDisable calls CancelInvoke.
        CSStateData stateData = m_dicStateData[sStateName];
        m_pCurrentState = stateData;
        //---------------play ani
        PlayAnimator(stateData);
        if (stateData.m_bIsMove)
        {
            //---------------move pos
            MovePos(stateData);
        }
        else
        {
            // A non-moving state resets the local rotation that LookAt may have set.
            gameObject.transform.localEulerAngles = Vector3.zero;
        }
        m_bIsBeginMove = stateData.m_bIsMove;
        //-------------next state
        Invoke("NextState", stateData.m_fStateTime);
    }
    void PlayAnimator(CSStateData pStateData)
    {
        gameObject.GetComponent<Animator>().Play(pStateData.m_sStateAniName);
    }
    void NextState()
    {
        //-----------补集取随机
        float fTotalProbability = 0f;
        // Weights need not sum to 1: with weights 1 and 3 the total is 4, and a roll of 2.5 goes
        // to 1.5 then -1.5, picking index 1. If no subtraction drops below zero, index 0 is kept.
        for (int i = 0; i < m_pCurrentState.m_lstNextStateData.Count; i++)
        {
            fTotalProbability += m_pCurrentState.m_lstNextStateData[i].m_fProbability;
        }
        float fRandom = Random.Range(0f, fTotalProbability);
        int iState = 0;
        for (int i = 0; i < m_pCurrentState.m_lstNextStateData.Count; i++)
        {
            fRandom -= m_pCurrentState.m_lstNextStateData[i].m_fProbability;
            if (fRandom < 0f)
            {
                iState = i;
                break;
            }
        }
        ChangeState(m_pCurrentState.m_lstNextStateData[iState].m_sStateName);
    }
    void MovePos(CSStateData pStateData)
    {
        gameObject.transform.LookAt(new Vector3(pStateData.m_vecStatePos.x, gameObject.transform.position.y, pStateData.m_vecStatePos.z));
        vecTargetPos = pStateData.m_vecStatePos;
        float fDis = Vector3.Distance(gameObject.transform.position, vecTargetPos);
        // The speed makes the walk last the state's time: 10 units over 2 s gives 5 units per
        // second.
        m_fSpeed = fDis / pStateData.m_fStateTime;
    }
}
//------------int Attribute with Property window end--------------
