/*
 * Sits between game code and AudioManagerLogic: it holds global music and effect switches and
 * forwards music, effect and hero sound requests only when the matching switch allows them and the
 * id is not switched off in AudioManagerLogic. The static instance is set in Awake and cleared in
 * OnDestroy, so GetInst returns null before any AudioHelper wakes and after it is destroyed.
 * PlayMusic and ChangeMusic both update m_nCurMusicId, which PlayMusic reads to avoid restarting a
 * track that is already playing. AudioSetting reloads both switches from LocalSaveData and pushes
 * them into AudioManagerLogic, and it runs again each time the application resumes.
 */
using UnityEngine;

public class AudioHelper : MonoBehaviour
{

    public static float m_fMusicVolume = 1;
    public static float m_fEffectVolume = 1;
    /// <summary>
    /// When false, PlayMusic and ChangeMusic still start music but pass it muted, so switching
    /// music back on can unmute the current track.
    /// </summary>
    public static bool isMusicOn = true;
    /// <summary>
    /// Gates effects and hero sounds: when false, PlayEffect plays nothing but still fires its
    /// callback, and PlayHeroEffect does nothing.
    /// </summary>
    public static bool isVoiceOn = true;
    public delegate void AudioCallBack();

    /// <summary>
    /// 音效 id (Audio_Client) of the hero choice panel, passed as int
    /// </summary>
    public static class EffectType
    {
        public const int BattleStart = 6;
        public const int PopupDown = 9;
        public const int Dressup = 18;
        public const int SelectOn = 19;
    }

    /// <summary>
    /// 界面音效 id (Audio_Client)
    /// </summary>
    public enum ESFX
    {
        SE_UI_YES = 18,
        SE_UI_CLICK = 19,
    }

    public AudioHelper.AudioCallBack audioCallBack = null;

    public static int m_nCurMusicId;  //当前播放的音乐ID

    private static AudioHelper m_Inst;

    void Awake()
    {
        // The last AudioHelper to wake becomes the shared instance.
        m_Inst = this;
        m_nCurMusicId = -1;             //进来时没有音乐播放，ID当然是-1
        
    }

    /// <summary>
    /// 获取实例
    /// </summary>
    /// <returns></returns>
    public static AudioHelper GetInst()
    {
        return m_Inst;
    }

    void OnDestroy()
    {
        m_Inst = null;
    }

    /// <summary>
    /// 播放音乐（切换场景就会销毁）
    /// </summary>
    /// <param name="baseId"></param>
    /// <param name="retainTime"></param>
    public void PlayMusic(int baseId, float retainTime = 0, AudioCallBack callback = null, int entityId = -1, float volume = 1.0f, float delay = 0f, float pitch = 1f)
    {
        // Negative ids are ignored, so the -1 "nothing playing" value can never be started.
        if (baseId < 0) return;
        //直接播放背景音乐，不切换    切换音效就调用ChangeEffect
        bool bToMute = !isMusicOn;  // 音乐在播放之前就确认好是否播放还是禁音播放
        if (baseId != m_nCurMusicId)
        {
            // The id is recorded only when playback is actually requested; if this id is switched
            // off, m_nCurMusicId keeps the old track, and a later call with the same id is tried
            // again.
            if (!AudioManagerLogic.isSwitchOff(baseId))
            {
                AudioManagerLogic.GetInst().PlayMusicSound(baseId, retainTime, callback, entityId, volume, bToMute, delay, pitch);
                m_nCurMusicId = baseId;
            }
        }
        else
        {
            // Same id as the current track: it is restarted only when the normal player wrapper
            // exists but its GameObject has been destroyed. Example: PlayMusic(5) twice in one
            // scene starts it once; once the player object is gone after a scene change,
            // PlayMusic(5) starts it again.
            if (AudioManagerLogic.GetInst().NormalPlayer != null && AudioManagerLogic.GetInst().NormalPlayer.go == null)
            {
                if (!AudioManagerLogic.isSwitchOff(baseId))
                    AudioManagerLogic.GetInst().PlayMusicSound(baseId, retainTime, callback, entityId, volume, bToMute, delay, pitch);
            }
        }
    }

    /// <summary>
    /// 播放音效(切换场景就会销毁)
    /// </summary>
    /// <param name="baseId"></param>
    /// <param name="retainTime"></param>
    /// <param name="callback"></param>
    public void PlayEffect(int baseId, float retainTime = 0, AudioCallBack callback = null, int entityId = -1, float volume = 1.0f, float delay = 0f, float pitch = 1f,bool isloop = false)
    {
        if (isVoiceOn) 
        {
            if (!AudioManagerLogic.isSwitchOff(baseId))
            {
                AudioManagerLogic.GetInst().PlayEffectSound(baseId, retainTime, callback, entityId, volume, isloop, false, delay, pitch);
            }
     
        }
        else
        {
            // With effects off, the callback fires at once so callers waiting for the sound to
            // finish still continue.
            if (callback != null)
            {
                callback();
            }
        }
    }


    /// <summary>
    /// Unlike PlayEffect, the callback is not invoked when isVoiceOn is false.
    /// </summary>
    public void PlayHeroEffect(int baseId, AudioCallBack callback = null, int entityId = -1, AudioManagerLogic.HeroAudioType audioType = AudioManagerLogic.HeroAudioType.ATTACK, float volume = 1.0f, float delay = 0f, float pitch = 1f)
    {
        if (isVoiceOn)
        {
            if (!AudioManagerLogic.isSwitchOff(baseId))
            {
                AudioManagerLogic.GetInst().PlayHeroSound(baseId, callback, entityId, audioType,volume, false, false, delay, pitch);
            }
        }

    }

    /// <summary>
    /// 切换音乐（切换场景就会销毁，背景音）
    /// </summary>
    /// <param name="toId">要切换到的音乐ID</param>
    /// <param name="retainTime">从上一首到下一首渐变时间</param>
    /// <param name="callback">切换完成后的回调</param>
    public void ChangeMusic(int toId, float retainTime = 0, AudioCallBack callback = null, float volume = 1.0f, float delay = 0f, float pitch = 1f)
    {
        // Fades from the current track to toId over retainTime. toId is recorded without a
        // switch-off or negative check, so a later PlayMusic(toId) is treated as already playing.
        AudioManagerLogic.GetInst().ChangeSound(AudioManagerLogic.SoundType.NORMAL_BG, m_nCurMusicId, toId, !isMusicOn, retainTime, callback, volume, delay, pitch);
        m_nCurMusicId = toId;
    }

    /// <summary>
    /// Looks the id up among effect players first, then music players. It is true only if a wrapper
    /// is found, its GameObject still exists, and that object's AudioSource reports isPlaying. If
    /// the id is in both tables, the effect entry decides.
    /// </summary>
    public static bool IsPlaying(int BaseId)
    {
        bool isPlaying = false;        
        GameObjWapper playerObj = null;
        AudioManagerLogic audioLogic = AudioManagerLogic.GetInst();
        if (playerObj == null && audioLogic.m_dicPlayer_Normal_Effect.ContainsKey(BaseId))
        {
            playerObj = audioLogic.m_dicPlayer_Normal_Effect[BaseId];
        }
        if (playerObj == null && audioLogic.m_dicPlayer_Normal_Music.ContainsKey(BaseId))
        {
            playerObj = audioLogic.m_dicPlayer_Normal_Music[BaseId];
        }
        if (playerObj != null && playerObj.go != null)
        {
            isPlaying = playerObj.go.GetComponent<AudioSource>().isPlaying;
        }
        return isPlaying;
    }

    /// <summary>
    /// 设置音频
    /// </summary>
    public static void AudioSetting()
    {
        string musicOff = LocalSaveData.GetKeyDate("Voice");
        string soundOff = LocalSaveData.GetKeyDate("Music");
        // A key counts as on when its stored value is "On" or "None"; any other value means off.
        // The "Voice" key drives isVoiceOn and NORMAL_EFFECT, and the "Music" key drives isMusicOn
        // and NORMAL_BG.
        bool soundOn = musicOff == "None" || musicOff == "On" ? true : false;
        bool musicOn = soundOff == "None" || soundOff == "On" ? true : false;
        isVoiceOn = soundOn;
        isMusicOn = musicOn;
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, soundOn);
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_BG, musicOn);
    }
    // 当程序获取焦点时
    void OnApplicationPause(bool isPause)
    {
        // isPause is false when the application resumes. The saved settings are reapplied then,
        // except while bFirstIntoLoginScene is true.
        if (!isPause)
        {
            if (ApplicationEntry.bFirstIntoLoginScene == false)
                AudioSetting();//设置音效
        }
    }
}
