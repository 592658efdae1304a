/*
 * Keeps a cache of title model Transforms keyed by title id and hands out instances of them.
 * GetTitle first asks GamePool for a pooled model and clones the cached Transform only when the
 * pool returns null. A title must be registered through AddTitleCache before that fallback can
 * produce anything, and ClearCache destroys the cached objects together with GamePool's models for
 * the same ids.
 */
using UnityEngine;
using Assets.Scripts.General;
using System.Collections.Generic;
using LitJson;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 称号管理器
    /// </summary>
    public class TitleManager : Assets.Scripts.General.MonoBehaviourSingleton<TitleManager>
    {
        [SerializeField] int _defaultTitleId;
        Dictionary<int, Transform> _titleDictionary;

        public void Awake()
        {
            // Capacity is sized from the player's active title keys, so this needs DataManager's
            // player data loaded before Awake runs.
            _titleDictionary = new Dictionary<int, Transform>(DataManager.Instance.PlayerData.ActiveTitleKeys.Count);
        }

        /// <summary>
        /// 增加称号到字典
        /// </summary>
        /// <param name="titleId"></param>
        /// <param name="titleTransform"></param>
        public void AddTitleCache(int titleId, Transform titleTransform)
        {
            // Registering an id that is already present replaces its Transform instead of
            // throwing, so the latest registration wins.
            if(_titleDictionary.ContainsKey(titleId))
            {
                 _titleDictionary[titleId] = titleTransform;
            }
            else
            {
                _titleDictionary.Add(titleId, titleTransform);
            }
        }

        /// <summary>
        /// 获取称号模型
        /// </summary>
        /// <param name="titleId"></param>
        /// <returns></returns>
        public Transform GetTitle(int titleId)
        {
            Transform titleModel = Assets.Scripts.General.MonoBehaviourSingleton<Assets.Scripts.Core.Pools.GamePool>.Instance.GetTitleModel(titleId);
            // A null result can be returned when the pool has no model and no Transform was
            // registered for this id.
            if (titleModel == null)
            {
                if (_titleDictionary.ContainsKey(titleId))
                {
                    // The cached Transform is a template and stays in the dictionary, so each
                    // fallback call creates a new copy.
                    titleModel = Instantiate<Transform>(_titleDictionary[titleId]);
                }
            }

            return titleModel;
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void ClearCache()
        {
            foreach (var item in _titleDictionary)
            {
                Destroy(item.Value.gameObject);
                // Each id's cached object and its pooled model are released together, keeping the
                // pool and the cache in step.
                Assets.Scripts.General.MonoBehaviourSingleton<Assets.Scripts.Core.Pools.GamePool>.Instance.DestroyTitleModel(item.Key);
            }
            _titleDictionary.Clear();
        }
    }
}
