/*
 * Runs a cross-server arena popup with three tabs, each picked by a toggle: the arena itself, an
 * ArenaPowerPanel and a ServerArenaShopPanel. When the arena tab is selected for the first time,
 * the form asks the server for arena state. The callback fills in rank, challenge counts,
 * cooldown, kills, chest states, the end countdown and the rival bars, then starts two timers that
 * tick once per second. Server requests disable form touch until their callback enables it again.
 * Many requests also cover the form (hiding the 3D model) beforehand and discover it in the
 * callback. The cooldown is stored as an absolute Time.time second and compared with the current
 * time. A challenge checks the cooldown, then free challenges, then a diamond purchase, and on
 * success switches the game mode.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.MainMenu;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class UIServerArenaForm : BaseForm
    {
        [Space(10), SerializeField]
        private GameObject _serverArenaBarGameObject;
        [SerializeField]
        private GameObject _helpGameObject;

        [SerializeField]
        private GameObject _boxGameObject;

        [SerializeField]
        private GameObject _noRankGameObject;

        [SerializeField]
        private GameObject _myRankGameObject;

        [SerializeField]
        private GameObject _clearFightCdGameObject;

        [SerializeField]
        private GameObject _cdGameObject;

        [SerializeField]
        private GameObject _challengeGameObject;

        [Space(5), SerializeField]
        private GameObject _modelImageGameObject;

        [Space(5), SerializeField]
        private Text _rankText;

        [SerializeField]
        private Text _challengeTimesText;

        [SerializeField]
        private Text _endTimesText;

        [SerializeField]
        private Text _killEnemyText;

        [SerializeField]
        private Text _fightTimeText;

        [SerializeField]
        private Text _refreshDiamondText;

        [Space(5), SerializeField]
        private Image _progressImage;

        [Space(5), SerializeField]
        private List<ServerArenaRoleBar> _rivals;

        [Space(5), SerializeField]
        private BoxItem[] BoxItemList;

        [SerializeField]
        private Toggle[] _arenaToggles;

        [SerializeField]
        private GameObject _arenaPanel;

        [SerializeField]
        private ArenaPowerPanel _godWeaponPanel;

        [SerializeField]
        private ServerArenaShopPanel _kingShopPanel;

        /// <summary>
        /// Arena wins; this is both the kill count for chests and the numerator of the progress
        /// bar.
        /// </summary>
        private int _winCount;
        /// <summary>
        /// Number of paid rival refreshes so far; UpdateRefreshDiamond derives the next refresh
        /// price from it.
        /// </summary>
        private int _refreshCount;
        private int _refreshDiamonds;
        /// <summary>
        /// Absolute Time.time second at which the next challenge is allowed; 0 or any past value
        /// means no cooldown.
        /// </summary>
        private int _refreshFightTime;

        private int _challengeTimes;
        private int _totalChallengeTimes;
        private int _buyChallengeTimes;

        /// <summary>
        /// One entry per chest, indexed by box id minus one; 1 means claimed, anything else means
        /// unclaimed.
        /// </summary>
        private int[] BoxRewardStatus;

        int _maxKillReward;
        /// <summary>
        /// Seconds left until the arena ends, counted down by one on each RefreshEndTimeText tick.
        /// </summary>
        long _endArenaTimes;

        /// <summary>
        /// Chest id remembered at click time so GetRewardBack knows which entry to mark claimed.
        /// </summary>
        private int _clickBoxId;
        /// <summary>
        /// Set after a successful arena load so that reselecting the arena tab does not request
        /// again; OnFormShow clears it.
        /// </summary>
        private bool _initData;

        /// <summary>
        /// Rival id held from the request until ChallangeRivalBack passes it to PkManager.
        /// </summary>
        private long _tempId;

        PeakArenaChestConfig peakArenaChestConfig;

        [SerializeField]
        Transform _outInServerArena;

        public override void Init()
        {
            base.Init();
            _godWeaponPanel.Init();

            _kingShopPanel.Init();
            InitBoxItem();

            // Every toggle shares one handler, which reads all toggle states rather than which
            // toggle fired.
            for (int i = 0; i < _arenaToggles.Length; i++)
            {
                _arenaToggles[i].onValueChanged.AddListener(OnToggleValueChange);
            }

            _arenaPanel.SetActive(false);
            _godWeaponPanel.gameObject.SetActive(false);
            _kingShopPanel.gameObject.SetActive(false);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow();

            // Hides every panel and clears _initData so each opening reloads arena data.
            _arenaPanel.SetActive(false);
            _godWeaponPanel.gameObject.SetActive(false);
            _kingShopPanel.gameObject.SetActive(false);
            _initData = false;

            // Tab index comes from the first parameter as a boxed int and defaults to 0, the arena
            // tab; it must be a valid toggle index.
            int type = 0;

            if (param != null && param.Length > 0)
                type = (int)param[0];

            for (int i = 0; i < _arenaToggles.Length; ++i)
            {
                // Setting isOn on a toggle that is already on fires no onValueChanged, so the
                // handler is called directly in that case.
                if (_arenaToggles[i].isOn)
                {
                    if (i == type)
                    {
                        OnToggleValueChange(true);
                        return;
                    }
                }
            }

            // Turning the toggle on fires OnToggleValueChange, which shows the matching panel.
            _arenaToggles[type].isOn = true;
        }

        private void ReqServerArenaData()
        {
            _modelImageGameObject.SetActive(false);
            _helpGameObject.SetActive(false);
            // Clears the win flag on PkManager before the fresh state arrives.
            MonoBehaviourSingleton<PkManager>.Instance.IsCrossServerArenaWin = false;

            // Touch stays blocked until GetServerArenaBack re-enables it.
            DisableFormTouch();
            ConnectServer.Instance.GetServerArenaList(GetServerArenaBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            // Stops the end-time countdown so it does not keep ticking or reload data while
            // hidden.
            CancelInvoke("RefreshEndTimeText");
            HideRewardBox(false);

            ClearTitleHub();

            _modelImageGameObject.SetActive(false);
            _serverArenaBarGameObject.SetActive(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.DestoryServerArenaModel();
            _godWeaponPanel.Recycle();
        }

        public override void OnFormCover()
        {
            // Paired with OnFormDiscover around server requests and child forms, so the arena
            // model and weapon are not drawn over other UI.
            base.OnFormCover();
            MonoBehaviourSingleton<ModelMaker>.Instance.SetServerArenaModelVisiable(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyWeapon();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            _modelImageGameObject.SetActive(true);
            _serverArenaBarGameObject.SetActive(true);

            _godWeaponPanel.ShowWeaponModel();
            MonoBehaviourSingleton<ModelMaker>.Instance.SetServerArenaModelVisiable(true);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            // Buttons are dispatched by their GameObject name.
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Rank":
                    ShowServerArenaRankForm();
                    break;
                case "Reward":
                    // The bar is hidden while a child form is shown, and OnFormDiscover turns it
                    // back on.
                    _serverArenaBarGameObject.SetActive(false);
                    ShowForm(UIFormId.UIServerArenaLastRankForm, MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank);
                    break;
                case "Record":
                    _serverArenaBarGameObject.SetActive(false);
                    ShowForm(UIFormId.UIServerArenaRecord);

                    break;
                case "BoxItem":
                    BoxItem tempBox = button.GetComponent<BoxItem>();
                    // Stored in a field because the reward callback has no other way to know the
                    // box.
                    _clickBoxId = tempBox.BoxID;
                    ClickBoxItem(_clickBoxId);
                    break;
                case "Refresh":
                    // Refreshing rivals is only offered to ranked players; rank 0 or less shows a
                    // tip instead.
                    if ((int)MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank > 0)
                    {
                        Reresh();
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringOutInServerArena, false);
                    }
                    break;
                case "Clear":
                    ClearCd();
                    break;
                default:
                    break;
            }
        }

        private void ShowServerArenaRankForm()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetServerArenaRankList(GetServerArenaRankBack);
        }

        private void GetServerArenaRankBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                _serverArenaBarGameObject.SetActive(false);
                ShowForm(UIFormId.UIServerArenaRankForm, jsonData);
            }
            else
            {
                Debug.LogError(code);
            }
        }

        private void GetRewardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                // Index is box id minus one, so box 1 updates element 0.
                BoxRewardStatus[_clickBoxId - 1] = 1;
                BoxItemList[_clickBoxId - 1].RefreshBoxItem(true, true);
                // Reward items arrive under "d" and are added to the inventory.
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            }
            else
            {
                Debug.LogError("ServerArena Box Reward : " + code);
            }
        }

        private void Reresh()
        {
            OnFormCover();

            // Checks the current price; for example after two refreshes it is (2+1)*20 = 60
            // diamonds.
            if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(TokenId.diamond, (ulong)_refreshDiamonds))
            {
                DisableFormTouch();
                ConnectServer.Instance.GetServerArenaRefresh(1, RefreshBack);
            }
            else
            {
                // With too few diamonds, the item-obtain form for diamonds opens instead of the
                // request.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(TokenId.diamond));
            }
        }

        private void RefreshBack(int code, JsonData jsonData)
        {
            OnFormDiscover();
            EnableFormTouch();
            if (code == 0)
            {
                // Counting up raises the next price by 20 diamonds.
                _refreshCount++;
                UpdateRefreshDiamond();

                // "z" carries updated token balances only when present.
                if (jsonData.Keys.Contains("z"))
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);

                RefreshRivals(jsonData["l"]);
            }
            else
            {
                Debug.LogError(code);
            }
        }

        void ClearCd()
        {
            // Example: _refreshFightTime 1000 at Time.time 940.7 gives 1000 - 940 = 60 seconds
            // left, so the player must confirm the paid clear first.
            if ((_refreshFightTime - (int)Time.time) > 0)
            {
                ShowForm(UIFormId.UIConfirmForm, GameConst.StringArenaClearCd, GameConst.StringConfirm, GameConst.StringCancel, new Action(RequestRereshFight), null);
            }
            else
            {
                RequestRereshFight();
            }
        }

        private void RequestRereshFight()
        {
            OnFormCover();

            // The unfreeze request is sent only while cooldown remains.
            if ((_refreshFightTime - (int)Time.time) > 0)
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(TokenId.diamond, (ulong)GameConfig.ClearArenaCdDiamonds))
                {
                    ConnectServer.Instance.GetServerArenaUnFreeze(RereshFightBack);
                }
                else
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(TokenId.diamond));
                }
            }
        }

        private void RereshFightBack(int code, JsonData jsonData)
        {
            OnFormDiscover();
            if (code == 0)
            {
                if (jsonData.Keys.Contains("z"))
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);

                // Zeroing the cooldown makes the next RefreshFightTimeText tick show the
                // can-challenge text and stop its timer.
                _refreshFightTime = 0;
            }
            else
            {
                Debug.LogError(code);
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringFailEnterServerArena, true);
            }
        }

        private void GetServerArenaBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            // 0 loads and shows the arena, 1036 means the arena is closed, and any other code
            // closes the form.
            switch (code)
            {
                case 0:
                    Refresh(jsonData);
                    FormShow();
                    break;
                case 1036:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringServerArenaClose, true);
                    CloseForm();
                    break;
                default:
                    Debug.LogError(code);
                    CloseForm();
                    break;
            }
        }

        private void Refresh(JsonData jsonData)
        {
            // Indexes used from "s": 0 rank, 1 challenges used, 2 total challenges, 5 cooldown
            // seconds, 6 wins, 7 chest states, 8 refresh count, 9 seconds to end.
            JsonData serverArenaData = jsonData["s"];

            MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank = (int)serverArenaData[0];           
            _totalChallengeTimes = (int)serverArenaData[2];
            // Example: 5 total with 2 used leaves 3.
            _challengeTimes = _totalChallengeTimes - (int)serverArenaData[1];
            // Turns remaining seconds into an absolute time; 30 seconds at Time.time 100 gives
            // 130.
            _refreshFightTime = (int)serverArenaData[5] + (int)Time.time;
            _winCount = (int)serverArenaData[6];
            // _winCount and ServerArenaKillNum must be set before RefreshBoxItem, which uses both
            // for the progress bar and chest states.
            MonoBehaviourSingleton<PkManager>.Instance.ServerArenaKillNum = _winCount;

            RefreshBoxItem(serverArenaData[7]);

            _refreshCount = (int)serverArenaData[8];
            // Parsed from the string form so it works whether the JSON number is stored as int or
            // long.
            _endArenaTimes = long.Parse(serverArenaData[9].ToString());

            RefreshRivals(jsonData["l"]);

            _initData = true;
        }

        /// <summary>
        /// 刷新对手
        /// </summary>
        private void RefreshRivals(JsonData jsonData)
        {
            // Slot i takes entry i; slots past the list's end or with null entries are shown
            // empty, and entries beyond the slot count are ignored.
            for (int i = 0; i < _rivals.Count; i++)
            {
                if (i < jsonData.Count && jsonData[i] != null)
                {
                    _rivals[i].InitData(jsonData[i], i);
                }
                else
                {
                    _rivals[i].InitEmpty();
                }
            }
        }

        private void FormShow()
        {
            _rankText.text = GameConst.StringMyRankText + MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank;
            _killEnemyText.text = GameConst.StringKillEnemyText + MonoBehaviourSingleton<PkManager>.Instance.ServerArenaKillNum;
            _challengeTimesText.text = string.Format(GameConst.StringChallengeTimeText, _challengeTimes, _totalChallengeTimes);
            UpdateRefreshDiamond();

            CheckMyRank(MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank);

            // Cancelling first stops repeated loads from stacking timers; both timers then tick at
            // once and every second after.
            CancelInvoke("RefreshEndTimeText");
            CancelInvoke("RefreshFightTimeText");
            InvokeRepeating("RefreshEndTimeText", 0, 1);
            InvokeRepeating("RefreshFightTimeText", 0, 1);

            _modelImageGameObject.SetActive(true);
            _serverArenaBarGameObject.SetActive(true);
            // The out-of-arena marker shows for rank 0 or below, and the chests only for a
            // positive rank.
            _outInServerArena.gameObject.SetActive(MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank <= 0);
            HideRewardBox(MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank > 0);
        }

        private void CheckMyRank(int rank)
        {
            // A positive rank shows the rank and challenge areas, rank 0 shows the no-rank area,
            // and the cooldown area shows for any nonzero rank.
            _myRankGameObject.SetActive(rank > 0);
            _noRankGameObject.SetActive(rank == 0);
            _cdGameObject.SetActive(rank != 0);
            _challengeGameObject.SetActive(rank > 0);
        }

        private void ClickBoxItem(int boxId)
        {
            if (BoxRewardStatus[boxId - 1] == 0)
            {
                // Chest configs are numbered from 101, so box 2 reads config 102.
                peakArenaChestConfig = PeakArenaChestConfig.Get(boxId + 100);

                // Unclaimed chests whose kill target is reached are claimed from the server; every
                // other case only opens the reward preview.
                if (MonoBehaviourSingleton<PkManager>.Instance.ServerArenaKillNum >= peakArenaChestConfig.KillNum)
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetServerAreanReward(boxId, GetRewardBack);
                }
                else
                {
                    ShowForm(UIFormId.UIBoxRewardsForm, boxId, BoxRewardType.ServerArenaBox);
                }
            }
            else
            {
                ShowForm(UIFormId.UIBoxRewardsForm, boxId, BoxRewardType.ServerArenaBox);
            }
        }

        private void InitBoxItem()
        {
            // The last box's x position is taken as the full width of the progress bar.
            float boxPositionWidth = BoxItemList[BoxItemList.Length - 1].GetComponent<RectTransform>().anchoredPosition.x;
            // Config 103 gives the kill target used as the bar's maximum.
            _maxKillReward = PeakArenaChestConfig.Get(103).KillNum;

            for (int i = 0; i < BoxItemList.Length; i++)
            {
                // Boxes get 1-based ids, matching BoxRewardStatus indexes plus one.
                BoxItemList[i].InitBoxPosition(i + 1, boxPositionWidth, _maxKillReward);
            }
        }

        private void RefreshBoxItem(JsonData boxJsonData)
        {
            UpdateBoxRewardProgress();

            // The new array starts at all zeros, so a null chest list means every chest is
            // unclaimed.
            BoxRewardStatus = new int[BoxItemList.Length];

            if (boxJsonData == null)
            {
                for (int i = 0; i < BoxItemList.Length; i++)
                {
                    BoxRewardStatus[i] = 0;
                }
            }
            else
            {
                // Entries are copied by position, so the server list must not be longer than
                // BoxItemList.
                for (int i = 0; i < boxJsonData.Count; i++)
                {
                    BoxRewardStatus[i] = (int)boxJsonData[i];
                }
            }

            for (int i = 0; i < BoxRewardStatus.Length; i++)
            {
                if (BoxRewardStatus[i] == 1)
                {
                    BoxItemList[i].InitBoxItem(i + 1, true, true);
                }
                else
                {
                    peakArenaChestConfig = PeakArenaChestConfig.Get(i + 1 + 100);

                    // Example: 8 kills against a KillNum of 5 marks the chest ready but unclaimed
                    // (true, false).
                    if (MonoBehaviourSingleton<PkManager>.Instance.ServerArenaKillNum >= peakArenaChestConfig.KillNum)
                    {
                        BoxItemList[i].InitBoxItem(i + 1, true, false);
                    }
                    else
                    {
                        BoxItemList[i].InitBoxItem(i + 1, false, false);
                    }
                }
            }
        }

        private void RefreshFightTimeText()
        {
            int time = _refreshFightTime - (int)Time.time;
            if (time > 0)
            {
                if (!_clearFightCdGameObject.activeSelf)
                    _clearFightCdGameObject.SetActive(true);

                // Example: 125 seconds left shows "02:05".
                _fightTimeText.text = GameConst.StringNextChallenge + string.Format("{0:D2}", time / 60) + ":" + string.Format("{0:D2}", time % 60);
            }
            else
            {
                if (_clearFightCdGameObject.activeSelf)
                    _clearFightCdGameObject.SetActive(false);
                _fightTimeText.text = GameConst.StringCanChallenge;
                // The timer stops itself once the cooldown is over; FormShow starts it again.
                CancelInvoke("RefreshFightTimeText");
            }
        }

        private void RefreshEndTimeText()
        {
            if (_endArenaTimes > 0)
            {
                // Splits the seconds into days, hours, minutes and seconds; 90061 gives 1, 1, 1,
                // 1.
                _endTimesText.text = string.Format(GameConst.StringServerArenaEndTimeText, _endArenaTimes / 86400, _endArenaTimes % 86400 / 3600, _endArenaTimes % 3600 / 60, _endArenaTimes % 60);
                _endArenaTimes--;
            }
            else
            {
                // When the countdown hits zero, it stops and reloads arena state from the server.
                CancelInvoke("RefreshEndTimeText");
                ConnectServer.Instance.GetServerArenaList(GetServerArenaBack);
            }
        }

        private void UpdateRefreshDiamond()
        {
            // The price grows by 20 per refresh: 20 with none done, 40 after one.
            _refreshDiamonds = (_refreshCount + 1) * 20;
            _refreshDiamondText.text = _refreshDiamonds.ToString();
        }

        public void UpdateBoxRewardProgress()
        {
            // Float division gives the fill ratio; 6 wins against 12 gives 0.5, and Image clamps
            // values above 1.
            _progressImage.fillAmount = (float)_winCount / _maxKillReward;
        }

        public void ChallangeRival(long rivalId, int rank)
        {
            // Checks run in order: active cooldown, then free challenges, then asking to pay for
            // an extra one.
            if (_refreshFightTime > (int)Time.time)
            {
                ShowForm(UIFormId.UIConfirmForm, GameConst.StringArenaClearCd, GameConst.StringConfirm, GameConst.StringCancel, new Action(RequestRereshFight), null);
            }
            else if (_challengeTimes > 0)
            {
                if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
                    RequestChallangeRival(rivalId, rank);
            }
            else
            {
                ShowForm(UIFormId.UIConfirmForm, GameConst.StringServerArenaChallange, GameConst.StringConfirm, GameConst.StringCancel, new Action(() =>
                {
                    // CanChangeMode is checked again inside the confirm callback, because state
                    // may have changed while the dialog was open.
                    if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
                        RequestChallangeRival(rivalId, rank);
                }), null);
            }
        }

        private void RequestChallangeRival(long rivalId, int rank)
        {
            OnFormCover();
            _tempId = rivalId;

            if (_challengeTimes > 0)
            {
                // The third argument to GetServerArenaEnter is 0 for a free challenge and 1 for a
                // paid one.
                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                DisableFormTouch();
                ConnectServer.Instance.GetServerArenaEnter(rivalId, rank, 0, ChallangeRivalBack);
            }
            else if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(TokenId.diamond, 50ul))
            {
                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                DisableFormTouch();
                ConnectServer.Instance.GetServerArenaEnter(rivalId, rank, 1, ChallangeRivalBack);
            }
            else
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(TokenId.diamond));
            }
        }

        private void ChallangeRivalBack(int code, JsonData jsonData)
        {
            // Discover, touch and RequestFightBack run for every code, undoing the steps taken in
            // RequestChallangeRival.
            OnFormDiscover();
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            switch (code)
            {
                case 0:
                    // The fight token from "t" is set as request headers before the mode switch.
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                    MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();

                    CloseForm();

                    if (jsonData.Keys.Contains("z"))
                        MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);

                    _challengeTimes = (int)jsonData["y"][0] + (int)Time.time;
                    _refreshFightTime = (int)jsonData["y"][1] + (int)Time.time + 1;
                    // _tempId, stored at request time, links the returned enemy data to the chosen
                    // rival.
                    MonoBehaviourSingleton<PkManager>.Instance.SetEnemyPlayerData(_tempId, jsonData["d"]);
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.CrossServerArena);
                    break;
                // 905 shows a busy message; 903 reports a rank change, and confirming it reloads
                // the arena list.
                case 905:
                    ShowForm(UIFormId.UIConfirmForm, GameConst.StringArenaIsBuzy, new Action(() => { }));
                    break;
                case 903:
                    ShowForm(UIFormId.UIConfirmForm, GameConst.StringArenaRankUpdate, new Action(() => { ConnectServer.Instance.GetServerArenaList(GetServerArenaBack); }));
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        private void HideRewardBox(bool show)
        {
            // True shows the chest area and false hides it.
            _boxGameObject.SetActive(show);
        }

        private void ClearTitleHub()
        {
            for (int i = 0; i < _rivals.Count; ++i)
            {
                _rivals[i].ClearTitleHub();
            }
        }

        private void OnToggleValueChange(bool value)
        {
            // Events from toggles turning off are ignored, so each change is handled once, when a
            // toggle turns on.
            if (value)
            {
                _arenaPanel.SetActive(_arenaToggles[0].isOn);
                _godWeaponPanel.gameObject.SetActive(_arenaToggles[1].isOn);
                _kingShopPanel.gameObject.SetActive(_arenaToggles[2].isOn);

                if (_arenaToggles[1].isOn)
                {
                    // The power panel is shown each time; arena data is requested only while not
                    // yet loaded; the shop is shown each time.
                    _godWeaponPanel.Show(this);
                }
                else if (_arenaToggles[0].isOn && !_initData)
                {
                    ReqServerArenaData();
                }
                else if (_arenaToggles[2].isOn)
                {
                    _kingShopPanel.Show(this);
                }
            }
        }
    }
}
