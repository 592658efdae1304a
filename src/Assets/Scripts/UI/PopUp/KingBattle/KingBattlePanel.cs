/*
 * Drives the king battle tab. During the battle it counts timers down every second. After the
 * battle it shows worship counts and the next opening time. In both states it shows the current
 * holder's team models and names, and a battle log fetched from the server. Show runs InitForm
 * only once until Recycle clears isInit. InitForm picks the sub-panel by state, starts the
 * repeating TimeCount only when the state is not End, loads each team member's model through
 * CheckUseModle, and finally requests the logs. Every request disables touch on the parent form,
 * and its callback re-enables it. Several outcomes ask the parent form to Recycle and
 * ReqServerData so that everything is rebuilt from fresh data.
 */
using System;
using Assets.Scripts.Core.Data;
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.Core.Player;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingBattlePanel : MonoBehaviour
    {
        //玩家控制
        [SerializeField] private Transform _battleLogParent;
        /// <summary>
        /// Template log item. Init makes it slot 0 of _battleLogs, and further slots are
        /// instantiated from it under _battleLogParent.
        /// </summary>
        [SerializeField] private KingBattleLogItem _battleLogItem;
        [SerializeField] private GameObject _teamImage;
        [SerializeField] private GameObject _emptyTeam;
        //战斗中控制
        [SerializeField] private GameObject _battlingPanel;
        [SerializeField] private Text _kingName;
        [SerializeField] private Text _guildName;
        [SerializeField] private Text _battleEndTime;
        [SerializeField] private Text _frezzTime;
        [SerializeField] private Text _occupyTime;
        [SerializeField] private GameObject _frezzTimePanel;
        [SerializeField] private GameObject _kingNamePanel;
        [SerializeField] private GameObject _guildNamePanel;
        [SerializeField] private GameObject _occupyTimePanel;
        //结束控制
        [SerializeField] private GameObject _battlendPanel;
        [SerializeField] private GameObject _worshipTimePanel;
        [SerializeField] private GameObject _beWorshipTimePanel;
        [SerializeField] private Text _worshipTime;
        [SerializeField] private Text _beWorshipTime;
        [SerializeField] private GameObject _emptyLog;
        [SerializeField] private GameObject _vipGameObject;
        [SerializeField] private Text _vipText;
        [SerializeField] private Text _endGuildName;
        [SerializeField] private Text _endPlayerName;
        [SerializeField] private Text _playerLv;
        [SerializeField] private GameObject _worshipReddot;
        [SerializeField] private Text _openTime;
        /// <summary>
        /// The next three arrays are indexed by team member index minus one, because member 0 has
        /// no slot here. They need at least PlayerData.Count - 1 entries.
        /// </summary>
        [SerializeField] private Text[] _otherPlayerNames;
        [SerializeField] private Text[] _otherPlayerVips;
        [SerializeField] private GameObject[] _otherPlayerVipObjs;
       

      
        /// <summary>
        /// Set by Show and cleared only by Recycle. It keeps InitForm from running again, and from
        /// starting a second repeating TimeCount, while the panel stays shown.
        /// </summary>
        private bool isInit;

        private KingBattleData _data;
        private UIKingBattleForm _parentForm;
        /// <summary>
        /// Pool of log rows. KingBattleEventServerBack grows it to the largest log count seen and
        /// hides the rows it doesn't need, so the pool never shrinks.
        /// </summary>
        private readonly List<KingBattleLogItem> _battleLogs = new List<KingBattleLogItem>();

        /// <summary>
        /// With a limit of 1, a single worship brings the remaining count to 0.
        /// </summary>
        private const int MAXWORSHIPCOUNT = 1;

        private bool haveTeam = false;

        /// <summary>
        /// Must run before the first log callback, so that the template is reused as slot 0 and
        /// gets filled or hidden like the instantiated copies.
        /// </summary>
        public void Init()
        {
            _battleLogs.Add(_battleLogItem);
        }

        /// <summary>
        /// Only hides the team image. haveTeam and the models on the stage are left unchanged.
        /// </summary>
        public void HideRenderTexture()
        {
            _teamImage.SetActive(false);
        }

        /// <summary>
        /// Data and form are captured only on the first call after Recycle. Later calls with other
        /// data are ignored until Recycle runs.
        /// </summary>
        public void Show(KingBattleData data,UIKingBattleForm form)
        {
            if (!isInit)
            {
                isInit = true;
                _data = data;
                _parentForm = form;
                InitForm();
            }
          
        }

      

        /// <summary>
        /// Called once per second by InvokeRepeating. It advances the data's timers, then redraws
        /// them, which may trigger a full reload in SetTimeStr.
        /// </summary>
        private void TimeCount()
        {
            _data.TimeCount();
            SetTimeStr();
        }

        private void InitForm()
        {
            // A state other than Battling or End hides both sub-panels.
            _battlingPanel.SetActive(_data.State == KingBattleState.Battling);
            _battlendPanel.SetActive(_data.State == KingBattleState.End);

            if (_data.State == KingBattleState.End)
            {
                RefreshWorshipCount();
                // The day value indexes StringChineseNumber, and the time value is split by 100.
                // For example, 2030 passes 20 and 30 to the format.
                int day = Convert.ToInt32(RoyalContendParamConfig.Get(1).Value);
                int time = Convert.ToInt32(RoyalContendParamConfig.Get(2).Value);
                _openTime.text = string.Format(GameConst.StringKingBattleOpenTip, GameConst.StringChineseNumber[day], time/100,time%100);
            }
            else
            {
                // This branch covers every state other than End.
                _occupyTime.text = GameConst.GetFormatTimeMinSecLit(_data.OccupyTime);
                _frezzTimePanel.SetActive(_data.FrezzTime > 0);
                if (_data.FrezzTime>0)
                {
                    _frezzTime.text = GameConst.GetFormatTimeMinSecLit(_data.FrezzTime);
                }

                _battleEndTime.text = GameConst.GetFormatTimeHourMinSecLit(_data.EndTime);

                // The timer is started by method name: first after one second, then every second.
                // Recycle cancels it by the same name, so a rename must change both strings.
                InvokeRepeating("TimeCount",1,1);
            }

            InitPlayerInfo(_data.State);

            // A team needs a positive holder id and a non-null member list. An empty list still
            // counts as a team, but it loads no models.
            haveTeam = _data.PlayerId > 0 && _data.PlayerData != null;
            _teamImage.SetActive(haveTeam);
            _emptyTeam.SetActive(!haveTeam);
            // All name slots are hidden first, so slots filled by an earlier, larger team don't
            // stay visible.
            HideOtherPlayerNames();
            //需要加载模型
            if (haveTeam)
            {
                for (int i = 0; i < _data.PlayerData.Count; i++)
                {
                    EnemyPlayerData enemy = new EnemyPlayerData();
                    enemy.Load(1, _data.PlayerData[i]);
                    //处理武器和翅膀
                    CheckUseModle(enemy,i);

                    // Member i uses slot i - 1 of the name, VIP and VIP-object arrays.
                    if (i > 0)
                    {
                        _otherPlayerNames[i-1].gameObject.SetActive(true);
                        _otherPlayerNames[i-1].text = enemy.PlayerName;
                        _otherPlayerVipObjs[i-1].SetActive(enemy.PlayerVip > 0);
                        if (enemy.PlayerVip>0)
                        {
                            _otherPlayerVips[i-1].text = enemy.PlayerVip.ToString();
                        }
                    }
                }
            }

            // The 3D stage is shown only when there is a team to display.
            MonoBehaviourSingleton<ModelMaker>.Instance.SetKingBattleStageVisible(haveTeam);

            // Logs are requested on every InitForm, whatever the state.
            ReqServerLogs();
        }

        private void HideOtherPlayerNames()
        {
            for (int i = 0; i < _otherPlayerNames.Length; i++)
            {
                _otherPlayerNames[i].gameObject.SetActive(false);
            }
        }

        private void InitPlayerInfo(KingBattleState state)
        {
            // Only the id is checked here, not PlayerData. A holder can therefore be named while
            // haveTeam is false.
            bool hadPlayer = _data.PlayerId > 0;
            //战斗中
            if (state == KingBattleState.Battling)
            {
               

                _kingNamePanel.SetActive(hadPlayer);
                _guildNamePanel.SetActive(hadPlayer);

                if (hadPlayer)
                {
                    _kingName.text =_data.PlayerName;
                    _guildName.text = string.Format(GameConst.StringRankGuildName, _data.GuildName);
                }
                
            }
            //活动结束后
            else
            {
                // The VIP badge appears only when there is a holder and their VIP level is above
                // 0.
                _vipGameObject.SetActive(hadPlayer&&_data.PlayerVipLv>0);
                _endGuildName.gameObject.SetActive(hadPlayer);
                _endPlayerName.gameObject.SetActive(hadPlayer);
                _playerLv.gameObject.SetActive(hadPlayer);
                if (hadPlayer)
                {
                    _endPlayerName.text = _data.PlayerName;
                    _endGuildName.text = string.Format(GameConst.StringRankGuildName, _data.GuildName);
                    _vipText.text = _data.PlayerVipLv.ToString();
                    _playerLv.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(_data.PlayerLv);
                }
            
            }
        }

        /// <summary>
        /// The king sees how often he was worshipped; everyone else sees remaining/limit. With
        /// WorshipCount 0 the text shows a green 1 and then "/1". After one worship it shows a red
        /// 0 and then "/1".
        /// </summary>
        private void RefreshWorshipCount()
        {
            bool isKing = _data.IsKing;
            _worshipTimePanel.SetActive(!isKing);
            _beWorshipTimePanel.SetActive(isKing);

            int canWorship = MAXWORSHIPCOUNT - _data.WorshipCount;
            if (isKing)
            {
                _beWorshipTime.text = _data.BeWroshipCount.ToString();
            }
            else
            {
                _worshipTime.text = string.Format(canWorship > 0 ? GameConst.StringGreenContent : GameConst.StringRedContent, canWorship) + "/" + MAXWORSHIPCOUNT;
            }

            // The red dot depends only on there being a holder and on worships remaining, so it
            // can also show for the king.
            _worshipReddot.SetActive(_data.PlayerId>0&&canWorship>0);
        }

        /// <summary>
        /// Uses the member's first role. For the member at index 0, when the local player is king,
        /// it turns on the king weapon using the local player's own KingWeaponLevel. The model ids
        /// are read before the asynchronous preload. The callback shows the model only if the
        /// loaded id matches and the parent form's canvas is still enabled, so closing the form
        /// before loading finishes skips the display.
        /// </summary>
        public void CheckUseModle(BasePlayerData player ,int index)
        {
            RoleData data = player.RolesData[0];
            if (index == 0 && _data.IsKing)
            {
                data.HandKingWeapon = true;
                data.KingWeaponLevel = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData[0].KingWeaponLevel;
            }
            Occupation occuption = data.RoleOccupation;

            int modelId = data.GetSuitModelId();
            int weaponId = data.GetWeaponModelId();
            int wingId = data.GetWingModelId();

            MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPlayerModel(modelId, (model) =>
            {
                if (modelId == model)
                {
                    if (_parentForm != null && _parentForm.FormCanvas.enabled)
                    {
                        MonoBehaviourSingleton<ModelMaker>.Instance.ShowKingBattleMember(occuption, index, modelId, weaponId, wingId);
                    }
                }
            });
        }

        /// <summary>
        /// Runs every tick. The occupy timer is shown only while there is a holder, and the freeze
        /// timer only while FrezzTime is above 0.
        /// </summary>
        private void SetTimeStr()
        {
            _occupyTimePanel.SetActive(_data.PlayerId > 0);
            if (_data.PlayerId > 0)
            {
                 _occupyTime.text = GameConst.GetFormatTimeMinSecLit(_data.OccupyTime);
            }

            _frezzTimePanel.SetActive(_data.FrezzTime > 0);
            if (_data.FrezzTime > 0)
            {
                    _frezzTime.text = GameConst.GetFormatTimeMinSecLit(_data.FrezzTime);
            }

            _battleEndTime.text = GameConst.GetFormatTimeHourMinSecLit(_data.EndTime);

            // Reloads everything from the server in three cases. First, while active with under
            // 600 seconds left, on each tick where EndTime is a multiple of 10, such as 590 or
            // 580. Second, once EndTime reaches 0 or below. Third, once OccupyTime reaches
            // KingBattleOccupyOverTime + 60.
            if ((gameObject.activeSelf && (_data.EndTime < 600) && (_data.EndTime % 10 == 0)) || (_data.EndTime <= 0 || _data.OccupyTime >= GameConfig.KingBattleOccupyOverTime + 60))
            {
                _parentForm.Recycle();
                _parentForm.ReqServerData();
            }
        }

        /// <summary>
        /// Touch stays disabled until KingBattleEventServerBack runs.
        /// </summary>
        private void ReqServerLogs()
        {
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetKingBattleEvent(KingBattleEventServerBack);
        }

        private void KingBattleEventServerBack(int code, JsonData data)
        {
            // Touch is re-enabled before the error check, so it is also restored on failure.
            _parentForm.EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.KingBattleErrorTips(code);
                return;
            }
       
            if (data != null)
            {
                int count = data.Count;
                // Grows the pool to the entry count. For example, with 3 rows and 5 entries, 2
                // rows are instantiated. With 5 rows and 2 entries, rows 2 to 4 are hidden by the
                // next loop.
                for (int i = _battleLogs.Count; i < count; i++)
                {
                    _battleLogs.Add(Instantiate<KingBattleLogItem>(_battleLogItem, _battleLogParent));
                }

                for (int i = count; i < _battleLogs.Count; i++)
                {
                    _battleLogs[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < count; i++)
                {
                    _battleLogs[i].Init(data[i]);
                }

                _emptyLog.SetActive(count <= 0);
            }
            else
            {
                // A null payload hides every row and shows the empty placeholder.
                for (int i = 0; i < _battleLogs.Count; i++)
                {
                    _battleLogs[i].gameObject.SetActive(false);
                }
                _emptyLog.SetActive(true);
            }
        }

        /// <summary>
        /// Checks run in a fixed order. The player must be a leader. With no holder, an enter
        /// request claims the throne directly. A holder who is the player themselves is refused.
        /// During a freeze, a confirm dialog offers to pay the clear cost. Otherwise the fight is
        /// requested at once.
        /// </summary>
        public void Chanllenge()
        {
            if (!_data.IsLeader)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleAuthorityLimit);
                return;
            }

            if (_data.PlayerId <= 0)
            {
                
                _parentForm.DisableFormTouch();
                ConnectServer.Instance.GetKingBattleEnter(KingBattleEnterServerBack);
            }
            else
            {
                if (_data.IsKing)
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleCannotChanllengeSelf);
                    return;
                }

                if (_data.FrezzTime > 0)
                {
                    // The confirm form receives the message, the confirm and cancel labels, the
                    // confirm action and null. Diamonds are checked when the player confirms, not
                    // when the dialog opens.
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, new object[] { string.Format(GameConst.StringArenaClearCd,GameConfig.KingBattleClearFrezzTimeCost), GameConst.StringConfirm, GameConst.StringCancel, new Action(() =>
                    {
                        //钻石不够
                        if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough((ulong)GameConfig.KingBattleClearFrezzTimeCost))
                        {
                            ReqforFight();
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDiamondNotEnough);
                            SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.PayPage);
                        }
                    }), null });
                }
                else
                {
                    ReqforFight();
                }
            }

            
        }

        /// <summary>
        /// Does nothing if GameManager refuses a mode change. RequestFight is paired with
        /// RequestFightBack, which KingBattleFightServerBack calls on every outcome.
        /// </summary>
        private void ReqforFight()
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
            {
                _parentForm.DisableFormTouch();
                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                ConnectServer.Instance.GetKingBattleFight(KingBattleFightServerBack);
            }
        }

        /// <summary>
        /// Success and failure both end with a full reload through the parent form.
        /// </summary>
        private void KingBattleEnterServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.KingBattleErrorTips(code);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleSuccecssBeKing);
            }

            _parentForm.Recycle();
            _parentForm.ReqServerData();
        }

        /// <summary>
        /// On success, "d" is optional and adds items, while "t" must be present because it sets
        /// the fight headers. Member data is initialised before the game mode switches to
        /// KingBattle, and popups are cleared last.
        /// </summary>
        private void KingBattleFightServerBack(int code, JsonData data)
        {
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            _parentForm.EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.KingBattleErrorTips(code);
                _parentForm.Recycle();
                _parentForm.ReqServerData();
                return;
            }
            if (data.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"]);
            }
            ConnectServer.Instance.SetFightHeaders(data["t"].ToString());
            MonoBehaviourSingleton<PkManager>.Instance.InitBattleMemberDatas(data);
            //设置模式
            MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.KingBattle);
            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
        }


        //膜拜
        public void Worship()
        {
            
            // A request is sent only when there is a holder and worships remain. Otherwise one of
            // two tips explains why not.
            if (_data.PlayerId > 0)
            {
                if (_data.WorshipCount < MAXWORSHIPCOUNT)
                {
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetKingBattleWorship(WorshipServerBack);    
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleHasWorshiped);
                }
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleKingIsNull);
            }
        }


        private void WorshipServerBack(int code, JsonData data)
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


            // The counters are updated locally instead of being refetched. When the local player
            // is king, worshipping also raises BeWroshipCount.
            _data.WorshipCount++;
            if (_data.IsKing)
            {
                _data.BeWroshipCount++;
            }
            
            RefreshWorshipCount();
            // Logs are refetched so the new worship entry appears.
            ReqServerLogs();
        }


        /// <summary>
        /// Clearing isInit lets the next Show rebuild the panel. The timer is cancelled and all
        /// stage models are destroyed, but log rows are kept for reuse.
        /// </summary>
        public void Recycle()
        {
            isInit = false;
            
            CancelInvoke("TimeCount");

            MonoBehaviourSingleton<ModelMaker>.Instance.DestoryAllKingBattleMember();
        }
        
    }
}
