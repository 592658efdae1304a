/*
 * Drives the endless tower pop-up. It shows the player's tower level, the remaining challenge
 * count, a strip of stage icons with boss models and the first-clear rewards, and it routes button
 * clicks to the stage info, rank, reward and VIP jump flows. On show it refreshes at once if
 * PlayerTowerData is ready; otherwise it asks DataManager to load the data and polls in a
 * coroutine until it arrives, then calls RefreshForm. A new-day handler is added on show and
 * removed on hide; it reloads the data and updates only the challenge count. The VIP jump sends a
 * tower-enter request, and OnEnterBack then updates tower and token data and switches the game
 * into EndlessTower mode.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Tower
{
    public class UITowerForm : BaseFormWithHelp
    {
        [SerializeField]
        [Space(10f)]
        private RewardListBar _rewardListBar;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _currentLevelText;

        [SerializeField]
        private Text _currentTimesText;

        [SerializeField]
        private GameObject _modelImageGameObject;

        [SerializeField]
        private TowerStageIcon[] _stageIcons;

        [SerializeField]
        private GameObject _rewardRedDot;

        [SerializeField]
        private GameObject[] _showObjs;

        /// <summary>
        /// Set from the first show parameter. When true, the icon strip is shifted back by one
        /// level and the NewTower animation plays.
        /// </summary>
        private bool _isPassLevel;

        private ObscuredInt _currentLevel;

        private ObscuredInt _count;

        private int _useDiamondTimes;

        private int _maxLevel;

        /// <summary>
        /// Boss ids kept in the same order as _stageIcons, so a loaded model's slot is its index in
        /// this list.
        /// </summary>
        private List<int> _monsterIds;

        /// <summary>
        /// True only on the new-day path, so that WaitForData updates just the challenge count
        /// instead of rebuilding the whole form. It is reset to false on every show.
        /// </summary>
        private bool _refreshTime = false;

        [SerializeField] private Text _jumpVipNeed;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            
            _modelImageGameObject.SetActive(false);
            _isPassLevel = false;
            // The number of tower config keys is used as the top level. It bounds the icon window
            // and decides whether rewards and the show objects appear.
            _maxLevel = EndlessTowerConfig.GetKeys().Length;
            _refreshTime = false;
            if (param != null && param.Length > 0)
            {
                // A missing or non-bool first parameter yields false through the nullable cast.
                _isPassLevel = (param[0] as bool?).GetValueOrDefault();
            }
            if (DataManager.Instance.PlayerTowerData.IsDataReady)
            {
                
                RefreshForm();
            }
            else
            {
                RefreshTowerData();
            }

            // The null check stops the new-day handler from being added twice when the form is
            // shown again before being hidden. The stored delegate is the same instance that
            // OnFormHide removes.
            if (RefreshChallengTimes == null)
            {
                RefreshChallengTimes = RefreshTowerChanllengeTimes;
                DataManager.Instance.OnNewDay += RefreshChallengTimes;
            }

            _jumpVipNeed.text = string.Format(GameConst.StringVipOpenText, GameConfig.TowerJumpVipNeed);
        }

        private void RefreshRewardRedDot()
        {
            // The dot shows while the config value under key 1511 exceeds SweepTimes. This is the
            // same condition under which UITowerRewardForm shows remaining sweeps rather than a
            // diamond cost.
            _rewardRedDot.SetActive(GameConfigConfig.Get(1511).Value > DataManager.Instance.PlayerTowerData.SweepTimes);
        }

        private IEnumerator WaitForData()
        {
            // Waits one frame, then polls readiness every frame. Touch stays disabled from
            // RefreshTowerData until the data is ready.
            yield return null;

            while (!DataManager.Instance.PlayerTowerData.IsDataReady)
            {
                yield return null;
            }
            EnableFormTouch();
            if (_refreshTime)
            {
                // The remaining count is the config value under key 1501 minus ChallengeTimes,
                // floored at zero. For example, 3 and 5 give 0 of 3.
                _currentTimesText.text = string.Format(GameConst.StringTowerTimes, Mathf.Max(0, GameConfigConfig.Get(1501).Value - DataManager.Instance.PlayerTowerData.ChallengeTimes), GameConfigConfig.Get(1501).Value);
            }
            else
            {
                RefreshForm();
            }
        }

        private void RefreshForm()
        {
            if (_monsterIds == null)
            {
                // Allocated once and cleared on later refreshes, so the boss-load callbacks always
                // read the same list object.
                _monsterIds = new List<int>(_stageIcons.Length);
            }
            else
            {
                _monsterIds.Clear();
            }
            int currentLevel = DataManager.Instance.PlayerTowerData.CurrentLevel;
            _currentLevelText.text = string.Format(GameConst.StringTowerLevel, currentLevel);
            _currentTimesText.text = string.Format(GameConst.StringTowerTimes, Mathf.Max(0, GameConfigConfig.Get(1501).Value - DataManager.Instance.PlayerTowerData.ChallengeTimes), GameConfigConfig.Get(1501).Value);
            // Offset that puts the current level in the first icon normally, or in the second icon
            // after a pass so the just-cleared level shows as Passed.
            int num = _isPassLevel ? (-1) : 0;
            // Near the top the window would run past the last level, so the strip pins to the
            // final levels instead. For example, with four icons, current level 10 and a pass, num
            // is -1 and the icons show 9 Passed, 10 Current, and 11 and 12 Locked.
            bool flag = currentLevel + 3 > _maxLevel;
            if (!flag)
            {
                for (int i = 0; i < _stageIcons.Length; i++)
                {
                    _stageIcons[i].Init(currentLevel + num + i, (num + i < 0) ? StageStatus.Passed : ((num + i > 0) ? StageStatus.Locked : StageStatus.Current));
                    _monsterIds.Add(EndlessTowerConfig.Get(currentLevel + num + i).BossId);
                }
            }
            else
            {
                for (int j = 0; j < _stageIcons.Length; j++)
                {
                    // The tail window ends at _maxLevel: with 100 levels and four icons it shows
                    // 97 to 100. Status compares each level to the current one, so a current level
                    // past the top marks every icon Passed.
                    int num2 = _maxLevel - _stageIcons.Length + 1 + j;
                    _stageIcons[j].Init(num2, (num2 < currentLevel) ? StageStatus.Passed : ((num2 == currentLevel) ? StageStatus.Current : StageStatus.Locked));
                    _monsterIds.Add(EndlessTowerConfig.Get(num2).BossId);
                }
            }
            ShowBossModels(_monsterIds);
            // At or beyond the last level, the show objects are hidden and the reward bar is left
            // uninitialised.
            SetShowObjsVisible(currentLevel < _maxLevel);
            if (currentLevel < _maxLevel)
            {
                _rewardListBar.Init(ItemTransformer.TransformItems(EndlessTowerConfig.Get(currentLevel).FirstDrop));
            }
            _modelImageGameObject.SetActive(true);
            // NewTower plays only after a pass while the current level is still within range;
            // otherwise Stay plays.
            flag = currentLevel + 1 > _maxLevel;
            if (_isPassLevel && !flag)
            {
                _animator.Play("NewTower", 0, 0f);
            }
            else
            {
                _animator.Play("Stay");
            }
            RefreshRewardRedDot();
        }

        private void SetShowObjsVisible(bool visi)
        {
            for (int i = 0; i < _showObjs.Length; i++)
            {
                if (_showObjs[i].activeSelf!=visi)
                {
                    _showObjs[i].SetActive(visi);
                }
            }
        }

        private void ShowBossModels(List<int> monsterIds)
        {
            for (int i = 0; i < monsterIds.Count; i++)
            {
                // Each preload calls RefreshBossModels when that boss is ready, which may be after
                // the form has been refreshed or hidden.
                MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(monsterIds[i], RefreshBossModels);
            }
        }

        private void RefreshBossModels(int monsterId)
        {
            // The canvas and list checks drop callbacks that arrive after the form is hidden or
            // after the boss has left the strip. The list index gives the matching icon slot.
            if (FormCanvas.enabled && _monsterIds.Contains(monsterId))
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ShowTowerMonster(_monsterIds.IndexOf(monsterId), monsterId);
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Stops a pending WaitForData so it cannot refresh a hidden form. Models and reward
            // items are released here and rebuilt on the next show.
            StopAllCoroutines();
            _modelImageGameObject.SetActive(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.ClearTowerMonsters();
            _rewardListBar.RecycleItems();

            if (RefreshChallengTimes!=null)
            {
                DataManager.Instance.OnNewDay -= RefreshChallengTimes;
                RefreshChallengTimes = null;
            }
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Re-checks the dot when a form on top closes, since a sweep there changes SweepTimes.
            RefreshRewardRedDot();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Challenge":
                    ShowForm(UIFormId.UITowerStageInfoForm, DataManager.Instance.PlayerTowerData.CurrentLevel.GetDecrypted());
                    break;
                case "Rank":
                    ShowForm(UIFormId.TowerRankFormId);
                    break;
                case "Reward":
                    // A passed level for the reward form exists only beyond level 1. At level 1
                    // the click opens the current stage info instead.
                    if (DataManager.Instance.PlayerTowerData.CurrentLevel > 1)
                    {
                        ShowForm(UIFormId.TowerRewardFormId);
                    }
                    else
                    {
                        ShowForm(UIFormId.UITowerStageInfoForm, DataManager.Instance.PlayerTowerData.CurrentLevel.GetDecrypted());
                    }
                    break;
                case "VipJump":
                    int livel = DataManager.Instance.PlayerData.ReincarnationLevel;
                    // Jumping is refused once the current level reaches the TopTower of the
                    // player's reincarnation level, and the tip names the next reincarnation
                    // level.
                    if (DataManager.Instance.PlayerTowerData.CurrentLevel >= RebornConfig.Get(livel).TopTower)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringContinueByReborn,livel+1));
                        return;
                    }
                    if (DataManager.Instance.PlayerData.PlayerVip >= GameConfig.TowerJumpVipNeed)
                    {
                        if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
                        {
                            // The cost counts challenges used beyond the config value under key
                            // 1501. Below that value the jump is free; at or above it, the cost is
                            // the 1502 value plus the 1503 value per extra challenge. For example,
                            // with 3 and ChallengeTimes 5, cost is the 1502 value plus 2 × the
                            // 1503 value.
                            int cost = DataManager.Instance.PlayerTowerData.ChallengeTimes - GameConfigConfig.Get(1501).Value;
                            cost = cost < 0 ? 0 : GameConfigConfig.Get(1502).Value + cost * GameConfigConfig.Get(1503).Value;
                            if (cost > 0)
                            {
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, string.Format(GameConst.StringTowerBuyTime, cost), GameConst.StringConfirm, GameConst.StringCancel, (System.Action)delegate
                                {
                                    // Token amount, mode change and combat power are checked again
                                    // on confirm, since they may have changed while the dialog was
                                    // open.
                                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, (ulong)cost))
                                    {
                                        if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
                                        {
                                            int num = GetTargetJumpLevel();
                                            if (DataManager.Instance.PlayerTowerData.TowerCombatPowerCheck(num))
                                            {
                                                DisableFormTouch();
                                                // RequestFight is paired with RequestFightBack in
                                                // OnEnterBack, which runs on both success and error
                                                // replies.
                                                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                                                ConnectServer.Instance.GetTowerEnter(num, false, OnEnterBack);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                                    }
                                }, null);
                            }
                            else
                            {
                                DisableFormTouch();
                                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                                // The free path skips the combat power check and passes true,
                                // while the paid path passes false.
                                ConnectServer.Instance.GetTowerEnter(GetTargetJumpLevel(), true, OnEnterBack);
                            }
                        }
                    }
                    else
                    { 
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIVipConfirmForm, GameConst.StringVipNotEnough, GameConst.StringGo, GameConst.StringCancel, (System.Action)delegate
                            {
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                            }, null);
                    }
                    break;
            }
        }

        private int GetTargetJumpLevel()
        {
            // Rounds the current level up to the next multiple of 8, keeping it if it already is
            // one, then caps it at TopTower. For example, 13 gives 16, and 16 stays 16.
            int mod = DataManager.Instance.PlayerTowerData.CurrentLevel / 8;
            int remainder = DataManager.Instance.PlayerTowerData.CurrentLevel % 8;
            return Mathf.Min(remainder == 0 ? DataManager.Instance.PlayerTowerData.CurrentLevel.GetDecrypted() : (mod + 1) * 8, RebornConfig.Get(DataManager.Instance.PlayerData.ReincarnationLevel).TopTower);
        }

        private void RefreshTowerData()
        {
            DisableFormTouch();
            // Starts the load; WaitForData polls until it is ready.
            DataManager.Instance.LoadTowerData();
            StartCoroutine(WaitForData());
        }

        /// <summary>
        /// Holds the subscribed new-day handler; a non-null value means it is currently attached to
        /// DataManager.OnNewDay.
        /// </summary>
        private System.Action RefreshChallengTimes;

        private void RefreshTowerChanllengeTimes()
        {
            // Setting the flag makes WaitForData update only the count text.
            _refreshTime = true;
            RefreshTowerData();
        }
        
        private void OnEnterBack(int code,JsonData jsonData)
        {
            // Touch and fight state are restored before the code check, so an error reply does not
            // leave the form locked.
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            if (code != 0)
            {
                Debug.LogError(code);
            }
            else
            {
                // The reply's t value becomes the fight headers, z refreshes tokens when present,
                // and y resets tower data, all before pop-ups close and the mode changes.
                ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                if (jsonData.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                }
                DataManager.Instance.PlayerTowerData.Reset(jsonData["y"],true);
                MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
                MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.EndlessTower);
            }
        }
    }
}
