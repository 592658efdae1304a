/*
 * A list entry for a guild member who can be added to the guild-battle team. BattleMateDatas holds
 * one member parsed from a positional JSON array, and its CompareTo orders members by state and
 * fight score. GuildBattleTeammate shows that member and counts down a frozen member's remaining
 * time once per second. Its button either invites the member, first fetching battle data from the
 * server if none is cached, or offers to unfreeze the member for diamonds. Each server call
 * disables the parent form's touch until its callback runs, and a successful unfreeze leads
 * straight into the invite.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// The numeric values matter, because CompareTo sorts by them with higher values first.
    /// </summary>
    public enum MateBattleState
    {
        Frezz = 0,
        Normal = 1,
        OnBattle = 2,
    }
    public class BattleMateDatas : System.IComparable<BattleMateDatas>
    {
        public long Uid;
        public string Name;
        public int VipLevel;
        public int FrameAvatar;
        public long FightScore;
        public MateBattleState State;
        public int FrezzTime;

        /// <summary>
        /// Array layout: 0 uid, 2 name, 3 VIP level, 4 combined frame and avatar value, 5 fight
        /// score; index 1 is not read. The uid and score are parsed from their string form. State
        /// and FrezzTime are not set here, so they stay Frezz (0) and 0 until the caller sets them.
        /// </summary>
        public BattleMateDatas(JsonData data)
        {
            Uid=long.Parse(data[0].ToString());
            Name = data[2].ToString();
            VipLevel = (int)data[3];
            FrameAvatar = (int)data[4];
            FightScore=long.Parse(data[5].ToString());
        }

        /// <summary>
        /// Sorts in descending order: OnBattle first, then Normal, then Frezz. Within the same
        /// state, the higher fight score comes first. For example, Normal 900 comes before Normal
        /// 500, and any OnBattle member comes before both.
        /// </summary>
        public int CompareTo(BattleMateDatas other)
        {
            if (State > other.State)
            {
                return -1;
            }
            else if (State < other.State)
            {
                return 1;
            }
            else
            {
                if (State == other.State)
                {
                    if (FightScore > other.FightScore)
                    {
                        return -1;
                    }
                    else if (FightScore < other.FightScore)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    public class GuildBattleTeammate : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _icon;
        [SerializeField]
        private AsynchronousImage _frame;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _fightScore;
        [SerializeField]
        private GameObject _assistBtn;
        [SerializeField]
        private GameObject _isOnFlag;
        [SerializeField]
        private GameObject _vipPanel;
        [SerializeField]
        private Text _vipLevel;
        [SerializeField]
        private GameObject _frezzPanel;
        [SerializeField]
        private Text _frezzTime;

        /// <summary>
        /// Local copy of the state. It can differ from data.State after Init turns an expired
        /// freeze into Normal.
        /// </summary>
        MateBattleState _state;
        [HideInInspector]
        public long Uid;

        /// <summary>
        /// Seconds of freeze left, counted down by CountTime.
        /// </summary>
        int _leftTime;

        /// <summary>
        /// Cached battle data used for the invite. It is null until the server check returns and is
        /// cleared by every Init.
        /// </summary>
        [HideInInspector]
        public OnBattlePlayerData BattleData;

        UIGuildBattleTeamForm _parentForm;

        public MateBattleState State { get { return _state; } }

        public void Init(BattleMateDatas data, UIGuildBattleTeamForm form)
        {
            gameObject.SetActive(true);

            _parentForm = form;
            Uid = data.Uid;
            _state = data.State;
            _name.text = data.Name;
            _vipPanel.SetActive(data.VipLevel>0);
            _vipLevel.text = "VIP" + data.VipLevel;
            // FrameAvatar holds both the avatar and the frame. PlayerData splits it into ids that
            // look up the head config and the frame config.
            _icon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(data.FrameAvatar)).Icon);
            _frame.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerFrameId(data.FrameAvatar)).Icon);
            _fightScore.text = data.FightScore.ToString();

            // A frozen member with zero or negative time left is treated as Normal at once, so no
            // countdown starts.
            if (_state == MateBattleState.Frezz)
            {
                _leftTime = data.FrezzTime;
                if (_leftTime > 0)
                {
                    _frezzTime.text = GameConst.GetFormatTimeMinSec(_leftTime);
                }
                else
                {
                    _state = MateBattleState.Normal;
                }
            }

            if (_state == MateBattleState.Frezz)
            {
                // Started by name so that StopCoroutine("CountTime") in the unfreeze callback and
                // in Recycle can stop it.
                StartCoroutine("CountTime");
            }

            RefreshState();

            // Clears the cache, so an invite after Init always fetches fresh data from the server.
            BattleData = null;
        }

        void RefreshState()
        {
            _isOnFlag.SetActive(_state == MateBattleState.OnBattle);
            _frezzPanel.SetActive(_state == MateBattleState.Frezz);
            _assistBtn.SetActive(_state != MateBattleState.OnBattle);
        }

        public void RefreshState(MateBattleState state)
        {
            _state = state;
            RefreshState();
        }

        System.Collections.IEnumerator CountTime()
        {
            // After each one-second wait, decrements the time and rewrites the text. When it
            // reaches 0, the member switches to Normal.
            while (_leftTime > 0)
            {
                yield return GameConst.WaitOneSeconds;
                _leftTime--;
                _frezzTime.text = GameConst.GetFormatTimeMinSec(_leftTime);
            }

            _state = MateBattleState.Normal;
            RefreshState();
        }

        public void InviteBtnOnClick()
        {
            // OnBattle members do nothing, because their button is hidden anyway.
            switch (_state)
            {
                case MateBattleState.Normal:
                    {
                        // A team of 5 or more counts as full and shows a tip instead of inviting.
                        if (_parentForm.MyTeamNum < 5)
                        {
                            // Cached data skips the server round-trip.
                            if (BattleData == null)
                            {
                                _parentForm.DisableFormTouch();
                                ConnectServer.Instance.GetGuildBattleCheckInfo(Uid, CheckInfoServerBack);
                            }
                            else
                            {
                                InviteSuccess();
                            }
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One("队伍人数已满", true);
                        }
                        break;
                    }
                case MateBattleState.Frezz:
                    {
                        // The confirm dialog gets the tip text with the price filled in, the two
                        // button captions, the confirm action, and null for cancel.
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                            string.Format(GameConst.StringGuildBattleUnFrezzTip, GameConfig.GuildBattleUnFrezzPrice),
                            GameConst.StringConfirm,
                            GameConst.StringCancel,
                            new System.Action(() =>
                            {
                                // Diamonds are checked on the client before the request is sent.
                                // If there are not enough, a tip appears and the item-obtain form
                                // opens for that token item.
                                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough((ulong)GameConfig.GuildBattleUnFrezzPrice))
                                {
                                    _parentForm.DisableFormTouch();
                                    ConnectServer.Instance.GetGuildBattleUnFrezz(Uid, GuildBattleUnFrezzServerBack);
                                }
                                else
                                {
                                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedDiamond, true);
                                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                                MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                                }
                            }),
                            null
                            );
                        break;
                    }
                case MateBattleState.OnBattle:
                    break;
            }
        }

        void GuildBattleUnFrezzServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
            else
            {
                // Updated token balances are applied only if the reply includes "z".
                if (data.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                }
                // Stops the countdown so it no longer rewrites the freeze time text.
                StopCoroutine("CountTime");
                RefreshState(MateBattleState.Normal);
                // Runs again with the state now Normal, so the unfreeze goes straight into the
                // invite flow, including the team-size check.
                InviteBtnOnClick();
            }
        }

        void CheckInfoServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
            else
            {
                // The reply is parsed into a new OnBattlePlayerData and cached, so later invites
                // can skip the server call.
                BattleData = new OnBattlePlayerData();
                BattleData.AsycnisServerData(data);
                InviteSuccess();
            }
        }

        void InviteSuccess()
        {
            // The member is marked as on battle before the parent is told, so the button hides
            // right away.
            _state = MateBattleState.OnBattle;
            RefreshState();

            _parentForm.TeamMateInvite(BattleData);
        }

        /// <summary>
        /// Only stops the countdown. The other fields stay until the next Init.
        /// </summary>
        public void Recycle()
        {
            StopCoroutine("CountTime");
        }
    }

}
