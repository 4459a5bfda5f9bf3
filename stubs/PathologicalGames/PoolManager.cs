// Stand-in for PoolManager (Path-o-logical Games): named pools that spawn prefab instances, park them and reuse them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager()
        {
            Engine.Resetting += Pools.Clear;
        }
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, Action<SpawnPool>> created = new Dictionary<string, Action<SpawnPool>>();

        public SpawnPool this[string poolName] => pools[poolName];

        // The callback runs whenever a pool of that name registers.
        public void AddOnCreatedDelegate(string poolName, Action<SpawnPool> callback)
        {
            created.TryGetValue(poolName, out Action<SpawnPool> d);
            created[poolName] = d + callback;
        }

        public void Destroy(string poolName)
        {
            if (pools.TryGetValue(poolName, out SpawnPool p)) Object.Destroy(p.gameObject);
        }

        public void DestroyAll()
        {
            foreach (SpawnPool p in pools.Values.ToList()) Object.Destroy(p.gameObject);
        }

        internal void Add(SpawnPool p)
        {
            pools[p.poolName] = p;
            if (created.TryGetValue(p.poolName, out Action<SpawnPool> d)) d(p);
        }

        // A newer pool of the same name may already have taken the slot.
        internal void Remove(SpawnPool p)
        {
            if (pools.TryGetValue(p.poolName, out SpawnPool q) && ReferenceEquals(q, p)) pools.Remove(p.poolName);
        }

        internal void Clear()
        {
            pools.Clear();
            created.Clear();
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        // The prefabs set on the component in the scene.
        public List<Transform> prefabList = new List<Transform>();

        public Dictionary<string, Transform> prefabs { get; private set; }
        Dictionary<Transform, Transform> made; // every instance -> its prefab
        HashSet<Transform> live;               // instances out of the pool
        int count;

        void Awake()
        {
            prefabs = new Dictionary<string, Transform>();
            foreach (Transform p in prefabList) prefabs[p.name] = p;
            made = new Dictionary<Transform, Transform>();
            live = new HashSet<Transform>();
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            return Spawn(prefabs[prefabName], pos, rot, parent);
        }

        // Reuses a parked instance of the prefab, or makes one.
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            prefabs.TryAdd(prefab.name, prefab);
            Transform t = made.FirstOrDefault(m => m.Value == prefab && m.Key != null && !live.Contains(m.Key)).Key;
            if (t == null)
            {
                t = Object.Instantiate(prefab);
                t.name = prefab.name + (++count).ToString("000");
                made[t] = prefab;
            }
            live.Add(t);
            t.SetParent(parent != null ? parent : transform);
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            t.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return t;
        }

        // Plays it, and parks it once it has died out.
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            ParticleSystem ps = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
            ps.Play();
            StartCoroutine(ParkWhenDead(ps));
            return ps;
        }

        IEnumerator ParkWhenDead(ParticleSystem ps)
        {
            while (ps != null && ps.IsAlive(true)) yield return null;
            Park(ps.transform, null);
        }

        public AudioSource Spawn(AudioSource prefab)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity);
        }

        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            AudioSource a = Spawn(prefab.transform, pos, rot).GetComponent<AudioSource>();
            // This stub only starts the clip and never despawns the instance. PoolManager's
            // AudioSource spawn also despawns it once it stops playing.
            a.Play();
            return a;
        }

        public void Despawn(Transform t)
        {
            Park(t, null);
        }

        public void Despawn(Transform t, float seconds, Transform parent = null)
        {
            StartCoroutine(ParkLater(t, seconds, parent));
        }

        IEnumerator ParkLater(Transform t, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            Park(t, parent);
        }

        public void DespawnAll()
        {
            foreach (Transform t in live.ToList()) Park(t, null);
        }

        // Anything not out of this pool, destroyed meanwhile, or met while the pool itself dies is left alone.
        void Park(Transform t, Transform parent)
        {
            // This stub returns quietly for an instance that is not out of this pool. PoolManager
            // logs an error for it.
            if (!live.Remove(t)) return;
            if (t == null)
            {
                made.Remove(t);
                return;
            }
            if (this == null) return;
            t.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            t.gameObject.SetActive(false);
            t.SetParent(parent != null ? parent : transform);
        }
    }
}
