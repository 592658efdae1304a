/*
 * Shows the guild battle screen in one of two modes picked from the shared guild data. During a
 * war it asks the server for the defending lineup, builds enemy player data from the "d" array and
 * fills the fixed player slots from the "p" array. Otherwise it shows the rank reward list, the
 * grouped guild boxes and a countdown that ticks each second and closes the form at zero. Showing
 * or uncovering the form runs InitForm, while hiding or covering it runs Clear, which recycles the
 * views, empties the enemy data and stops the countdown. Each server request disables form touch
 * until its callback runs.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBattleForm : BaseFormWithHelp
    {
        [SerializeField]
        private GuildbattlePlayerInfo[] _players;

        [SerializeField]
        private GameObject _enemyGuildPanel;

        [SerializeField]
        private Text _attackLv;

        [SerializeField]
        private Text _attackTip;

        [SerializeField]
        private GameObject _storePanel;

        [SerializeField]
        private Text _overTime;

        [SerializeField]
        private RewardListBar _myRewardsList;

        [SerializeField]
        private Transform _guildRewardParent;

        [SerializeField]
        private GuildBox _guildBox;

        [SerializeField]
        private GameObject _recieveTip;

        [SerializeField]
        private GameObject _hasRecieveTip;

        [SerializeField]
        private Text _enemyGuildName;

        [SerializeField]
        private GameObject[] _hideObj;

        /// <summary>
        /// Filled in DefendServerBack and read by slot index in InitPlayerInfos; Clear empties it
        /// so a reopened form does not append to old entries.
        /// </summary>
        private List<OnBattlePlayerData> _enemyDatas = new List<OnBattlePlayerData>();

        /// <summary>
        /// Pool of box views whose first entry is the serialized _guildBox (added in Init);
        /// AsyniscGuildRewards adds clones and reuses them later.
        /// </summary>
        private List<GuildBox> _rewards = new List<GuildBox>();

        /// <summary>
        /// Seconds left on the countdown, seeded from BattleLeftTime and lowered by one on each
        /// BattleCloseTime tick.
        /// </summary>
        private int _closeTime;

        private JsonData _myReward;

        /// <summary>
        /// Items for the player's rank, kept after InitStoreForm so the claim callback can pass the
        /// same list to the reward form.
        /// </summary>
        private List<BaseItem> rewards = new List<BaseItem>();

        /// <summary>
        /// Read from the DataManager singleton on every access, so values written here, such as
        /// Inspire and RewardsRecieveFlag, land on the shared guild data object.
        /// </summary>
        private GuildData guildData
        {
            get
            {
                return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData;
            }
        }

        public override void Init()
        {
            base.Init();

            _rewards.Add(_guildBox);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            SetHideObjsVisible(true);

            InitForm();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            Clear();
        }

        public override void OnFormCover()
        {
            base.OnFormCover();

            Clear();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;

                case "Record":
                    // Passes this form so the pop-up can call UpdateInspire, plus the current
                    // inspire total from which it works out level and progress.
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildBattlePopForm,
                        new object[] { this, guildData.Inspire });
                    break;

                case "Rank":
                    CheckDamageRank();
                    break;

                default:
                    break;
            }
        }

        private void SetHideObjsVisible(bool visi)
        {
            for (int i = 0; i < _hideObj.Length; i++)
            {
                _hideObj[i].SetActive(visi);
            }
        }

        private void Clear()
        {
            _enemyDatas.Clear();
            for (int i = 0; i < _players.Length; i++)
            {
                _players[i].Recycle();
            }
            for (int i = 0; i < _rewards.Count; i++)
            {
                _rewards[i].Recycle();
            }
            // Stops the repeating tick started in InitStoreForm; the string has to match the
            // method name.
            CancelInvoke("BattleCloseTime");
            SetHideObjsVisible(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            SetHideObjsVisible(true);
            // When another form closes over this one, the view is rebuilt only outside guild
            // battle game mode; the hidden objects are shown again either way.
            if (!MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.GuildBattle))
            {
                InitForm();
            }
        }

        public void InitForm()
        {
            _enemyGuildPanel.SetActive(guildData.BattleState == GuildBattleState.War);
            _storePanel.SetActive(guildData.BattleState != GuildBattleState.War);

            if (guildData.BattleState == GuildBattleState.War)
            {
                // Only the first element of EnemyData is shown as the enemy guild name.
                _enemyGuildName.text = guildData.EnemyData[0].ToString();
                ReqDefendServerData();
            }
            else
            {
                InitStoreForm();
            }
        }

        public void UpdateInspire(int inspire)
        {
            guildData.Inspire = inspire;
        }

        private void InitStoreForm()
        {
            // An empty string means no rank band matched, and then neither the reward list nor the
            // boxes are refreshed.
            string _reward = GetMyRewards(guildData.MyRank);
            if (!string.IsNullOrEmpty(_reward))
            {
                _myReward = JsonMapper.ToObject(_reward);
                rewards.Clear();
                for (int i = 0; i < _myReward.Count; i++)
                {
                    // Each reward entry is read as an array of three ints, passed in order to
                    // ItemTransformer.TransformItem.
                    rewards.Add(ItemTransformer.TransformItem((int)_myReward[i][0], (int)_myReward[i][1],
                        (int)_myReward[i][2]));
                }
                _myRewardsList.Init(rewards);

                AsyniscGuildRewards(guildData.GuildBox);
            }
            _recieveTip.SetActive(!guildData.RewardsRecieveFlag);
            _hasRecieveTip.SetActive(guildData.RewardsRecieveFlag);

            _closeTime = guildData.BattleLeftTime;
            // A zero delay makes the first tick run at once, and since the tick decrements before
            // it displays, the first shown value is BattleLeftTime minus one.
            InvokeRepeating("BattleCloseTime", 0, 1);
        }

        public string GetMyRewards(int rank)
        {
            foreach (GuildBattleRewardConfig _config in GuildBattleRewardConfig.GetValues())
            {
                // Both bounds are inclusive and the first matching config wins, so rank 3 matches
                // a band of 1 to 3, and overlapping bands resolve in GetValues order.
                if (rank >= _config.RankMin && rank <= _config.RankMax)
                {
                    return _config.RewardWin;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Counts how many boxes of each id there are, grows the view pool to the number of
        /// distinct ids, hides surplus views, and gives each remaining view one id with its count.
        /// </summary>
        public void AsyniscGuildRewards(JsonData boxes)
        {
            /// 获取宝箱的种类和数量
            Dictionary<int, int> dic = new Dictionary<int, int>();
            // With Revenge set, the last element holds the revenge box count, so the revenge tail
            // is that count plus the count element itself. Example: boxes [5,5,7,2,3,1] gives
            // 1+1=2, so the first 4 are normal and index 4 is the one revenge box.
            int _revengeCount = guildData.Revenge ? 1 + (int)boxes[boxes.Count - 1] : 0;
            int _nomarlCount = boxes.Count - _revengeCount;
            /// 生成普通宝箱
            for (int i = 0; i < _nomarlCount; i++)
            {
                int _tmp = (int)boxes[i];
                if (!dic.ContainsKey(_tmp))
                {
                    dic.Add(_tmp, 1);
                }
                else
                {
                    dic[_tmp]++;
                }
            }

            /// 生成复仇宝箱
            if (guildData.Revenge)
            {
                for (int i = _nomarlCount; i < boxes.Count - 1; i++)
                {
                    // Adding 1000 keeps a revenge box in its own dictionary entry even when a
                    // normal box has the same id; in the example above the revenge box 3 becomes
                    // key 1003, next to 5:2, 7:1 and 2:1.
                    int _tmp = (int)boxes[i]+1000;
                    if (!dic.ContainsKey(_tmp))
                    {
                        dic.Add(_tmp, 1);
                    }
                    else
                    {
                        dic[_tmp]++;
                    }
                }
            }
            // Clones are made only when there are more distinct ids than pooled views.
            for (int i = _rewards.Count; i < dic.Count; i++)
            {
                _rewards.Add(Instantiate(_guildBox, _guildRewardParent));
            }

            for (int i = dic.Count; i < _rewards.Count; i++)
            {
                _rewards[i].gameObject.SetActive(false);
            }

            // Views are assigned in the dictionary's enumeration order, one view per distinct key.
            int j = 0;
            foreach (KeyValuePair<int, int> _pair in dic)
            {
                _rewards[j].gameObject.SetActive(true);
                _rewards[j].Init(0, _pair.Key, _pair.Value, 0, null, true, ShowType.Display);
                ++j;
            }
        }

        /// <summary>
        /// 战斗结束时间
        /// </summary>
        private void BattleCloseTime()
        {
            // Decrements before formatting; at zero or below the tick cancels itself, shows the
            // battle over tip and closes the form.
            _closeTime--;
            _overTime.text = GameConst.GetFormatTimeMinSec(_closeTime);
            if (_closeTime <= 0)
            {
                CancelInvoke("BattleCloseTime");
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildBattleOver, true);
                CloseForm();
            }
        }

        /// <summary>
        /// 获取公会奖励
        /// </summary>
        public void ClickTreasureBox()
        {
            // The received flag is checked locally first, so an already claimed reward makes no
            // server call.
            if (!guildData.RewardsRecieveFlag)
            {
                DisableFormTouch();
                ConnectServer.Instance.GetGuildBattleBonus(GetGuildBattleBonusBack);
            }
            else
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringHasRecieved, true);
        }

        private void GetGuildBattleBonusBack(int code, JsonData data)
        {
            // Touch is enabled again before the error check so the form is not left locked after a
            // failed request.
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            _recieveTip.SetActive(false);
            _hasRecieveTip.SetActive(true);
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRewardItemsForm, new object[] { rewards });
            // The flag is set only on success, so a failed claim can be tried again.
            guildData.RewardsRecieveFlag = true;
        }

        /// <summary>
        /// 防守阵容数据
        /// </summary>
        private void ReqDefendServerData()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildBattleDefend(DefendServerBack);
        }

        private void DefendServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                // Any error code closes the whole form, not just the lineup view.
                CloseForm();
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            // Enemy entries from "d" are appended in server order, and that order maps them onto
            // player slots.
            if (data.Keys.Contains("d"))
            {
                JsonData _enemyData = data["d"];
                for (int i = 0; i < _enemyData.Count; i++)
                {
                    OnBattlePlayerData _tmp = new OnBattlePlayerData();
                    _tmp.AsycnisServerData(_enemyData[i]);
                    _enemyDatas.Add(_tmp);
                }
            }

            if (data.Keys.Contains("p"))
            {
                InitPlayerInfos(data["p"]);
            }

            // Shows element 0 of GetInspireLv, the level part of the inspire total.
            _attackLv.text = GameConst.GetInspireLv(guildData.Inspire)[0].ToString();
        }

        private void InitPlayerInfos(JsonData data)
        {
            // Needs at least as many enemy entries and "p" rows as there are slots; each row's two
            // values go in as the third and fifth Init arguments, with the slot index in between.
            for (int i = 0; i < _players.Length; i++)
            {
                _players[i].Init(this, _enemyDatas[i], (int)data[i][0], i, (int)data[i][1]);
            }

            // Starts from a fixed 4, not from _players.Length, and subtracts one for each slot
            // whose Progress is at or below zero; with one slot at zero the tip shows 3.
            int _attackLeftTime = 4;
            for (int i = 0; i < _players.Length; i++)
            {
                if (_players[i].Progress <= 0)
                {
                    _attackLeftTime--;
                }
            }
            _attackTip.text = string.Format(GameConst.StringGuildBattleAttackTip, _attackLeftTime);
        }

        private void CheckDamageRank()
        {
            DisableFormTouch();
            // Asks for the member list sorted by battle score; the reply goes to the rank form
            // unchanged, after a leading 0 argument.
            ConnectServer.Instance.GetGuildMember(guildData.GuildId, GuildListType.GuildBattleScoreRank, DamageRankServerBack);
        }

        private void DamageRankServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGulidBattleRankForm, new object[] { 0, data });
        }
    }
}
