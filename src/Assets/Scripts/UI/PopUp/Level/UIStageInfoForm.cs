/*
 * Shows a pre-battle info popup for one stage of a chapter and lets the player start that stage.
 * OnFormShow turns the chapter-relative stage number into a global stage id and loads the chapter,
 * stage and drop configs. It then fills one of two panels. The boss panel shows the suggested
 * power, the reward list and a gated challenge button. The normal-stage panel shows the kill
 * requirement, the average coin and the exp. Either path preloads a monster model asynchronously
 * and shows it only if the form still wants that model when loading ends. Pressing Challenge runs
 * a chain of checks, then JumpLevel asks the server to enter the stage, and JumpBossEnterBack
 * starts the fight, closes the form or retries, depending on the reply code.
 */
namespace Assets.Scripts.UI.PopUp.Level
{
    using UnityEngine;
    using UnityEngine.UI;
    using Assets.Scripts.UI.Base;
    using Assets.Scripts.General;
    using Assets.Scripts.Core.Manager;
    using System;
    using LitJson;
    using Assets.Scripts.Core.Player;
    using Assets.Scripts.Core.Items;
    using System.Collections.Generic;
    using Assets.Scripts.UI.Tips;
    using Assets.Scripts.UI.ModelStage;
    using Assets.Scripts.UI.Customs;
    using Assets.Scripts.Tools;
    using Assets.Scripts.Core.Pools;

    public class UIStageInfoForm : BaseForm
    {
        #region 变量声明

        #region Stage

        [Space(10.0f)]
        public GameObject StagePanel;

        public GameObject BossPanel;

        public GameObject ButtonChallenge;

        public GameObject TipChallenge;
        
        [Space(5.0f)]
        public Text StageInfo;

        public Text StageWave;

        public Text StageGod;

        public Text StageExp;

        #endregion

        #region Boss

        [Space(5.0f)]
        public Text BossInfo;

        public Text BossName;

        public Text NeedAttackNum;

        #endregion

        [Space(5.0f)]
        [SerializeField]
        private RewardListBar _rewardListBar;

        private MonsterConfig monsterConfig;

        private ChapterConfig chapterConfig;

        private StageConfig stageConfig;

        private StageDropConfig stageDropConfig;
        
        private int BossDropCoin;
        
        private int BossDropDiamond;
        
        /// <summary>
        /// Flat pairs of equipment id and quality, read two at a time by CheckBossDrop.
        /// </summary>
        private int[] BossDropEquip;

        private int[] BossDropItem;

        /// <summary>
        /// Set from the first show parameter: true selects the boss panel and challenge button,
        /// false the normal-stage panel.
        /// </summary>
        private bool IsBoos;

        private int StageID; 

        private int ChapterID;

        /// <summary>
        /// Global stage id built in OnFormShow; it is also sent to the server combined with the
        /// reincarnation level.
        /// </summary>
        private int StageLevelID;

        [SerializeField]
        private GameObject _modleImageGameObject;

        /// <summary>
        /// Id of the monster whose model was last requested; the load callbacks compare against it
        /// so a late load for an earlier id is not shown.
        /// </summary>
        private int _showModelId;

        /// <summary>
        /// Suggested combat power after any reincarnation adjustment, computed in ShowBossInFo and
        /// reused by the power check on Challenge.
        /// </summary>
        private long _suggestPower;

        #endregion

        #region public

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            //进关信息

            IsBoos = (bool)param[0];
            StageID = (int)param[1];
            ChapterID = (int)param[2];

            chapterConfig = ChapterConfig.Get(ChapterID);
            // StageID counts from 1 inside the chapter, so a chapter with FirstStageID 41 and
            // StageID 3 gives global stage 43.
            StageLevelID = chapterConfig.FirstStageID - 1 + StageID;
            
            stageConfig = StageConfig.Get(StageLevelID);
            stageDropConfig = StageDropConfig.Get(StageLevelID);

            // Everything is hidden first so a reused form does not keep the other mode's panel or
            // button; the challenge button is re-shown for bosses and later set again by
            // CheckChallenge.
            StagePanel.SetActive(false);
            BossPanel.SetActive(false);
            ButtonChallenge.SetActive(false);
            TipChallenge.SetActive(false);
            ButtonChallenge.SetActive(IsBoos);

            if (IsBoos)
            {
                // The boss description and name come from the stage's first boss id.
                monsterConfig = MonsterConfig.Get(stageConfig.BossId1);

                ShowBossInFo();
            }
            else
            {
                ShowStageInFo();
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Stops pending coroutines and tears down the shown model and the pooled reward items,
            // so the next show starts empty.
            StopAllCoroutines();

            MonoBehaviourSingleton<ModelMaker>.Instance.DestoryMonster();
            _modleImageGameObject.SetActive(false);
            _rewardListBar.RecycleItems();
        }

        public void CloseStageInFoForm()
        {
            CloseForm();
        }


        #endregion

        #region Boss

        private void ShowBossInFo()
        {
            BossPanel.SetActive(true);

            BossInfo.text = monsterConfig.MonsterDesc;
            BossName.text = monsterConfig.MonsterName;
            _suggestPower = stageConfig.SuggestPower;
            // Reincarnated players get a blended value: floor(base * StandStagePer + SuggestPower
            // of StandStage * StandStageList[0]). With base 1000, per 0.5, reference power 4000
            // and factor 0.25 this is 500 + 1000 = 1500.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsReincarnation)
            {
                RebornConfig rebornConfig = RebornConfig.Get((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel);
                _suggestPower = Convert.ToInt64( Mathf.Floor(_suggestPower * rebornConfig.StandStagePer + StageConfig.Get(rebornConfig.StandStage).SuggestPower * rebornConfig.StandStageList[0]));
            }
            NeedAttackNum.text = string.Format(GameConst.StringBossAttack, NumberFormater.FormatNumber(_suggestPower));

            #region 领取宝箱
            BossDropCoin = stageDropConfig.BossDropCoin;
            BossDropDiamond = stageDropConfig.BossDropDiamond;

            BossDropEquip = new int[stageDropConfig.BossDropEquipmentList.Length];

            BossDropEquip = stageDropConfig.BossDropEquipmentList;
            BossDropItem = new int[stageDropConfig.BossDropItemList.Length];
            BossDropItem = stageDropConfig.BossDropItemList;
            // Builds the reward list from the drop fields just copied.
            CheckBossDrop();
            #endregion

            #region 显示怪物
            _showModelId = stageConfig.BossId1;
            // Loading is asynchronous; OnBossDownd receives the monster id when it is ready.
            MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_showModelId, OnBossDownd);
            #endregion

            // PlayerLevelId mod 10000 drops the reincarnation part of the R * 10000 + stage form
            // used in JumpLevel, so this asks whether this is the player's current stage. The
            // current stage can always be challenged; other stages only when the suggested power
            // does not exceed the player's combat power.
            if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000 == StageLevelID)
                CheckChallenge(true);
            else
                CheckChallenge(_suggestPower <= MonoBehaviourSingleton<PlayerController>.Instance.CombatPower);
        }

        private void OnBossDownd(int monsterId)
        {
            // Skipped if another model was requested since, or if the form's canvas was disabled
            // before the load finished.
            if (_showModelId == monsterId && FormCanvas.enabled)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ShowBossModel(stageConfig.BossId1);
                _modleImageGameObject.SetActive(true);
            }
        }

        private void CheckChallenge(bool challenge)
        {
            // Exactly one of the challenge button and the tip is visible.
            ButtonChallenge.SetActive(challenge);
            TipChallenge.SetActive(!challenge);
        }

        /// <summary>
        /// 激活奖励可选装备
        /// </summary>
        private void CheckBossDrop()
        {
            // Rewards are gathered in order: the item list, then equipment, then the coin and
            // diamond tokens when positive. Equipment entries are pairs, so [1201, 3, 1305, 4]
            // yields two pieces, and an odd trailing value is dropped by the integer division.
            List<BaseItem> items = ItemTransformer.TransformItems(BossDropItem);

            int Equip_count = BossDropEquip.Length / 2;
            for (int i = 0; i < Equip_count; i++)
            {
                items.Add(SingletonObject<ItemPool>.Instance.GetEquipment(BossDropEquip[i * 2], (ItemQuality)BossDropEquip[(i * 2) + 1]));
            }

            if (BossDropCoin > 0)
            {
                items.Add(SingletonObject<ItemPool>.Instance.GetTokenItem(9001, (ulong)BossDropCoin));
            }

            if (BossDropDiamond > 0)
            {
                items.Add(SingletonObject<ItemPool>.Instance.GetTokenItem(9002, (ulong)BossDropDiamond));
            }

            // The bar is initialised only when at least one reward exists.
            if (items != null && items.Count > 0)
            {
                _rewardListBar.Init(items);
            }
        }

        #endregion

        #region Stage

        private void ShowStageInFo()
        {
            StagePanel.SetActive(true);

            // The config text stores line breaks as a literal backslash-n, which is converted here
            // to real newlines.
            StageInfo.text = chapterConfig.MapDesc.Replace("\\n", "\n");
            StageWave.text = string.Format(GameConst.StringPassLvRequire, stageConfig.NeedKill);
            // Expected coin per drop is the midpoint of min and max times the drop chance. For
            // example, (100 + 300) * 0.5 / 2 = 100, truncated to int for display.
            float droCoin = (stageDropConfig.DropCoinMax + stageDropConfig.DropCoinMin) * stageDropConfig.DropCoinProp / 2f;
            StageGod.text = string.Format(GameConst.StringStageMonsterDetail, (int)droCoin);
            StageExp.text = string.Format(GameConst.StringStageMonsterDetail, stageDropConfig.Exp);

            #region 显示怪物
            // Only the stage's first monster is previewed.
            _showModelId = stageConfig.MonsterId[0];
            MonoBehaviourSingleton<EnemyManager>.Instance.PreloadEnemy(stageConfig.MonsterId[0], OnEnemyLoad);
            #endregion
        }

        private void OnEnemyLoad(int monsterId)
        {
            if (_showModelId == monsterId && FormCanvas.enabled)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ShowMonster(stageConfig.MonsterId[0]);
                _modleImageGameObject.SetActive(true);
            }
        }

        #endregion

        #region Click Event

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch(button.name)
            {
                //Close
                case "Close":
                    {
                        CloseForm();
                        break;
                    }
                //Challenge
                case "Challenge":
                    {   //关卡进度
                        //已经是最后一关

                        if((int)MonoBehaviourSingleton<DataManager>.Instance.MaxLevel == StageLevelID)
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMaxLevelStop, true);
                            return;
                        }
                        if(StageLevelID == (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000)
                        {   //检查小关卡是否打完
                            if(MonoBehaviourSingleton<LevelManager>.Instance.IsLevelProgressComplete() == false)
                            {
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringLevelProgressUncomplete, true);
                                return;
                            }
                        }

                        // If the game mode cannot change now, the form just closes without
                        // starting a fight.
                        if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
                        {
                            // Blocks when the suggested power is at least ten times the player's:
                            // with combat power 100, a suggestion of 1000 is refused and 999 is
                            // allowed.
                            if (_suggestPower >= 10 * MonoBehaviourSingleton<PlayerController>.Instance.CombatPower)
                            {
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCombatPowerLess, true);
                                return;
                            }

                            JumpLevel();
                        }
                        else
                        {
                            CloseForm();
                        }
                        break;
                    }
            }
        }

        #endregion

        #region Fight

        private void JumpLevel()
        {
            // Touch is disabled and the fight request is flagged before the server call;
            // JumpBossEnterBack clears the flag first. The stage is sent as ReincarnationLevel *
            // 10000 + StageLevelID, so level 2 and stage 43 give 20043.
            DisableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
            ConnectServer.Instance.GetStageEnter((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel * 10000 + StageLevelID, JumpBossEnterBack);
        }

        private void JumpBossEnterBack(int code, JsonData jsonData)
        {
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();

            switch (code)
            {
                case 0:
                    // On success the fight headers are set from the reply's t field before the
                    // fight starts, and the map form is also closed if it is open.
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());

                    MonoBehaviourSingleton<GameManager>.Instance.JumpChallengeBoss((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel * 10000 + StageLevelID);
                    CloseForm();
                    
                    #region 关闭地图
                    if (MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMapForm) != null)
                    {
                        var map = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMapForm).GetComponent<Assets.Scripts.UI.PopUp.Map.UIMapForm>();
                        map.CloseMap();
                    }
                    #endregion
                    break;
                // Codes 826 and 897 only close the form, and 897 also logs the stage and power.
                // Code 861 asks the server to fight the player's own level when already in normal
                // level mode; otherwise it retries.
                case 826:
                    CloseForm();
                    break;
                case 861:
                    if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
                    {
                        ConnectServer.Instance.GetFightBoss((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId, 0, null, FightBack);
                    }
                    else
                    {
                        Invoke("JumpLevel", 1);
                        Debug.LogError(code);
                    }
                    break;
                case 897:
                    Debug.LogError(code + " StageInfo JumpLevelID : " + ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel * 10000 + StageLevelID) + " PlayerCompower : " + MonoBehaviourSingleton<PlayerController>.Instance.CombatPower);
                    CloseForm();
                    break;
                default:
                    // Any other code retries JumpLevel after one second, which disables touch and
                    // calls the server again.
                    Invoke("JumpLevel", 1);
                    Debug.LogError(code);
                    break;
            }
        }

        private void FightBack(int arg1, JsonData arg2)
        {
            // Handles the reply of the GetFightBoss call from the 861 branch; the reply is only
            // logged.
            Debug.Log(arg1 + " " + (arg2 != null ? arg2.ToJson() : null));
        }


        #endregion
    }
}
