/*
 * Holds the combat state that players and enemies share. This covers hit points with per-fight
 * damage and healing totals, attributes, damage multipliers, and hit, dodge, crit and crit-resist
 * rates. Values use anti-cheat ObscuredTypes, so they are not kept as plain numbers in memory.
 * Init creates the BuffContainer and wires its events to the recompute methods. A buff change
 * therefore rebuilds MainAttribute through the subclass's RefreshAttributeBuff, then the rates
 * through GenerateCombatRate. Update ticks buffs only while the unit is alive.
 */
using System;
using Assets.Scripts.Core.Buffs;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Settings;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Combat
{
    /// <summary>
    /// 战斗单位状态基类（玩家与怪物共用）：血量、属性、Buff、命中暴击
    /// </summary>
    public abstract class BaseStatus : MonoBehaviour
    {
        [Header("移动速度")] public float MoveSpeed = 3f;
        [Header("攻击范围")] public float AttackRange = 2f;
        [Header("头顶UI挂点")] public Transform TitleBarHubTransform;

        /// <summary>
        /// 血量变化（血量文本，血量百分比）
        /// </summary>
        public event Action<string, float> OnHpChange;

        protected ObscuredLong _hp;
        /// <summary>
        /// 本场受到的伤害
        /// </summary>
        protected ObscuredLong _tempDamage;
        /// <summary>
        /// 本场回复的血量
        /// </summary>
        protected ObscuredLong _tempCureHp;
        protected bool Alive;
        protected FightingCamp Camp;
        protected BuffContainer Buffs;

        /// <summary>
        /// 基础属性（不含Buff）
        /// </summary>
        protected CombatAttribute BaseAttribute;
        /// <summary>
        /// 当前属性（基础属性 + Buff）
        /// </summary>
        [HideInInspector] public CombatAttribute MainAttribute = new CombatAttribute();

        /// <summary>
        /// Buff伤害提升
        /// </summary>
        [HideInInspector] public ObscuredFloat DamageBonus;
        /// <summary>
        /// 伤害加深（基础 * Buff）
        /// </summary>
        [HideInInspector] public ObscuredFloat DamageAddition = 1f;
        [HideInInspector] public ObscuredFloat BaseDamageAddition = 1f;
        /// <summary>
        /// 伤害减免（基础 * Buff）
        /// </summary>
        [HideInInspector] public ObscuredFloat DamageReduction = 1f;
        [HideInInspector] public ObscuredFloat BaseReductionAddition = 1f;

        /// <summary>
        /// 命中率
        /// </summary>
        [HideInInspector] public ObscuredFloat Dex;
        /// <summary>
        /// 闪避率
        /// </summary>
        [HideInInspector] public ObscuredFloat Agi;
        /// <summary>
        /// 暴击率
        /// </summary>
        [HideInInspector] public ObscuredFloat Crt;
        /// <summary>
        /// 抗暴率
        /// </summary>
        [HideInInspector] public ObscuredFloat CrtDef;

        /// <summary>
        /// The level constant used in GetRate's denominator; any value below 1 is treated as 1
        /// there.
        /// </summary>
        private ObscuredFloat _lcc = 1f;
        /// <summary>
        /// Stored as given and only read back through GetCriticalDamage; nothing in this class
        /// applies it to damage.
        /// </summary>
        private ObscuredFloat _criticalDamage;
        private long _id;

        public long Hp
        {
            get { return _hp; }
        }

        public long TempDamage
        {
            get { return _tempDamage; }
        }

        public FightingCamp FightCamp
        {
            get { return Camp; }
        }

        #region Init

        protected void Init(long id)
        {
            _id = id;
            Alive = true;
            // The per-fight damage and healing totals restart at every Init, but hit points are
            // not set here.
            _tempDamage = _tempCureHp = 0;
            if (Buffs == null)
            {
                //只在创建时订阅一次，再次Init不会重复订阅
                Buffs = new BuffContainer();
                Buffs.OnAttributeBuffChange += OnAttributeBuffChanged;
                Buffs.OnDamageBonusBuffChange += ResetDamageBonus;
                // Both the damage-addition and reduction events run the same refresh, which
                // recomputes both multipliers.
                Buffs.OnDamageAdditionBuffChange += RefreshDamageAddition;
                Buffs.OnReductionAdditionBuffChange += RefreshDamageAddition;
                // Each of the four rate events recomputes all four rates, not only the one that
                // changed.
                Buffs.OnDexAdditionBuffChange += GenerateCombatRate;
                Buffs.OnAgiAdditionBuffChange += GenerateCombatRate;
                Buffs.OnCrtAdditionBuffChange += GenerateCombatRate;
                Buffs.OnCrtDefAdditionBuffChange += GenerateCombatRate;
            }
        }

        public long GetId()
        {
            return _id;
        }

        public virtual void Reset()
        {
            Alive = true;
        }

        /// <summary>
        /// 记录本场战斗数据
        /// </summary>
        public abstract void Record();

        #endregion

        #region Hp

        public bool IsAlive()
        {
            return Alive;
        }

        /// <summary>
        /// 扣血，返回是否死亡
        /// </summary>
        public bool ApplyDamage(long damage)
        {
            // A unit that is already dead reports death again without changing any totals. An
            // invincible unit takes nothing and reports that it is alive.
            if (!Alive)
            {
                return true;
            }
            if (Buffs != null && Buffs.IsInvincible)
            {
                return false;
            }
            long currentHp = _hp;
            // Overkill is capped. Example: with 100 hp and 150 damage, hp becomes 0 and only 100
            // is added to the damage total.
            if (damage >= currentHp)
            {
                _hp = 0;
                _tempDamage += currentHp;
                Alive = false;
            }
            else
            {
                _hp = currentHp - damage;
                _tempDamage += damage;
            }
            ChangeHp();
            return !Alive;
        }

        public void CureHp(long cureHp)
        {
            // Dead units and non-positive amounts are ignored, so healing never lowers hp.
            if (!Alive || cureHp <= 0)
            {
                return;
            }
            long currentHp = _hp;
            long maxHp = MainAttribute.MaxHp;
            // Example: hp 80, max 100 and cure 50 give hp 100, and 20 is recorded as healed, not
            // 50.
            long hp = Math.Min(currentHp + cureHp, maxHp);
            _tempCureHp += hp - currentHp;
            _hp = hp;
            ChangeHp();
        }

        /// <summary>
        /// 吸血
        /// </summary>
        public virtual void LeechHp(long hp)
        {
            CureHp(hp);
        }

        protected void ChangeHp()
        {
            if (OnHpChange != null)
            {
                // Listeners receive the text from GetHpStr and the fraction from GetHpPercent, so
                // overriding those methods changes what the UI shows.
                OnHpChange(GetHpStr(), GetHpPercent());
            }
        }

        public virtual string GetHpStr()
        {
            return _hp + "/" + (long)MainAttribute.MaxHp;
        }

        public virtual float GetHpPercent()
        {
            long maxHp = MainAttribute.MaxHp;
            // A max of 0 or less gives 0 instead of dividing by zero.
            return maxHp > 0 ? (float)(long)_hp / maxHp : 0f;
        }

        #endregion

        #region Combat rate

        public virtual void SetLcc(float lcc)
        {
            _lcc = lcc;
            // Changing Lcc recomputes every rate at once, because each rate depends on it.
            GenerateCombatRate();
        }

        public float GetLcc()
        {
            return _lcc;
        }

        public void SetCriticalDamage(float criticalDamage)
        {
            _criticalDamage = criticalDamage;
        }

        /// <summary>
        /// 暴击伤害加成
        /// </summary>
        public float GetCriticalDamage()
        {
            return _criticalDamage;
        }

        /// <summary>
        /// 由属性值与等级常数(Lcc)算出命中、闪避、暴击、抗暴率，再加上Buff加成
        /// </summary>
        protected void GenerateCombatRate()
        {
            float dexAddition = 0, agiAddition = 0, crtAddition = 0, crtDefAddition = 0;
            if (Buffs != null)
            {
                dexAddition = Buffs.DexAddition;
                agiAddition = Buffs.AgiAddition;
                crtAddition = Buffs.CrtAddition;
                crtDefAddition = Buffs.CrtDefAddition;
            }
            // Each rate is the attribute's GetRate value plus its buff addition, clamped between 0
            // and the CombatSetting cap for that pair.
            Dex = Mathf.Clamp(GetRate(MainAttribute.DexNum) + dexAddition, 0, CombatSetting.MaxDexOrAgi);
            Agi = Mathf.Clamp(GetRate(MainAttribute.AgiNum) + agiAddition, 0, CombatSetting.MaxDexOrAgi);
            Crt = Mathf.Clamp(GetRate(MainAttribute.CrtNum) + crtAddition, 0, CombatSetting.MaxCrtOrCrtDef);
            CrtDef = Mathf.Clamp(GetRate(MainAttribute.CrtDefNum) + crtDefAddition, 0, CombatSetting.MaxCrtOrCrtDef);
        }

        private float GetRate(int num)
        {
            if (num <= 0)
            {
                return 0;
            }
            // Gives diminishing returns. Example: num 100 with Lcc 300 gives 100/400 = 0.25, and
            // tripling num to 300 only raises it to 0.5.
            return num / (num + Mathf.Max((float)_lcc, 1f));
        }

        /// <summary>
        /// 是否被命中：攻击方命中率抵消自身闪避率
        /// </summary>
        public bool IsHit(float dex)
        {
            // Example: defender Agi 0.3 against attacker dex 0.1 gives dodge 0.2, so any roll of
            // 0.2 or more hits, about 80% of the time. A dex at or above Agi removes dodging
            // entirely.
            float dodge = Mathf.Clamp(Agi - dex, 0, CombatSetting.MaxDexOrAgi);
            return Random.Range(0f, 1f) >= dodge;
        }

        /// <summary>
        /// 是否被暴击：攻击方暴击率抵消自身抗暴率
        /// </summary>
        public bool IsCrt(float crt)
        {
            // A roll below the rate is a crit, so when attacker crit does not exceed CrtDef the
            // rate is 0 and no crit happens.
            float rate = Mathf.Clamp(crt - CrtDef, 0, CombatSetting.MaxCrtOrCrtDef);
            return Random.Range(0f, 1f) < rate;
        }

        public virtual float GetAttackRange()
        {
            return AttackRange;
        }

        #endregion

        #region Buff

        public void AddBuff(BaseBuff baseBuff)
        {
            // Requires Init to have run first, because Buffs is created there.
            Buffs.AddBuff(baseBuff);
        }

        public bool HasBuff()
        {
            return Buffs != null && Buffs.HasBuff();
        }

        public void ClearBuff()
        {
            if (Buffs == null)
            {
                return;
            }
            Buffs.ClearBuff();
            // Runs the three refreshes directly, so attributes, rates and multipliers drop their
            // buff parts at once.
            OnAttributeBuffChanged();
            ResetDamageBonus();
            RefreshDamageAddition();
        }

        protected void ResetDamageBonus()
        {
            DamageBonus = Buffs == null ? 0f : (float)Buffs.DamageBonus;
        }

        private void RefreshDamageAddition()
        {
            // Only reached once Buffs exists, either through its events or after ClearBuff's null
            // check. Example: a base of 1.2 times a buff of 1.5 gives 1.8.
            DamageAddition = BaseDamageAddition * Buffs.DamageAddition;
            DamageReduction = BaseReductionAddition * Buffs.ReductionAddition;
        }

        private void OnAttributeBuffChanged()
        {
            // Order matters: the rates read MainAttribute, so the subclass must rebuild it first.
            RefreshAttributeBuff();
            GenerateCombatRate();
        }

        /// <summary>
        /// Buff属性变化时重算当前属性
        /// </summary>
        protected abstract void RefreshAttributeBuff();

        protected virtual void Update()
        {
            // Buffs are not updated while the unit is dead, until Reset or Init sets Alive again.
            if (Buffs != null && Alive)
            {
                Buffs.Update();
            }
        }

        #endregion

        public void SetTitleBarVisiabe(bool visiable)
        {
            if (TitleBarHubTransform != null)
            {
                TitleBarHubTransform.gameObject.SetActive(visiable);
            }
        }
    }
}
