// Stand-in for PoolManager (PathologicalGames): the named SpawnPools of the scene.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public sealed class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        // The scene's pools were set up in the editor; here a pool comes into being the first time it is asked for.
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (_pools.TryGetValue(poolName, out pool) && pool) return pool;
                pool = new GameObject(poolName).AddComponent<SpawnPool>();
                pool.poolName = poolName;
                _pools[poolName] = pool;
                return pool;
            }
        }
    }
}
