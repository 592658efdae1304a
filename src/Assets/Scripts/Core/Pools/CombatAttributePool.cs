/*
 * Holds one pool of CombatAttribute objects, created in the constructor with (128, 32). Each
 * public Get overload takes an object and overwrites its values through ResetValue before
 * returning it. RecycleCombateAttribute gives it back.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Pools
{
	public class CombatAttributePool : SingletonObject<CombatAttributePool>
	{
		private ObjectPool<Combat.CombatAttribute> _combatAttributePool;

		public CombatAttributePool()
		{
			_combatAttributePool = new ObjectPool<Combat.CombatAttribute>(128, 32);
		}

		private Combat.CombatAttribute GetFreeCombatAttribute()
		{
			return _combatAttributePool.GetObject();
		}

		public Combat.CombatAttribute GetCombatAttribute()
		{
			var ca = GetFreeCombatAttribute();
			// Every value is zeroed, so no data from an earlier use carries over.
			ca.ResetValue(0, 0, 0, 0, 0, 0, 0);
			return ca;
		}

		public Combat.CombatAttribute GetCombatAttribute(int[] arr)
		{
			var ca = GetFreeCombatAttribute();
			ca.ResetValue(arr);
			return ca;
		}

		/// <summary>
		/// Omitted arguments default to 0. For example, GetCombatAttribute(100) gives maxHp 100
		/// with all other values 0.
		/// </summary>
		public Combat.CombatAttribute GetCombatAttribute(long maxHp, int atk = 0, int def = 0, int dexNum = 0, int agiNum = 0, int crtNum = 0, int crtDefNum = 0)
		{
			var ca = GetFreeCombatAttribute();
			ca.ResetValue(maxHp, atk, def, dexNum, agiNum, crtNum, crtDefNum);
			return ca;
		}

		public Combat.CombatAttribute GetCombatAttribute(Combat.CombatAttribute ca)
		{
			var newCa = GetFreeCombatAttribute();
			// The copy is a separate pooled object, and the source ca is not recycled here.
			newCa.ResetValue(ca);
			return newCa;
		}

		public void RecycleCombateAttribute(Combat.CombatAttribute combatAttribute )
		{
			_combatAttributePool.Recycle(combatAttribute);
		}
	}
}
