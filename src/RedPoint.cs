using UnityEngine;

public class RedPoint
{
	// ## 一级小红点 模块的红点状态  右下角 碎片 装备
	// $ 4个按钮的状态  钻石点击 金币点击 玩法一、玩法二(分解，碎片)
	// 按钮1
	public bool bBtnState1 = false;//钻石点击
	// 按钮2
	public bool bBtnState2 = false;//金币点击
	// 按钮3 分化、碎片等场景  每次点击需要判断显示状态
	public bool bBtnState3 = false;
	// $$ 除了123，其余都是按钮4 （需求分析中的 玩法二）
	public bool bBtnState4 = false;
}
public class SceneBtnRedPoint
{
	// ## 主场景左下角红点
	public bool bBtnState1 = false;//免费公会副本
	// 按钮2 vip状态
	public bool bBtnState2 = false;
}
