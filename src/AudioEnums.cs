/// <summary>
/// 音效 id (Audio_Client) of the common buttons: 19 button, 18 open/confirm, 9 close/back,
/// 14 buy/claim
/// </summary>
public static class AudioEffectList
{
    public const int f_CommonClick = 19;
    public const int f_CommonBtn = 18;
    public const int f_CommonClose = 9;
    public const int f_CommonOK = 14;
}

/// <summary>
/// 音效 id (Audio_Client) of the first-login screens
/// </summary>
public static class SoundCode
{
    public const int CommonButton = 19;
    public const int AttackButton = 18;
    public const int BackButton = 9;
    public const int DialogOpen = 18;
}

/// <summary>
/// 音效 id (Audio_Client)
/// </summary>
public static class AudioSet
{
    public const int COTA = 19;     // 招募按钮
    public const int Zoo = 16;      // 结算奖励
    public const int Guanbi = 9;    // 关闭
}

/// <summary>
/// 音效配置
/// </summary>
public static class AudioConfig
{
    /// <summary>
    /// 音效 id (Audio_Client)
    /// </summary>
    public enum Key
    {
        SE_ClosePanel = 9,
        SE_Button = 19,
    }
}

/// <summary>
/// 音效数据
/// </summary>
public static class AudioData
{
    /// <summary>
    /// 音效 id (Audio_Client)
    /// </summary>
    public enum EffectType
    {
        QuitBtn = 9,
    }
}

/// <summary>
/// 公共音效 id (Audio_Client)
/// </summary>
public enum Enum_PublicSoundID
{
    Public_Click = 19,
    Public_FightStart = 53,
    Public_BattleFailed = 55,
    Public_ZiDongZhanDou = 18,  // 自动战斗
}

/// <summary>
/// 音效 id (Audio_Client): Com_Button1 back, Com_Button2 the common button
/// </summary>
public enum Enum_Sound
{
    Com_TeamFight = 6,
    Com_Button1 = 9,
    Com_MekeBuy = 14,
    Com_Button2 = 19,
}

/// <summary>
/// 音效 id (Audio_Client)
/// </summary>
public enum AUDIO_VALUE
{
    AUDIO_VALUE_EQUIP_OPEN = 18,
    AUDIO_VALUE_BTN_CLICK_OTHER_OPEN = 10,
    AUDIO_VALUE_BTN_CLICK = 19,
}

/// <summary>
/// 音效 id (Audio_Client)
/// </summary>
public enum EnumAudioKey
{
    UI_Btn_BackOff = 9,
    UI_Btn_Common = 19,
}

/// <summary>
/// 音效 id (Audio_Client)
/// </summary>
public enum EMSound
{
    Btn_Normal = 19,
}

/// <summary>
/// 系统音效 id (Audio_Client)
/// </summary>
public enum Audio_SystemEffectID
{
    BUTTON_0 = 19,
}

/// <summary>
/// 背景音 id (Audio_Client)
/// </summary>
public enum Audio_BackgroundID
{
    HEROLIST_0 = 2,
}

/// <summary>
/// 音效 id (Audio_Client), passed as int
/// </summary>
public static class EFFSOUND_TYPE
{
    public const int UI_ENTER = 18;
}
