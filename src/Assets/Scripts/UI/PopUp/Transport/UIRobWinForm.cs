/*
 * Result popup after a won rob fight: it builds the reward list from the server result, stops the
 * background music and plays the win sound. When the countdown from BasePvPEndCountTimeForm stops,
 * the level resumes through LevelManager.ContinueGame(false).
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using LitJson;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Audio;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class UIRobWinForm : BasePvPEndCountTimeForm
    {
        [SerializeField]
        [Space(10)]
        private RewardListBar _rewardListBar;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            JsonData data = param[0] as JsonData;
            List<BaseItem> rewards = new List<BaseItem>(2);
            // data.d[4] holds [id, amount] pairs, and only id 9001 becomes a coin item. Its amount
            // is parsed as a ulong from the JSON text, so large values survive; other ids are
            // skipped.
            for (int i = 0; i < data["d"][4].Count; i++)
            {
                int id = (int)data["d"][4][i][0];
                if (id == 9001)
                {
                    rewards.Add(SingletonObject<Core.Pools.ItemPool>.Instance.GetCoinItem(
                        ulong.Parse(data["d"][4][i][1].ToJson())));
                }
            }
            // A non-null data.d[3] adds one chest item built from the two fields of its first
            // entry.
            if (data["d"][3] != null)
            {
                rewards.Add(SingletonObject<Core.Pools.ItemPool>.Instance.GetChestItem((int)data["d"][3][0][0], (int)data["d"][3][0][1]));
            }

            _rewardListBar.Init(rewards);
            
            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Win);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems();
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            Core.Manager.LevelManager.Instance.ContinueGame(false);
        }
    }
}
