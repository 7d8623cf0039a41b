/*
 * Reminder is a serializable tutorial hint that holds an Effect object. Either Init overload
 * activates the hint, resets its order to 0 and shows Effect.
 */
using UnityEngine;

[System.Serializable]
public class FisrtSkill
{
	public GameObject Effect;
}
[System.Serializable]
public class Reminder:FisrtSkill//新手指导提示
{
	[HideInInspector]
	public bool bActivate;
	[HideInInspector]
	public int iOrderNum;
	[HideInInspector]
	public Vector3 m_Offest;
	[HideInInspector]
	public Vector3[] m_VecPos;	
	
	#region 公共函数
	public void Init(int heroId , string skillName)
	{
		//激活
		bActivate = true;
		iOrderNum = 0;
		
		//开始运行
		Enter();
		Effect.SetActive(true);
	}
	
	public void Init(int heroId, string skillName, string skillresult, int i)
	{
		SetKind(i);//设置添加文字类型,损失战力减少百分比等等

		//激活
		bActivate = true;
		iOrderNum = 0;

		//开始运行
		Enter();
		Effect.SetActive(true);
	}
	
	/// <summary>
	/// Once iOrderNum reaches 3, UpWard hides the hint and adds one to the caller's counter. Below
	/// 3 it does nothing.
	/// </summary>
	public void UpWard(ref int num)
	{
		if(iOrderNum >= 3)
		{
			Disappear();
			num += 1;
		}
	}
	
	/// <summary>
	/// Only clears the active flag and hides Effect; iOrderNum keeps its value.
	/// </summary>
	public void Disappear ()
	{
		//数据清除
		bActivate = false;
			Effect.SetActive(false);
	}
	
	public void Enter()
	{
	}
	
	#endregion
	
	void SetKind(int kind)
	{
		switch (kind)
		{
			case 1://损失战力掉血
			{
				break;
			}
			case 2:
			{
				break;
			}
			case 3:
			{
				break;
			}
		}
	}
}
