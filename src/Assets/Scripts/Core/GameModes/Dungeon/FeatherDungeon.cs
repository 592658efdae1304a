/*
 * Runs a feather dungeon: it loads its DungeonFeatherConfig row by DungenId in the constructor,
 * and every abstract hook of BaseDungenMode reads from that one row.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;

namespace Assets.Scripts.Core.GameModes.Dungeon
{
	/// <summary>
	///     魔羽副本
	/// </summary>
	public class FeatherDungon : BaseDungenMode
	{
		/// <summary>
		/// Read once. PreLoadBoss, ChangeMap, SpawnEnemy and GetDungeonBossId all use its BossId
		/// and MapID, so the boss that was preloaded is the one spawned and named in result text.
		/// </summary>
		private readonly DungeonFeatherConfig _dungeonFeatherConfig;

		public FeatherDungon(int id) : base(id)
		{
			_dungeonFeatherConfig = DungeonFeatherConfig.Get(DungenId);
		}

		protected override void PreLoadBoss()
		{
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_dungeonFeatherConfig.BossId);
		}

		protected override void PreLoadMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(_dungeonFeatherConfig.MapID);
		}

		protected override void ChangeMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(_dungeonFeatherConfig.MapID);
		}

		public override void SpawnEnemy()
		{
			// 实例化战斗属性
			var bossCombatAttribute =
				SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
					_dungeonFeatherConfig.Hp,
					_dungeonFeatherConfig.Atk,
					_dungeonFeatherConfig.Def,
					_dungeonFeatherConfig.DexNum,
					_dungeonFeatherConfig.AgiNum,
					_dungeonFeatherConfig.CrtNum,
					_dungeonFeatherConfig.CrtDefNum);

			// The boss level comes straight from the config row, unlike EquipmentDungeon, which
			// derives it from the id.
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(_dungeonFeatherConfig.BossId,
				bossCombatAttribute, _dungeonFeatherConfig.BossLevel, _dungeonFeatherConfig.BossSkill,
				_dungeonFeatherConfig.Lcc, _dungeonFeatherConfig.CrtDmg);
		}

		protected override int GetDungeonBossId()
		{
			return _dungeonFeatherConfig.BossId;
		}
	}
}
