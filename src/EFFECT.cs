/// <summary>
/// 音效 id (Audio_Client) of the tactics bag: 19 button, 18 open/confirm (the common ids of
/// AudioEffectList).
/// </summary>
public enum EFFECT
{
    EF_UISqurePop = 18,     //弹出
    EF_ButtonClick = 19,    //按钮
    EF_PageFlip1 = 19,      //翻页
}
