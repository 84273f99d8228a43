// Stand-in for PathologicalGames PoolManager: the SpawnPool component.
// A small working pool: the prefabs are what the Inspector would give the pool; Spawn reuses a
// despawned instance of the named prefab, else instantiates a new one, parents it under the pool
// and activates it; DespawnAll deactivates every spawned instance and returns it under the pool.

using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The prefabs this pool can spawn, found by name (set in the Inspector).</summary>
        public List<Transform> prefabs = new List<Transform>();

        // Each instance remembers the prefab it was made from, so it is reused only for that name.
        readonly Dictionary<Transform, string> prefabNameOf = new Dictionary<Transform, string>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        /// <summary>
        /// Prefab names the pool preloads when it wakes (the Inspector's preload amount, one each):
        /// an instance is made and kept despawned, so its scripts have woken before the first Spawn.
        /// </summary>
        public List<string> preload = new List<string>();

        void Awake()
        {
            for (int i = 0; i < preload.Count; i++)
                Spawn(preload[i]);
            DespawnAll();
        }

        /// <summary>Number of instances currently spawned (active) from this pool.</summary>
        public int Count
        {
            get
            {
                spawned.RemoveAll(t => t == null);
                return spawned.Count;
            }
        }

        /// <summary>
        /// Returns an active instance of the prefab called prefabName, parented under the pool; null
        /// (with an error logged) when the pool has no such prefab.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            Transform instance = null;

            for (int i = 0; i < despawned.Count; i++)
            {
                Transform candidate = despawned[i];
                if (candidate == null)
                {
                    // Destroyed while despawned.
                    despawned.RemoveAt(i);
                    i--;
                    continue;
                }
                if (prefabNameOf[candidate] == prefabName)
                {
                    instance = candidate;
                    despawned.RemoveAt(i);
                    break;
                }
            }

            if (instance == null)
            {
                Transform prefab = FindPrefab(prefabName);
                if (prefab == null)
                {
                    Debug.LogError("SpawnPool " + name + ": no prefab called " + prefabName);
                    return null;
                }
                instance = Instantiate(prefab);
                prefabNameOf[instance] = prefabName;
            }

            instance.parent = transform;
            instance.gameObject.SetActive(true);
            spawned.Add(instance);
            return instance;
        }

        /// <summary>Deactivates every spawned instance and keeps it for reuse.</summary>
        public void DespawnAll()
        {
            List<Transform> all = new List<Transform>(spawned);
            spawned.Clear();
            for (int i = 0; i < all.Count; i++)
            {
                Transform instance = all[i];
                if (instance == null)
                {
                    // Destroyed by someone else while spawned: nothing to keep.
                    continue;
                }
                instance.gameObject.SetActive(false);
                instance.parent = transform;
                despawned.Add(instance);
            }
        }

        Transform FindPrefab(string prefabName)
        {
            for (int i = 0; i < prefabs.Count; i++)
            {
                if (prefabs[i] != null && prefabs[i].name == prefabName)
                {
                    return prefabs[i];
                }
            }
            return null;
        }
    }
}
