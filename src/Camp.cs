/*
 * Sets up an enemy camp as a fight entity and drives its lifecycle. Awake attaches the camp's
 * EntityDataBase and FightCamp and must run before InitSpawn, which fills in star cap and hit
 * points from a config row. ActivateCamp then publishes the camp through
 * CharacterInMap.m_EnemyCamp, and OnDead or destruction clears that static link again.
 */
using UnityEngine;
using System.Collections;

public class Camp : MonoBehaviour 
{
    /// <summary>
    /// Spawn slots assigned outside this class; a slot whose m_iCharId is 0 counts as empty in
    /// CheckSpawnChar.
    /// </summary>
    public SpawnHero[] _spawnHeros;

    private EntityDataBase _data;
    private Transform _child;
    private Animator _animator;
    private bool _lastCamp;
    private int _iMaxStar;

	void Awake () 
    {
        _child = transform.Find("Props08_Stand");
        _animator = _child.GetComponent<Animator>();
        // The data component is created here, so InitSpawn called before Awake would find _data
        // null.
        _data = gameObject.AddComponent<EntityDataBase>();
        _data.m_enumSide = Enum_EntitySide.Enemy;
        _data.m_enumType = Enum_EntityType.Camp;
        _data.m_fBodyRadius = 2.0f;
        FightCamp fightCamp = gameObject.AddComponent<FightCamp>();
        fightCamp.SetCampHandler( this);

        // Fixed once from the slot count: any non-empty array gives true, even if every slot is
        // empty.
        _lastCamp = _spawnHeros.Length != 0;
	}

    public void InitSpawn(ConfigRow _CampCfg)
    {
        System.Collections.Generic.List<int> soldier = new System.Collections.Generic.List<int>();
        string SoldierInfo = _CampCfg.GetValue("SoldierInfo");
        // SoldierInfo must be a JSON object whose keys and values both parse as ints; each pair is
        // appended in turn, so {"3":"5"} adds 3 then 5, and a non-numeric entry makes int.Parse
        // throw.
        System.Collections.Hashtable ht = MiniJSON.jsonDecode(SoldierInfo) as Hashtable;
        foreach (string s in ht.Keys)
        {
            soldier.Add(int.Parse(s));
            soldier.Add(int.Parse(ht[s].ToString()));

        }
        
        _iMaxStar = int.Parse(_CampCfg.GetValue("MaxStar"));
        // Base hit points are the config value times the scene's HP difficulty factor, e.g. 1000
        // with a factor of 1.5 gives 1500.
        _data.m_fBaseMaxHp = float.Parse(_CampCfg.GetValue("CampHp")) * SceneInit.GetInst().GetHPDifficulty();
        _data.m_fCurHp = _data.m_fMaxHp;

        soldier.Clear();
    }

    public void ActivateCamp()
    {
        StartCoroutine(CheckSpawnChar());
    }

    IEnumerator CheckSpawnChar()
    {
        CharacterInMap.m_EnemyCamp = gameObject.GetComponent<FightBase>();
        bool bTriggerF = false;
        for (int i = 0; i < _spawnHeros.Length; i++)
        {
            // One non-empty slot is enough to fire the enemy-hero trigger, and it fires once
            // however many slots are filled.
            if (_spawnHeros[i].m_iCharId != 0)
            {
                bTriggerF = true;
            }
        }
        if (bTriggerF)
        {
            TriggerManager.GetInst().HandleEnemyHeroBorn();
        }
        GameObject go = new GameObject("AddHp");
        go.AddComponent<Assets.Code.Army.SCR_ArmyAddHpMgr>();
        // All the work above runs on the coroutine's first step; the single yield only ends it.
        yield return null;
    }

    public void OnDead()
    {
        _animator.SetBool("Dead", true);
        AddPowerManger.CampDeadAddPower();
        // Destroying the object also runs OnDestroy, which clears the static camp reference.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        CharacterInMap.m_EnemyCamp = null;
    }
}
