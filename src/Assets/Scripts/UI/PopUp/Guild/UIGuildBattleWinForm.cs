/*
 * Shows the win popup at the end of a battle. It stops the background music, plays the win sound,
 * and fills in the score, durability and reward items from the result JSON in param[0]. When its
 * countdown stops, ContinueGame is called.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBattleWinForm : BasePvPEndCountTimeForm
    {
        [SerializeField]
        private Text _scoreText;
        [SerializeField]
        private Text _durText;
        [SerializeField]
        private RewardListBar _listBar;
        [SerializeField]
        private GameObject _textPanel;
        
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Win);//播放胜利音效
            JsonData data = param[0] as JsonData;
            // The score panel only appears in guild battle mode; the score comes from "y"[0], and
            // durability is the fixed win value from config.
            _textPanel.SetActive(MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.GuildBattle));
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.GuildBattle) && data.Keys.Contains("y"))
            {
                _scoreText.text = data["y"][0].ToString();
                _durText.text = GameConfig.GuildBattleGuardDurabilityWin.ToString();
            }
            if (data.Keys.Contains("d"))
            {
                JsonData rewardData = data["d"];
                List<BaseItem> items = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(rewardData, false, 5);
                _listBar.Init(items);
            }
        }
        
        protected override void StopCountTime()
        {
            base.StopCountTime();
            // After the base countdown stop, ContinueGame is called with false.
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(false);
        }
    }
}
