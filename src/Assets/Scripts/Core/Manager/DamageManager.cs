/*
 * Keeps object pools for NormalDamage, PlayerDamage and DamageLog, and records a single battle: a
 * running damage index, damage logs grouped by target id, and each unit's combat power and damage
 * taken. StartBattle clears the records, resets the index and start time; callers then take
 * damages, add logs and data; at the end IsPassClient checks the records and GetBattleLogs
 * serialises them to JSON. Pools are created lazily through InitPools, which the getters and
 * ClearLogs call first, so they work even before Awake has run.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 伤害管理：伤害与日志对象池，记录一场战斗的日志与结算数据，生成上报服务器的战斗日志
    /// </summary>
    public class DamageManager : MonoBehaviourSingleton<DamageManager>
    {
        private ObjectPool<NormalDamage> _normalDamagePool;
        private ObjectPool<PlayerDamage> _playerDamagePool;
        private ObjectPool<DamageLog> _logPool;

        /// <summary>
        /// Counts damages handed out since StartBattle; the first one gets 1. IsPassClient treats a
        /// log index above this counter as invalid.
        /// </summary>
        private int _damageIndex;
        private float _battleStartTime;

        /// <summary>
        /// 受击者Id -> 该单位的受击日志
        /// </summary>
        private readonly Dictionary<long, List<DamageLog>> _battleLogs = new Dictionary<long, List<DamageLog>>();
        /// <summary>
        /// 单位Id -> [战力, 承受伤害]
        /// </summary>
        private readonly Dictionary<long, long[]> _battleDatas = new Dictionary<long, long[]>();

        protected override void Awake()
        {
            base.Awake();
            InitPools();
        }

        private void InitPools()
        {
            // A single null check guards all three pools, because they are always created
            // together.
            if (_normalDamagePool == null)
            {
                _normalDamagePool = new ObjectPool<NormalDamage>(8, 4);
                _playerDamagePool = new ObjectPool<PlayerDamage>(8, 4);
                _logPool = new ObjectPool<DamageLog>(64, 16);
            }
        }

        #region Damage

        public NormalDamage GetFreeDamage()
        {
            InitPools();
            var damage = _normalDamagePool.GetObject();
            // Pre-increment, so indices run 1, 2, 3 after StartBattle and are never 0.
            damage.Index = ++_damageIndex;
            return damage;
        }

        public PlayerDamage GetFreePvPDamage(PvPAttribute pvPAttribute)
        {
            InitPools();
            var damage = _playerDamagePool.GetObject();
            damage.Index = ++_damageIndex;
            damage.PvPAttribute = pvPAttribute;
            return damage;
        }

        public void RecycleDamage(NormalDamage damage)
        {
            // RecycleDamage does not call InitPools, so it relies on a pool already created by an
            // earlier get.
            _normalDamagePool.Recycle(damage);
        }

        public void RecycleDamage(PlayerDamage damage)
        {
            _playerDamagePool.Recycle(damage);
        }

        #endregion

        #region Log

        /// <summary>
        /// 开始一场新战斗
        /// </summary>
        public void StartBattle()
        {
            ClearLogs();
            _damageIndex = 0;
            _battleStartTime = Time.time;
        }

        public DamageLog GetFreeLog(long targetId, long attackerId, int index)
        {
            InitPools();
            var log = _logPool.GetObject();
            log.Init(targetId, attackerId, index);
            return log;
        }

        public void AddLog(long id, DamageLog log)
        {
            List<DamageLog> logs;
            if (!_battleLogs.TryGetValue(id, out logs))
            {
                logs = new List<DamageLog>(32);
                _battleLogs.Add(id, logs);
            }
            logs.Add(log);
        }

        /// <summary>
        /// 记录单位的战力与本场承受的伤害
        /// </summary>
        public void AddData(long id, long combatPower, long damage)
        {
            // A later call for the same id replaces the earlier pair instead of adding to it.
            _battleDatas[id] = new[] {combatPower, damage};
        }

        public void ClearLogs()
        {
            InitPools();
            // Each stored log is returned to the pool before the lists are dropped, so callers
            // must not recycle logs they have added.
            foreach (var logs in _battleLogs.Values)
            {
                for (int i = 0; i < logs.Count; i++)
                {
                    _logPool.Recycle(logs[i]);
                }
            }
            _battleLogs.Clear();
            _battleDatas.Clear();
        }

        /// <summary>
        /// 客户端自检：日志与结算数据都合法才允许上报胜利
        /// </summary>
        public bool IsPassClient()
        {
            // Returns false on the first negative power or damage, negative LastDamage, or log
            // index beyond the counter. With no records at all it returns true.
            foreach (var data in _battleDatas.Values)
            {
                if (data[0] < 0 || data[1] < 0)
                {
                    return false;
                }
            }
            foreach (var logs in _battleLogs.Values)
            {
                for (int i = 0; i < logs.Count; i++)
                {
                    var log = logs[i];
                    if (log.LastDamage < 0 || log.Index > _damageIndex)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 本场战斗日志（JSON）：时长、各单位数据、受击日志
        /// </summary>
        public string GetBattleLogs()
        {
            var root = new JsonData();
            // Produces {"t": seconds since StartBattle, "d": [[id, power, damage], ...], "l":
            // [log, ...]}.
            root["t"] = (double)(Time.time - _battleStartTime);

            var datas = new JsonData();
            // Setting the array type up front makes an empty collection serialise as [] instead of
            // an untyped value.
            datas.SetJsonType(JsonType.Array);
            foreach (var pair in _battleDatas)
            {
                var data = new JsonData();
                data.SetJsonType(JsonType.Array);
                data.Add(pair.Key);
                data.Add(pair.Value[0]);
                data.Add(pair.Value[1]);
                datas.Add(data);
            }
            root["d"] = datas;

            var logs = new JsonData();
            logs.SetJsonType(JsonType.Array);
            // Logs from all targets are flattened into one array in dictionary order; the grouping
            // by target id is not written here.
            foreach (var pair in _battleLogs)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    logs.Add(pair.Value[i].ToJsonData());
                }
            }
            root["l"] = logs;
            return root.ToJson();
        }

        #endregion
    }
}
