// Stand-in for PoolManager (namespace PathologicalGames): named pools of reusable prefab instances.
// PoolManager.Pools.Create(name) makes a "<name>Pool" object carrying a SpawnPool; its transform is the pool's
// group, where idle instances wait, inactive. CreatePrefabPool makes a pool for one prefab (found by the prefab's
// name) and preloads preloadAmount instances; Spawn takes an idle instance or makes a new one, places it and
// activates it; Despawn (now or after some seconds) deactivates it and puts it back under the group.
// Instances are named like PoolManager's: the prefab name and a three-digit count ("PRE_Line001").
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        /// <summary>
        /// The new pool is not recorded anywhere. Unlike PathologicalGames' PoolManager.Pools,
        /// which can afterwards be looked up by pool name, this dictionary keeps nothing, so
        /// callers must hold on to the returned SpawnPool.
        /// </summary>
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName + "Pool");
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            return pool;
        }
    }

    /// The prefabs of one SpawnPool, by prefab name.
    public class PrefabsDict
    {
        private readonly Dictionary<string, Transform> m_Prefabs = new Dictionary<string, Transform>();

        public Transform this[string key]
        {
            get
            {
                Transform prefab;
                if (!m_Prefabs.TryGetValue(key, out prefab))
                {
                    throw new KeyNotFoundException("A Prefab with the name '" + key + "' does not exist.");
                }
                return prefab;
            }
        }

        public bool ContainsKey(string prefabName)
        {
            return m_Prefabs.ContainsKey(prefabName);
        }

        internal void Add(string prefabName, Transform prefab)
        {
            m_Prefabs[prefabName] = prefab;
        }
    }

    /// The instances of one prefab in a SpawnPool.
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;

        internal SpawnPool m_SpawnPool;
        internal readonly List<Transform> m_Spawned = new List<Transform>();
        internal readonly List<Transform> m_Despawned = new List<Transform>();
        private int m_iNameCount;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal void Forget()
        {
            m_Spawned.RemoveAll(t => t == null);
            m_Despawned.RemoveAll(t => t == null);
        }

        internal Transform MakeInstance()
        {
            Transform inst = Object.Instantiate(prefab);
            m_iNameCount++;
            inst.name = prefab.name + m_iNameCount.ToString("000");
            return inst;
        }

        internal void Preload()
        {
            while (m_Spawned.Count + m_Despawned.Count < preloadAmount)
            {
                Transform inst = MakeInstance();
                inst.gameObject.SetActive(false);
                inst.SetParent(m_SpawnPool.group, false);
                m_Despawned.Add(inst);
            }
        }

        internal Transform Take()
        {
            Forget();
            Transform inst;
            if (m_Despawned.Count > 0)
            {
                inst = m_Despawned[0];
                m_Despawned.RemoveAt(0);
            }
            else
            {
                inst = MakeInstance();
            }
            m_Spawned.Add(inst);
            return inst;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private readonly PrefabsDict m_Prefabs = new PrefabsDict();
        private readonly List<PrefabPool> m_PrefabPools = new List<PrefabPool>();

        public Transform group { get { return transform; } }

        public PrefabsDict prefabs { get { return m_Prefabs; } }

        /// Adds a pool for prefabPool.prefab and preloads its instances. A prefab already in this pool is
        /// left as it is (logged).
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool == null || prefabPool.prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": CreatePrefabPool without a prefab");
                return;
            }
            if (m_Prefabs.ContainsKey(prefabPool.prefab.name))
            {
                Debug.LogError("Prefab '" + prefabPool.prefab.name + "' is already in SpawnPool '" + poolName + "'.");
                return;
            }
            prefabPool.m_SpawnPool = this;
            m_PrefabPools.Add(prefabPool);
            m_Prefabs.Add(prefabPool.prefab.name, prefabPool.prefab);
            prefabPool.Preload();
        }

        public Transform Spawn(string prefabName)
        {
            Transform prefab = m_Prefabs[prefabName];
            return Spawn(prefab, prefab.localPosition, prefab.localRotation, group, false);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform prefab = m_Prefabs[prefabName];
            return Spawn(prefab, prefab.localPosition, prefab.localRotation, parent, false);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            return Spawn(m_Prefabs[prefabName], pos, rot, group, true);
        }

        private Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent, bool world)
        {
            Transform inst = FindPrefabPool(prefab).Take();
            inst.SetParent(parent, false);
            if (world)
            {
                inst.position = pos;
                inst.rotation = rot;
            }
            else
            {
                inst.localPosition = pos;
                inst.localRotation = rot;
            }
            inst.gameObject.SetActive(true);
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && FindOwner(instance) != null;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null)
            {
                return;
            }
            PrefabPool owner = FindOwner(instance);
            if (owner == null)
            {
                Debug.LogError("SpawnPool " + poolName + " (" + name + "): " + instance.name + " wasn't spawned from this pool.");
                return;
            }
            owner.m_Spawned.Remove(instance);
            owner.m_Despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(group, false);
        }

        /// Despawns the instance after the given seconds, if it is still spawned then.
        public void Despawn(Transform instance, float seconds)
        {
            if (instance == null)
            {
                return;
            }
            StartCoroutine(DoDespawnAfterSeconds(instance, seconds));
        }

        private IEnumerator DoDespawnAfterSeconds(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && IsSpawned(instance))
            {
                Despawn(instance);
            }
        }

        private PrefabPool FindPrefabPool(Transform prefab)
        {
            foreach (PrefabPool p in m_PrefabPools)
            {
                if (p.prefab == prefab)
                {
                    return p;
                }
            }
            return null;
        }

        private PrefabPool FindOwner(Transform instance)
        {
            foreach (PrefabPool p in m_PrefabPools)
            {
                if (p.m_Spawned.Contains(instance))
                {
                    return p;
                }
            }
            return null;
        }
    }
}
