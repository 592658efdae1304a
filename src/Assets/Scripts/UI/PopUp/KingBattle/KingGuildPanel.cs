/*
 * Shows which guild holds the throne and a fixed reward list read from config key 10, and lets
 * members of that guild claim the reward once the battle has ended. Show builds the panel once
 * until Recycle clears isInit and returns the list items. Recieve sends the claim request. Its
 * callback marks the reward as received, swaps the buttons and asks the parent form to update its
 * red dot.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using Assets.Scripts.General;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingGuildPanel : MonoBehaviour
    {
        [SerializeField] private Text _guildName;
        [SerializeField] private RewardListBar _listBar;
        [SerializeField] private GameObject _recieveBtn;
        [SerializeField] private GameObject _hasRecieveBtn;
        [SerializeField] private GameObject _emptyGo;

        private bool isInit;

        private KingBattleData _data;
        private UIKingBattleForm _parentForm;

        public void Init()
        {
            
        }

        public void Show(KingBattleData data,UIKingBattleForm form)
        {
            if (!isInit)
            {
                isInit = true;
                _parentForm = form;
                _data = data;
                InitRecieveBtn();
                // Without a holder, the guild name is hidden and the empty placeholder is shown.
                _emptyGo.SetActive(_data.PlayerId <= 0);
                _guildName.gameObject.SetActive(_data.PlayerId > 0);
                if (_data.PlayerId > 0)
                {
                    _guildName.text = _data.GuildName;
                }
                // The config value is a JSON array of triples. Each triple is passed to
                // TransformItem as three ints to build one reward item.
                JsonData config = JsonMapper.ToObject(RoyalContendParamConfig.Get(10).Value);
                List<BaseItem> items = new List<BaseItem>(config.Count);
                for (int i = 0; i < config.Count; i++)
                {
                    items.Add(ItemTransformer.TransformItem((int)config[i][0], (int)config[i][1], (int)config[i][2]));
                }

                _listBar.Init(items);
            }
        }

        private void InitRecieveBtn()
        {
            // Both buttons require a holder, the End state, and the player's guild matching the
            // holder's guild. HasRecieveRewards decides which one shows, so at most one is visible
            // and players in other guilds see neither.
            _recieveBtn.SetActive(_data.PlayerId > 0&&_data.State == KingBattleState.End &&_data.GuildId ==MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuilDId&& !_data.HasRecieveRewards);
            _hasRecieveBtn.SetActive(_data.PlayerId > 0&&_data.State == KingBattleState.End&&_data.GuildId == MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuilDId&&_data.HasRecieveRewards);
        }

        /// <summary>
        /// Nothing is checked here; claiming relies on the receive button being visible only when
        /// allowed.
        /// </summary>
        public void Recieve()
        {
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetKingBattleRecieveRewards(KingBattleRecieveServerBack);
        }

        private void KingBattleRecieveServerBack(int code,JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.KingBattleErrorTips(code);
                return;
            }
            if (data.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"]);
            }
            // Marked locally so the button swaps without another server fetch.
            _data.HasRecieveRewards = true;
            InitRecieveBtn();
            _parentForm.UpdateRewardRedDot();
        }
        
        public void Recycle()
        {
            isInit = false;
            // Returns the reward list items so the next Show can rebuild them.
            _listBar.RecycleItems();
        }
    }
}
