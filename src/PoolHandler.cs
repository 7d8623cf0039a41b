/*
 * Builds and owns the battle scene's object pools and the shared assets it hands out, as a single
 * instance reachable through GetInst. On Awake it starts the _Load coroutine, which creates the
 * pools, preloads effects, bullets and hero prefabs from the config tables for every hero list
 * that SceneInit reports, and moves LoadingScene's progress target forward stage by stage.
 * InitScript later sets up a hero GameObject from the Hero_Common row: it fills CharData, preloads
 * the hero's death, summon and bullet assets into the pool for its side, then deactivates the
 * object. Mine and Enemy assets go into separate pools. Because of that, each check for an
 * existing prefab looks in the side's own pool, and it keys the check on the asset name, which is
 * the part of the path after the last slash.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Code.RefreshSoldier;
using Assets.Code;
using Assets.Code.Army;
using Assets.Code.Load;
using PathologicalGames;
using UnityEngine;

public class PoolHandler : MonoBehaviour
{

	public SpawnPool sceneEffectPool;   //场景上的特效池子
	public SpawnPool spawnPool;		    //场景物件池子
	/// <summary>
	/// Mine-side hero prefabs, plus their bullets and effects, go here. PreloadHeroBulletEffect
	/// also puts the enemy side's hit effects here.
	/// </summary>
	public SpawnPool herosMinePool;		//英雄们预设池子，友军池子
	/// <summary>
	/// Enemy-side counterpart of herosMinePool. It also receives hit effects for bullets fired by
	/// Mine heroes.
	/// </summary>
	public SpawnPool herosEnemyPool;	//英雄们预设池子，敌方池子
	public SpawnPool soldiersPool;		//士兵预设池子
	public SpawnPool bulletsPool;		//子弹预设池子
	/// <summary>
	/// Cached transform of spawnPool. It is assigned only after InitPool has reparented that pool's
	/// group.
	/// </summary>
	public Transform _tranSpawnPool;

	public GameObject _effectParent;

	/// <summary>
	/// Parent for every GameObject that InitScript sets up. It is created in _Load, so InitScript
	/// must not run before that step.
	/// </summary>
	public Transform m_heroPool;

    /// <summary>
    /// Ready hero objects, keyed by character id. GetHeroGameObject takes them out in insertion
    /// order.
    /// </summary>
    private Dictionary<int, List<GameObject>> _heroMineDict;      //友军池子
    private Dictionary<int, List<GameObject>> _heroEnemyDict;     //敌人池子

    private ConfigTable _herosCfg;
    private ConfigTable _effectCfg;
    private ConfigTable _npcBatmanCfg;
	private ConfigTable _skillEffectConfig;
	private ConfigTable _bulletCfg;

	/// <summary>
	/// Index 0 holds the loaded camp blood bar asset. Index 1 holds an object created by
	/// CSPrefabMgr. GetBloodProgress clones one of them by index.
	/// </summary>
	private GameObject[] _bloodProgress = new GameObject[2];		//血条
	private GameObject _propertyNote;						//性质标签， 目前弃用
	private GameObject _gemBox;								//宝石宝箱
	private GameObject _ChestBox;							//战斗宝箱
	private GameObject _SoldierFightUpEffect;				//开战气泡特效
	/// <summary>
	/// Index 0 is for the Mine side and index 1 for the Enemy side. InitScript picks between them
	/// with the same side flag.
	/// </summary>
	private GameObject[] _shadows = new GameObject[2];		//响圈
	private Transform _transform;
	private Shader _HeroSceneShader;						//仅作为camera显示用的着色器
	private Shader _BeHitShader;							//受击着色器

	private GameObject _SkillNameEffect;					//技能被破坏时特效，复制显示技能图标造型
	private GameObject _BeQuiet;							//胧晶体被禁用时特效

	/// <summary>
	/// Kept as a plain asset and never instantiated here. Callers clone it through AddShadow.
	/// </summary>
	private Object _SoldierShadow;
	/// <summary>
	/// Returns null before this component's Awake has run and after it is destroyed.
	/// </summary>
	public static PoolHandler GetInst()
	{
		return _inst;
	}

	void OnDestroy()
	{ 
		// Clears the static reference so that GetInst does not return a destroyed component after
		// the scene unloads.
		_inst = null;
	}

	private static PoolHandler _inst = null;

	void Awake()
	{
		// The instance is published before the coroutine starts, so code running during loading
		// can already reach this handler.
		_inst = this;

		_transform = transform;
		// Preload Unit
		StartCoroutine(_Load());
	}

	/// <summary>
	/// Runs as a coroutine in fixed stages. After each stage it raises LoadingScene.m_fProgressTar
	/// and yields at the end of each frame until LoadingScene.m_fProgress catches up. For example,
	/// the first stage sets the target to 0.2 and waits until the progress value is at least 0.2
	/// before the pools are reparented.
	/// </summary>
	IEnumerator _Load()
	{
		CSArmyMgr.Clear();

        // These dictionaries are created here rather than at the field declaration, so
        // SetHeroGameObject and GetHeroGameObject depend on this coroutine having started.
        _heroMineDict = new Dictionary<int, List<GameObject>>();
        _heroEnemyDict = new Dictionary<int, List<GameObject>>();

		// Loads the common assets synchronously before any pool exists. It does not depend on the
		// config tables loaded below.
		PreloadCommonRes();

        _effectParent = new GameObject("Skill");
        _effectParent.transform.SetParent(_transform);

        m_heroPool = new GameObject("HeroPool").transform;
        m_heroPool.SetParent(_transform);

		// Each table is read once and cached. All later lookups index these tables by hero id,
		// effect id or bullet name.
		_npcBatmanCfg = ConfigData.GetValue("NPCBatman_Common");
		_herosCfg = ConfigData.GetValue("Hero_Common");
		_effectCfg = ConfigData.GetValue("HeroEffect_Client");
		_skillEffectConfig = ConfigData.GetValue("SkillEffect_Client");
		_bulletCfg = ConfigData.GetValue("Bullet_Client");

		// Each name passed to PoolManager.Pools.Create becomes that pool's registry name.
		spawnPool = PoolManager.Pools.Create("FightScene");
		herosMinePool = PoolManager.Pools.Create("HerosMine");
		herosEnemyPool = PoolManager.Pools.Create("HerosEnemy");
		soldiersPool = PoolManager.Pools.Create("Soldiers");
		bulletsPool = PoolManager.Pools.Create("Bullets");

		sceneEffectPool = PoolManager.Pools.Create("sceneEffect");

		LoadingScene.m_fProgressTar = 0.2f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
		// Moves every pool group under this handler and zeroes its local transform, so pooled
		// instances live in this object's hierarchy.
		InitPool(spawnPool);
		InitPool(herosMinePool);
		InitPool(herosEnemyPool);
		InitPool(soldiersPool);
		InitPool(bulletsPool);
		InitPool(sceneEffectPool);

		_tranSpawnPool = spawnPool.transform;

		LoadingScene.m_fProgressTar = 0.3f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}

        // Later stages read hero id lists through SceneInit.GetInst(). This component is therefore
        // added before any skill or hero preloading.
        SceneInit sceneInit = gameObject.AddComponent<SceneInit>();

		// Each of these pools starts with 12 preloaded instances. The same effect path is
		// preloaded again, 3 instances at a time, into sceneEffectPool below.
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_qiangbaodianFX", 12, spawnPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_paodanbaodianFX", 12, spawnPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_Human_JLS", 12, spawnPool);
		LoadingScene.m_fProgressTar = 0.4f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}

		CreatePrefabPool("NewRes/Prefabs/Scene/PRE_SceneItem", 1, spawnPool);

		//Sence Common res
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_paodanbaozha1", 3, sceneEffectPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_huojiandanFX", 3, sceneEffectPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_dileiFX", 3, sceneEffectPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_paodanbaodianFX", 3, sceneEffectPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_PDKZbaozhaFX", 3, sceneEffectPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_shouliudanFX", 3, sceneEffectPool);
		CreatePrefabPool("NewRes/Prefabs/Effect/PRE_Line", 3, spawnPool);
		LoadingScene.m_fProgressTar = 0.5f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}

		// Shared by every PreloadSkillEffect call below, so that a skill effect id listed for both
		// sides is pooled only once. For example, if a Mine hero and an Enemy hero both list
		// effect E, only the first call creates E's pool.
		Dictionary<string, bool> dicTemp = new Dictionary<string, bool>();

		PreloadSkillEffect(SceneInit.GetInst().GetMineAllHerosIds(), ref dicTemp, true);
		PreloadSkillEffect(SceneInit.GetInst().GetEnemyAllHerosIds(), ref dicTemp, false);
		PreloadSkillEffect(SceneInit.GetInst().GetEnemyStartSpawnAllHerosIds(), ref dicTemp, false);
        PreloadSkillEffect(SceneInit.GetInst().GetEnemyStartSpawnAllHerosIds(), ref dicTemp, false);//敌军的固定召唤
        PreloadSkillEffect(SceneInit.GetInst()._sceneBase.m_enemyInvokeHeroIDs, ref dicTemp, false);//敌军的折返点召唤

        // Ambush heroes from the battle show are covered only when that mode is on. The same
        // condition is checked again for hero prefabs below.
        if (SceneBase.m_bBattleShow)
        {
            PreloadSkillEffect(CSBattleShowSpawnEnemy.BattleShowSpawnEnemy(SceneInit.GetInst()._sceneBase.m_uAmbushSpawnHero), ref dicTemp, false);
        }

		dicTemp.Clear();
		dicTemp = null;

        // Hero prefabs are preloaded in several progress stages, 0.7, 0.8 and 0.9, so the loading
        // bar keeps moving between the heavier batches.
        PreloadHero(SceneInit.GetInst().GetMineAllHerosIds(), Enum_EntitySide.Mine);
        PreloadHero(SceneInit.GetInst().GetEnemyAllHerosIds(), Enum_EntitySide.Enemy);
		LoadingScene.m_fProgressTar = 0.7f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
        PreloadHero(SceneInit.GetInst().GetEnemyStartSpawnAllHerosIds(), Enum_EntitySide.Enemy);
		LoadingScene.m_fProgressTar = 0.8f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
        PreloadHero(SceneInit.GetInst().GetEnemyStartSpawnAllHerosIds(), Enum_EntitySide.Mine);
		LoadingScene.m_fProgressTar = 0.9f;
		while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
        PreloadHero(SceneInit.GetInst()._sceneBase.m_enemyInvokeHeroIDs, Enum_EntitySide.Enemy);
        if (SceneBase.m_bBattleShow)
        {
            PreloadHero(CSBattleShowSpawnEnemy.BattleShowSpawnEnemy(SceneInit.GetInst()._sceneBase.m_uAmbushSpawnHero), Enum_EntitySide.Enemy);
        }

        // Runs only after every pool has been filled, so the scene loader starts with all
        // preloaded assets in place.
        MainController.f_instance.UI_Camera.GetComponent<InstanceSceneLoader>().Init();

        LoadingScene.m_fProgressTar = 1f;
        while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
        {
            yield return new WaitForEndOfFrame();
        }
        AudioHelper.GetInst().ChangeMusic(1,0f,null,1f,0f,1f);
        LoadingScene.m_fProgressTar = 1f;
        while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
        {
            yield return new WaitForEndOfFrame();
        }
        
        // If NewHandFun returns true, the coroutine waits one physics step before continuing.
        if (BattleUIManger.GetInst().NewHandFun())
        {
            yield return new WaitForFixedUpdate();
        }

        // When the prompt panel is shown, the scene camera's animator is switched to Normal update
        // mode, and the coroutine waits one frame before the scene objects are activated.
        if (SceneInit.GetInst().BShowPromptPanel())
        {
            SceneCamera.ms_instance._animator.updateMode = AnimatorUpdateMode.Normal;
            yield return new WaitForEndOfFrame();            
        }

        // The last step: scene objects become active only after every earlier stage has finished.
        sceneInit.SetSceneObjActive();
	}

    /// <summary>
    /// 初始化池子
    /// </summary>
    /// <param name="pool"></param>
    void InitPool(SpawnPool pool)
	{
		// Parents the pool's group under this handler with an identity local transform. Spawned
		// instances therefore follow this object's position and rotation.
		pool.group.SetParent(_transform);
		pool.group.localPosition = Vector3.zero;
		pool.group.localRotation = Quaternion.identity;
	}

	//加载和创建预设
	void PreloadCommonRes()
	{
		// All of these are loaded once and kept as assets. The Get methods below either return
		// them as they are or clone them per call.
		_ChestBox = AssetsLoader.LoadAsset<GameObject>("Common/ChestBox");
		_gemBox = AssetsLoader.LoadAsset<GameObject>("UI_prefabs/Box_Sprite");

		_bloodProgress[0] = AssetsLoader.LoadAsset<GameObject>("NewRes/Prefabs/UI/Battle/Blood_Camp");
		// Unlike index 0, this entry comes from CSPrefabMgr.CreateGameObject rather than from the
		// asset loader. GetBloodProgress clones whatever object is stored here.
		_bloodProgress[1] = CSPrefabMgr.f_instance.CreateGameObject("Blood_Hero");

		//响圈
		_shadows[0] = AssetsLoader.LoadAsset<GameObject>("Effect/Prefabs_Character/Shadows/BlueRing");
		_shadows[1] = AssetsLoader.LoadAsset<GameObject>("Effect/Prefabs_Character/Shadows/OrangeRing");

		//开战气泡特效
		_SoldierFightUpEffect = AssetsLoader.LoadAsset<GameObject>("Effect/prefabs_UI/Xbsj");

		//仅作为camera用的着色器
		_HeroSceneShader = Shader.Find("Diffuse");
		//受击着色器
		_BeHitShader = AssetsLoader.LoadAsset<Shader>("Shader/DiffuseRim");

		//技能被破坏时，屏幕右侧显示被破坏技能图标
		_SkillNameEffect = AssetsLoader.LoadAsset<GameObject>("UI_prefabs/SkillNameBeBreak");

		//复制小影子造型，附带在每个士兵身上
		_SoldierShadow = AssetsLoader.LoadAsset<Object>("Effect/Prefabs_Character/Shadows/Shadow");

		_BeQuiet = AssetsLoader.LoadAsset<GameObject>("UI_Prefabs/Fengyin");
	}

    /// <summary>
    /// 加载预设，并建立资源池
    /// </summary>
    /// <param name="resName"></param>
    /// <param name="preloadAmount"></param>
    /// <param name="pool"></param>
    public void CreatePrefabPool(string resName, int preloadAmount, SpawnPool pool)
	{
		// Only the exact empty string returns early. Config lookups that yield an empty path, such
		// as an empty Path column, therefore create no pool.
		if (string.Empty == resName)
		{
			return;
		}
		PrefabPool _poolPrefab = null;
		// A failure while loading the asset or building the PrefabPool is logged with the resource
		// path and then skipped. Loading continues with the next resource instead of stopping the
		// coroutine.
		try
		{
			_poolPrefab = new PrefabPool(AssetsLoader.LoadAsset<Transform>(resName));
		}
		catch (System.Exception)
		{
			Debug.LogError(resName + " is Error");
			return;
		}
		_poolPrefab.preloadAmount = preloadAmount;
		// The prefab pool is registered in the pool's per-prefab options and then created.
		// preloadAmount is set first, so that many instances are made up front.
		pool._perPrefabPoolOptions.Add(_poolPrefab);
		pool.CreatePrefabPool(_poolPrefab);
	}

	/// <summary>
	/// 加载预设，并建立资源池
	/// </summary>
	/// <param name="prefab"></param>
	/// <param name="preloadAmount"></param>
	/// <param name="pool"></param>
	void CreatePrefabPool(Transform prefab, int preloadAmount, SpawnPool pool)
	{
		PrefabPool _poolPrefab = new PrefabPool(prefab);
		_poolPrefab.preloadAmount = preloadAmount;
		pool._perPrefabPoolOptions.Add(_poolPrefab);
		pool.CreatePrefabPool(_poolPrefab);
	}

    /// <summary>
    /// 预加载技能特效
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="dicTemp"></param>
    /// <param name="bMine"></param>
    private void PreloadSkillEffect(List<List<int>> arr, ref Dictionary<string, bool> dicTemp, bool bMine)
	{
		SkillDataManager skillMgr = SkillDataManager.GetInst();
		bool bCheckMineEffect = true;
		bool bCheckBullet = true;
		for (int i = 0, len = arr.Count; i < len; ++i)
		{
			for (int j = 0; j < arr[i].Count; j++)
			{
				if (arr[i][j] == 0)
				{
					continue;
				}
				// The last argument is true only for the first nonzero hero in the whole call,
				// because the flag is cleared right after this line.
				List<string> arrEffect = skillMgr.GetEffectIDByHeroID(arr[i][j], bMine, arr[i], bCheckMineEffect);
				bCheckMineEffect = false;
				if (arrEffect == null)
				{
					continue;
				}
				for (int nEffectIndex = 0; nEffectIndex < arrEffect.Count; ++nEffectIndex)
				{
					// Skips effects already handled in this call or in earlier calls that shared
					// the same dictionary.
					if (dicTemp.ContainsKey(arrEffect[nEffectIndex]))
					{
						continue;
					}
					dicTemp.Add(arrEffect[nEffectIndex], true);
					ConfigRow row = _skillEffectConfig.GetRow(arrEffect[nEffectIndex]);
					// int.Parse throws if the Count cell is not an integer. That exception would
					// stop the loading coroutine.
					int nPreloadCount = int.Parse(row.GetValue("Count"));
					CreatePrefabPool(row.GetValue("Path"), nPreloadCount, spawnPool);
				}
				SpawnPool fightHeroPool = bMine ? GetInst().herosMinePool : GetInst().herosEnemyPool;

				// bCheckBullet is passed as true only on the first hero that reaches this line.
				// When this returns null, the hero's SoldierGroup bullets below are skipped too.
				List<string> arrBullet = skillMgr.GetBulletEffectIDByHeroID(arr[i][j], bMine, arr[i], bCheckBullet);
				bCheckBullet = false;
				if (arrBullet == null)
				{
					continue;
				}
				for (int nEffectIndex = 0; nEffectIndex < arrBullet.Count; ++nEffectIndex)
				{
					PreloadBullet(arrBullet[nEffectIndex], bMine);
				}

				// SoldierGroup has the form "id,x;id,x". Only the first comma field of each
				// semicolon entry is used, as a hero id whose bullets are preloaded. For example,
				// "1001,3;1002,5" preloads the bullets of 1001 and 1002.
				string data = _herosCfg.GetValue(arr[i][j].ToString(), "SoldierGroup");
				if (!data.Equals(string.Empty))
				{
					List<int> listSoldier = new List<int>();
					string[] checkHeroIdArray = data.Split(new char[] { ';' });
					for (int nData = 0, cLen = checkHeroIdArray.Length; nData < cLen; ++nData)
					{
						string[] checkSoldierValueArray = checkHeroIdArray[nData].Split(new char[] { ',' });

						List<string> arrSpearBulletEffect = skillMgr.GetBulletEffectIDByHeroID(int.Parse(checkSoldierValueArray[0]), bMine, arr[i], bCheckBullet);
						if (null != arrSpearBulletEffect)
						{
							for (int nEffectIndex = 0; nEffectIndex < arrSpearBulletEffect.Count; ++nEffectIndex)
							{
								PreloadBullet(arrSpearBulletEffect[nEffectIndex], bMine);
							}
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// 预加载英雄资源
    /// </summary>
    /// <param name="heroIds"></param>
    private void PreloadHero(List<List<int>> heroIds, Enum_EntitySide side, int uHeroNum = -1)
    {
        bool bSide = (side == Enum_EntitySide.Mine);
        for (int i = 0, len = heroIds.Count; i < len; ++i)
        {
            for (int j = 0; j < heroIds[i].Count; ++j)
            {
                int heroId = heroIds[i][j];
                if (0 == heroId)
                {
                    continue;
                }

                // int.Parse throws when SoldierNum is missing or not numeric.
                int soldierNum = int.Parse(_herosCfg.GetValue(heroId.ToString(), "SoldierNum"));
                int nSoldierNum = soldierNum;
                if (-1 != uHeroNum)
                {
                    nSoldierNum = uHeroNum;
                }
                string path = _herosCfg.GetValue(heroId.ToString(), "PrefabPath");
                // The pool key is the text after the last slash. For example,
                // "NewRes/Prefabs/Character/PRE_A" gives "PRE_A". A path without any slash gives
                // LastIndexOf -1, so Substring(0) keeps the whole path.
                string name = path.Substring(path.LastIndexOf('/') + 1);

                if (Enum_EntitySide.Mine == side)
                {

                    // A hero that appears more than once, or in several lists, gets its pool
                    // created only once per side.
                    if (!herosMinePool.prefabs.ContainsKey(name))
                    {
                        CreatePrefabPool(path, soldierNum, herosMinePool);
                    }

                }
                else
                {
                    if (!herosEnemyPool.prefabs.ContainsKey(name))
                    {
                        CreatePrefabPool(path, soldierNum, herosEnemyPool);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 设置英雄对象
    /// </summary>
    /// <param name="charId"></param>
    /// <param name="side"></param>
    /// <param name="go"></param>
    public void InitScript(int charId, Enum_EntitySide side, GameObject go)
    {
        string path = _herosCfg.GetValue(charId.ToString(), "PrefabPath");

        bool bSide = (side == Enum_EntitySide.Mine);
        if (bSide)
        {
            // Places the object 999 units to the left for Mine or to the right for Enemy, then
            // parents it under m_heroPool.
            go.transform.position = Vector3.left * 999;
        }
        else
        {
            go.transform.position = Vector3.right * 999;
        }
        Transform _newnewHeroTrans = go.transform;
        _newnewHeroTrans.SetParent(m_heroPool);

        // Reuses an existing CharData when there is one, so calling this method again on the same
        // object overwrites its fields instead of adding a second component.
        CharData charData = go.GetComponent<CharData>() == null ? go.AddComponent<CharData>() : go.GetComponent<CharData>();
        charData.m_iCharID = charId;

        charData.m_enumSide = side;
        charData.m_enumType = Enum_EntityType.Hero;
        charData.m_sMoveType = _herosCfg.GetValue(charId.ToString(), "MoveType");
        // These flags come from substring tests on MoveType, so a value that contains several
        // keywords sets several flags at once.
        charData.m_bRotateWeapon = charData.m_sMoveType.Contains("转头");//转头
        charData.m_bRotateBody = charData.m_sMoveType.Contains("转身");//转身
        charData.m_bRotateWeaponInBattle = charData.m_sMoveType.Contains("战转");//战转

        string type = _herosCfg.GetValue(charId.ToString(), "SufferType");
        charData.m_enumSufferType = CSArmyMgr.GetSufferType(type);

        string effectType = _herosCfg.GetValue(charId.ToString(), "SufferEffectType");      //受攻击状态
        charData.m_enumSufferEffectType = CSArmyMgr.GetSufferEffectType(effectType);

        string bulletType = _herosCfg.GetValue(charId.ToString(), "BulletType");            //子弹类型
        charData.m_enumBulletType = CSArmyMgr.GetBulletType(bulletType);
        charData.m_sBullet = _herosCfg.GetValue(charId.ToString(), "Bullet"); 

        string armyType = _herosCfg.GetValue(charId.ToString(), "ArmyType");                //部队性质
        charData.m_enumArmyType = CSArmyMgr.GetArmyType(armyType);

        // float.Parse and int.Parse throughout this block throw on empty or malformed cells. Every
        // numeric column must therefore be filled for each hero that passes through here.
        charData.m_fArrayViewRange = float.Parse(_herosCfg.GetValue(charId.ToString(), "ArrayViewRange"));    //视野半径
        string sPreference = _herosCfg.GetValue(charId.ToString(), "FormationPos");        //阵型位置

        charData.m_enumFormationPos = CSArmyMgr.GetFormationPos(sPreference);
        charData.m_uAttackNum = int.Parse(_herosCfg.GetValue(charId.ToString(), "AttackNum"));    //攻击目标数量

        string attackType = _herosCfg.GetValue(charId.ToString(), "Kind");                        //攻击目标类型
        charData.m_enumKindType = CSArmyMgr.GetKindType(attackType);

        string campType = _herosCfg.GetValue(charId.ToString(), "CampType");
        charData.m_enum_CampType = CSArmyMgr.GetCampType(campType);

        string cbTypeStr = _herosCfg.GetValue(charId.ToString(), "AttackType");           //攻击方式
        charData.m_enumAttackType = CSArmyMgr.GetAttackType(cbTypeStr);

        string sAttackType = _herosCfg.GetValue(charId.ToString(), "AttackTypeValue");    //具体值
        // Only Dot attacks read AttackTypeValue, in the form "time,count". For example, "0.5,3"
        // gives m_fDotTime 0.5 and m_uDotNum 3. Other attack types leave both fields unchanged.
        if (charData.m_enumAttackType == Enum_AttackType.Dot)
        {
            string[] valueDot = sAttackType.Split(new char[] { ',' });
            charData.m_fDotTime = float.Parse(valueDot[0]);
            charData.m_uDotNum = int.Parse(valueDot[1]);
        }

        string checkType = _herosCfg.GetValue(charId.ToString(), "CheckTargetType");    //攻击判定的类型
        // Each targeting flag is an independent substring test on CheckTargetType, so several can
        // be true together.
        charData.m_bCheckArmy = checkType.Contains("部队");
        charData.m_bCheckBloodMax = checkType.Contains("血多");
        charData.m_bCheckBloodMin = checkType.Contains("血少");
        charData.m_bCheckFarest = checkType.Contains("远");
        charData.m_bCheckNearest = checkType.Contains("近");
        charData.m_bCheckRandom = checkType.Contains("随机");

        charData.m_uRotateWeaponAngle = int.Parse(_herosCfg.GetValue(charId.ToString(), "RotateWeaponAngle")); //转头角度

        charData.m_fArmyRadius = float.Parse(_herosCfg.GetValue(charId.ToString(), "ArmyRadius"));    // 视野半径
        charData.m_fArmySkillRadius = float.Parse(_herosCfg.GetValue(charId.ToString(), "ArmySkillRadius"));    //英雄技能伤害半径
        charData.m_fHitRateValue = float.Parse(_herosCfg.GetValue(charId.ToString(), "HitRatio"));
        charData.m_fNewBlockRatio = float.Parse(_herosCfg.GetValue(charId.ToString(), "BlockRatio"));

        charData.m_uArmyNum = int.Parse(_herosCfg.GetValue(charId.ToString(), "ArmyNum"));    //英雄士兵数量

        string attackState = _herosCfg.GetValue(charId.ToString(), "AttackState");        //攻击姿态：站、蹲、趴
        charData.m_bStandAttack = attackState.Contains("站");
        charData.m_bSquatAttack = attackState.Contains("蹲");
        charData.m_bGrovelAttack = attackState.Contains("趴");

        string beHitType = _herosCfg.GetValue(charId.ToString(), "BeHitAnimation");        //受击动画类型   
        charData.m_bBeHitBullet = beHitType.Contains("枪");
        charData.m_bBeHitShell = beHitType.Contains("炮");

        string deadType = _herosCfg.GetValue(charId.ToString(), "DeadAnimation");          //死亡动画类型
        charData.m_bDeadBullet = deadType.Contains("枪");
        charData.m_bDeadShell = deadType.Contains("炮");

        charData.m_uResumeHpValue = int.Parse(_herosCfg.GetValue(charId.ToString(), "ResumeHp"));        //自动回血血量 
        charData.m_fSpawnHeroTime = float.Parse(_herosCfg.GetValue(charId.ToString(), "SpawnHeroTime"));    //召唤英雄时间
        charData.m_uSpawnHeroID = int.Parse(_herosCfg.GetValue(charId.ToString(), "SpawnHeroID"));
        charData.m_uSpawnHeroNum = int.Parse(_herosCfg.GetValue(charId.ToString(), "SpawnHeroNum"));

        string kindDamageScale = _herosCfg.GetValue(charId.ToString(), "KindDamageScale");  //对部队类型的伤害增益，兵种牵引
        SetKindDamageScale(charData, kindDamageScale);

        string sFightPowerScale = _herosCfg.GetValue(charId.ToString(), "FightPowerScale");
        SetFightPowerScale(charData, sFightPowerScale);

        charData.m_sSoldierGroup = _herosCfg.GetValue(charId.ToString(), "SoldierGroup");

        // Only the exact text "1" enables this flag. Any other value leaves it false.
        charData.m_bPlayDieAni = _herosCfg.GetValue(charId.ToString(), "MustPlayDieAni").Equals("1");
        charData.m_sDieEffect = _herosCfg.GetValue(charId.ToString(), "DieEffect");
        // The death effect, summon effect and death prefab are pooled with 2 instances each, in
        // the pool of this hero's side.
        PreloadHeroDieEffect(charData.m_sDieEffect, bSide);
        PreloadHeroInvokeEffect(charId, bSide);
        charData.m_sDiePrefab = _herosCfg.GetValue(charId.ToString(), "DiePrefab");

		string sSkillSoldierDataScale = _herosCfg.GetValue(charId.ToString(), "SkillSoldierDataScale");
		// The text must hold three comma-separated floats: attack, hp and property scale, in that
		// order. When it is empty, the three fields keep whatever values they already had.
		if (!sSkillSoldierDataScale.Equals(string.Empty))
		{
			string[] strSkillSoldierData = sSkillSoldierDataScale.Split(new char[] { ',' });
			charData.m_fSkillSoldierAttackScale = float.Parse(strSkillSoldierData[0]);
			charData.m_fSkillSoldierHpScale = float.Parse(strSkillSoldierData[1]);
			charData.m_fSkillSoldierPropertyScale = float.Parse(strSkillSoldierData[2]);
		}

        PreloadHeroDiePrefab(charData.m_sDiePrefab, bSide);

        FightBase fightHero = go.GetComponent<FightBase>() == null ? go.AddComponent<FightBase>() : go.GetComponent<FightBase>();
        // The effect row is looked up by character id in HeroEffect_Client and bound to the
        // FightBase's effect data for this side.
        fightHero.m_EffectData.InitEffect(_effectCfg.GetRow(charId.ToString()), bSide); //绑定预设vs特效
                                                                                                          //响圈+影子

        Object asset = bSide ? _shadows[0] : _shadows[1];
        //预加载子弹,要求销毁不使用的子弹
        PreloadHeroBullet(fightHero, bSide);

        //预加载召唤英雄
        if (charData.m_uSpawnHeroID != 0)
        {
            // The summoned hero is preloaded into this same side's pool.
            PreloadHero(new List<List<int>>() { new List<int>() { charData.m_uSpawnHeroID } }, side, 1);
        }
        if (!charData.m_sSoldierGroup.Equals(string.Empty))
        {
            List<int> listSoldier = new List<int>();
            string[] soldierArray = charData.m_sSoldierGroup.Split(new char[] { ';' });
            for (int nSoldier = 0, len = soldierArray.Length; nSoldier < len; nSoldier++)
            {
                string[] strSoldierID = soldierArray[nSoldier].Split(new char[] { ',' });
                listSoldier.Add(int.Parse(strSoldierID[0]));
            }
            // Collects the first comma field of every semicolon entry into one list, then preloads
            // all of those soldier heroes for this side in a single call.
            PreloadHero(new List<List<int>>() { listSoldier }, side, 1);
        }

        CheckSkillHeroID(charData);

        // The hero is left inactive. It is parked off-screen until other code activates it.
        go.SetActive(false);
    }

    private void PreloadHeroInvokeEffect(int uCharID, bool bMine)
    {
        // Every non-empty invoke effect name is pooled with 2 instances under
        // NewRes/Prefabs/Effect. A name that is already pooled on this side is skipped.
        List<string> listInvokeSkillEffect = SkillDataManager.GetInst().GetInvokeSkillEffect(uCharID, bMine);
        int numCount = listInvokeSkillEffect.Count;
        SpawnPool pool = bMine ? herosMinePool : herosEnemyPool;
        for (int i = 0; i < numCount; i++)
        {
            if (!listInvokeSkillEffect[i].Equals(string.Empty) && !pool.prefabs.ContainsKey(listInvokeSkillEffect[i]))
            {
                CreatePrefabPool("NewRes/Prefabs/Effect/" + listInvokeSkillEffect[i], 2, pool);
            }
        }
    }

    //预加载死亡特效
    private void PreloadHeroDieEffect(string sDieEffectName, bool bMine)
	{
        SpawnPool pool = bMine ? herosMinePool : herosEnemyPool;
        if (!sDieEffectName.Equals(string.Empty) && !pool.prefabs.ContainsKey(sDieEffectName))
		{
            CreatePrefabPool("NewRes/Prefabs/Effect/" + sDieEffectName, 2, pool);
		}
	}

    //预加载死亡预设
    private void PreloadHeroDiePrefab(string sDieEffectName, bool bMine)
	{
        SpawnPool pool = bMine ? herosMinePool : herosEnemyPool;
        if (!sDieEffectName.Equals(string.Empty) && !pool.prefabs.ContainsKey(sDieEffectName))
		{
            // Death prefabs are read from the Character folder, while death effects come from the
            // Effect folder. Both are keyed by the bare name.
            CreatePrefabPool("NewRes/Prefabs/Character/" + sDieEffectName, 2, pool);
		}
	}

    //获取英雄羁绊战斗力加成
    private void SetFightPowerScale(CharData charData, string sFightPowerScale)
    {
        // An empty FightPowerScale cell means a neutral multiplier of 1.
        if (sFightPowerScale.Equals(string.Empty))
        {
            charData.m_fFightPowerScale = 1f;
            return;
        }

        charData.m_fFightPowerScale = float.Parse(sFightPowerScale);
    }

	//获取英雄对不同部队类型加伤
	private void SetKindDamageScale(CharData charData, string sKindDamageScale)
	{
		// An empty cell gives all four kinds a neutral scale of 1. Otherwise the cell must hold
		// four comma-separated floats in the order Hero, Artillery, Tank, Camp. For example,
		// "1.2,1,0.8,1" raises damage against heroes by 20% and lowers damage against tanks by
		// 20%. Fewer than four values throws IndexOutOfRangeException.
		if (sKindDamageScale.Equals(string.Empty))
		{
			charData.m_dicKindDamageScale[Enum_KindType.Hero] = 1f;
			charData.m_dicKindDamageScale[Enum_KindType.Artillery] = 1f;
			charData.m_dicKindDamageScale[Enum_KindType.Tank] = 1f;
			charData.m_dicKindDamageScale[Enum_KindType.Camp] = 1f;
			return;
		}

		string[] arrKindDamageScale = sKindDamageScale.Split(new char[] { ',' });
		charData.m_dicKindDamageScale[Enum_KindType.Hero] = float.Parse(arrKindDamageScale[0]);
		charData.m_dicKindDamageScale[Enum_KindType.Artillery] = float.Parse(arrKindDamageScale[1]);
		charData.m_dicKindDamageScale[Enum_KindType.Tank] = float.Parse(arrKindDamageScale[2]);
		charData.m_dicKindDamageScale[Enum_KindType.Camp] = float.Parse(arrKindDamageScale[3]);
	}

    private void CheckSkillHeroID(CharData charData)
    {
        // m_sSkillHeroID can be a single id or a comma-separated list. Each id is preloaded for
        // the character's own side.
        if (!charData.m_sSkillHeroID.Equals(string.Empty))
        {            
            if (charData.m_sSkillHeroID.Contains(","))
            {
                string[] sSkillHeroIDs = charData.m_sSkillHeroID.Split(new char[] { ',' });
                for (int i = 0, len = sSkillHeroIDs.Length; i < len; ++i)
                {
                    PreloadHero(new List<List<int>>() { new List<int>() { int.Parse(sSkillHeroIDs[i]) } }, charData.m_enumSide, 1);
                }
            }
            else
            {
                PreloadHero(new List<List<int>>() { new List<int>() { int.Parse(charData.m_sSkillHeroID) } }, charData.m_enumSide, 1);
            }
        }
    }
    /// <summary>
    /// Pools the effects named in a bullet's Bullet_Client row, 5 instances each. Hero, tank,
    /// ground and target-position effects go into pool. The two hit effects go into poolEnemy only
    /// when it is given, so PreloadBullet, which passes none, skips them. PRE_tiaodan and
    /// PRE_TiaodanBuff are always ensured in pool.
    /// </summary>
    private void PreloadHeroBulletEffect(string sCharID, string sBulletName, SpawnPool pool, SpawnPool poolEnemy = null)
    {
        string effect = _bulletCfg.GetValue(sBulletName, "HeroEffect");
        if (!effect.Equals(string.Empty) && !pool.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, pool);
        }

        effect = _bulletCfg.GetValue(sBulletName, "TankEffect");
        if (effect != string.Empty && !pool.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, pool);
        }

        effect = _bulletCfg.GetValue(sBulletName, "EarthEffect");
        if (effect != string.Empty && !pool.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, pool);
        }

        effect = _bulletCfg.GetValue(sBulletName, "TargetPosEffect");
        if (effect != string.Empty && !pool.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, pool);
        }

        effect = _bulletCfg.GetValue(sBulletName, "HeroBeHitEffect");
        if (effect != string.Empty && null != poolEnemy && !poolEnemy.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, poolEnemy);
        }

        effect = _bulletCfg.GetValue(sBulletName, "TankBeHitEffect");
        if (effect != string.Empty && null != poolEnemy && !poolEnemy.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, poolEnemy);
        }

        effect = "PRE_tiaodan";
        if (effect != string.Empty && !pool.prefabs.ContainsKey(effect))
        {
            CreatePrefabPool("NewRes/Prefabs/Effect/" + effect, 5, pool);
        }

        effect = "PRE_TiaodanBuff";
        if (effect != string.Empty && !pool.prefabs.ContainsKey(effect))
        {
            // Unlike the other effects, this one is loaded from the BattleUI prefab folder.
            CreatePrefabPool("NewRes/Prefabs/UI/BattleUI/" + effect, 5, pool);
        }
    }
    /// <summary>
    /// 预加载该英雄对应的子弹
    /// </summary>
    /// <param name="fightHero"></param>
    /// <param name="bMine"></param>
     private void PreloadHeroBullet(FightBase fightHero, bool bMine)
    {
        SpawnPool pool = bMine ? herosMinePool : herosEnemyPool;
        SpawnPool poolEnemy = bMine ? herosEnemyPool : herosMinePool;
        string sCharID = fightHero.m_CharData.m_iCharID.ToString();
        if (!_herosCfg.GetValue(sCharID, "Bullet").Equals(string.Empty))
        {
            string sBulletName = _herosCfg.GetValue(sCharID, "Bullet");

            PreloadHeroBulletEffect(sCharID, sBulletName, pool, poolEnemy);
            string path = _bulletCfg.GetValue(sBulletName, "BulletPrefab");
            string bulletType = _bulletCfg.GetValue(sBulletName, "BulletType");
            // For these two bullet types, the configured prefab is replaced by PRE_emptyZD.
            if (bulletType == "超时空" || bulletType == "闪电链")
            {
                path = "NewRes/Prefabs/Effect/PRE_emptyZD";
            }
            fightHero.m_HeroFightData.m_sAttackFly = path.Substring(path.LastIndexOf('/') + 1);
            if (!pool.prefabs.ContainsKey(fightHero.m_HeroFightData.m_sAttackFly))
            {
                CreatePrefabPool(path, 10, pool);
            }
 
            List<Transform> listTemp = new List<Transform>();
            // Spawning 10 instances and despawning them all makes sure that at least 10 pooled
            // bullets carry CommonBullet before battle. Later spawns can then reuse them without
            // adding the component.
            for (int i = 0; i < 10; i++)
            {
                Transform trBullet = pool.Spawn(fightHero.m_HeroFightData.m_sAttackFly);
                if (null != trBullet && null == trBullet.gameObject.GetComponent<CommonBullet>())
                {
                    trBullet.gameObject.AddComponent<CommonBullet>();
                }
                listTemp.Add(trBullet);
            }
            for (int i = 0; i < listTemp.Count; i++)
            {
                pool.Despawn(listTemp[i]);
            }
        }
    }

    //预加载子弹，包括子弹特效，buff贴图，受击特效
    private void PreloadBullet(string sBulletName, bool bMine)
    {
        SpawnPool pool = bMine ? herosMinePool : herosEnemyPool;
        PreloadHeroBulletEffect(string.Empty, sBulletName, pool);
        string path = _bulletCfg.GetValue(sBulletName, "BulletPrefab");
        string bulletType = _bulletCfg.GetValue(sBulletName, "BulletType");
        if (bulletType == "超时空" || bulletType == "闪电链")
        {
            path = "NewRes/Prefabs/Effect/PRE_emptyZD";
        }
        string sBulletPrefabName = path.Substring(path.LastIndexOf('/') + 1);
        if (!pool.prefabs.ContainsKey(sBulletPrefabName))
        {
            CreatePrefabPool(path, 10, pool);
        }

        List<Transform> listTemp = new List<Transform>();
        for (int i = 0; i < 10; i++)
        {
            Transform trBullet = pool.Spawn(sBulletPrefabName);
            if (null != trBullet && null == trBullet.gameObject.GetComponent<CommonBullet>())
            {
                trBullet.gameObject.AddComponent<CommonBullet>();
            }
            listTemp.Add(trBullet);
        }

        for (int i = 0; i < listTemp.Count; i++)
        {
            pool.Despawn(listTemp[i]);
        }
    }

    /// <summary>
    /// Each call returns a new clone. Index 0 gives the camp bar and index 1 the hero bar. Any
    /// other index throws.
    /// </summary>
    public BloodMgr GetBloodProgress(int i)
	{
		var bloodObj = Instantiate(_bloodProgress[i]);
		return bloodObj.GetComponent<BloodMgr>();
	}
	/// <summary>
	/// Returns a new clone: the gem box by default, or the chest box when false is passed.
	/// </summary>
	public GameObject GetGemBox(bool bNGUIbox = true)
	{
		if (bNGUIbox)
		{
			return Instantiate(_gemBox);
		}
		else
		{
			return Instantiate(_ChestBox);
		}
	}

	/// <summary>
	/// Returns the shared asset itself, not a copy. Pass it to AddShadow to get an instance.
	/// </summary>
	public Object GetSoldierShadow()
	{
		return _SoldierShadow;
	}

	public GameObject GetSkillNameBeBreakEffect()
	{
		return Instantiate(_SkillNameEffect);
	}

	public Shader GetHeroShader()
	{
		return _HeroSceneShader;
	}

	public Shader GetBeHitShader()
	{
		return _BeHitShader;
	}

	/// <summary>
	/// Clones obj and attaches it to trans with zero local position and rotation, so the shadow
	/// follows its parent. The as-cast yields null when obj is not a GameObject, and the next line
	/// would then throw.
	/// </summary>
	public GameObject AddShadow(Object obj, Transform trans)
	{
		GameObject ret = Instantiate(obj) as GameObject;
		Transform transform = ret.transform;
		transform.SetParent(trans);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		return ret;
	}

    /// <summary>
    /// Appends go to the per-id list for its side, creating the list the first time that id is
    /// seen.
    /// </summary>
    private void SetHeroGameObject(int iCharId, Enum_EntitySide eSide, GameObject go)
    {
        if (Enum_EntitySide.Mine == eSide)
        {
            if (!_heroMineDict.ContainsKey(iCharId))
            {
                _heroMineDict[iCharId] = new List<GameObject>();
            }
            _heroMineDict[iCharId].Add(go);
        }
        else
        {
            if (!_heroEnemyDict.ContainsKey(iCharId))
            {
                _heroEnemyDict[iCharId] = new List<GameObject>();
            }
            _heroEnemyDict[iCharId].Add(go);
        }
    }

    /// <summary>
    /// Removes and returns the oldest object stored for this id and side. The id must already have
    /// a list with at least one entry. Otherwise the dictionary lookup throws KeyNotFoundException,
    /// or the list index throws ArgumentOutOfRangeException.
    /// </summary>
    public GameObject GetHeroGameObject(int iCharId, Enum_EntitySide eSide)
    {
        if (Enum_EntitySide.Mine == eSide)
        {
            GameObject go = _heroMineDict[iCharId][0];
            _heroMineDict[iCharId].RemoveAt(0);
            return go;
        }
        GameObject goReturn = _heroEnemyDict[iCharId][0];
        _heroEnemyDict[iCharId].RemoveAt(0);
        return goReturn;
    }

    /// <summary>
    /// Returns the loaded asset without cloning it, unlike the instantiating getters around it.
    /// </summary>
    public GameObject GetSoldierFightUpEffect()
    {
        return _SoldierFightUpEffect;
    }

    /// <summary>
    /// Each call returns a new clone of the loaded asset.
    /// </summary>
    public GameObject GetOffestBeQuietUIEffect()
    {
        return Instantiate(_BeQuiet);
    }
}
