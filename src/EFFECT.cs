/// <summary>
/// 音效 id (Audio_Client) of the tactics bag, passed as int: 19 button, 18 open/confirm (the
/// common ids of AudioEffectList).
/// </summary>
public static class EFFECT
{
    public const int EF_UISqurePop = 18;     //弹出
    public const int EF_ButtonClick = 19;    //按钮
    public const int EF_PageFlip1 = 19;      //翻页
}
