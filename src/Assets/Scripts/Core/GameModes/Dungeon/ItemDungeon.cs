/*
 * Runs an item dungeon: one DungeonItemConfig row, looked up by DungenId in the constructor,
 * provides the boss, map, stats and level for the base dungeon flow.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;

namespace Assets.Scripts.Core.GameModes.Dungeon
{
	/// <summary>
	///     道具副本
	/// </summary>
	public class ItemDungeon : BaseDungenMode
	{
		/// <summary>
		/// Shared by all overrides, so the preload, the spawn and the result text's boss name refer
		/// to the same BossId.
		/// </summary>
		private readonly DungeonItemConfig _itemConfig;

		public ItemDungeon(int id) : base(id)
		{
			_itemConfig = DungeonItemConfig.Get(DungenId);
		}

		protected override void PreLoadBoss()
		{
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_itemConfig.BossId);
		}

		protected override void PreLoadMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(_itemConfig.MapID);
		}

		protected override void ChangeMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(_itemConfig.MapID);
		}

		public override void SpawnEnemy()
		{
			// 实例化战斗属性
			var bossCombatAttribute =
				SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
					_itemConfig.Hp,
					_itemConfig.Atk,
					_itemConfig.Def,
					_itemConfig.DexNum,
					_itemConfig.AgiNum,
					_itemConfig.CrtNum,
					_itemConfig.CrtDefNum);

			// The boss level is read from config, and the pooled combat attributes carry the seven
			// stat fields in constructor order.
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(_itemConfig.BossId,
				bossCombatAttribute, _itemConfig.BossLevel, _itemConfig.BossSkill,
				_itemConfig.Lcc, _itemConfig.CrtDmg);
		}

		protected override int GetDungeonBossId()
		{
			return _itemConfig.BossId;
		}
	}
}
