/*
 * Contract that each game mode implements: resource checks, entry and exit, enemy spawning, win
 * and loss handling, and delayed form display. Combat code also queries it for targets: the
 * nearest enemy, enemies within a distance, all enemies, or all allies. Every such query is made
 * relative to the caller's FightingCamp.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Player;
using UnityEngine;

namespace Assets.Scripts.Core.GameModes
{
    public interface IGameMode
    {
        void CheckResource();

        void EntryGameMode();

        void ExitGameMode();

        void DelayShowForm(bool isPlayerDead);

        void SpawnEnemy();

        void PlayerWin(Vector3 pos);

        void PlayerFailed();

        int GetModeId();

        IDamageable GetNearestEnemy(Transform trans, FightingCamp selfCamp);

        //获取自己周围敌人
        List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp);

        // 获取所有敌人
        List<IDamageable> GetAllEnemies(FightingCamp selfCamp);

        //获取所有队友
        List<IDamageable> GetAllMate(FightingCamp selfCamp);
    }
}
