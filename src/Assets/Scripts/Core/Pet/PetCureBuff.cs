/*
 * Heals a list of targets over time. Each target gets a fixed amount, set when the heal starts
 * from its MaxHp and the percent in skillValue, about once per second for skillDuration ticks. For
 * example, MaxHp 5000 with skillValue 4 heals 200 per tick. A target's heal stops early once the
 * target is null or dead, and StopCure ends every heal still running.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Pet
{

    public class PetCureBuff : MonoBehaviour
    {
        private ObscuredFloat _durationTime;

        public void StartCurePlayer(List<IDamageable> players, ObscuredInt skillValue, ObscuredInt skillDuration)
        {
            _durationTime = (int)skillDuration;
            for (var i = 0; i < players.Count; i++)
            {
                StartCoroutine(AutoCure(players[i], (long)(players[i].GetCombateAttribute().MaxHp * (int) skillValue * 0.01f)));
            }
        }

        private IEnumerator AutoCure(IDamageable player, long hp)
        {
            var duration = 0f;
            // Copied at start, so a later StartCurePlayer call does not change heals already
            // running.
            float durationTime = _durationTime;
            while (duration < durationTime)
            {
                duration += Time.deltaTime;
                // Each time more than a second has passed, it heals once and takes one tick off
                // the remaining count. A duration of 3 gives three heals.
                if (duration > 1)
                {
                    if (player == null || (!player.IsAlive()))
                    {
                        yield break;
                    }
                    duration = 0;
                    durationTime--;
                    player.CureHp(hp);
                    var basePlayer = player as BasePlayer;
                    if (basePlayer != null)
                    {
                        MonoBehaviourSingleton<DamageTextManager>.Instance.ShowPlayerCure(basePlayer.GetTextPos(), "+" + hp);
                    }
                }
                yield return null;
            }
        }


        public void StopCure()
        {
            StopAllCoroutines();
        }
    }
}
