/*
 * Shows the team-building popup for a guild battle against one enemy guild. It reads the enemy
 * lineup, the current team, the challenge counter and the freeze times from the JSON passed in. It
 * then asks the server for the guild member list and marks each member as on the team, frozen or
 * free. Ids of chosen teammates live in _onBattleMates, which drives both MyTeamNum and the id
 * list sent when the fight starts. TeamMateInvite and TeamMateKick update that list and the slots,
 * and a one-key invite chains through free members one at a time. A coroutine restores challenge
 * attempts each interval while the counter is below the cap.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBattleTeamForm : BaseFormWithHelp
    {
        [SerializeField]
        private GuildBattleTeamPlayerInfo[] _enemyPlayers;
        [SerializeField]
        private GuildBattleTeamPlayerInfo[] _teamPlayers;
        [SerializeField]
        private Transform _teammateParent;
        [SerializeField]
        private GuildBattleTeammate _teammate;

        /// <summary>
        /// Hidden when the form opens and shown only after the member list arrives successfully.
        /// </summary>
        [SerializeField]
        private GameObject _rawImage;
        [SerializeField]
        private GameObject _fullTip;
        [SerializeField]
        private GameObject _timeTip;
        [SerializeField]
        private Text _countText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Text _enemyGuildName;
        [SerializeField]
        private Text _myGuildName;

        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// Pool of member rows reused across openings; it grows to the largest member count seen,
        /// and surplus rows are hidden rather than destroyed.
        /// </summary>
        private List<GuildBattleTeammate> teammates = new List<GuildBattleTeammate>();
        private int _enemyIndex;
        /// <summary>
        /// Free challenge attempts currently available; 0 or less means the next fight costs
        /// diamonds.
        /// </summary>
        private int _changllengeCount;

        private int GetAttackPrice
        {
            get
            {
                // Free while attempts remain; otherwise the price rises with each paid attempt,
                // e.g. with _hasPayCount 2 it is base + 2 × add.
                return _changllengeCount <= 0 ? (GameConfig.GuildBattleAttackPriceBase + GameConfig.GuildBattleAttackPriceAdd * _hasPayCount) : 0;
            }
        }
        /// <summary>
        /// Paid attempts so far, taken from the "c" array; only the price above reads it.
        /// </summary>
        private int _hasPayCount;
        /// <summary>
        /// Seconds until the next free attempt is restored; TimeCount counts it down.
        /// </summary>
        private int _leftTime;
        /// <summary>
        /// True while a one-key invite chain is running, so TeamMateInvite knows to invite the next
        /// free member.
        /// </summary>
        private bool _oneKeyInvite;

        public int MyTeamNum
        {
            get
            {
                // Counts the local player plus everyone in _onBattleMates; e.g. two teammates give
                // 3.
                return _onBattleMates.Count + 1;
            }
        }

        private GuildData guildData
        {
            get { return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData; }
        }

        public override void Init()
        {
            base.Init();
            teammates.Add(_teammate);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[0] is the enemy index later sent with the battle start request; without
            // parameters it falls back to 0.
            _enemyIndex = param != null ? (int)param[0] : 0;

            _rawImage.SetActive(false);
            _oneKeyInvite = false;
            // The team and freeze lists are cleared on every opening so they only hold data from
            // this session's JSON.
            _onBattleMates.Clear();
            _frezzMates.Clear();

            // The enemy guild name comes from the first entry of the cached enemy data, not from
            // the passed JSON.
            _enemyGuildName.text = "" + MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData.EnemyData[0];
            _myGuildName.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData.GuildName;
            if (param != null && param.Length > 0)
            {
                // param[1] carries the battle setup JSON with the optional keys "e", "p", "c", "t"
                // and "i".
                JsonData data = (JsonData)param[1];
                if (data.Keys.Contains("e"))
                {
                    JsonData enemy = data["e"];
                    for (int i = 0; i < enemy.Count; i++)
                    {
                        OnBattlePlayerData opd = new OnBattlePlayerData();
                        opd.AsycnisServerData(enemy[i]);
                        _enemyPlayers[i].Init(this, opd, i);
                    }
                }
                if (data.Keys.Contains("p"))
                {
                    JsonData team = data["p"];
                    for (int i = 0; i < team.Count; i++)
                    {
                        OnBattlePlayerData opd = new OnBattlePlayerData();
                        opd.AsycnisServerData(team[i]);
                        _onBattleMates.Add(opd.PlayerId);
                        // Teammate i goes to slot i + 1 because slot 0 is the local player, with
                        // display index 6 + i, matching the k + 5 rule in TeamMateInvite.
                        _teamPlayers[i + 1].Init(this, opd, 6 + i);

                    }
                }
                if (data.Keys.Contains("c"))
                {
                    JsonData challenge = data["c"];
                    // The "c" array holds free attempts, paid attempts and seconds to the next
                    // attempt, in that order.
                    _changllengeCount = (int)challenge[0];
                    _hasPayCount = (int)challenge[1];
                    _leftTime = (int)challenge[2];
                    // The countdown only starts below the cap; at the cap SetCountStr shows the
                    // full tip instead.
                    if (_changllengeCount < GameConfig.GuildBattleAttackCount)
                    {
                        SetTimeStr();
                        StartTimeCount();
                    }
                    SetCountStr();
                }
                OnBattlePlayerData mainPlayerData = new OnBattlePlayerData();
                mainPlayerData.AsycnisMainPlayerData(ServerData.gameUseID, MonoBehaviourSingleton<DataManager>.Instance.PlayerData,
                MonoBehaviourSingleton<PlayerController>.Instance.CombatPower);
                // The local player is built from local data, not from the JSON, and placed in slot
                // 0.
                _teamPlayers[0].Init(this, mainPlayerData, 5);
                // Empty slots from MyTeamNum to 4 are reset; e.g. with two teammates MyTeamNum is
                // 3, so slots 3 and 4 are cleared.
                for (int i = MyTeamNum; i < 5; i++)
                {
                    _teamPlayers[i].Init();
                }
                if (data.Keys.Contains("t"))
                {
                    // "t" is the server's current Unix time, and each freeze end time in "i" is
                    // measured against it. An end 300 s after it stores 300. An end already passed
                    // stores zero or less, and the member is later treated as free.
                    DateTime time = GameConst.UnixTimeStampToDateTime(long.Parse(data["t"].ToString()));
                    if (data.Keys.Contains("i"))
                    {
                        JsonData freezeM = data["i"];
                        if (freezeM != null)
                        {
                            foreach (string key in freezeM.Keys)
                            {
                                _frezzMates.Add(long.Parse(key), (int)(GameConst.UnixTimeStampToDateTime(long.Parse(freezeM[key].ToString())) - time).TotalSeconds);
                            }
                        }
                    }
                }
                // The member list is requested after parsing, because its callback reads the
                // _onBattleMates and _frezzMates filled above.
                ReqGuildTeamMate();
            }
            else CloseForm();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Hiding tears down the battle models, recycles every slot and row, and stops the
            // countdown so it does not keep running while hidden.
            MonoBehaviourSingleton<ModelMaker>.Instance.DestoryAllBattleMember();
            for (int i = 0; i < _teamPlayers.Length; i++)
            {
                _teamPlayers[i].Recycle();
            }
            for (int i = 0; i < teammates.Count; i++)
            {
                teammates[i].Recycle();
            }
            StopTimeCount();
        }

        private void ReqGuildTeamMate()
        {
            // Touch stays disabled until GuildTeamMateServerBack runs, on success or failure.
            DisableFormTouch();
            ConnectServer.Instance.GetGuildMember(guildData.GuildId, GuildListType.GuildMember, GuildTeamMateServerBack);
        }

        private void StartTimeCount()
        {
            // Started by name so that StopTimeCount can stop it with StopCoroutine(string), which
            // only affects coroutines started by name.
            StartCoroutine("TimeCount");
        }

        private void StopTimeCount()
        {
            StopCoroutine("TimeCount");
        }

        private IEnumerator TimeCount()
        {
            // Each second takes one off _leftTime. When it reaches 0, one attempt is restored and
            // the timer restarts at the interval. E.g. with a cap of 5 and 3 attempts, two are
            // restored before the loop ends.
            while (_changllengeCount < GameConfig.GuildBattleAttackCount)
            {
                yield return GameConst.WaitOneSeconds;
                _leftTime--;
                if (_leftTime <= 0)
                {
                    _leftTime = GameConfig.GuildBattleAttackInterval;
                    _changllengeCount++;
                    SetCountStr();
                }
                SetTimeStr();
            }
        }

        private void SetTimeStr()
        {
            _timeText.text = GameConst.GetFormatTimeMinSec(_leftTime);
        }

        private void SetCountStr()
        {
            _fullTip.SetActive(_changllengeCount >= GameConfig.GuildBattleAttackCount);
            _timeTip.SetActive(_changllengeCount < GameConfig.GuildBattleAttackCount);
            _countText.text = _changllengeCount + "/" + GameConfig.GuildBattleAttackCount;
        }

        /// <summary>
        /// Member id to remaining freeze seconds, built from "i" and "t" in OnFormShow.
        /// </summary>
        private Dictionary<long, int> _frezzMates = new Dictionary<long, int>();
        /// <summary>
        /// Ids of teammates on the team, excluding the local player; sent to the server when the
        /// fight starts.
        /// </summary>
        private List<long> _onBattleMates = new List<long>();

        private void GuildTeamMateServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code == 0)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.SetGuildBattleStageVisible(true);
                List<BattleMateDatas> members = new List<BattleMateDatas>(data.Count - 1);
                for (int i = 0; i < data.Count; i++)
                {
                    long id = long.Parse(data[i][0].ToString());
                    // Column 0 of each row is the member id; the local player is left out because
                    // it already fills slot 0.
                    if (id == ServerData.gameUseID) continue;
                    members.Add(new BattleMateDatas(data[i]));
                }
                for (int i = 0; i < members.Count; i++)
                {
                    // Team membership wins over freeze: an on-team member is marked OnBattle even
                    // if it also has a freeze entry.
                    if (_onBattleMates.Contains(members[i].Uid))
                    {
                        members[i].State = MateBattleState.OnBattle;
                    }
                    else if (_frezzMates.ContainsKey(members[i].Uid))
                    {
                        members[i].FrezzTime = _frezzMates[members[i].Uid];
                        members[i].State = members[i].FrezzTime > 0 ? MateBattleState.Frezz : MateBattleState.Normal;
                    }
                    else
                    {
                        members[i].State = MateBattleState.Normal;
                    }
                }
                // Sorted with BattleMateDatas' own ordering before rows are bound.
                members.Sort();
                // Rows are reused: copies are made only for members beyond the pool size, and rows
                // past the member count are hidden.
                for (int i = teammates.Count; i < members.Count; i++)
                {
                    teammates.Add(Instantiate(_teammate, _teammateParent));
                }
                for (int i = members.Count; i < teammates.Count; i++)
                {
                    teammates[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < members.Count; i++)
                {
                    teammates[i].Init(members[i], this);
                }

                // A value of 1 scrolls the list back to the top.
                _scrollRect.verticalNormalizedPosition = 1;

                _rawImage.SetActive(true);
            }
            else
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Fight":
                    // The fight is only attempted when the game manager allows a mode change.
                    if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
                    {
                        // With free attempts left the request goes out directly; otherwise a
                        // confirm dialog first shows the diamond price.
                        if (_changllengeCount > 0)
                        {
                            ReqForFight();
                        }
                        else MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, string.Format(GameConst.StringGuildBattleAttackAdd, GetAttackPrice),
                        GameConst.StringConfirm, GameConst.StringCancel, new Action(() =>
                        {
                            // The price is read again when the player confirms. If diamonds are
                            // short, a tip is shown and the pay page opens instead of a fight.
                            if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough((ulong)GetAttackPrice))
                            {
                                ReqForFight();
                            }
                            else
                            {
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedDiamond, true);
                                SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.PayPage);
                            }
                        }), null);
                    }
                    break;
                case "Invite":
                    // A full team is five, including the local player.
                    if (MyTeamNum >= 5)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildTeamFullTip, true);
                        return;
                    }
                    OnkeyInvite();
                    break;
            }
        }

        private void ReqForFight()
        {
            DisableFormTouch();
            // RequestFight is paired with the RequestFightBack call in
            // OnGuildBattleStartServerBack.
            MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
            ConnectServer.Instance.GetGuildBattleStart(_enemyIndex, _onBattleMates, OnGuildBattleStartServerBack);
        }

        private void GuildBattleStoreEnterServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            if (code == 0)
            {
                ConnectServer.Instance.SetFightHeaders(data["t"].ToString());
                if (data.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                }
                MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.TreasureBox);
                MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            }
            else
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
        }

        private void OnGuildBattleStartServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            if (code == 0)
            {
                // On success the fight headers come from "t", the battle members go to PkManager,
                // the mode switches to GuildBattle and all popups are closed.
                ConnectServer.Instance.SetFightHeaders(data["t"].ToString());
                MonoBehaviourSingleton<PkManager>.Instance.InitBattleMemberDatas(data);

                MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.GuildBattle);
                MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            }
            else
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
        }

        private void OnkeyInvite()
        {
            // Invites the first member whose row is Normal and returns. The chain continues when
            // TeamMateInvite runs with the flag set, one invite per call. It ends once the team
            // holds five or no Normal row is found, which clears the flag.
            if (MyTeamNum < 5)
            {
                _oneKeyInvite = true;
                for (int i = 0; i < teammates.Count; i++)
                {
                    if (teammates[i].State == MateBattleState.Normal)
                    {
                        teammates[i].InviteBtnOnClick();
                        return;
                    }
                }
            }
            _oneKeyInvite = false;
        }

        public void TeamMateInvite(OnBattlePlayerData data)
        {
            // The id is added only once, so a repeated invite of the same member does not raise
            // MyTeamNum.
            if (!_onBattleMates.Contains(data.PlayerId))
            {
                _onBattleMates.Add(data.PlayerId);
            }
            // Slot 0 is skipped; the first slot with PlayerId 0 or less gets the member, with
            // display index i + 5.
            for (int i = 1; i < _teamPlayers.Length; i++)
            {
                if (_teamPlayers[i].PlayerId <= 0)
                {
                    _teamPlayers[i].Init(this, data, i + 5);
                    break;
                }
            }
            if (_oneKeyInvite)
            {
                OnkeyInvite();
            }
        }

        public void TeamMateKick(Int64 uid)
        {
            // Removes the member from the team list and resets its row to Normal so it can be
            // invited again.
            if (_onBattleMates.Contains(uid))
            {
                _onBattleMates.Remove(uid);
            }
            for (int i = 0; i < teammates.Count; i++)
            {
                if (teammates[i].Uid == uid)
                {
                    teammates[i].RefreshState(MateBattleState.Normal);
                    break;
                }
            }
        }

        /// <summary>
        /// Sends the same start request as ReqForFight, but with a callback that only re-enables
        /// touch and shows errors.
        /// </summary>
        public void StartBattle()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildBattleStart(_enemyIndex, _onBattleMates, OnBattleServerBack);
        }

        private void OnBattleServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
            }

        }
    }
}
