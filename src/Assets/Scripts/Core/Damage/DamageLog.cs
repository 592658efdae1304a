/*
 * Records the intermediate values of one damage calculation. Init sets the target, attacker and
 * sequence index and zeroes everything else. Each setter stores one stage as the calculation goes
 * on, and ToJsonData turns the record into a compact object. Because Init clears every field, one
 * instance can be reused across hits, as long as Init runs first each time.
 */
using LitJson;

namespace Assets.Scripts.Core.Damage
{
    /// <summary>
    /// 一次受击的战斗日志，记录伤害计算的每一步，战斗结束后上报服务器校验
    /// </summary>
    public class DamageLog
    {
        public long TargetId;
        public long AttackerId;
        public int Index;

        public bool IsHit;
        public bool IsCrt;
        public bool IsInvincible;
        /// <summary>
        /// Damage-like stages are stored as long and rates as float. ToJsonData writes them under
        /// different value types.
        /// </summary>
        public long Attack;
        public long BaseDamage;
        public float SkillRate;
        public float BuffAdd;
        public float AggAdd;
        public float AggRed;
        public long CorrectDamage;
        public float HpRate;
        public float PvpAdd;
        public float Offset;
        public float Hold;
        public float Dizzy;
        public long FireDamage;
        public long ShieldDamage;
        public long AddShield;
        public long LeechHp;
        public long LastDamage;

        public void Init(long targetId, long attackerId, int index)
        {
            TargetId = targetId;
            AttackerId = attackerId;
            Index = index;
            // These three lines reset every field. A new field must be added here, or its value
            // carries over from the previous hit.
            IsHit = IsCrt = IsInvincible = false;
            Attack = BaseDamage = CorrectDamage = FireDamage = ShieldDamage = AddShield = LeechHp = LastDamage = 0;
            SkillRate = BuffAdd = AggAdd = AggRed = HpRate = PvpAdd = Offset = Hold = Dizzy = 0;
        }

        public void SetHit(bool isHit)
        {
            IsHit = isHit;
        }

        public void SetCrt(bool isCrt)
        {
            IsCrt = isCrt;
        }

        public void SetInvincible(bool isInvincible)
        {
            IsInvincible = isInvincible;
        }

        public void SetAttak(long attack)
        {
            Attack = attack;
        }

        public void SetBaseDamage(long baseDamage)
        {
            BaseDamage = baseDamage;
        }

        public void SetSkillRate(float skillRate)
        {
            SkillRate = skillRate;
        }

        public void SetBuffAdd(float buffAdd)
        {
            BuffAdd = buffAdd;
        }

        public void SetAggAdd(float aggAdd)
        {
            AggAdd = aggAdd;
        }

        public void SetAggRed(float aggRed)
        {
            AggRed = aggRed;
        }

        public void SetCorrectDamage(long correctDamage)
        {
            CorrectDamage = correctDamage;
        }

        public void SetHpRate(float hpRate)
        {
            HpRate = hpRate;
        }

        public void SetPvpAdd(float pvpAdd)
        {
            PvpAdd = pvpAdd;
        }

        public void SetOffset(float offset)
        {
            Offset = offset;
        }

        public void SetHold(float hold)
        {
            Hold = hold;
        }

        public void SetDizzy(float dizzy)
        {
            Dizzy = dizzy;
        }

        public void SetFireDamage(long fireDamage)
        {
            FireDamage = fireDamage;
        }

        public void SetShieldDamage(long shieldDamage)
        {
            ShieldDamage = shieldDamage;
        }

        public void SetAddShield(long addShield)
        {
            AddShield = addShield;
        }

        public void SetLeechHp(long leechHp)
        {
            LeechHp = leechHp;
        }

        public void SetLastDamage(long lastDamage)
        {
            LastDamage = lastDamage;
        }

        /// <summary>
        /// 上报格式：只写入被设置过的项
        /// </summary>
        public JsonData ToJsonData()
        {
            // The keys "t", "a", "i", "h" and "ld" are always written. Every other key is written
            // only when true or non-zero, so a reader sees a zero stage and an unset stage the
            // same way: absent. Example: a miss gives {"t":…,"a":…,"i":…,"h":false,"ld":0}.
            var data = new JsonData();
            data["t"] = TargetId;
            data["a"] = AttackerId;
            data["i"] = Index;
            data["h"] = IsHit;
            if (IsCrt) data["c"] = true;
            if (IsInvincible) data["inv"] = true;
            if (Attack != 0) data["atk"] = Attack;
            if (BaseDamage != 0) data["bd"] = BaseDamage;
            // LitJson's JsonData has no float conversion, so rates are widened to double. The
            // written number is the float's exact value, so 0.1f appears as about
            // 0.100000001490116.
            if (SkillRate != 0) data["sr"] = (double)SkillRate;
            if (BuffAdd != 0) data["ba"] = (double)BuffAdd;
            if (AggAdd != 0) data["aa"] = (double)AggAdd;
            if (AggRed != 0) data["ar"] = (double)AggRed;
            if (CorrectDamage != 0) data["cd"] = CorrectDamage;
            if (HpRate != 0) data["hr"] = (double)HpRate;
            if (PvpAdd != 0) data["pa"] = (double)PvpAdd;
            if (Offset != 0) data["o"] = (double)Offset;
            if (Hold != 0) data["ho"] = (double)Hold;
            if (Dizzy != 0) data["dz"] = (double)Dizzy;
            if (FireDamage != 0) data["fd"] = FireDamage;
            if (ShieldDamage != 0) data["sd"] = ShieldDamage;
            if (AddShield != 0) data["as"] = AddShield;
            if (LeechHp != 0) data["lh"] = LeechHp;
            // LastDamage is always written, even when it is 0.
            data["ld"] = LastDamage;
            return data;
        }
    }
}
