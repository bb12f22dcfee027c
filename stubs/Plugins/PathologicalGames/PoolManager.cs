// Stand-in for Path-o-logical Games' PoolManager (PathologicalGames): named SpawnPools (PoolManager.Pools) holding one
// PrefabPool per prefab. Spawn hands out a despawned instance of the prefab again, or clones the prefab
// (Object.Instantiate) when none is left, places it, parents it under the pool and broadcasts OnSpawned(SpawnPool).
// Despawn broadcasts OnDespawned and deactivates the instance where it is (the game moves it under the pool itself).
// Pools that cull trim despawned instances above cullAbove, cullDelay seconds after a despawn.
using System;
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
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public bool ContainsKey(string poolName) { return pools.ContainsKey(poolName); }

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool))
                    throw new KeyNotFoundException("A SpawnPool with the name '" + poolName + "' not found.");
                return pool;
            }
        }

        // the pool's object is named poolName + "Pool", as in the library
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            Add(poolName, pool);
            return pool;
        }

        internal void Add(string poolName, SpawnPool pool)
        {
            if (pool.poolName != null && pool.poolName != poolName) return;
            pool.poolName = poolName;
            if (!pools.ContainsKey(poolName)) pools[poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
                pools.Remove(pool.poolName);
        }
    }

    public class PrefabsDict
    {
        internal readonly Dictionary<string, PrefabPool> byName = new Dictionary<string, PrefabPool>();

        public bool ContainsKey(string prefabName) { return byName.ContainsKey(prefabName); }
    }

    public class PrefabPool
    {
        public int preloadAmount = 1;
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;

        internal readonly Transform prefab;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        internal float cullAt = -1f;
        private int made;

        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        internal int totalCount { get { return spawned.Count + despawned.Count; } }

        internal Transform MakeInstance(bool place, Vector3 pos, Quaternion rot)
        {
            Transform inst = (Transform)(place ? UnityEngine.Object.Instantiate(prefab, pos, rot) : UnityEngine.Object.Instantiate(prefab));
            inst.name += (++made).ToString("000");
            return inst;
        }

        internal void Forget()
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        [NonSerialized] public readonly PrefabsDict prefabs = new PrefabsDict();
        [NonSerialized] internal string poolName;
        [NonSerialized] private bool keep;
        [NonSerialized] private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        [NonSerialized] private readonly Dictionary<Transform, int> spawnStamps = new Dictionary<Transform, int>();
        [NonSerialized] private int stamp;

        public bool dontDestroyOnLoad
        {
            get { return keep; }
            set
            {
                keep = value;
                if (value) DontDestroyOnLoad(gameObject);
            }
        }

        private void Awake()
        {
            string n = gameObject.name;
            if (n.EndsWith("Pool")) n = n.Substring(0, n.Length - 4);
            PoolManager.Pools.Add(poolName ?? n, this);
        }

        private void OnDestroy() { PoolManager.Pools.Remove(this); }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            string prefabName = prefabPool.prefab.name;
            if (prefabs.byName.ContainsKey(prefabName))
                throw new Exception("Prefab '" + prefabName + "' is already in SpawnPool '" + poolName
                    + "'. Prefabs can be in more than 1 SpawnPool but cannot be in the same SpawnPool twice.");
            prefabs.byName[prefabName] = prefabPool;
            prefabPools.Add(prefabPool);
            for (int i = prefabPool.totalCount; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = prefabPool.MakeInstance(false, Vector3.zero, Quaternion.identity);
                inst.parent = transform;
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        public Transform Spawn(string prefabName) { return Spawn(prefabName, Vector3.zero, Quaternion.identity); }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            PrefabPool pp;
            if (!prefabs.byName.TryGetValue(prefabName, out pp))
                throw new KeyNotFoundException("A Prefab with the name '" + prefabName + "' could not be found in SpawnPool '" + poolName + "'.");
            pp.Forget();
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
                inst.position = pos;
                inst.rotation = rot;
                inst.gameObject.SetActive(true);
            }
            else
            {
                inst = pp.MakeInstance(true, pos, rot);
                inst.gameObject.SetActive(true);
            }
            pp.spawned.Add(inst);
            if (inst.parent != transform) inst.parent = transform;
            spawnStamps[inst] = ++stamp;
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            foreach (PrefabPool p in prefabPools) p.Forget();
            PrefabPool pp = prefabPools.Find(p => p.spawned.Contains(instance));
            if (pp == null)
            {
                if (prefabPools.Exists(p => p.despawned.Contains(instance)))
                    Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " has already been despawned. You cannot despawn something more than once!");
                else
                    Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " not found in SpawnPool");
                return;
            }
            pp.spawned.Remove(instance);
            pp.despawned.Add(instance);
            spawnStamps.Remove(instance);
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (pp.cullDespawned && pp.totalCount > pp.cullAbove && pp.cullAt < 0f) pp.cullAt = Time.time + pp.cullDelay;
        }

        public void Despawn(Transform instance, float seconds)
        {
            int s;
            if (!spawnStamps.TryGetValue(instance, out s)) { Despawn(instance); return; }
            StartCoroutine(DespawnLater(instance, s, seconds));
        }

        private IEnumerator DespawnLater(Transform instance, int s, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            int now;
            if (instance != null && spawnStamps.TryGetValue(instance, out now) && now == s) Despawn(instance);
        }

        private void Update()
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.cullAt < 0f || Time.time < pp.cullAt) continue;
                pp.cullAt = -1f;
                pp.Forget();
                // This stub drops every extra despawned instance in one pass. The library's
                // PrefabPool removes at most cullMaxPerPass of them (five by default) per pass and
                // repeats the pass cullDelay seconds apart until the pool is down to cullAbove.
                while (pp.totalCount > pp.cullAbove && pp.despawned.Count > 0)
                {
                    Transform t = pp.despawned[pp.despawned.Count - 1];
                    pp.despawned.RemoveAt(pp.despawned.Count - 1);
                    Destroy(t.gameObject);
                }
            }
        }
    }
}
