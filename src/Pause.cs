/*
 * Battle pause menu that stays hidden until ShowPanel is called, which syncs its two sound toggles
 * to the current audio flags. Resuming undoes the pause across the time scale, the scene countdown
 * flag, camera speed, the player's heroes and the sound channels. The voice and music buttons flip
 * the flags in AudioHelper, save them as On or Off under the Voice and Music keys and switch the
 * matching channel. Exiting marks the battle as not won and over, leaves the scene and clears the
 * tick manager.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Tool.Tick;

public class Pause : MonoBehaviour
{
    public GameObject backvoice;//背景音乐, 按键文字以此类推
    public GameObject voice;
    public GameObject exitGame;
    public GameObject continueGame;

    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;

    static private Pause m_Init = null;
    public bool m_bShowPanel;

    public static Pause GetInit()
    {
        return m_Init;
    }
    void OnDestroy()
    {
        m_Init = null;
    }

    void Awake()
    {
        m_Init = this;
        // Starts hidden; the listeners and labels are set here so they are ready before the first
        // ShowPanel.
        gameObject.SetActive(false);
        m_bShowPanel = false;

        EventTriggerListener.Get(continueGame).onClick = ComeBackGame;
        EventTriggerListener.Get(exitGame).onClick = ExitGame;
        EventTriggerListener.Get(voice).onClick = VoiceOnOff;
        EventTriggerListener.Get(backvoice).onClick = BackVoiceOnOff;

        m_Text1.text = ConfigData.GetStaticText("80048");
        m_Text2.text = ConfigData.GetStaticText("80049");
        m_Text3.text = ConfigData.GetStaticText("80050");
        m_Text4.text = ConfigData.GetStaticText("80036");
    }

    public void ShowPanel(bool bShow)
    {
        gameObject.SetActive(bShow);
        m_bShowPanel = bShow;

        // Read again on every call, so the toggles match settings changed while the panel was
        // closed.
        backvoice.GetComponent<Toggle>().isOn = AudioHelper.isMusicOn;
        voice.GetComponent<Toggle>().isOn = AudioHelper.isVoiceOn;
    }

    //继续游戏
    void ComeBackGame(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_Click, 0f, null);
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
        ShowPanel(false);
        // Clearing this lets the SceneTime countdown run again.
        SceneTime.b_IsPause = false;
        BattleUIManger.GetInst().ResetCamSpeed();
        CharacterInMap.PauseHeros(Enum_EntitySide.Mine, false);
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, true);
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.HERO, true);
        // Runs after the unconditional enable above, so normal effects end up following the voice
        // setting rather than staying on.
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, AudioHelper.isVoiceOn);
    }
    //开关声音
    void VoiceOnOff(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_Click, 0f, null);
        //保存数据
        bool isOn = AudioHelper.isVoiceOn ? false : true;
        LocalSaveData.SaveKeyCommonData("Voice", isOn ? "On" : "Off");
        AudioHelper.isVoiceOn = isOn;
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, isOn);
    }
    //关闭背景音乐
    void BackVoiceOnOff(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_Click, 0f, null);
        //保存数据
        bool isOn = AudioHelper.isMusicOn ? false : true;
        LocalSaveData.SaveKeyCommonData("Music", isOn ? "On" : "Off");
        AudioHelper.isMusicOn = isOn;
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_BG, isOn);
    }
    //退出游戏
    void ExitGame(GameObject go)
    {
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
        AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, AudioHelper.isVoiceOn);

        // The battle is recorded as not won and over before the scene is left.
        SceneInit.m_bWarSuccess = false;
        EquipAcquire.BasicCtrl = false;
        MainController.bGameOver = true;

        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_BattleFailed, 1.0f, null);
        MainController.ExitScene();

		//TickMgr 清空
		CSTickMgr.Clear();
    }

    void OpenSetting(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_Click, 0f, null);
        InstanceSettting.GetInit().ShowPanel(true);
    }
}
