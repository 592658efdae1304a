/*
 * Shows another player's transport car in a pop-up and lets the player start a rob on it.
 * OnFormShow expects the parent transport form and a JsonData payload. ShowPlayerInfo reads car
 * fields from key "i" and player fields from key "d", fills the labels, and resolves the model,
 * weapon and wing ids. It then asks the resource manager to preload the model, with ShowModel as
 * the callback. Pressing Start runs RobTransport, which checks the mode and the parent's remaining
 * rob count, sometimes through a confirm dialog, before RequestToRob calls the server; ServerBack
 * then hands the enemy data to PkManager and switches the game mode.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.ModelStage;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class UITransportInfoForm : Base.BaseForm
    {
        [SerializeField]
        private Text[] _carTittle;

        [SerializeField]
        private Text _vipLevel;
        [SerializeField]
        private Text _guildName;
        [SerializeField]
        private Text _playerName;
        [SerializeField]
        private Text _playerLevel;

        [SerializeField]
        private Customs.PureItemIcon[] _rewardsIcons;
        [SerializeField]
        private Text[] _rewardsNums;
        [SerializeField]
        private Text _robCount;

        /// <summary>
        /// Appearance ids resolved in ShowPlayerInfo and read later by ShowModel when the preload
        /// finishes; _modelId also lets ShowModel ignore callbacks for a model this form no longer
        /// wants.
        /// </summary>
        private int _modelId;
        private int _weaponId;
        private int _wingId;
        private Occupation _occupation;
        /// <summary>
        /// Target of the rob request; a negative id takes its display name from the parent form's
        /// car info, and its absolute value is what PkManager receives.
        /// </summary>
        private int _playerId;
        /// <summary>
        /// Car fields read from the "i" array: the type indexes EscortConfig, _isDouble doubles the
        /// shown rewards and _getRatio scales them before the division by 1000.
        /// </summary>
        private int _carType;
        private bool _isDouble;
        private int _getRatio;

        /// <summary>
        /// Set on every show from param[0]; rob count, rob price and car info lookups all come from
        /// it.
        /// </summary>
        private UITransportForm _parentForm;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[0] must be a UITransportForm and param[1] a JsonData, or the casts throw; the
            // parent is stored first because ShowPlayerInfo reads from it.
            _parentForm = (UITransportForm)param[0];
            ShowPlayerInfo((JsonData)param[1]);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Removes the model placed by ShowModel so it does not stay on the model stage after
            // the pop-up closes.
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    {
                        CloseForm();
                        break;
                    }
                case "Start":
                    {
                        RobTransport();
                        break;
                    }
            }
        }

        /// <summary>
        /// A null payload closes the form instead. Both keys are optional: when one is absent, the
        /// matching fields keep the values from the previous show.
        /// </summary>
        private void ShowPlayerInfo(JsonData data)
        {
            if (data != null)
            {
                if (data.Keys.Contains("i"))
                {
                    var transportInfo = data["i"];
                    _carType = (int)transportInfo[0];
                    // Only the value 1 marks a doubled car; any other value counts as not doubled.
                    _isDouble = ((int)transportInfo[1]) == 1;
                    _getRatio = (int)transportInfo[2];
                }

                if (data.Keys.Contains("d"))
                {
                    var info = data["d"];
                    _playerId = (int)info[0];
                    var level = (int)info[1];
					var playerName = info[2].ToString();

					// For negative ids, the parent's car info name replaces the payload name when
					// an entry exists; otherwise the payload name stays.
					if (_playerId < 0)
						{
							var carInfo = _parentForm.GetCarInfoByPlayerId(_playerId);
							if (carInfo != null) {
								playerName = carInfo.PlayerName;
							}
						}
                    _playerName.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(level) + " " + playerName;

                    var vipLevel = (int)info[3];
                    // A VIP level of zero or below shows a single space, which blanks the label.
                    _vipLevel.text = vipLevel > 0 ? GameConst.StringVipTextPre + vipLevel : " ";

                    // info[6] holds the appearance data: index 1 occupation, 2 sceptre id, 3
                    // weapon id, 4 wing id, 5 Excalibur flag, 6 Excalibur id.
                    var occupationID = (int)info[6][1];
                    _occupation = (Occupation)occupationID;
                    var sceptreID = (int)info[6][2];


                    _weaponId = (int)info[6][3];
					_wingId = (int)info[6][4];
                    var isExcalibur = ((int)info[6][5]) == 1;
                    var excaliburID = (int)info[6][6];

					// A positive wing id is replaced by the model id from its evolution config
					// entry; zero or below passes to ShowModel unchanged.
					if(_wingId > 0) {
						_wingId = ForgeWingEvolutionConfig.Get((int)info[6][4]).Model;
					}

                    // The body uses the suit model when a sceptre id is set, otherwise the
                    // occupation's default model.
                    var modelID = sceptreID > 0 ? GodSuitConfig.Get(sceptreID).SuitModel : RoleClassConfig.Get(occupationID).DefaultModel;
                    // Weapon priority is Excalibur, then god weapon, then suit weapon, then the
                    // occupation default. The Excalibur Model array is indexed by occupation id
                    // minus one, so occupation 1 reads index 0.
                    _weaponId = isExcalibur ? ExcaliburConfig.Get(excaliburID).Model[occupationID - 1] : _weaponId > 0 ? GodWeaponConfig.Get(_weaponId).Model : sceptreID > 0 ? GodSuitConfig.Get(sceptreID).WeaponModel : RoleClassConfig.Get(occupationID).DefaultWeapon;
                    _modelId = modelID;
                    var guildName = info[8].ToString();
                    // An empty guild name or the text "0" is shown as no guild.
                    _guildName.text = string.Format(GameConst.StringRankGuildName, (string.IsNullOrEmpty(guildName) || guildName.Equals("0") ? GameConst.StringNoneGuild : info[8].ToString()));
                }

                // Remaining robs are the base count minus the parent's RobCount, floored at 0; for
                // example, base 3 with RobCount 5 shows 0.
                _robCount.text = Math.Max(0, GameConfig.TransportRobBaseCount - _parentForm.RobCount).ToString();

                // The preload completes asynchronously, so ShowModel compares the id it receives
                // with _modelId to drop callbacks for an earlier model.
                MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPlayerModel(_modelId, ShowModel);

                var transportConfig = EscortConfig.Get(_carType);

                // Each CarReward entry gives the item from its first two values and the base
                // amount from its third; icon slots past the entry count are hidden.
                var rewards = JsonMapper.ToObject(transportConfig.CarReward);
                for (int i = 0; i < _rewardsIcons.Length; i++)
                {
                    if (i < rewards.Count)
                    {
                        _rewardsIcons[i].gameObject.SetActive(true);
                        _rewardsNums[i].gameObject.SetActive(true);
                        _rewardsIcons[i].Init(ItemTransformer.TransformItem((int)rewards[i][0], (int)rewards[i][1], 1));
                        _rewardsIcons[i].SetToucheEnable(true);
                        var doubleRatio = _isDouble ? 2 : 1;
                        // The shown amount is base × (2 if doubled, else 1) × _getRatio / 1000,
                        // using integer division; for example, base 500, doubled, ratio 800 gives
                        // 500×2×800/1000 = 800.
                        _rewardsNums[i].text = (long.Parse(rewards[i][2].ToString()) * doubleRatio * _getRatio / 1000L).ToString();
                    }
                    else
                    {
                        _rewardsIcons[i].gameObject.SetActive(false);
                        _rewardsNums[i].gameObject.SetActive(false);
                    }
                }

                for (int i = 0; i < _carTittle.Length; i++)
                {
                    _carTittle[i].text = transportConfig.CarName;
                }
            }
            else
            {
                CloseForm();
            }
        }

        /// <summary>
        /// The model is shown only if it is still the one this form wants and the canvas is
        /// enabled, so a callback after the form hid or changed players does nothing.
        /// </summary>
        private void ShowModel(int modelId)
        {
            if (modelId == _modelId && FormCanvas.enabled)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ShowModel(_occupation, _modelId, _weaponId, _wingId, DarkAnimationState.ShowPose2, false);
            }
        }

        /// <summary>
        /// Robs directly while robs remain. With none left, a confirm dialog offers to buy one at
        /// the parent's RobPrice; the request goes out only if token 9002 covers that price,
        /// otherwise the obtain form opens for that token.
        /// </summary>
        private void RobTransport()
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
            {
                if (GameConfig.TransportRobBaseCount - _parentForm.RobCount > 0)
                {
                    RequestToRob();
                }
                else
                {
                    { MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, new object[] { string.Format(GameConst.StringBuyRobTransportCount, _parentForm.RobPrice), GameConst.StringConfirm, GameConst.StringCancel, new Action(() =>
                    {
                        if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, (ulong)_parentForm.RobPrice))
                        {
                            RequestToRob();
                        }
                        else
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, new object[] { MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002)});
                        }
                    }), null }); }
                }
            }
        }

        /// <summary>
        /// Blocks touches and marks a fight request pending; ServerBack undoes both.
        /// </summary>
        private void RequestToRob()
        {
            DisableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
            ConnectServer.Instance.GetRobTransport(_playerId, ServerBack);
        }

        /// <summary>
        /// Touch and the pending fight request are released before the code check, so this happens
        /// on both success and failure.
        /// </summary>
        private void ServerBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            if(code != 0)
            {
                ErrorCode.TransportErrorTips(code);
            }
            else
            {
                // On success, "t" sets the fight headers, an optional "z" refreshes tokens and "d"
                // becomes the enemy data, before the mode switches to RobTransport and the pop-ups
                // are cleared.
                ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                if (jsonData.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                }
                MonoBehaviourSingleton<PkManager>.Instance.SetEnemyPlayerData(Mathf.Abs(_playerId), jsonData["d"]);
                {
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.RobTransport);
                    MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
                }
            }
        }
    }
}
