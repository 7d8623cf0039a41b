/*
 * Pool of reusable objects, stored by name. One audio pool is created on first use and kept across
 * scene loads. The battle audio pool comes from CreateBattlePool, and the damage-number and
 * guide-dialogue pools attach to BattleUIManger parent objects. Get and AsyncGet reuse the first
 * stored object for a name or create a new one. Audio pools, recognised by the GameObject's name,
 * build AudioSource objects and create at most 5 per name; other pools instantiate the prefab
 * under the pool. m_lstObj tracks objects handed out, and Return moves them back into pool, filed
 * under the object's name, and deactivates them.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine;

public class SCR_GameObjectPool : MonoBehaviour
{
    /// <summary>
    /// The default values let CreatePrefab call Callback(null) without passing a volume or path.
    /// </summary>
    public delegate void CreateGameObjectCallback(UnityEngine.Object obj, float fVolume = 1f, string prefabPath = "");

    private static SCR_GameObjectPool ms_pAudioPool;//音效池
    private static SCR_GameObjectPool ms_pBattleAudioPool;//音效池
    private static SCR_GameObjectPool ms_pUIDamageNumPool;//UI伤害池
    private static SCR_GameObjectPool ms_pUIGuideDialoguePool;//引导对话池
    private Dictionary<string, ArrayList> pool = new Dictionary<string, ArrayList>();
    /// <summary>
    /// This counts objects created per name. Return does not reduce it, so the cap of 5 limits how
    /// many AudioSource objects exist per name, and further requests are served from returned
    /// objects.
    /// </summary>
    private Dictionary<string, int> m_dicObjNum = new Dictionary<string, int>();//记录obj在池总数
    /// <summary>
    /// Objects currently handed out; ReturnAll and ReturnByName walk this list.
    /// </summary>
    private List<UnityEngine.Object> m_lstObj = new List<UnityEngine.Object>();

    public static SCR_GameObjectPool f_pAudioPool
    {
        get
        {
            if (ms_pAudioPool == null)
            {
                GameObject thisObj = new GameObject("AudioPool");
                ms_pAudioPool = thisObj.AddComponent<SCR_GameObjectPool>();
                // Only this audio pool survives scene loads.
                DontDestroyOnLoad(thisObj);
            }
            return ms_pAudioPool;
        }
    }

    public static SCR_GameObjectPool f_pBattleAudioPool
    {
        get
        {
            return ms_pBattleAudioPool;
        }
        set
        {
            ms_pBattleAudioPool = value;
        }
    }

    public static SCR_GameObjectPool f_pUIDamageNumPool
    {
        get
        {
            return ms_pUIDamageNumPool;
        }
    }


    public static SCR_GameObjectPool f_pUIGuideDialoguePool
    {
        get
        {
            return ms_pUIGuideDialoguePool;
        }
    

    }
    //伤害数字池
    public static void CreateDamageNumPool()
    {
        GameObject thisObj =BattleUIManger.GetInst()._DamageNumParent;

        // Each call adds another pool component and replaces the static reference. A
        // BattleUIManger instance must already exist.
        ms_pUIDamageNumPool = thisObj.AddComponent<SCR_GameObjectPool>();
    }

    //引导对话池
    public static void CreateGuideDialoguePool()
    {
        GameObject thisObj = BattleUIManger.GetInst()._GuideDialogueParent;
        ms_pUIGuideDialoguePool = thisObj.AddComponent<SCR_GameObjectPool>();
    }


    public  static void CreateBattlePool()
    {
        // This pool is not marked DontDestroyOnLoad. After a scene load, Unity's overloaded ==
        // treats the destroyed component as null, so the next call creates a new one.
        if (ms_pBattleAudioPool == null)
        {
            GameObject thisObj = new GameObject("BattleAudioPool");
            ms_pBattleAudioPool = thisObj.AddComponent<SCR_GameObjectPool>();
        }
    }



    /// <summary>
    /// 从池子中取，没有的话创建,自带的
    /// </summary>
    public UnityEngine.Object Get(string prefabName,string prefabPath)
    {
        string key = prefabName;
        UnityEngine.Object o=null;        
        // The first stored object is taken out, made active again and recorded as handed out.
        if (pool.ContainsKey(key) && pool[key].Count > 0)
        {
            ArrayList objs = pool[key];
            o = objs[0] as UnityEngine.Object;
            objs.Remove(o);
            (o as GameObject).SetActive(true);
            m_lstObj.Add(o);

        }
        else
        {
            // The pool's behaviour depends on its GameObject name, so renaming an audio pool would
            // make it instantiate prefabs instead.
            if (gameObject.name == "AudioPool" || gameObject.name == "BattleAudioPool")
            {
                if (m_dicObjNum.ContainsKey(prefabName) && m_dicObjNum[prefabName] >= 5)
                {
                    // Once 5 objects with this name exist, Get returns null, and callers must
                    // handle that.
                    return null;
                }
                else
                {
                    if (m_dicObjNum.ContainsKey(prefabName))
                    {
                        m_dicObjNum[prefabName]++;
                    }
                    else
                    {
                        m_dicObjNum[prefabName] = 1;
                    }
                }

                AudioClip thisAudioClip = Resources.Load(prefabPath, typeof(AudioClip)) as AudioClip;
                GameObject thisGameObject = new GameObject(prefabName);
                AudioSource thisAudioSource = thisGameObject.AddComponent<AudioSource>();
                thisAudioSource.clip = thisAudioClip;
                thisAudioSource.transform.SetParent(this.gameObject.transform);
                o = thisGameObject;
            }
            else
            {
                o = Instantiate(Resources.Load(prefabPath),this.gameObject.transform);
                // Instantiate adds "(Clone)" to the name, and Return files objects by name.
                // Resetting the name to prefabName keeps returned objects under the same key that
                // Get looks up.
                o.name = prefabName;
            }
            m_lstObj.Add(o);
        }
        return o;
    }

    /// <summary>
    /// 从池子中直接取出之后，通过回调函数在外部操作
    /// </summary>
    public void AsyncGet(string prefabName, string prefabPath, float fVolume = 1f, CreateGameObjectCallback Callback = null)
    {
        string key = prefabName;
        if (pool.ContainsKey(key) && pool[key].Count > 0)
        {
            UnityEngine.Object o;
            ArrayList objs = pool[key];
            o = objs[0] as UnityEngine.Object;
            objs.Remove(o);
            (o as GameObject).SetActive(true);
            m_lstObj.Add(o);

            // Reuse calls back at once, inside AsyncGet. The callback is called directly, so a
            // caller must supply one.
            Callback(o, fVolume, prefabPath);
        }
        else
        {
            // For audio the callback arrives after the clip finishes loading asynchronously. For
            // other prefabs there is no yield, so the coroutine runs to its end inside this
            // StartCoroutine call.
            StartCoroutine(CreatePrefab(prefabName, prefabPath, fVolume, Callback));
        }

    }

    /// <summary>
    /// 创建对象
    /// </summary>
    IEnumerator CreatePrefab(string prefabName, string prefabPath, float fVolume = 1f, CreateGameObjectCallback Callback = null)
    {
        string key = prefabName;
        UnityEngine.Object o = null;
        if (this.gameObject.name == "AudioPool" || this.gameObject.name == "BattleAudioPool")
        {
            //限制同音效同一时间播放数量
            if (m_dicObjNum.ContainsKey(prefabName) && m_dicObjNum[prefabName] >= 5)
            {
                // At the cap the callback gets null, with the default volume 1 and an empty path,
                // and nothing is recorded.
                Callback(null);
                yield break;
            }
            else
            {
                if (m_dicObjNum.ContainsKey(prefabName))
                {
                    m_dicObjNum[prefabName]++;
                }
                else
                {
                    m_dicObjNum[prefabName] = 1;
                }
            }
            GameObject thisGameObject = new GameObject(prefabName);
            AudioSource thisAudioSource = thisGameObject.AddComponent<AudioSource>();
            ResourceRequest thisRes = Resources.LoadAsync(prefabPath, typeof(AudioClip));
            // While waiting, the new GameObject sits at the scene root with no clip; it is moved
            // under the pool only once the clip has loaded.
            yield return thisRes;
            thisAudioSource.clip = thisRes.asset as AudioClip;
            thisAudioSource.transform.SetParent(this.gameObject.transform);
            o = thisGameObject;
            Callback(o, fVolume, prefabPath);
        }
        else
        {
            o = Instantiate(Resources.Load(prefabPath), this.gameObject.transform);
            (o as GameObject).name = prefabName;
            // The prefab path is not passed on, so non-audio callbacks receive the default empty
            // string.
            Callback(o, fVolume);
        }

        if (o != null)
        {
            m_lstObj.Add(o);
        }
    }

    /// <summary>
    /// 回收对象池除Exclude之外的所有东西
    /// </summary>
    public void ReturnAll(UnityEngine.Object Exclude)
    {
        // With no delay, ReturnGo runs Return straight away up to its end, which removes the entry
        // from m_lstObj during the loop. Walking backwards keeps the remaining indices valid. A
        // null Exclude returns everything.
        for (int i = m_lstObj.Count - 1; i >= 0; i--)
        {
            if (Exclude != m_lstObj[i])
            {
                ReturnGo(m_lstObj[i] as GameObject);
            }
        }
    }

    /// <summary>
    /// 回收相同名字的GameObject
    /// </summary>
    public void ReturnByName(string sName)
    {
        for (int i = m_lstObj.Count - 1; i >= 0; i--)
        {
            // Destroyed entries compare equal to null and are skipped.
            if (m_lstObj[i] != null && m_lstObj[i].name == sName)
            {
                ReturnGo(m_lstObj[i] as GameObject);
            }
        }
    }

    /// <summary>
    /// 回收GameObject
    /// </summary>
    public void ReturnGo(GameObject o, float fDestroyTime = 0f)
    {
        // Unity cannot start coroutines on an inactive GameObject, so returns are ignored while
        // the pool is inactive. A null object is also ignored.
        if (gameObject.activeSelf)
        {
            if (o != null)
            {
                StartCoroutine(Return(o, fDestroyTime));
            }
        }
    }


    /// <summary>
    /// 回收对象
    /// </summary>
    public IEnumerator Return(GameObject o, float fDestroyTime = 0f)
    {
        bool IsInPool = false;
        // The key is read before any wait, so the object is filed under the name it had when the
        // return was requested.
        string key = o.name;
        // With a zero delay there is no yield, so the object is pooled and deactivated before
        // StartCoroutine returns.
        if (fDestroyTime != 0)
        {

            yield return new WaitForSeconds(fDestroyTime);
        }
        if (pool.ContainsKey(key))
        {
            ArrayList objs = pool[key];
            if (objs.Contains(o))
            {
                IsInPool = true;
            }
        }
        // An object already in the pool, returned twice or returned meanwhile by ReturnByName or
        // ReturnAll, is ignored, so it is never pooled a second time.
        if (!IsInPool)
        {
            if (pool.ContainsKey(key))
            {
                ArrayList objs = pool[key];
                objs.Add(o);
            }
            else
            {
                pool[key] = new ArrayList { o };
            }

            // The object leaves the handed-out list, moves under the pool and is hidden until Get
            // or AsyncGet activates it again.
            m_lstObj.Remove(o);
            o.transform.SetParent(this.gameObject.transform);
            o.SetActive(false);
        }
    }


}
