/*
 * Runs an equipment dungeon: it reads its DungeonEquipmentConfig row by DungenId once at
 * construction and feeds BossId, MapID and the stat fields into the base flow. Unlike the other
 * dungeons, it derives the boss level from the id instead of from config, and it shows its own
 * result form.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.UI;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Core.GameModes.Dungeon
{
	/// <summary>
	///     装备副本
	/// </summary>
	public class EquipmentDungeon : BaseDungenMode
	{
		private readonly DungeonEquipmentConfig _equipmentConfig;

		public EquipmentDungeon(int id) : base(id)
		{
			_equipmentConfig = DungeonEquipmentConfig.Get(DungenId);
		}

		protected override void PreLoadBoss()
		{
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_equipmentConfig.BossId);
		}

		protected override void PreLoadMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(_equipmentConfig.MapID);
		}

		protected override void ChangeMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(_equipmentConfig.MapID);
		}

		public override void SpawnEnemy()
		{
			// 实例化战斗属性
			var bossCombatAttribute =
				SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
					_equipmentConfig.Hp,
					_equipmentConfig.Atk,
					_equipmentConfig.Def,
					_equipmentConfig.DexNum,
					_equipmentConfig.AgiNum,
					_equipmentConfig.CrtNum,
					_equipmentConfig.CrtDefNum);

			// Integer division drops the last two digits and the result is scaled by 10. For
			// example, id 1205 gives 12 * 10 = 120, and so does 1299.
			var bossLevel = DungenId / 100 * 10;
			if (bossLevel > GameConfig.RebornLevel)
			{
				// Above GameConfig.RebornLevel the level is re-encoded. For example, 120 becomes
				// (12 - 10) * 10000 = 20000.
				bossLevel = (bossLevel / 10 - 10) * 10000;
			}
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(_equipmentConfig.BossId,
				bossCombatAttribute, bossLevel, _equipmentConfig.BossSkill,
				_equipmentConfig.Lcc, _equipmentConfig.CrtDmg);
		}

		protected override int GetDungeonBossId()
		{
			return _equipmentConfig.BossId;
		}

		public override void DelayShowForm(bool isPlayerDead)
		{
			MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRiftEquipForm);
		}
	}
}
