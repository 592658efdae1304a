/*
 * Keeps one ObjectPool for each buff type. Each pool is created the first time its Get method is
 * called. Each Get takes an object from its pool, runs Init with the given duration and values,
 * and returns it. The matching Recycle method gives the object back. Each Recycle uses its pool
 * field directly, so a buff should be recycled only after its Get method has created that pool.
 * The Get and Recycle methods of one type are tied only by sharing the same field.
 */
using Assets.Scripts.Core.Buffs;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Pools
{
	public class BuffPool:SingletonObject<BuffPool>
	{
		/// <summary>
		/// All pool fields start null and are filled lazily. Invincible, attribute, damage base
		/// addition and damage bonus pools are built with (1, 8); the others use (1, 4).
		/// </summary>
		private ObjectPool<BuffInvincible> _invincibleBuff;
		private ObjectPool<BuffAgiBaseAddition> _agiBaseAdditionBuff;
		private ObjectPool<BuffAttribute> _attributeBuff;
		private ObjectPool<BuffAttributeAndAgiCrtAddition> _attributeAndAgiCrtAdditionBuff;
		private ObjectPool<BuffCrtBaseAddition> _crtBaseAdditionBuff;
		private ObjectPool<BuffCrtDefBaseAddition> _crtDefBaseAdditionBuff;
		private ObjectPool<BuffDamageBaseAddition> _damageBaseAdditionBuff;
		private ObjectPool<BuffDamageBonus> _damageBonusBuff;
		private ObjectPool<BuffDexBaseAddition> _dexBaseAdditionBuff;
		private ObjectPool<BuffReductionBaseAddition> _reductionBaseAdditionBuff;

		#region Invincible
		public BuffInvincible GetInvincibleBuff(float duration)
		{
			// The null check creates the pool on first use, so no pool exists for a buff type that
			// has never been requested.
			if(_invincibleBuff == null)
				_invincibleBuff = new ObjectPool<BuffInvincible>(1, 8);
			var buff = _invincibleBuff.GetObject();
			// Init runs on every object handed out, so the caller receives the duration passed
			// here.
			buff.Init(duration);
			return buff;
		}

		public void RecycleInvincibleBuff(BuffInvincible buffInvincible)
		{
			// The _invincibleBuff field is null until GetInvincibleBuff has run once.
			_invincibleBuff.Recycle(buffInvincible);
		}
		#endregion

		#region BuffAgiBaseAddition
		public BuffAgiBaseAddition GetAgiBaseAdditionBuff(float duration, float addition)
		{
			if(_agiBaseAdditionBuff == null)
				_agiBaseAdditionBuff = new ObjectPool<BuffAgiBaseAddition>(1, 4);
			var buff = _agiBaseAdditionBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}


		public void RecycleAgiBaseAdditionBuff(BuffAgiBaseAddition buffAgiBaseAddition)
		{
			_agiBaseAdditionBuff.Recycle(buffAgiBaseAddition);
		}
		#endregion

		#region BuffAttribute
		/// <summary>
		/// The CombatAttribute argument is passed straight to Init.
		/// </summary>
		public BuffAttribute GetAttributeBuff(float duration, Combat.CombatAttribute attribute)
		{
			if(_attributeBuff == null)
				_attributeBuff = new ObjectPool<BuffAttribute>(1, 8);
			var buff = _attributeBuff.GetObject();
			buff.Init(duration, attribute);
			return buff;
		}

		public void RecycleAttributeBuff(BuffAttribute buffAttribute)
		{
			_attributeBuff.Recycle(buffAttribute);
		}
		#endregion

		#region BuffAttributeAndAgiCrtAddition
		/// <summary>
		/// Init takes the attribute plus two float additions in this order: agility, then critical.
		/// </summary>
		public BuffAttributeAndAgiCrtAddition GetAttributeAndAgiCrtAdditionBuff(float duration,
			Combat.CombatAttribute attribute, float agiAddtion, float crtAddition)
		{
			if(_attributeAndAgiCrtAdditionBuff == null)
				_attributeAndAgiCrtAdditionBuff = new ObjectPool<BuffAttributeAndAgiCrtAddition>(1, 4);
			var buff = _attributeAndAgiCrtAdditionBuff.GetObject();
			buff.Init(duration, attribute, agiAddtion, crtAddition);
			return buff;
		}

		/// <summary>
		/// This method pairs with GetAttributeAndAgiCrtAdditionBuff even though its name is
		/// shorter.
		/// </summary>
		public void RecycleAttAgiCrtAddBuff(BuffAttributeAndAgiCrtAddition buffAttributeAndAgiCrtAddition)
		{
			_attributeAndAgiCrtAdditionBuff.Recycle(buffAttributeAndAgiCrtAddition);
		}
		#endregion

		#region BuffCrtBaseAddition
		public BuffCrtBaseAddition GetCrtBaseAdditionBuff(float duration, float addition)
		{
			if(_crtBaseAdditionBuff == null)
				_crtBaseAdditionBuff = new ObjectPool<BuffCrtBaseAddition>(1, 4);
			var buff = _crtBaseAdditionBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}

		public void RecycleCrtBaseAdditionBuff(BuffCrtBaseAddition buffCrtBaseAddition)
		{
			_crtBaseAdditionBuff.Recycle(buffCrtBaseAddition);
		}
		#endregion

		#region BuffCrtDefBaseAddition
		public BuffCrtDefBaseAddition GetCrtDefBaseAdditionBuff(float duration, float addition)
		{
			if(_crtDefBaseAdditionBuff == null)
				_crtDefBaseAdditionBuff = new ObjectPool<BuffCrtDefBaseAddition>(1, 4);
			var buff = _crtDefBaseAdditionBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}

		public void RecycleCrtDefBaseAdditionBuff(BuffCrtDefBaseAddition buffCrtDefBaseAddition)
		{
			_crtDefBaseAdditionBuff.Recycle(buffCrtDefBaseAddition);
		}
		#endregion

		#region BuffDamageBaseAddition
		public BuffDamageBaseAddition GetDamageBaseAdditionBuff(float duration, float addition)
		{
			if(_damageBaseAdditionBuff == null)
				_damageBaseAdditionBuff = new ObjectPool<BuffDamageBaseAddition>(1, 8);
			var buff = _damageBaseAdditionBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}

		public void RecycleDamageBaseAdditionBuff(BuffDamageBaseAddition buffDamageBaseAddition)
		{
			_damageBaseAdditionBuff.Recycle(buffDamageBaseAddition);
		}
		#endregion

		#region BuffDamageBonus
		/// <summary>
		/// Damage bonus buffs use their own pool, separate from damage base addition buffs.
		/// </summary>
		public BuffDamageBonus GetDamageBonusBuff(float duration, float addition)
		{
			if(_damageBonusBuff == null)
				_damageBonusBuff = new ObjectPool<BuffDamageBonus>(1, 8);
			var buff = _damageBonusBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}

		public void RecycleDamageBonusBuff(BuffDamageBonus buffDamageBonus)
		{
			_damageBonusBuff.Recycle(buffDamageBonus);
		}
		#endregion

		#region BuffDexBaseAddition
		public BuffDexBaseAddition GetDexBaseAdditionBuff(float duration, float addition)
		{
			if(_dexBaseAdditionBuff == null)
				_dexBaseAdditionBuff = new ObjectPool<BuffDexBaseAddition>(1, 4);
			var buff = _dexBaseAdditionBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}

		public void RecycleDexBaseAdditionBuff(BuffDexBaseAddition buffDexBaseAddition)
		{
			_dexBaseAdditionBuff.Recycle(buffDexBaseAddition);
		}
		#endregion

		#region BuffReductionBaseAddition
		public BuffReductionBaseAddition GetReductionBaseAdditionBuff(float duration, float addition)
		{
			if(_reductionBaseAdditionBuff == null)
				_reductionBaseAdditionBuff = new ObjectPool<BuffReductionBaseAddition>(1, 4);
			var buff = _reductionBaseAdditionBuff.GetObject();
			buff.Init(duration, addition);
			return buff;
		}

		/// <summary>
		/// The object goes back to the pool built by GetReductionBaseAdditionBuff.
		/// </summary>
		public void RecycleReductionBaseAdditionBuff(BuffReductionBaseAddition buffReductionBaseAddition)
		{
			_reductionBaseAdditionBuff.Recycle(buffReductionBaseAddition);
		}
		#endregion
	}
}
