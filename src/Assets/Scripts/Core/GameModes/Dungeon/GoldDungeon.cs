/*
 * Runs a gold dungeon: its DungeonGoldConfig row, fetched by DungenId at construction, supplies
 * the map, boss, stats and level that the base dungeon flow uses.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;

namespace Assets.Scripts.Core.GameModes.Dungeon
{
	/// <summary>
	///     黄金副本
	/// </summary>
	public class GoldDungeon : BaseDungenMode
	{
		/// <summary>
		/// Every override reads this row, so the preloaded boss and map match what SpawnEnemy and
		/// ChangeMap use.
		/// </summary>
		private readonly DungeonGoldConfig _goldConfig;

		public GoldDungeon(int id) : base(id)
		{
			_goldConfig = DungeonGoldConfig.Get(DungenId);
		}

		protected override void PreLoadBoss()
		{
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_goldConfig.BossId);
		}

		protected override void PreLoadMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(_goldConfig.MapID);
		}

		protected override void ChangeMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(_goldConfig.MapID);
		}

		public override void SpawnEnemy()
		{
			// 实例化战斗属性
			var bossCombatAttribute =
				SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
					_goldConfig.Hp,
					_goldConfig.Atk,
					_goldConfig.Def,
					_goldConfig.DexNum,
					_goldConfig.AgiNum,
					_goldConfig.CrtNum,
					_goldConfig.CrtDefNum);

			// The seven stat values go to the pool in a fixed order, Hp through CrtDefNum. Level,
			// skill, Lcc and CrtDmg are passed to SpawnBoss as stored.
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(_goldConfig.BossId,
				bossCombatAttribute, _goldConfig.BossLevel, _goldConfig.BossSkill,
				_goldConfig.Lcc, _goldConfig.CrtDmg);
		}

		protected override int GetDungeonBossId()
		{
			return _goldConfig.BossId;
		}
	}
}
