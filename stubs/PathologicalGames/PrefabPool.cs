// Stand-in for PrefabPool (PathologicalGames): one prefab's instances in a SpawnPool, spawned and despawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Has none of PoolManager's preload, limit or culling settings.
    /// </summary>
    public class PrefabPool
    {
        public Transform prefab;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal int Count { get { return spawned.Count + despawned.Count; } }

        // A despawned instance to reuse, or null; instances destroyed meanwhile are dropped.
        internal Transform Take()
        {
            despawned.RemoveAll(t => !t);
            if (despawned.Count == 0) return null;
            var instance = despawned[despawned.Count - 1];
            despawned.RemoveAt(despawned.Count - 1);
            return instance;
        }
    }
}
