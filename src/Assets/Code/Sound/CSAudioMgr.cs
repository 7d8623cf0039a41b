/*
 * Plays pooled game audio through static state. Background and battle-scene music are long-lived
 * looping objects kept in two fields, while UI and battle effects are taken from pools, played
 * once and handed back. Each id-based call reads the Path and Name columns of Audio_Client for
 * that id and asks a pool to load asynchronously; the matching callback then sets up and starts
 * the AudioSource. Two switches gate music and effects, and turning music back on replays the
 * remembered background id. Battle effects use a separate pool that can be destroyed, after which
 * they are skipped.
 */
using System;
using UnityEngine;
using System.IO;

namespace Assets.Code.Sound
{
    class CSAudioMgr
    {

        /// <summary>
        /// Pooled object holding the looping background track; null when none is loaded or after it
        /// was returned to the pool.
        /// </summary>
        private static GameObject ms_goBGAudio;
        /// <summary>
        /// Pooled object for the looping battle-scene track, tracked separately so it and the
        /// background track can exist together.
        /// </summary>
        private static GameObject ms_goBattleSceneAudio;
        private static bool m_bAudioEffectSwitch = true;          //音效开关
        private static bool m_bAudioSoundSwitch = true;           //音乐开关
        private static ConfigTable ms_dicConfigVo;
        /// <summary>
        /// Last id requested by PlayBGAudio or PlaySceneAudio, -1 until then; AudioSoundSwitch
        /// replays it as background music when music is turned back on.
        /// </summary>
        private static int m_iBGAudioId = -1;

        public static bool f_bAudioEffectSwitch
        {
            get
            {
                return m_bAudioEffectSwitch;
            }
        }

        /// <summary>
        /// Loads the Audio_Client table on first use; every id-based method calls this before
        /// reading the Path and Name columns.
        /// </summary>
        private static void Init()
        {
            if (ms_dicConfigVo == null)
            {
                ms_dicConfigVo = ConfigData.GetValue("Audio_Client");
            }
        }

        //===========================背景音乐开始===================================
        private static void PlayBGAudioCallback(UnityEngine.Object obj, float fVolume = 1.0f, string prefabPath = "")
        {
			// PlayBGAudio already cleared ms_goBGAudio before the load, so a null asset leaves no
			// background object tracked.
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
            // The loaded object becomes the tracked background track and loops at the volume
            // passed through AsyncGet.
            ms_goBGAudio = go;
            AudioSource audioAudio = go.GetComponent<AudioSource>();
            audioAudio.loop = true;
            audioAudio.volume = fVolume;
            audioAudio.Play();

        }

        /// <summary>
        /// Returns before recording the id while music is off, so switching music on later replays
        /// the previously remembered id instead.
        /// </summary>
        public static void PlayBGAudio(int iAudioId, float fVolume = 1.0f)
        {
            if (!m_bAudioSoundSwitch)
            {
                return;
            }
            Init();
            m_iBGAudioId = iAudioId;
            // Hands the current track back to the pool before the new load, so only one background
            // object is tracked at a time.
            if (ms_goBGAudio != null)
            {
                SCR_GameObjectPool.f_pAudioPool.ReturnGo(ms_goBGAudio);
                ms_goBGAudio = null;
            }
            string sIndex = iAudioId.ToString();
            string sRoot = ms_dicConfigVo.GetValue(sIndex, "Path");
            string sName = ms_dicConfigVo.GetValue(sIndex, "Name");
            // Playback starts in PlayBGAudioCallback once the pool delivers the object; fVolume
            // travels through to it.
            SCR_GameObjectPool.f_pAudioPool.AsyncGet(sName, sRoot, fVolume, PlayBGAudioCallback);
        }

        /// <summary>
        /// Starts a crossfade on the current background object through SCR_ChangeAudioByTime,
        /// adding that component the first time it is needed. Nothing happens when no background
        /// object exists.
        /// </summary>
        public static void FromChangeBgAudio(int iNewId, float delayed, float fFromTime, float fToTime)
        {
            if (ms_goBGAudio != null)
            {
                if (ms_goBGAudio.GetComponent<SCR_ChangeAudioByTime>() == null)
                {
                    ms_goBGAudio.AddComponent<SCR_ChangeAudioByTime>();
                }
                SCR_ChangeAudioByTime SCR_AudioChange = ms_goBGAudio.GetComponent<SCR_ChangeAudioByTime>();
                SCR_AudioChange.FromChangeAudio(iNewId, delayed, fFromTime, fToTime);
            }
        }

        /// <summary>
        /// Fades the current background object up to volume 1 over fToTime seconds. The crossfade
        /// calls it after starting the new track at volume 0.
        /// </summary>
        public static void ChangeBgAudioTo(float fToTime)
        {
            if (ms_goBGAudio != null)
            {
                if (ms_goBGAudio.GetComponent<SCR_ChangeAudioByTime>() == null)
                {
                    ms_goBGAudio.AddComponent<SCR_ChangeAudioByTime>();
                }
                SCR_ChangeAudioByTime SCR_AudioChange = ms_goBGAudio.GetComponent<SCR_ChangeAudioByTime>();
                SCR_AudioChange.ChangeAudioTo(fToTime);
            }
        }
        //===========================背景音乐结束===================================


        //===========================战斗场景音乐开始================================
        private static void PlaySceneAudio(UnityEngine.Object obj, float fVolume = 1.0f, string prefabPath = "")
        {
			if (obj == null)
			{
				return;
			}
			// Unlike the background callback, volume is not set here, so the AudioSource keeps
			// whatever volume it already has.
			GameObject go = obj as GameObject;
            ms_goBattleSceneAudio = go;
            AudioSource audioAudio = go.GetComponent<AudioSource>();
            audioAudio.loop = true;
            audioAudio.Play();
        }

        public static void PlaySceneAudio(int iAudioId)
        {
            if (!CSAudioMgr.m_bAudioSoundSwitch)
            {
                return;
            }
            Init();
            // Shares the remembered id with background music, so a later AudioSoundSwitch(true)
            // replays this id through PlayBGAudio.
            m_iBGAudioId = iAudioId;
            if (ms_goBattleSceneAudio != null)
            {
                SCR_GameObjectPool.f_pAudioPool.ReturnGo(ms_goBattleSceneAudio);
                ms_goBattleSceneAudio = null;
            }
            string sIndex = iAudioId.ToString();
            string sRoot = ms_dicConfigVo.GetValue(sIndex, "Path");
            string sName = ms_dicConfigVo.GetValue(sIndex, "Name");
            SCR_GameObjectPool.f_pAudioPool.AsyncGet(sName, sRoot, 1.0f, PlaySceneAudio);
        }

        public static void RemoveSceneAudio()
        {
            if (ms_goBattleSceneAudio != null)
            {
                SCR_GameObjectPool.f_pAudioPool.ReturnGo(ms_goBattleSceneAudio);
                ms_goBattleSceneAudio = null;
            }
        }

        /// <summary>
        /// True sets volume 0 and false sets volume 1; the track itself keeps playing either way.
        /// </summary>
        public static void IsPauseSceneAudio(bool bFlag)
        {
            if (ms_goBattleSceneAudio != null)
            {
                AudioSource audioAudio = ms_goBattleSceneAudio.GetComponent<AudioSource>();
                audioAudio.volume = bFlag ? 0 : 1;
            }
        }
        //===========================战斗场景音乐结束================================

        public static void RemoveBgAudio()
        {
            if (ms_goBGAudio != null)
            {
                SCR_GameObjectPool.f_pAudioPool.ReturnGo(ms_goBGAudio);
                ms_goBGAudio = null;
            }
        }

        //===========================界面音效开始====================================
        private static void PlayUIAudioCallback(UnityEngine.Object obj, float fVolume = 1.0f, string prefabPath = "")
        {
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
            AudioSource audioAudio = go.GetComponent<AudioSource>();
            audioAudio.volume = fVolume;
            audioAudio.Play();
            // Handed straight back to ReturnGo with the clip length, the same pattern the battle
            // callbacks use for one-shot sounds.
            SCR_GameObjectPool.f_pAudioPool.ReturnGo(go, audioAudio.clip.length);
        }

        public static void PlayUIAudio(int iAudioId, float fVolume = 1.0f)
        {
            Init();
            // While the effect switch is off the request is dropped, not queued for later.
            if (!m_bAudioEffectSwitch)
            {
                return;
            }
            string sIndex = iAudioId.ToString();
            string sRoot = ms_dicConfigVo.GetValue(sIndex, "Path");
            string sName = ms_dicConfigVo.GetValue(sIndex, "Name");
            SCR_GameObjectPool.f_pAudioPool.AsyncGet(sName, sRoot, fVolume, PlayUIAudioCallback);
        }
        //===========================界面音效结束====================================
        

        //===========================战斗音效开始====================================
        private static void PlayBattleAudioByIdCallback(UnityEngine.Object obj, float fVolume = 1.0f, string prefabPath = "")
        {
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			AudioSource audioAudio = go.GetComponent<AudioSource>();
			// Logs the prefab path when the object has no AudioSource or no clip.
			if(audioAudio==null || audioAudio.clip==null)
			{
				Debug.LogError ("音频 "+prefabPath+"可能存在问题");
			}
            audioAudio.volume = fVolume;
            audioAudio.Play();

            // The pool is checked again because DestroyAllBattleAudio can set it to null between
            // the request and this callback.
            if(SCR_GameObjectPool.f_pBattleAudioPool == null)
            {
                return;
            }
            SCR_GameObjectPool.f_pBattleAudioPool.ReturnGo(go, audioAudio.clip.length);
        }

        public static void PlayBattleAudio(int iAudioId, float fVolume = 1.0f)
        {
            Init();
            if (!m_bAudioEffectSwitch)
            {
                return;
            }
            string sIndex = iAudioId.ToString();
            string sRoot = ms_dicConfigVo.GetValue(sIndex, "Path");
            string sName = ms_dicConfigVo.GetValue(sIndex, "Name");

            // Without a battle pool, for example after DestroyAllBattleAudio, battle sounds are
            // skipped.
            if(SCR_GameObjectPool.f_pBattleAudioPool == null)
            {
                return;
            }

            SCR_GameObjectPool.f_pBattleAudioPool.AsyncGet(sName, sRoot, fVolume, PlayBattleAudioByIdCallback);
        }

        private static void PlayBattleByPathAudioCallback(UnityEngine.Object obj, float fVolume = 1.0f, string prefabPath = "")
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            AudioSource audioAudio = go.GetComponent<AudioSource>();
            audioAudio.volume = fVolume;
            audioAudio.Play();


            if (SCR_GameObjectPool.f_pBattleAudioPool == null)
            {
                return;
            }
            SCR_GameObjectPool.f_pBattleAudioPool.ReturnGo(go, audioAudio.clip.length);
        }

        /// <summary>
        /// 播放战斗音效通过路径
        /// </summary>
        /// <param name="sAudioPath"></param>
        /// <param name="fVolume"></param>
        public static void PlayBattleAudio(string sAudioPath, float fVolume = 1.0f)
        {
            if (!m_bAudioEffectSwitch)
            {
                return;
            }
            // The file name is the pool key and the whole path is the load root: for "fx/hero/hit"
            // that gives name "hit" and root "fx/hero/hit".
            string sName = Path.GetFileName(sAudioPath);
            string sRoot = sAudioPath;

            if (SCR_GameObjectPool.f_pBattleAudioPool == null)
            {
                return;
            }
            SCR_GameObjectPool.f_pBattleAudioPool.AsyncGet(sName, sRoot, fVolume, PlayBattleByPathAudioCallback);
        }

        //===========================战斗音效结束====================================

        public static void AudioEffectSwitch(bool bIsFlag)
        {
            // Turning effects off returns objects in the UI pool and, if present, the battle pool,
            // passing the background object to ReturnAll. Turning them on restores nothing.
            m_bAudioEffectSwitch = bIsFlag;
            if (!m_bAudioEffectSwitch)
            {
                SCR_GameObjectPool.f_pAudioPool.ReturnAll(ms_goBGAudio);
                if(SCR_GameObjectPool.f_pBattleAudioPool != null)
                {
                    SCR_GameObjectPool.f_pBattleAudioPool.ReturnAll(ms_goBGAudio);
                }
            }
        }

        public static void AudioSoundSwitch(bool bIsFlag)
        {
            // The previous value lets only an off-to-on change replay music. For example, off then
            // on with m_iBGAudioId 12 calls PlayBGAudio(12, 1.0f), while on then on does nothing.
            bool bIsSoundSwitch = m_bAudioSoundSwitch;
            m_bAudioSoundSwitch = bIsFlag;
            if (!bIsFlag)
            {
                // Only the background track is returned here; a battle-scene track keeps its
                // object.
                if (ms_goBGAudio != null)
                {
                    SCR_GameObjectPool.f_pAudioPool.ReturnGo(ms_goBGAudio);
                    ms_goBGAudio = null;
                }
            }
            else
            {
                if (!bIsSoundSwitch)
                {
                    if (m_iBGAudioId != -1)
                    {
                        PlayBGAudio(m_iBGAudioId, 1.0f);
                    }
                }
            }
        }

        public static void StopAudioById(int iAudioId)
        {
            Init();

            string sIndex = iAudioId.ToString();
            string sRoot = ms_dicConfigVo.GetValue(sIndex, "Path");
            string sName = ms_dicConfigVo.GetValue(sIndex, "Name");
            // Objects are matched by the Name column, so every pooled object with that name is
            // returned from the UI pool and, if present, the battle pool.
            SCR_GameObjectPool.f_pAudioPool.ReturnByName(sName);
            if (SCR_GameObjectPool.f_pBattleAudioPool != null)
            {
                SCR_GameObjectPool.f_pBattleAudioPool.ReturnByName(sName);
            }
        }

        /// <summary>
        /// Destroys the whole battle pool object and clears the static reference. After that, every
        /// battle-sound method above returns early until a new pool is assigned.
        /// </summary>
        public static void DestroyAllBattleAudio()
        {
            if (SCR_GameObjectPool.f_pBattleAudioPool != null)
            {
                UnityEngine.Object.Destroy(SCR_GameObjectPool.f_pBattleAudioPool.gameObject);
                SCR_GameObjectPool.f_pBattleAudioPool = null;
            }
        }
        
    }
}
