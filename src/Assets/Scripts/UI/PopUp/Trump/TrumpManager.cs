/*
 * Singleton that caches one prefab per trump id for TrumpHub. GetTrump prefers an instance pooled
 * in GamePool. When the pool has none, it instantiates a copy of the cached prefab. It returns
 * null when neither exists, which makes TrumpHub load the model. ClearCache drops both the prefabs
 * and the pooled models.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class TrumpManager : MonoBehaviourSingleton<TrumpManager>
    {
        [SerializeField]
        private int _defaultTrumpId;

        private Dictionary<int, Transform> _trumpDictionary;

        public void Awake()
        {
            // The dictionary is built in Awake, so no call may come before it.
            _trumpDictionary = new Dictionary<int, Transform>(33);
        }

        /// <summary>
        /// A later prefab for the same id replaces the earlier one.
        /// </summary>
        public void AddTrumpCache(int trumpId, Transform trumpTransform)
        {
            if (_trumpDictionary.ContainsKey(trumpId))
            {
                _trumpDictionary[trumpId] = trumpTransform;
            }
            else
            {
                _trumpDictionary.Add(trumpId, trumpTransform);
            }
        }

        public Transform GetTrump(int trumpId)
        {
            Transform trump = MonoBehaviourSingleton<GamePool>.Instance.GetTrumpModel(trumpId);
            if (trump == null && _trumpDictionary.ContainsKey(trumpId))
            {
                trump = Instantiate(_trumpDictionary[trumpId]);
            }
            return trump;
        }

        public void ClearCache()
        {
            foreach (KeyValuePair<int, Transform> pair in _trumpDictionary)
            {
                Destroy(pair.Value.gameObject);
                MonoBehaviourSingleton<GamePool>.Instance.DestroyTrumpModel(pair.Key);
            }
            _trumpDictionary.Clear();
        }
    }
}
