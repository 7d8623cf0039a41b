/*
 * Runs a singleton scene-button bar. Its own visibility follows lock 1. It keeps a tip object per
 * button and drives an Animator whose integer "Sub" starts at 1. A stack of depth values in
 * m_DepthArr is maintained by DealDepthFun and read back by GetDepth, where the last entry is the
 * top. CheckGuide asks Guide to check several guide IDs against the bar's buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.UI.Common;

public class SceneBtn : MonoBehaviour
{
    public delegate void MaskCallBack(bool bState);
    public MaskCallBack maskCallBack;

	public GameObject m_SceneBtnObj;
	private Animator m_SceneBtn;

    public GameObject[] BtnCons;
	public GameObject[] TipCons;

    //int
    private ArrayList m_DepthArr = new ArrayList();//存储界面深度

	//static
	static private SceneBtn m_Inst;
    /// <summary>
    /// Returns the instance whose Awake ran last, or null before any Awake.
    /// </summary>
    public static SceneBtn GetInst()
	{
		return m_Inst;
	}
	
	//MonoBehaviour	
	void Awake()
	{
        //auto set
        m_Inst = this;

		// Hides each tip. TipCons must be at least as long as BtnCons.
		for (int i = 0; i < BtnCons.Length; i++)
		{
			TipCons[i].SetActive(false);
		}

		m_SceneBtn = m_SceneBtnObj.GetComponent<Animator>();		
		m_SceneBtn.SetInteger("Sub", 1);

        // The object is shown only while lock 1 reports a value above zero; Start checks it again.
        this.gameObject.SetActive(Lock.CheckLock(1, this.gameObject) > 0);
	}
	
	// Use this for initialization
	void Start ()
	{
		// If Awake deactivated the object, Unity delays Start until it is activated again, so this
		// check applies at that later activation.
		this.gameObject.SetActive(Lock.CheckLock(1, this.gameObject) > 0);
	}
	
	private bool GetRedState()
	{
		bool bState = false;

		// Starts at 1, so tip 0, the one ShowTopRed turns on, is not counted.
		for (int i = 1; i < TipCons.Length; i++)
		{
			if (TipCons[i].activeSelf)
			{
				bState = true;
				break;
			}
		}

		return bState;
	}
	
	#region 刷新深度
	
    /// <summary>
    /// 动态深度
    /// </summary>
    /// <param name="nValue"></param>
    /// <returns></returns>
    private int GetDepth(int nValue)
    {
        int nDepth = 5;
        if (m_DepthArr.Count > 0)
        {
            // Returns the last entry, the most recently shown depth, or 5 when the list is empty.
            nDepth = int.Parse(m_DepthArr[m_DepthArr.Count - 1].ToString());
        }
        return nDepth;
    }

    /// <summary>
    /// 深度处理
    /// </summary>
    /// <param name="nShowValue">添加，显示状态</param>
    /// <param name="nCloseValue">关闭，隐藏状态</param>
    private void DealDepthFun(int nShowValue, int nCloseValue)
    {
        // A show value of 5 is never stored; 5 is the value GetDepth falls back to. Showing a
        // value already present moves it to the end. Example: list [7,9], DealDepthFun(7,9) gives
        // [9,7] after the move and then [7] after closing 9, so GetDepth returns 7.
        if (nShowValue != 5)
        {
            if (!FindDepth(nShowValue))
            {
                m_DepthArr.Add(nShowValue);
            }
            else
            {
                m_DepthArr.Remove(nShowValue);
                m_DepthArr.Add(nShowValue);
            }
        }

        if (nCloseValue > 0)
        {
            if (FindDepth(nCloseValue))
            {
                m_DepthArr.Remove(nCloseValue);
            }
        }
    }

    /// <summary>
    /// 查询是否存在
    /// </summary>
    /// <param name="nValue">值</param>
    private bool FindDepth(int nValue)
    {
        bool bstate = false;
        for (int i = 0; i < m_DepthArr.Count; i++)
        {
            if (nValue == (int)m_DepthArr[i])
            {
                bstate = true;
                break;
            }
        }

        return bstate;
    }	
	#endregion

    private void ShowEffectCamera(bool bState = true)
    {
    }

    private void CloseState()
    {
        ShowEffectCamera(false);
        // CancelInvoke takes the method name as a string, so renaming this method breaks it
        // without a compile error.
        CancelInvoke("CloseState");
    }

    private void ShowState()
    {
        ShowEffectCamera(true);
        CancelInvoke("ShowState");
    }


	private void ShowTip()
	{
		int nIndex = m_SceneBtn.GetInteger("Sub");
		
		if (nIndex == 0)
		{
		}
		else if(nIndex == 1)
		{
		}
		else if(nIndex == 2)
		{
		}
		else if(nIndex == 3)
		{
		}
	}

	private void ShowTopRed()
	{
		TipCons[0].SetActive(true);

		// Also cancels any other pending Invoke of ShowTopRed, so several scheduled calls light
		// the tip once.
		CancelInvoke("ShowTopRed");
	}

	private void CheckGuide() //passId触发
	{
		// Guide IDs 1, 3, 7 and 5 are checked against button 1, and ID 5 again against button 5,
		// so BtnCons needs at least six entries.
		Guide.GetInst().CheckGuideByID(1, this.BtnCons[1]);
		Guide.GetInst().CheckGuideByID(3, this.BtnCons[1]);
		Guide.GetInst().CheckGuideByID(7, this.BtnCons[1]);
		Guide.GetInst().CheckGuideByID(5, this.BtnCons[1]);
		Guide.GetInst().CheckGuideByID(5, this.BtnCons[5]);
	}
}
