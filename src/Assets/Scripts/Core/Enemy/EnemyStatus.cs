/*
 * Holds an enemy's combat state on top of BaseStatus. Init resets the attributes, health, level,
 * crit values and damage multipliers. It then spawns a pooled overhead title bar and wires it to
 * health changes. SetName, the title-bar helpers and Recycle act on that bar later, and Recycle
 * detaches it again so the enemy can be reused. Buff refreshes always rebuild the main attributes
 * from the stored base ones.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.TitleBar;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Enemy
{
    public class EnemyStatus : BaseStatus
    {
        /// <summary>
        /// Distance within which a player counts as found; MultipleWorldBoss compares player
        /// distances against it.
        /// </summary>
        [Header("视野范围，发现玩家距离")] public float ViewRange = 10;
        [Header("巡逻范围")] public float MoveRadius = 2;
        [Header("巡逻等待时间")] public Vector2 PatrolWaitTime = new Vector2(2, 5);
        [HideInInspector, Header("攻击速度")] public float AtkSpeed = 2f;
        [Header("伤害数字偏移")] public Vector3 DemageTextOffset = Vector3.zero;

        private int _level;
        public int Level
        {
            get { return _level; }
            private set { _level = value; }
        }

        private EnemyTitleBar _titleBar;

        [HideInInspector]
        public string EnemyName;

        [HideInInspector]
        public string EnemyAppellation;

        private TitleBarHub _titleBarHub;

        private bool _isInvincible;
        public bool IsInvicible { get { return _isInvincible; } }

        /// <summary>
        /// The order matters. MainAttribute must be reset from the new base before _hp copies
        /// MaxHp. Level must be set before InitTitleBar, because the bar's first text includes the
        /// level. EnemyName is whatever was set earlier, so SetName refreshes the text afterwards.
        /// The damage and reduction multipliers both start at 1, meaning no bonus and no reduction.
        /// </summary>
        public void Init(long id, CombatAttribute enemyAttribute, int level, float lcc, float crtDamage)
        {
            Init(id);
            _isInvincible = false;
            ResetDamageBonus();
            BaseAttribute = enemyAttribute;
            MainAttribute.ResetValue(BaseAttribute);
            _hp = MainAttribute.MaxHp;
            Level = level;
            InitTitleBar();
            SetLcc(lcc);
            SetCriticalDamage(crtDamage);
            BaseDamageAddition = 1f;
            DamageAddition = 1f;

            BaseReductionAddition = 1f;
            DamageReduction = 1f;

            Camp = FightingCamp.Evils;
        }

        /// <summary>
        /// 设置无敌
        /// </summary>
        public void SetInvicible(bool invicible = true)
        {
            _isInvincible = invicible;
        }

        /// <summary>
        /// The displayed text is updated only when a bar exists. The appellation is stored but not
        /// pushed to an existing bar.
        /// </summary>
        public void SetName(string monsterName, string appellation = null)
        {
            EnemyName = monsterName;
            EnemyAppellation = appellation;
            if (_titleBar != null)
            {
                _titleBar.UpdateNameAndLevel(DataManager.Instance.PlayerData.GetPlayerLevelText(Level) + "  " + EnemyName);
            }
        }

        private void InitTitleBar()
        {
            //产生Bar
            Transform titleBar = PoolHandler.Instance.GetTitleBarPool().Spawn("ETB");
            // Passing false keeps the bar's local position rather than its world position when it
            // is reparented.
            titleBar.SetParent(TitleBarHubTransform, false);
            titleBar.localScale = GameConst.Vector3One;
            _titleBarHub = TitleBarHubTransform.GetComponent<TitleBarHub>();
            _titleBar = titleBar.GetComponent<EnemyTitleBar>();

            _titleBar.InitTitle(DataManager.Instance.PlayerData.GetPlayerLevelText(Level) + "  " + EnemyName, GetHpStr(),
                EnemyAppellation, GetHpPercent());
            // Each InitTitleBar call adds one handler and only Recycle removes it, so a reused
            // enemy should be recycled before it is initialised again.
            OnHpChange += _titleBar.UpdateHp;
        }

        /// <summary>
        /// The null check makes a second call do nothing, and buffs are cleared only when a bar was
        /// still attached.
        /// </summary>
        public void Recycle()
        {
            if (_titleBar != null)
            {
                OnHpChange -= _titleBar.UpdateHp;
                _titleBar.Recycle();
                _titleBar = null;
                ClearBuff();
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Health goes back to full after the base reset.
            _hp = MainAttribute.MaxHp;
        }

        /// <summary>
        /// 修正UI的旋转
        /// </summary>
        public void UpdateTileBarRotation()
        {
            if (_titleBarHub != null)
            {
                _titleBarHub.Update();
            }
        }

        /// <summary>
        /// 隐藏头顶UI
        /// </summary>
        public void HideTitleBar()
        {
            if (_titleBarHub != null)
            {
                _titleBarHub.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starting from BaseAttribute every time keeps buff values from stacking on top of earlier
        /// refreshes.
        /// </summary>
        protected override void RefreshAttributeBuff()
        {
            MainAttribute.ResetValue(BaseAttribute);
            MainAttribute.CombineAttribute(Buffs.BuffAttribute);
        }

        /// <summary>
        /// 刷新范围
        /// </summary>
        public void RefresAttackRange()
        {

        }

        /// <summary>
        /// 重置titlebar的大小
        /// </summary>
        public void ResetTitleBarSize()
        {
            if (_titleBarHub != null)
            {
                _titleBarHub.ResetSize();
            }
        }

        public override float GetAttackRange()
        {
            return AttackRange;
        }

        public override void Record()
        {
            // Reports this enemy's id, a grade of its base attributes and the damage collected in
            // TempDamage.
            DamageManager.Instance.AddData(GetId(), GradeManager.GradeCombatArritbute(BaseAttribute), TempDamage);
        }
    }

}
