// Stand-in for SpawnPool (PathologicalGames): a pool that hands out instances of its prefabs, reusing the despawned
// ones (deactivated on Despawn, reactivated on Spawn) and making new ones with Object.Instantiate.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        private readonly Dictionary<string, PrefabPool> _prefabPools = new Dictionary<string, PrefabPool>();
        private readonly Dictionary<Transform, PrefabPool> _spawned = new Dictionary<Transform, PrefabPool>();

        // The parent of the pool's instances.
        public Transform group { get { return transform; } }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool.prefab == null || prefabs.ContainsKey(prefabPool.prefab.name)) return;
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            _prefabPools[prefabPool.prefab.name] = prefabPool;
        }

        public Transform Spawn(string prefabName) { return Spawn(prefabName, Vector3.zero, Quaternion.identity, null); }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) { return Spawn(prefabName, pos, rot, null); }

        public Transform Spawn(string prefabName, Transform parent)
        {
            var instance = Take(prefabName, parent);
            if (instance != null) { instance.localPosition = Vector3.zero; instance.localRotation = Quaternion.identity; }
            return Activate(instance);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            var instance = Take(prefabName, parent);
            if (instance != null) { instance.position = pos; instance.rotation = rot; }
            return Activate(instance);
        }

        // A despawned instance of the prefab, or a new one, under parent (the group when none is given).
        private Transform Take(string prefabName, Transform parent)
        {
            PrefabPool prefabPool;
            if (!_prefabPools.TryGetValue(prefabName, out prefabPool))
            {
                // A prefab put into the pool in the editor: an engine asset, so the blank placeholder Resources gives.
                var placeholder = Resources.Load<GameObject>(prefabName);
                if (placeholder == null)
                {
                    Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                    return null;
                }
                CreatePrefabPool(new PrefabPool(placeholder.transform));
                prefabPool = _prefabPools[prefabName];
            }
            var instance = prefabPool.Take();
            if (instance == null)
            {
                instance = Instantiate(prefabPool.prefab, group);
                instance.name = prefabPool.prefab.name + (prefabPool.Count + 1).ToString("000");
            }
            instance.SetParent(parent != null ? parent : group, false);
            prefabPool.spawned.Add(instance);
            _spawned[instance] = prefabPool;
            return instance;
        }

        private static Transform Activate(Transform instance)
        {
            if (instance == null) return null;
            instance.gameObject.SetActive(true);
            Broadcast(instance, "OnSpawned");
            return instance;
        }

        public void Despawn(Transform instance) { Despawn(instance, group); }

        public void Despawn(Transform instance, Transform parent)
        {
            PrefabPool prefabPool;
            if (instance == null || !_spawned.TryGetValue(instance, out prefabPool))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned here");
                return;
            }
            _spawned.Remove(instance);
            prefabPool.spawned.Remove(instance);
            Broadcast(instance, "OnDespawned");
            instance.SetParent(parent, false);
            instance.gameObject.SetActive(false);
            prefabPool.despawned.Add(instance);
        }

        // Tells the instance's scripts (children included) that it was spawned or despawned, where they listen.
        private static void Broadcast(Transform instance, string message)
        {
            foreach (var script in instance.GetComponentsInChildren<MonoBehaviour>(true)) Messages.Call(script, message);
        }
    }
}
