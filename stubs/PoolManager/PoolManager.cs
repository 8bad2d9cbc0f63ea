// Stand-in for the PoolManager package (PathologicalGames): each SpawnPool in the scene registers
// under its name; Spawn reuses a despawned instance of the prefab before making a new one, and
// Despawn deactivates an instance and keeps it.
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

        public SpawnPool this[string poolName] { get { return pools[poolName]; } }

        internal void Add(SpawnPool pool) { pools[pool.poolName] = pool; }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool current) && ReferenceEquals(current, pool))
                pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = string.Empty;

        private readonly HashSet<Transform> spawned = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
        private readonly List<Transform> despawned = new List<Transform>();

        private void Awake()
        {
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab.transform, pos, rot, transform);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            return Spawn(prefab.transform, pos, rot, parent);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, transform);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            // Unlike PoolManager, no OnSpawned message goes to a reused or new instance, so
            // scripts that reset themselves on that message are not reset here.
            Transform instance = despawned.Find(t => t != null && ReferenceEquals(prefabOf[t], prefab));
            if (instance != null)
            {
                despawned.Remove(instance);
                instance.SetParent(parent);
                instance.position = pos;
                instance.rotation = rot;
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance = Instantiate(prefab.gameObject, pos, rot, parent).transform;
                prefabOf[instance] = prefab;
            }
            spawned.Add(instance);
            return instance;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, transform);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning(poolName + " can't despawn " + instance.name + ": it was not spawned from this pool");
                return;
            }
            // No OnDespawned message is sent here either, unlike PoolManager.
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
            despawned.Add(instance);
        }
    }
}
