/*
 * Holds one EquipAttribute pool, created eagerly with (1024, 128). The parameterless Get returns
 * the object without initialising it.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Pools
{
	public class EquipAttributePool : SingletonObject<EquipAttributePool>
	{
		ObjectPool<EquipAttribute> _equipAttributePool;
		public EquipAttributePool()
		{
			_equipAttributePool = new ObjectPool<EquipAttribute>(1024, 128);
		}

		public EquipAttribute GetEquipAttribute()
		{
			return _equipAttributePool.GetObject();
		}

		public EquipAttribute GetEquipAttribute(AttributeType type, int totalValue)
		{
			// Returns whatever Init returns.
			return GetEquipAttribute().Init(type, totalValue);
		}

		public void RecycleEquipAttribute(EquipAttribute equipAttribute)
		{
			_equipAttributePool.Recycle(equipAttribute);
		}
	}

}
