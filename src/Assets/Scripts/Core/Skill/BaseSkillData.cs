/*
 * Base for player skills. The constructor reads the name and cooldown from SkillConfig, lets the
 * subclass set itself up, applies stored evolution levels and then resets timers so the skill
 * starts ready. Cooldown is tracked in _coolTime: UpdateSkillTime advances it each tick,
 * ShowCastSkill resets it on cast and IsCooledDown compares it to CoolTime. For the Justice camp
 * the skill also listens for evolution changes and reapplies them.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Assets.Scripts.Core.Skill
{
    public abstract class BaseSkillData
    {
        public int SkillId;
        protected string SkillName;
        protected PlayerSkillType SkillType;
        protected float CoolTime;
        float _coolTime;

        protected ObscuredFloat DurationTime;
        protected float _durationTime;
        protected float AttackRange;

        protected ObscuredFloat MainPersent;
        protected ObscuredFloat DeputyPersent;
        protected ObscuredFloat MainValue;
        protected BasePlayer _player;

        protected ObscuredFloat EvolutionRate;                    // 进化概率
        protected bool EnableLeech;
        protected ObscuredFloat InvisiableTime = 0;               // 无敌时间
        protected bool EnableNoCooling;
        protected ObscuredFloat CoolingRate;                      // 无冷却概率
        protected bool EnableInvisable;


        protected bool IsEvoPartActive;

        protected bool IsCasted;

        protected abstract void EvolutionSkill(int adapt, float param, SkillConfig sc);

        protected abstract void InitSkill();

        public abstract void UpdateSkillLevel();

        public abstract bool IsActive();

        public abstract void CastSkill(IDamageable enemy);

        public abstract void PlaySound();

        protected ObscuredFloat LeechRate;

        public bool IsEvoParticleActive
        {
            get { return IsEvoPartActive; }
        }


        /// <summary>
        /// The abstract calls here run before any derived constructor body. Overrides can rely only
        /// on fields set above and on their own field initializers.
        /// </summary>
        protected BaseSkillData(BasePlayer player, int skillId)
        {
            _player = player;
            SkillId = skillId;
            SkillType = (PlayerSkillType)skillId;
            var sc = SkillConfig.Get(skillId);
            SkillName = sc.SkillName;
            CoolTime = sc.Cooldown;
            EvolutionRate = 0;
            EnableLeech = EnableNoCooling = EnableInvisable = false;

            InitSkill();
           
            InitSkillEvolution(skillId);
           
            UpdateSkillLevel();

            // Reset sets _coolTime to CoolTime, so a new skill is cooled down at once.
            Reset();

            if ( player.FightingCamp==FightingCamp.Justice)
            {
                player.RoleData.OnSkillEvolutionChanged += UpdateSkillEvolution;
            }
        }

        protected void InitSkillEvolution(int skillId)
        {
            for (int i = 0; i < 3; i++)
            {
                this.UpdateSkillEvolution(skillId, i);
            }
        }

        /// <summary>
        /// skillId % 100 picks the row in SkillsEvolution, so skill 203 reads index 2. Level 0
        /// leaves the skill unchanged. Otherwise adapt comes from Adapt[evoIndex] and param from
        /// Param[evoIndex][level - 1], so level 2 takes the second entry.
        /// </summary>
        protected void UpdateSkillEvolution(int skillId, int evoIndex)
        {
            var id = skillId % 100;
            var evoLv = (byte)_player.RoleData.SkillsEvolution[id - 1][evoIndex];
            // Overwritten on every call, so after InitSkillEvolution it reflects evolution index
            // 2.
            IsEvoPartActive = evoLv >= 3;
            if (evoLv > 0 )
            {
                var adapt = (int)JsonMapper.ToObject(SkillAdaptUpgradeConfig.Get(skillId).Adapt)[evoIndex];
                var param = float.Parse(JsonMapper.ToObject(SkillAdaptUpgradeConfig.Get(skillId).Param)[evoIndex][evoLv - 1].ToString());
                var sc = SkillConfig.Get(SkillId);
                EvolutionSkill(adapt, param, sc);
            }
        }

        public virtual void ShowCastSkill()
        {
            if (_player.FightingCamp == FightingCamp.Justice)
            {
                DamageTextManager.Instance.ShowPlayerSkillName(_player.GetTextPos(), SkillName);
            }

            // When the no-cooling roll succeeds, _coolTime stays at CoolTime and the skill is
            // ready again at once. With a CoolingRate of 0.3 this happens in about three casts out
            // of ten. Otherwise the cooldown restarts from zero.
            if (EnableNoCooling && UnityEngine.Random.Range(0f, 1f) < CoolingRate)
            {
                _coolTime = CoolTime;
            }
            else
            {
                _coolTime = 0;
            }
   
            if (EnableInvisable)
            {
                _player.AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff(InvisiableTime));
            }

            IsCasted = false;
        }

        public void Reset()
        {
            _coolTime = CoolTime;
            _durationTime = DurationTime;
            IsCasted = false;
        }

        protected bool IsCooledDown
        {
            get { return _coolTime >= CoolTime; }
        }

        /// <summary>
        /// Adds time only while _coolTime is below CoolTime, so the last step can overshoot. With
        /// CoolTime 5, a value of 4.9 plus 0.2 ends at 5.1 and stops there.
        /// </summary>
        public virtual void UpdateSkillTime(float time)
        {
            if (_coolTime < CoolTime)
            {
                _coolTime += time;
            }
        }

        public virtual bool IsSkillEnd()
        {
            return true;
        }

        public bool IsSkillCasted()
        {
            return IsCasted;
        }
    }
}
