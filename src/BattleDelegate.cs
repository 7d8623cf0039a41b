using UnityEngine;

/// <summary>
/// 子弹飞行结束回调: bBomb tells whether the bullet exploded and may be cleared by the handler.
/// </summary>
public delegate void FlyEndCallBack(ref bool bBomb, Vector3 vecBombPos);

/// <summary>
/// 武将按钮血量变化 (rate 0..1).
/// </summary>
public delegate void UIButtonBloodChangeCallBack(float temp);

/// <summary>
/// 武将按钮士气变化 (current, change).
/// </summary>
public delegate void UIButtonPowerChangeCallBack(float temp, float value);

/// <summary>
/// 武将按钮护盾变化 (rate 0..1).
/// </summary>
public delegate void UIButtonShieldChangeCallBack(float temp);

/// <summary>
/// 武将技能放出后清掉按钮特效 (current power).
/// </summary>
public delegate void UIDestroyFirstSkillCallBack(float value);

/// <summary>
/// 武将复活.
/// </summary>
public delegate void ReviveHeroUICallBack();

/// <summary>
/// 战斗中宝箱数量变化.
/// </summary>
public delegate void AddChestBoxUICallBack(int num);
