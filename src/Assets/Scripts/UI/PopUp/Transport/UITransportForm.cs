/*
 * Runs the transport screen. It asks the server for the car list and turns the reply into
 * TransportCarInfo entries; the player's own entry, when the reply has one, goes first. After a
 * fade it places car models and name boxes on a random road line, and it shows counts and prices
 * from the server-reported counters. Two coroutines run while the form is open: one counts every
 * car down once a second and re-requests the list when a car finishes, the other scrolls the
 * background images in a loop. Each server request disables touch, and the matching callback or
 * the delayed car load enables it again.
 */
#region

using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class UITransportForm : BaseFormWithHelp
    {
        [SerializeField] private Text _activityTime;

        [SerializeField] private Text _doubleTime;

        [SerializeField] private Text _transportLeftCount;

        [SerializeField] private Text _robLeftCount;

        [SerializeField] private Text _refreshCostNum;

        [SerializeField] private GameObject _transportingPanal;

        [SerializeField] private GameObject _unTransportPanal;

        [SerializeField] private Text _myCarLeftTime;

        [SerializeField] private Text _myCarQuality;

        [SerializeField] private TransportNameBox _playerNameText = null;

        [SerializeField] private GameObject _needVipBtn;

        [SerializeField] private GameObject _canAutoTip;

        [SerializeField] private GameObject _isAutointTip;

        [SerializeField] private Text _refreshFreeCount;

        [SerializeField] private GameObject _refreshCost;

        [HideInInspector] public bool RequestForList;

        [SerializeField] private GameObject _myName;

        [SerializeField] private RectTransform _nameParent;

        [SerializeField] private RawImage _transportCarsImage;

        [SerializeField] private Transform[] _transBgs;

        /// <summary>
        /// Starting local position of each background image, filled in Init in the same order as
        /// _transBgs, so each image can snap back after one 720-unit scroll cycle.
        /// </summary>
        private List<Vector3> _transBgOrgin = new List<Vector3>(4); //初始transBg坐标

        /// <summary>
        /// Distance each background moves per BgMove step; Init sets it to 2.5.
        /// </summary>
        private float _bgMoveSpeed; //背景移动速度

        private Coroutine _moveCor;

        /// <summary>
        /// Pool of free row slots 0..TransportCountMax-1. Each loaded car draws one at random and
        /// removes it, so two cars never share a row within one load.
        /// </summary>
        private List<int> _randomPosY;

        /// <summary>
        /// Raw counter behind RefreshCount; set it through the property so the free and paid
        /// refresh labels stay in step.
        /// </summary>
        private int _refreshCount;

        private int robCount;

        private int transportCount;

        private List<TransportNameBox> playerNameTexts;

        private List<TransportCarInfo> _transportCars;

        private bool _isAuto;

        /// <summary>
        /// Set by TimeCount when a car runs out; it ends the countdown loop until StartTimeCount
        /// clears it for the next list.
        /// </summary>
        private bool _hasEndingCar;

        /// <summary>
        /// Server time taken from the own-car record and used as "now" when turning end timestamps
        /// into seconds left.
        /// </summary>
        private long _currentServerTime;

        /// <summary>
        /// Both the fade duration and the delay before LoadTransportCars runs: 0.5 when cars were
        /// already on screen, 0 on the first load.
        /// </summary>
        private float _alphaCrossTime = 0.5f;

        /// <summary>
        /// True only when the list is non-empty and its first entry has a car type above 0, which
        /// the code treats as the player's own car being on the road.
        /// </summary>
        private bool _isTransporting
        {
            get
            {
                if (_transportCars.Count > 0)
                {
                    return _transportCars[0].HasCar;
                }
                return false;
            }
        }

        /// <summary>
        /// The setter also refreshes the robs-left label, clamped at 0. For example, with a base
        /// count of 3 and robCount 5 the label shows 0, not -2.
        /// </summary>
        public int RobCount
        {
            get { return robCount; }
            set
            {
                robCount = value;
                _robLeftCount.text =
                    Math.Max(0, GameConfig.TransportRobBaseCount - robCount).ToString();
            }
        }

        /// <summary>
        /// Below TransportRefreshCount the setter shows how many free refreshes remain. After that
        /// it shows the cost base + (count - free) * increase; with 3 free, a base of 10 and an
        /// increase of 5, a count of 5 shows 10 + 2*5 = 20.
        /// </summary>
        public int RefreshCount
        {
            get { return _refreshCount; }
            set
            {
                _refreshCount = value;
                var freeRefresh = _refreshCount < GameConfig.TransportRefreshCount;

                _refreshFreeCount.gameObject.SetActive(freeRefresh);
                _refreshCost.SetActive(!freeRefresh);

                if (freeRefresh)
                {
                    _refreshFreeCount.text =
                        (GameConfig.TransportRefreshCount - _refreshCount).ToString();
                }
                else
                {
                    _refreshCostNum.text =
                        (GameConfig.TransportRefreshBasePrice +
                         (_refreshCount - GameConfig.TransportRefreshCount)*
                         GameConfig.TransportRefreshBasePriceInCrease).ToString();
                }
            }
        }

        /// <summary>
        /// Free (0) while robs are under the base count, then rises linearly: each rob beyond the
        /// base adds TransportRobBasePriceIncrease to the base price.
        /// </summary>
        public int RobPrice
        {
            get
            {
                if (robCount < GameConfig.TransportRobBaseCount)
                {
                    return 0;
                }
                return
                    GameConfig.TransportRobBasePrice +
                    (robCount - GameConfig.TransportRobBaseCount) * GameConfig.TransportRobBasePriceIncrease;
            }
        }

        /// <summary>
        /// Same pricing rule as RobPrice, applied to transports: 0 under TransportBaseCount, then
        /// base price plus increase per extra transport.
        /// </summary>
        public int TransportPrice
        {
            get
            {
                if (transportCount < GameConfig.TransportBaseCount)
                {
                    return 0;
                }
                return
                    GameConfig.TransportBasePrice +
                    (transportCount - GameConfig.TransportBaseCount) * GameConfig.TransportBasePriceIncrease;
            }
        }

        /// <summary>
        /// The setter updates the transports-left label, clamped at 0 like RobCount.
        /// </summary>
        public int TransportCount
        {
            get { return transportCount; }
            set
            {
                transportCount = value;
                _transportLeftCount.text =
                    Math.Max(0, GameConfig.TransportBaseCount - transportCount).ToString();
            }
        }

        /// <summary>
        /// The lists must exist before OnFormShow runs. The scene's _playerNameText is both the
        /// first name box and the template that LoadTransportCars clones for the others.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _randomPosY = new List<int>(GameConfig.TransportCountMax);
            _transportCars = new List<TransportCarInfo>(GameConfig.TransportCountMax);
            playerNameTexts = new List<TransportNameBox>(GameConfig.TransportCountMax - 1);

            playerNameTexts.Add(_playerNameText);

            for (var i = 0; i < _transBgs.Length; i++)
            {
                _transBgOrgin.Add(_transBgs[i].localPosition);
            }

            _bgMoveSpeed = 2.5f;
            _totalMoveDistance = 0;
        }

        /// <summary>
        /// Keeps the car image hidden until the first load shows it, fills the activity and
        /// double-reward time labels, then fetches the list and starts the background scroll.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            EnableRawImage(false);
            // Config times are HHMM integers, split by GetHourAndMinuteText.
            _activityTime.text = string.Format("{0}-{1}",
                GetHourAndMinuteText(GameConfig.TransportBeginTime),
                GetHourAndMinuteText(GameConfig.TransportEndTime));

            _doubleTime.text = string.Format("{0} {1}",
                string.Format("{0}-{1}",
                    GetHourAndMinuteText(GameConfig.TransportDoubleBeginTime1),
                    GetHourAndMinuteText(GameConfig.TransportDoubleEndTime1)),
                string.Format("{0}-{1}",
                    GetHourAndMinuteText(GameConfig.TransportDoubleBeginTime2),
                    GetHourAndMinuteText(GameConfig.TransportDoubleEndTime2)));
            ReqTransportCarInfo();
            StartMove();
        }

        /// <summary>
        /// Players below the VIP limit only get the need-VIP button, and the two auto tips are left
        /// as they are. Otherwise exactly one tip shows, depending on _isAuto.
        /// </summary>
        private void SetAutoBtnState()
        {
            var isCanAuto =
                (int)
                    MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip >=
                GameConfig.TransportVipLimit;

            _needVipBtn.SetActive(!isCanAuto);
            if (isCanAuto)
            {
                _canAutoTip.SetActive(!_isAuto);
                _isAutointTip.SetActive(_isAuto);
            }
        }

        /// <summary>
        /// Splits an HHMM integer: 1930 gives 19 hours (1930/100) and 30 minutes (1930%100),
        /// formatted with GameConst.StringTimeText.
        /// </summary>
        private string GetHourAndMinuteText(int time)
        {
            return string.Format(GameConst.StringTimeText, time/100, time%100);
        }

        /// <summary>
        /// Refills the row pool with every slot before each load, so a new load can use all rows
        /// again.
        /// </summary>
        private void ResetRandomPosY()
        {
            _randomPosY.Clear();
            for (var i = 0; i < GameConfig.TransportCountMax; i++)
            {
                _randomPosY.Add(i);
            }
        }

        /// <summary>
        /// Called by name through Invoke and CancelInvoke, so renaming it breaks the delayed load.
        /// It re-enables touch that was disabled for the list request.
        /// </summary>
        private void LoadTransportCars()
        {
            // 开启触摸控制
            EnableFormTouch();

            // 删除之前的车辆模型
            MonoBehaviourSingleton<ModelMaker>.Instance.ClearTransportCars();

            // 摄像头开始渲染车辆UI
            MonoBehaviourSingleton<ModelMaker>.Instance.EnableTransportCamera(true);
            EnableRawImage(true);
            _transportCarsImage.CrossFadeAlpha(1, _alphaCrossTime, false);

            // 重置随机位置
            ResetRandomPosY();

            // 添加姓名文本框,多取一次用来初始化，同时可以根据是否在运镖状态判断是否显示己方运镖文本框
            var carCount = Mathf.Min(_transportCars.Count, GameConfig.TransportCountMax);
            // Clones only the missing boxes under _nameParent; boxes from earlier loads are
            // reused.
            for (var i = playerNameTexts.Count; i < carCount - 1; i++)
            {
                playerNameTexts.Add(Instantiate(_playerNameText, _nameParent));
            }

            // Hides boxes left over from an earlier, larger list; SetLocalBox turns on only the
            // ones it places.
            for (var i = carCount - 1; i < playerNameTexts.Count; i++)
            {
                playerNameTexts[i].gameObject.SetActive(false);
            }

            var randomRoadLine = Random.Range(1, 5);
            _myName.SetActive(false);
            for (var i = 0; i < carCount; i++)
            {
                var carInfo = _transportCars[i];
                // Skips entries with no car, such as the player's own entry when they are not
                // transporting.
                if (carInfo.CarType <= 0)
                {
                    continue;
                }

                // With an own car the index matches the list position, own car at 0. Otherwise the
                // empty own entry at 0 is dropped and other cars shift down by one.
                LoadCarModel(carInfo, _isTransporting ? i : i - 1, randomRoadLine);
            }
        }

        /// <summary>
        /// Reads the road line's JSON arrays of model positions and name-box positions, picks a
        /// free row, and shows the model either at once or after its asynchronous preload.
        /// </summary>
        private void LoadCarModel(TransportCarInfo car, int i, int roadLine)
        {
            var positionData = JsonMapper.ToObject(TransportPositionConfig.Get(roadLine).Position);
            var clickPositionData = JsonMapper.ToObject(TransportPositionConfig.Get(roadLine).ClickPosition);

            var index = i;

            // The pool has TransportCountMax slots and carCount is capped at that, so every car in
            // one load finds a slot.
            var randomIndex = Random.Range(0, _randomPosY.Count);
            var py = _randomPosY[randomIndex];
            _randomPosY.RemoveAt(randomIndex);

            var posj = positionData[py];
            var clickPosj = clickPositionData[py];

            // Each row entry is an [x, y] array; z is fixed at 0. pos places the model and
            // localPos places the name box.
            var pos = new Vector3(float.Parse(posj[0].ToString()),
                float.Parse(posj[1].ToString()), 0);
            var localPos = new Vector3(float.Parse(clickPosj[0].ToString()),
                float.Parse(clickPosj[1].ToString()), 0);

            var model = EscortConfig.Get((int)car.CarType).Model;
            // The callback captures index, pos and car, so each car keeps its own values even
            // though the preload finishes later.
            if (!MonoBehaviourSingleton<ModelMaker>.Instance.IsTransportCarLoaded(model, index))
            {
                MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadTransportCarModel(model,
                    (int carId) =>
                    {
                        // 模型拉取好之后显示模型
                        MonoBehaviourSingleton<ModelMaker>.Instance.ShowTransportCar(carId, index, pos,
                            car.PlayerId, car.PlayerName);
                        // The form may have been hidden while the model was loading, so the name
                        // box is placed only if the canvas is still active.
                        if (FormCanvas.isActiveAndEnabled)
                        {
                            SetLocalBox(localPos, index, car);
                        }
                    });
            }

            else
            {
                // A model already loaded for this index is re-initialised with the new position
                // and owner rather than loaded again.
                MonoBehaviourSingleton<ModelMaker>.Instance.InitTransportCarInfo(model, index, pos,
                    car.PlayerId, car.PlayerName);
                SetLocalBox(localPos, index, car);
            }
        }

        /// <summary>
        /// Maps a car index to its name box. The own car (index 0 while transporting) uses _myName.
        /// Other cars go into playerNameTexts slots 0..carCount-2: while transporting, list index 3
        /// becomes box 2; otherwise the index was already shifted in LoadTransportCars.
        /// </summary>
        private void SetLocalBox(Vector3 localPos, int index, TransportCarInfo car)
        {
            // 自己运镖的需要单独摆放
            if (_isTransporting && index == 0)
            {
                _myName.SetActive(true);
                _myName.transform.localPosition = localPos;
            }
            else
            {
                if (_isTransporting)
                {
                    index--;
                }

                playerNameTexts[index].gameObject.SetActive(true);
                playerNameTexts[index].transform.localPosition = localPos;
                playerNameTexts[index].Init(car);
            }
        }

        /// <summary>
        /// Tears down everything the show path set up: camera, models, list, both coroutines and
        /// any pending delayed load, so no load runs on a hidden form. The cleared list also makes
        /// the next list reply skip the fade delay.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();
            // 关闭摄像机
            MonoBehaviourSingleton<ModelMaker>.Instance.EnableTransportCamera(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.ClearTransportCars();
            _transportCars.Clear();
            StopMove();
            StopTimeCount();
            CancelInvoke("LoadTransportCars");
            for (var i = 0; i < playerNameTexts.Count; i++)
            {
                playerNameTexts[i].gameObject.SetActive(false);
            }
            _myName.SetActive(false);
        }

        /// <summary>
        /// Only the camera is turned off while another form covers this one; the models and list
        /// stay for OnFormDiscover.
        /// </summary>
        public override void OnFormCover()
        {
            base.OnFormCover();
            // 关闭摄像机
            MonoBehaviourSingleton<ModelMaker>.Instance.EnableTransportCamera(false);
        }

        /// <summary>
        /// Re-fetches the list only when RequestForList is set; TransportListServerBck clears it
        /// again.
        /// </summary>
        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            if (RequestForList)
            {
                ReqTransportCarInfo();
            }
            // 开启摄像机
            MonoBehaviourSingleton<ModelMaker>.Instance.EnableTransportCamera(true);
        }

        /// <summary>
        /// Linear search of the current list; returns -1 when the id is absent or the list is
        /// empty.
        /// </summary>
        private int GetCarInfoIndexByPlayerId(long playerId)
        {
            if (_transportCars.Count > 0)
            {
                for (var i = 0; i < _transportCars.Count; i++)
                {
                    if (_transportCars[i].PlayerId == playerId)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns null when no car in the current list belongs to the player id.
        /// </summary>
        public TransportCarInfo GetCarInfoByPlayerId(long playerId)
        {
            var index = GetCarInfoIndexByPlayerId(playerId);
            if (index >= 0)
            {
                return _transportCars[index];
            }
            return null;
        }

        public void TransportCarOnClick(TransportNameBox box)
        {
            CarBoxOnClick(box.PlayerId);
        }

        /// <summary>
        /// Uses entry 0, where the player's own record is placed when the reply includes one.
        /// </summary>
        public void MyTransportCarOnClick()
        {
            CarBoxOnClick(_transportCars[0].PlayerId);
        }

        /// <summary>
        /// Dispatches on the clicked GameObject's name, so the case strings must match the button
        /// names in the scene.
        /// </summary>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Go":
                    // The camera is turned off because the type form covers this one; this form is
                    // passed so the type form can refer back to it.
                    MonoBehaviourSingleton<ModelMaker>.Instance.EnableTransportCamera(false);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITransportTypeForm, this);
                    break;
                case "Cancel":
                    // Cancelling needs confirmation; touch stays disabled until
                    // CancleTransportServerBack answers.
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                        GameConst.StringCancelTransport, GameConst.StringConfirm, GameConst.StringCancel,
                        (Action) (() =>
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.GetTransportCancle(CancleTransportServerBack);
                        }), null);
                    break;
                case "Refresh":
                    // Free refreshes go straight to the server. Paid ones first check diamonds
                    // against the same cost formula the RefreshCount label shows. When diamonds
                    // are short, a tip and the obtain form for token item 9002 appear instead.
                    if (_refreshCount < GameConfig.TransportRefreshCount)
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetTransportListRefresh(TransportRefreshServerBack);
                    }
                    else if (
                        MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough(
                            (ulong)
                            (GameConfig.TransportRefreshBasePrice +
                             (_refreshCount - GameConfig.TransportRefreshCount)*
                             GameConfig.TransportRefreshBasePriceInCrease)))
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetTransportListRefresh(TransportRefreshServerBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedDiamond);
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                            MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                    }
                    break;
                case "Auto":
                    // Players below the VIP limit are offered the VIP form; confirming closes this
                    // form first.
                    if (
                        (int)
                            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip <
                        GameConfig.TransportVipLimit)
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                            GameConst.StringAutoTransportVipLimit, GameConst.StringConfirm, GameConst.StringCancel,
                            (Action) (() =>
                            {
                                CloseForm();
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIVipForm);
                            }), null);
                    }
                    else
                    {
                        // Auto can only be toggled while transporting; the prompt text depends on
                        // whether auto is currently on.
                        if (_isTransporting)
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                                _isAuto
                                    ? GameConst.StringTransportCloseAuto
                                    : GameConst.StringTransportOpenAuto,
                                GameConst.StringConfirm, GameConst.StringCancel,
                                (Action) (() =>
                                {
                                    DisableFormTouch();
                                    ConnectServer.Instance.GetTransportAuto(AutoTransportServerBack);
                                }), null);
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringIsNotTransporting);
                        }
                    }
                    break;
                case "Vip":
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringAutoTransportVipLimit);
                    break;
                case "logList":
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITransportLogListForm);
                    break;
            }
        }

        /// <summary>
        /// Touch comes back on for every result code. Only success reloads the list, which shows
        /// the now-empty own slot.
        /// </summary>
        private void CancleTransportServerBack(int code, JsonData data)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.TransportErrorTips(code);
                return;
            }

            ReqTransportCarInfo();
        }

        private void AutoTransportServerBack(int code, JsonData data)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.TransportErrorTips(code);
                return;
            }

            // Success just flips the local flag; the reply data is not read.
            _isAuto = !_isAuto;
            SetAutoBtnState();
        }

        /// <summary>
        /// Asks for one player's details; GetTransportInfoServerBack opens the info form with them.
        /// </summary>
        public void CarBoxOnClick(long playerId)
        {
            DisableFormTouch();
            ConnectServer.Instance.GetTransportCarInfo(playerId, GetTransportInfoServerBack);
        }

        private void TransportRefreshServerBack(int code, JsonData data)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.TransportErrorTips(code);
                return;
            }

            // A "z" key carries updated token data for the inventory. Bumping RefreshCount through
            // the property moves the free/paid labels on before the list is re-fetched.
            if (data.Keys.Contains("z"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
            }
            RefreshCount++;
            ReqTransportCarInfo();
        }

        private void GetTransportInfoServerBack(int code, JsonData data)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.TransportErrorTips(code);
                return;
            }

            ShowCarInfo(data);
        }

        private void ShowCarInfo(JsonData data)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITransportInfoForm, this, data);
        }

        public void ReqTransportCarInfo()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetTransportList(TransportListServerBck);
        }

        private void EnableRawImage(bool value)
        {
            _transportCarsImage.gameObject.SetActive(value);
        }

        /// <summary>
        /// Handles every list reply. On success it fades the car image to 0.1 alpha, rebuilds
        /// _transportCars and schedules LoadTransportCars after the fade. Touch is re-enabled by
        /// that delayed load, not here.
        /// </summary>
        private void TransportListServerBck(int code, JsonData data)
        {
            RequestForList = false;

            switch (code)
            {
                case 0:
                    // Fading only when cars were already shown makes the first load of a visit
                    // immediate.
                    if (_transportCars.Count > 0)
                    {
                        _alphaCrossTime = 0.5f;
                        _transportCarsImage.CrossFadeAlpha(0.1f, _alphaCrossTime, false);
                    }
                    else
                    {
                        _alphaCrossTime = 0;
                        _transportCarsImage.CrossFadeAlpha(0.1f, _alphaCrossTime, false);
                    }

                    _transportCars.Clear();

                    if (data.Keys.Contains("u")) //自己的护卫
                    {
                        var myCarData = data["u"];

                        // Own-record fields as read here: [0] car type, [1] double flag, [2]
                        // transport count, [3] rob count, [4] refresh count, [5] end timestamp,
                        // [6] server time, [7] auto flag.
                        _currentServerTime = long.Parse(myCarData[6].ToString());
                        // EndingTime is the end timestamp minus the server time, in seconds. An
                        // end 1000 s after the server time gives 1000.
                        _transportCars.Add(new TransportCarInfo
                        {
                            PlayerId = ServerData.gameUseID,
                            PlayerName = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName,
                            CarType = (TransportCarType) (int) myCarData[0],
                            EndingTime =
                                (int)
                                    (GameConst.UnixTimeStampToDateTime(long.Parse(myCarData[5].ToString())) -
                                     GameConst.UnixTimeStampToDateTime(_currentServerTime)).TotalSeconds,
                            IsDouble = (int) myCarData[1] == 1
                        });

                        // Set through the properties so their labels update together with the
                        // list.
                        TransportCount = (int) myCarData[2];
                        RobCount = (int) myCarData[3];
                        _isAuto = (int) myCarData[7] == 1;
                        RefreshCount = (int) myCarData[4];
                    }

                    // Other players' fields as read: [0] id, [1] name, [2] car type, [3] double
                    // flag, [5] end timestamp, measured against the same server time.
                    if (data.Keys.Contains("s"))
                    {
                        var c = data["s"];
                        for (var i = 0; i < c.Count; i++)
                        {
                            var otherCarData = new TransportCarInfo
                            {
                                PlayerId = long.Parse(c[i][0].ToString()),
                                PlayerName = c[i][1].ToString(),
                                CarType = (TransportCarType) (int) c[i][2],
                                EndingTime =
                                    (int)
                                        (GameConst.UnixTimeStampToDateTime(long.Parse(c[i][5].ToString())) -
                                         GameConst.UnixTimeStampToDateTime(_currentServerTime)).TotalSeconds,
                                IsDouble = (int) c[i][3] == 1
                            };
                            _transportCars.Add(otherCarData);
                        }
                    }

                    // Drops any load still pending from an earlier reply, so only the latest list
                    // is drawn.
                    CancelInvoke("LoadTransportCars");
                    Invoke("LoadTransportCars", _alphaCrossTime);
                    SetFormInfos();
                    // Restarts the countdown for the new list and clears _hasEndingCar.
                    StartTimeCount();

                    // Also asks for finished-transport records, which may open the finish form.
                    ReqTransportFinish();
                    break;
                // Result 1036 shows the arena-closed tip string and closes the form.
                case 1036:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringServerArenaClose);
                    CloseForm();
                    break;
                default:
                    EnableFormTouch();
                    ErrorCode.TransportErrorTips(code);
                    CloseForm();
                    break;
            }
        }

        /// <summary>
        /// Joins a random entry from each login name table, picking index 1 to Count-2 because the
        /// integer Random.Range excludes its maximum. It retries recursively while the result
        /// equals the player's own name.
        /// </summary>
        private string RandomSpecailName()
        {
            var randomIndex1 = Random.Range(1, LoginRndName1Config.GetDictionary().Count - 1);
            var randomIndex2 = Random.Range(1, LoginRndName2Config.GetDictionary().Count - 1);
            var rndText = LoginRndName1Config.Get(randomIndex1).Name1 + LoginRndName2Config.Get(randomIndex2).Name2;
            if (rndText.Equals(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName))
            {
                return RandomSpecailName();
            }
            return rndText;
        }

        /// <summary>
        /// Shows the in-progress panel or the idle panel, depending on _isTransporting, and then
        /// refreshes the auto button state.
        /// </summary>
        private void SetFormInfos()
        {
            if (_isTransporting)
            {
                _transportingPanal.SetActive(true);
                _unTransportPanal.SetActive(false);

                InitTransportPanelInfo();
            }
            else
            {
                _transportingPanal.SetActive(false);
                _unTransportPanal.SetActive(true);
            }

            SetAutoBtnState();
        }

        /// <summary>
        /// The car type's numeric value doubles as the ItemQuality used to colour the car name.
        /// </summary>
        private void InitTransportPanelInfo()
        {
            _myCarQuality.text =
                QualityColor.TransToColor(EscortConfig.Get((int)_transportCars[0].CarType).CarName,
                    (ItemQuality)
                        _transportCars[0].CarType);
        }

        /// <summary>
        /// Clears _hasEndingCar before restarting, otherwise the loop would exit at once after the
        /// previous list ended on a finished car.
        /// </summary>
        private void StartTimeCount()
        {
            _hasEndingCar = false;
            StopTimeCount();
            _timeCor = StartCoroutine(TimeCount());
        }

        private Coroutine _timeCor;

        /// <summary>
        /// Once per step it counts every car down by one second. The first car with a player that
        /// reaches zero triggers a list re-request and ends the loop. For the own car it also shows
        /// the time left.
        /// </summary>
        private System.Collections.IEnumerator TimeCount()
        {
            while (!_hasEndingCar)
            {
                if (_transportCars.Count <= 0)
                {
                    break;
                }

                for (var i = 0; i < _transportCars.Count; i++)
                {
                    _transportCars[i].EndingTime--;

                    var leftTime = Math.Max(0, _transportCars[i].EndingTime);

                    if (_transportCars[i].HasCar && _transportCars[i].PlayerId > 0 && leftTime <= 0)
                    {
                        // The reply to this request calls StartTimeCount again, so the countdown
                        // resumes on fresh data.
                        _hasEndingCar = true;
                        ReqTransportCarInfo();

                        if (_isTransporting && i == 0)
                        {
                            ReqTransportFinish();
                        }
                        break;
                    }
                    // 3725 s shows as 01:02:05 (3725/3600 = 1, 125/60 = 2, 5 left); under an hour
                    // 125 s shows as 02:05.
                    if (_isTransporting && i == 0)
                    {
                        if (leftTime >= 3600)
                        {
                            _myCarLeftTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                leftTime/3600, leftTime%3600/60, leftTime%60);
                        }
                        else
                        {
                            _myCarLeftTime.text = string.Format("{0:D2}:{1:D2}",
                                leftTime/60, leftTime%60);
                        }
                    }
                }
                // WaitForSeconds uses scaled time, so a changed Time.timeScale changes the
                // countdown rate.
                yield return new WaitForSeconds(1);
            }

            yield return null;
        }

        private void StopTimeCount()
        {
            if (null != _timeCor)
            {
                StopCoroutine(_timeCor);
                _timeCor = null;
            }
        }

        /// <summary>
        /// 设置背景节点的x轴坐标
        /// </summary>
        /// <param name="i"></param>
        private void SetTransBgPosition(int i)
        {
            // Moves one background left by _bgMoveSpeed. On the step where the shared total
            // reaches 720 it snaps back to its recorded origin instead, so the loop is seamless
            // only if the art repeats every 720 units.
            _transBgs[i].localPosition -= Vector3.right*_bgMoveSpeed;
            if (_totalMoveDistance >= 720f)
            {
                _transBgs[i].localPosition = _transBgOrgin[i];
            }
        }

        /// <summary>
        /// Shared by every background; BgMove advances it once per step before moving the images
        /// and takes 720 off after a cycle.
        /// </summary>
        private float _totalMoveDistance; //背景移动总距离

        private System.Collections.IEnumerator BgMove()
        {
            while (true)
            {
                // At speed 2.5 one cycle is 720/2.5 = 288 steps.
                _totalMoveDistance += _bgMoveSpeed;

                for (int i = 0; i < _transBgs.Length; i++)
                {
                    SetTransBgPosition(i);
                }

                // Subtracting 720 instead of zeroing keeps any overshoot when the speed does not
                // divide 720 evenly.
                if (_totalMoveDistance >= 720f)
                {
                    //一个轮回结束
                    _totalMoveDistance -= 720f;
                }
                // Steps at roughly the fixed-timestep interval, so the speed is in units per fixed
                // step rather than per second.
                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }
        }

        /// <summary>
        /// Stops any running scroll first, so at most one BgMove coroutine runs.
        /// </summary>
        public void StartMove()
        {
            StopMove();
            _moveCor = StartCoroutine(BgMove());
        }

        public void StopMove()
        {
            if (_moveCor != null)
            {
                StopCoroutine(_moveCor);
                _moveCor = null;
            }
        }

        /// <summary>
        /// Requests transport records with argument 2; TransportFinishCallBack handles the reply.
        /// </summary>
        private void ReqTransportFinish()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetTransportRecord(2, TransportFinishCallBack);
        }

        /// <summary>
        /// Errors are ignored apart from restoring touch. A non-empty reply refreshes an already
        /// open finish form through OnFormShow; otherwise the form is opened.
        /// </summary>
        private void TransportFinishCallBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                return;
            }
            if (data.Count > 0)
            {
                var finishForm =
                    (UITransportFinishForm)
                        MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UITransportFinishForm);
                if (finishForm != null)
                {
                    finishForm.OnFormShow(data);
                }
                else
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITransportFinishForm, data);
                }
            }
        }
    }

    /// <summary>
    /// Per-car data built from the list reply. EndingTime is seconds left and TimeCount decrements
    /// it in place; HasCar is true only when CarType is above 0.
    /// </summary>
    public class TransportCarInfo
    {
        public long PlayerId;
        public string PlayerName;
        public TransportCarType CarType;
        public int EndingTime;
        public bool IsDouble;

        public bool HasCar
        {
            get { return CarType > 0; }
        }
    }
}
