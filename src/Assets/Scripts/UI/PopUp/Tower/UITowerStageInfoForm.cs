/*
 * Shows a popup for one endless-tower stage: the boss name, description, suggested power,
 * first-clear rewards and boss model, and lets the player start the challenge when the shown stage
 * is the current one. OnFormShow reads the stage level from the first parameter and loads the
 * tower and monster config. It then shows the boss model at once, or preloads it and shows it
 * later from OnBossDownd. A Challenge click checks the reincarnation cap, works out a cost, blocks
 * touches and sends the enter request; OnEnterBack restores touches and, on success, updates the
 * session and switches the game into tower mode. OnFormHide removes the model and the reward
 * icons.
 */
using System;
using System.Linq;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Tower
{
    public class UITowerStageInfoForm : BaseForm
    {
        [SerializeField]
        private GameObject _buttonChallenge;
        [SerializeField]
        private GameObject _tipChallenge;
        [SerializeField]
        private Text _bossInfo;
        [SerializeField]
        private Text _bossName;
        [SerializeField]
        private Text _needAttackNum;
        [SerializeField]
        private RewardListBar _rewadListBar;
        [SerializeField]
        private GameObject _modelImageGameObject;

        /// <summary>
        /// Stage level this form shows; it is set from param[0] and used to look up
        /// _endlessTowerConfig.
        /// </summary>
        private int _towerLevel;
        /// <summary>
        /// Config of the shown stage; ShowBoss reads its BossId, so it must be set before the model
        /// is shown.
        /// </summary>
        private EndlessTowerConfig _endlessTowerConfig;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (param != null && param.Length > 0)
            {
                _towerLevel = (int)param[0];
            }

            // A stage counts as current when the passed level equals the player's current tower
            // level; a first parameter that is not an int counts as level 1. E.g. with current
            // level 12, passing 12 shows the button, passing 15 shows only the tip, and passing 8
            // shows neither.
            bool isCurrent = ((param[0] as int?) ?? 1) ==
                             (int)DataManager.Instance.PlayerTowerData.CurrentLevel;
            _buttonChallenge.SetActive(isCurrent);
            _tipChallenge.SetActive(!isCurrent && _towerLevel > (int)DataManager.Instance.PlayerTowerData.CurrentLevel);

            _endlessTowerConfig = EndlessTowerConfig.Get(_towerLevel);
            MonsterConfig monsterConfig = MonsterConfig.Get(_endlessTowerConfig.BossId);
            _bossInfo.text = monsterConfig.MonsterDesc;
            _bossName.text = monsterConfig.MonsterName;
            _needAttackNum.text = string.Format(GameConst.StringBossAttack, NumberFormater.FormatNumber(_endlessTowerConfig.SuggestPower));

            // If the boss model isn't loaded yet, it is preloaded and shown later from
            // OnBossDownd; otherwise it is shown straight away.
            if (EnemyManager.Instance.GetBossGameObject(_endlessTowerConfig.BossId) == null)
            {
                EnemyManager.Instance.PreloadBoss(_endlessTowerConfig.BossId, OnBossDownd);
            }
            else
            {
                ShowBoss();
            }

            _rewadListBar.Init(ItemTransformer.TransformItems(_endlessTowerConfig.FirstDrop));
        }

        private void OnBossDownd(int monsterId)
        {
            // The preload can finish after the form was hidden, so the model is shown only while
            // the canvas is enabled and cannot appear after OnFormHide destroyed it.
            if (FormCanvas.enabled) ShowBoss();
        }

        private void ShowBoss()
        {
            ModelMaker.Instance.ShowBossModel(_endlessTowerConfig.BossId);
            _modelImageGameObject.SetActive(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Paired with ShowBoss: removes the model and hides its image so the next show starts
            // empty.
            ModelMaker.Instance.DestoryMonster();
            _modelImageGameObject.SetActive(false);
            _rewadListBar.RecycleItems();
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
                    // When the current level has reached the TopTower of the player's
                    // reincarnation level, the player gets a tip naming the next reincarnation
                    // level and no challenge; this return comes before touches are blocked.
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reborn = DataManager.Instance.PlayerData.ReincarnationLevel;
                    if (DataManager.Instance.PlayerTowerData.CurrentLevel >= RebornConfig.Get(reborn).TopTower)
                    {
                        TipControl.Instance.Tip_One(string.Format(GameConst.StringContinueByReborn, (int)reborn + 1));
                        return;
                    }
                    if (GameManager.Instance.CanChangeMode())
                    {
                        // The cost comes from config entries: below the threshold in 1501 the
                        // challenge is free; at or past it, the cost is the 1502 base plus the
                        // 1503 step for each challenge past the threshold. E.g. ChallengeTimes 5,
                        // threshold 3, base 10, step 5: 5-3=2, 10+2*5=20. At exactly the threshold
                        // the cost is the base alone.
                        int cost = DataManager.Instance.PlayerTowerData.ChallengeTimes - GameConfigConfig.Get(1501).Value;
                        cost = cost < 0 ? 0 : GameConfigConfig.Get(1502).Value + cost * GameConfigConfig.Get(1503)
                                   .Value;
                        // Touches stay blocked while the confirm dialog or the server request is
                        // pending; OnEnterBack re-enables them.
                        DisableFormTouch();
                        if (cost > 0)
                        {
                            UIManager.Instance.ShowForm(
                                UIFormId.UIConfirmForm, string.Format(GameConst.StringTowerBuyTime, cost),
                                GameConst.StringConfirm, GameConst.StringCancel,
                                 (Action)delegate
                                {
                                    // The confirm callback runs later than the click, so the token
                                    // balance and the mode switch are checked again; a short
                                    // balance opens the obtain form for that token instead.
                                    if (InventoryManager.Instance.IsTokenEnough(9002, (ulong)cost))
                                    {
                                        if (GameManager.Instance.CanChangeMode())
                                        {
                                            GameManager.Instance.RequestFight();
                                            // Paid entries pass false and free ones pass true as
                                            // the second GetTowerEnter argument; both use the
                                            // player's current level, not _towerLevel.
                                            ConnectServer.Instance.GetTowerEnter((int)DataManager.Instance.PlayerTowerData.CurrentLevel, false, OnEnterBack);
                                        }
                                    }
                                    else
                                    {
                                        UIManager.Instance.ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem(9002));
                                    }
                                }, null);
                        }
                        else
                        {
                            if (GameManager.Instance.CanChangeMode())
                            {
                                // The free path also needs TowerCombatPowerCheck(0) to pass; if it
                                // fails, touches are given back.
                                if (DataManager.Instance.PlayerTowerData.TowerCombatPowerCheck(0))
                                {
                                    GameManager.Instance.RequestFight();
                                    ConnectServer.Instance.GetTowerEnter((int)DataManager.Instance.PlayerTowerData.CurrentLevel, true, OnEnterBack);
                                }
                                else
                                {
                                    EnableFormTouch();
                                }
                            }
                            else
                            {
                                EnableFormTouch();   // the tip says why; the form takes touches again
                            }
                        }
                    }
                    break;
            }
        }

        private void OnEnterBack(int code, JsonData jsonData)
        {
            // Touches and the fight request state are restored before the result code is checked,
            // so a failed request still frees the form.
            EnableFormTouch();
            GameManager.Instance.RequestFightBack();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            // On success the fight headers from field t are stored first, the token balance is
            // refreshed only when z is present, and the tower data is reset from y.
            ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
            if (jsonData.Keys.Contains("z"))
            {
                InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            }
            DataManager.Instance.PlayerTowerData.Reset(jsonData["y"], false);

            // Pop-up forms are cleared before the game mode changes to EndlessTower.
            UIManager.Instance.ClearPopUpForm();
            GameManager.Instance.SetGameMode(GameMode.EndlessTower);
        }
    }
}
