using System;

/// <summary>
/// 数学工具
/// </summary>
public static class MathematicalTool
{
    /// <summary>
    /// 四舍五入: halves round away from zero (2.5 gives 3, -2.5 gives -3), unlike Mathf.RoundToInt
    /// </summary>
    public static int RoundToInt(float value)
    {
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }
}
