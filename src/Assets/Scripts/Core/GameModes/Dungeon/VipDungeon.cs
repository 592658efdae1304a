/*
 * Runs a VIP dungeon: its DungeonVipConfig row, fetched by DungenId at construction, drives map
 * loading, boss preload, boss spawn and the boss id used in result text.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;

namespace Assets.Scripts.Core.GameModes.Dungeon
{
	/// <summary>
	///     Vip副本
	/// </summary>
	public class VipDungeon : BaseDungenMode
	{
		/// <summary>
		/// Read once and used by every override, so the map and boss stay consistent from preload
		/// to spawn.
		/// </summary>
		private readonly DungeonVipConfig _vipConfig;

		public VipDungeon(int id) : base(id)
		{
			_vipConfig = DungeonVipConfig.Get(DungenId);
		}

		protected override void PreLoadBoss()
		{
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_vipConfig.BossId);
		}

		protected override void PreLoadMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(_vipConfig.MapID);
		}

		protected override void ChangeMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(_vipConfig.MapID);
		}

		public override void SpawnEnemy()
		{
			// 实例化战斗属性
			var bossCombatAttribute =
				SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
					_vipConfig.Hp,
					_vipConfig.Atk,
					_vipConfig.Def,
					_vipConfig.DexNum,
					_vipConfig.AgiNum,
					_vipConfig.CrtNum,
					_vipConfig.CrtDefNum);

			// The boss level, skill, Lcc and CrtDmg come straight from config, and the stats come
			// from the pooled combat attribute built just above.
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(_vipConfig.BossId,
				bossCombatAttribute, _vipConfig.BossLevel, _vipConfig.BossSkill,
				_vipConfig.Lcc, _vipConfig.CrtDmg);
		}

		protected override int GetDungeonBossId()
		{
			return _vipConfig.BossId;
		}
	}
}
