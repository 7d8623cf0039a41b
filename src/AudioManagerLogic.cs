/*
 * Provides a MonoBehaviour front for game audio. The play, change and switch methods forward to
 * the static CSAudioMgr and invoke any callback immediately after the request, not when the sound
 * ends. Awake registers the instance for GetInst and creates the player dictionaries, and
 * OnDestroy clears the registration. PlayHeroSound looks up a hero's sound column in
 * HeroAudio_Client, picks one path through CSDieAudioMgr and plays it as a battle sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.Sound;

public class AudioManagerLogic : MonoBehaviour
{
	private int m_CurMusicId = 0;
	private int m_CurEffectId = 0;

	public GameObjWapper NormalPlayer;
	public Dictionary<int, GameObjWapper> m_dicPlayer_Normal_Music;
	public Dictionary<int, GameObjWapper> m_dicPlayer_Normal_Effect;
	public Dictionary<int, GameObjWapper> m_dicPlayer_Hero;
	public Dictionary<int, GameObjWapper> m_dicPlayer_Monster;

	/// <summary>
	/// Static, yet Awake replaces it with a new empty dictionary each time an instance wakes.
	/// </summary>
	public static Dictionary<string, AssetBundle> m_dicBundles;

	/// <summary>
	/// Ids consulted by isSwitchOff.
	/// </summary>
	public static List<int> SwitchIds = new List<int>();

	private List<AudioSource> Gows;
	private AudioClip m_clip = null;
	private int AudioIndex = 0;

	private ConfigTable m_dicConfigVo;
	private Dictionary<string, int> m_dicAudioId_byName;

	public GameObject ms_AudioObj;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetInst returns null before the first Awake and
	/// after destruction; the last instance to wake is the one returned.
	/// </summary>
	private static AudioManagerLogic m_Inst = null;
	public static AudioManagerLogic GetInst()
	{
		return m_Inst;
	}

	private void OnDestroy()
	{
		m_Inst = null;
	}

	private void Awake()
	{
		m_Inst = this;

		m_dicAudioId_byName = new Dictionary<string, int>();

		Gows = new List<AudioSource>();

		m_dicPlayer_Normal_Music = new Dictionary<int, GameObjWapper>();
		m_dicPlayer_Normal_Effect = new Dictionary<int, GameObjWapper>();
		m_dicPlayer_Hero = new Dictionary<int, GameObjWapper>();
		m_dicPlayer_Monster = new Dictionary<int, GameObjWapper>();

		m_dicBundles = new Dictionary<string, AssetBundle>();

		AudioIndex = 0;

	}

	public void SetConfig()
	{
		// Loads the Audio_Client table into m_dicConfigVo.
		m_dicConfigVo = ConfigData.GetValue("Audio_Client");
	}

	#region 音效播放

	public void PlaySoundSource(int baseId, string Path, string Name, float retainTime = 0f,
		AudioHelper.AudioCallBack callBack = null, int entityId = -1, float volume = 1f, bool loop = true,
		bool isPasue = false, float delay = 0f, float pitch = 1f)
	{
		// Only baseId reaches CSAudioMgr, which looks the sound up in Audio_Client and plays it as
		// a UI sound at volume 1.
		CSAudioMgr.PlayUIAudio(baseId);

		if (callBack != null)
		{
			callBack();
		}
	}

	public void PlayEffectSound(int baseId, float retainTime = 0f,AudioHelper.AudioCallBack callback = null, int entityId = -1, float volume = 1f, bool loop = true, bool isPause = false, float delay = 0f, float picth = 1f)
	{
		// Forwards baseId and volume, so this overload plays at the requested volume while the
		// path overload below plays at 1.
		CSAudioMgr.PlayUIAudio(baseId, volume);

		if (callback != null)
		{
			callback();
		}
	}

	public void PlayEffectSound(int baseId, string path, string name, float retainTime = 0f, AudioHelper.AudioCallBack callback = null, int entityId = -1, float volume = 1f, bool loop = true, bool isPause = false, float delay = 0f, float picth = 1f)
	{
		CSAudioMgr.PlayUIAudio(baseId);

		if (callback != null)
		{
			callback();
		}
	}

	public void PlayMusicSound(int baseId, float retainTime = 0f, AudioHelper.AudioCallBack callback = null, int entityId = -1, float volume = 1f, bool isPause = false, float delay = 0f, float picth = 1f)
	{
		// Replaces the current background track at volume 1; nothing is played while music is
		// switched off.
		CSAudioMgr.PlayBGAudio(baseId);

		if (callback != null)
		{
			callback();
		}
	}

	public void PlayCardFlySound(int baseId)
	{
		// Played through the battle pool by id, so nothing happens when that pool does not exist.
		CSAudioMgr.PlayBattleAudio(baseId);
	}

	public enum AudioType
	{
		NORMAL,
		HERO,
	}

    public enum HeroAudioType
    {
        NULL,
        START,
        ACTION,
        RECRUIT,
        ATTACK,
        ATTACK2,
		SMITEATTACK,
		SMITEATTACK2,
        SKILLATTACK,
        SKILLATTACK1,
        SKILLATTACK2,
        BEATTACK,
		BESMITEATTACK,
        BESKILLATTACK,
        DIE
    }


	public void PlayHeroSound(int baseId, AudioHelper.AudioCallBack callback, int entityId, HeroAudioType audioType, float volume = 1f, bool loop = false, bool isPause = false, float delay = 0f, float picth = 1f)
	{
		ConfigTable m_pHeroAudio = ConfigData.GetValue("HeroAudio_Client");
		string iHeroBaseid = (baseId).ToString();
		ConfigRow hero = m_pHeroAudio.GetRow(iHeroBaseid);
        string sAudioStr = null;
		int heroType = (int)audioType;
		float volumeLevel = 1f;
		// The enum selects the column. Normal and smite attacks and all being-hit sounds play at
		// 0.7, while start, action, recruit, skill and die sounds play at 1.
		switch (audioType)
		{
			case HeroAudioType.START:
				sAudioStr = hero.GetValue("Start");
				break;
			case HeroAudioType.ACTION:
				sAudioStr = hero.GetValue("Action");
				break;
			case HeroAudioType.RECRUIT:
				sAudioStr = hero.GetValue("Recruit");
				break;
			case HeroAudioType.ATTACK:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("Attack");
				break;
			case HeroAudioType.ATTACK2:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("Attack2");
				break;
			case HeroAudioType.SMITEATTACK:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("SmiteAttack");
				break;
			case HeroAudioType.SMITEATTACK2:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("SmiteAttack2");
				break;
			case HeroAudioType.SKILLATTACK:
				sAudioStr = hero.GetValue("SkillAttack");

				break;
			case HeroAudioType.SKILLATTACK1:
				sAudioStr = hero.GetValue("SkillAttack1");

				break;
			case HeroAudioType.SKILLATTACK2:
				sAudioStr = hero.GetValue("SkillAttack2");

				break;
			case HeroAudioType.BEATTACK:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("BeAttack");
				break;
			case HeroAudioType.BESMITEATTACK:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("BeSmiteAttack");

				break;
			case HeroAudioType.BESKILLATTACK:
				volumeLevel = 0.7f;
				sAudioStr = hero.GetValue("BeSkillAttack");

				break;
			case HeroAudioType.DIE:
				sAudioStr = hero.GetValue("Die");

				break;
		}
		// The column may hold several paths separated by ';', one chosen at random; "a;b" plays a
		// or b at volumeLevel.
		string sAudioPath = CSDieAudioMgr.f_instance.GetPath(sAudioStr);
		CSAudioMgr.PlayBattleAudio(sAudioPath, volumeLevel);
		if (callback != null)
		{
			callback();
		}
	}

	public enum SoundType
	{
		NORMAL_BG,
		NORMAL_EFFECT,
		HERO,
		MONSTER,
	}

	public void ChangeSound(SoundType soundType, int fromId, int toId, bool isPause = false,
		float retainTime = 0f, AudioHelper.AudioCallBack callback = null, float volume = 1f, 
		float delay = 0f, float pitch = 1f)
	{
		// Only toId is forwarded: the background type replaces the music track, and any other type
		// plays toId once as a battle sound.
		if (soundType == SoundType.NORMAL_BG)
		{
			CSAudioMgr.PlayBGAudio(toId);
		}
		else
		{
			CSAudioMgr.PlayBattleAudio(toId);
		}
	}

	/// <summary>
	/// 判断一个ID是否存在音乐关闭名单中
	/// </summary>
	public static bool isSwitchOff(int baseId)
	{
		return SwitchIds.Contains(baseId);
	}

	/// <summary>
	/// 开关音符
	/// </summary>
	public void SoundSwitch(SoundType soundType, bool isSwitch, bool isExcept = false, bool isAdd = false, params int[] baseId)
	{
		// The background type toggles music; every other type toggles all sound effects.
		if(soundType == SoundType.NORMAL_BG)
		{
			CSAudioMgr.AudioSoundSwitch(isSwitch);
		}
		else
		{
			CSAudioMgr.AudioEffectSwitch(isSwitch);
		}
	}

	private void Stop(GameObjWapper gow, bool isCheckPlaying = true)
	{
		if (null == gow || null == gow.go)
		{
			return;
		}

		AudioSource aw = gow.ads;
        if (null != aw) {
			/*暂停音效*/
			if (isCheckPlaying && aw.isPlaying || !isCheckPlaying)
			{
				aw.Pause();
				aw.time = 0;
			}

		}
	}

	private void StopAll(Dictionary<int, GameObjWapper> dicPlayers,
	bool isExcept = false, bool isCheckPlaying = true, params int[] baseId)
	{
		foreach (var item in dicPlayers)
		{
			//所有音乐都停止
			if (null == baseId || baseId.Length <= 0)
			{
				Stop(item.Value, isCheckPlaying);
				continue;
			}
			else
			{
				foreach (var baseid in baseId)
				{
					CSAudioMgr.StopAudioById(baseid);
				}
			}
		}
	}

	public void StopSound(SoundType soundType, bool isExcept = false, bool isCheckPlaying = true, params int[] baseId)
	{
		// Picks the player dictionary matching soundType and stops through StopAll; other values
		// do nothing.
		if (soundType == SoundType.NORMAL_BG)
		{
			StopAll(m_dicPlayer_Normal_Music, isExcept, isCheckPlaying, baseId);
		}
		else if (soundType == SoundType.NORMAL_EFFECT)
		{
			StopAll(m_dicPlayer_Normal_Effect, isExcept, isCheckPlaying, baseId);
		}
		else if (soundType == SoundType.HERO)
		{
			StopAll(m_dicPlayer_Hero, isExcept, isCheckPlaying, baseId);
		}
		else if (soundType == SoundType.MONSTER)
		{
			StopAll(m_dicPlayer_Monster, isExcept, isCheckPlaying, baseId);
		}
	}
	#endregion

}
