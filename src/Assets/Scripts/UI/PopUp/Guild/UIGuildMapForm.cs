/*
 * Main guild screen. It shows the guild name and level and routes building buttons to guild tabs.
 * A button whose name parses as a GoToPage after GuildMap and up to GuildWar becomes a GuildTab by
 * subtracting GuildMap. OpenTab then opens a form directly, fetches battle logs first, or asks the
 * server for data. OnFormDiscover closes the screen once the player has left the guild.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 公会主界面（地图）：各建筑按钮（以GoToPage命名）打开对应页签的界面，排行页签显示各榜第一的公会
    /// </summary>
    public class UIGuildMapForm : BaseForm
    {
        [SerializeField] private Text _guildNameText;
        [SerializeField] private Text _guildLevelText;
        [SerializeField] private GameObject _rankPanel;
        [SerializeField] private GuildRankTopItem[] _rankTops;

        /// <summary>
        /// Chosen in OnFormShow and kept until the deferred OpenShownTab reads it.
        /// </summary>
        private GuildTab _tab;

        private GuildData guildData
        {
            get { return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData; }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            RefreshGuild();
            // Without a parameter the Map tab is used. OpenTab has no case for Map, so nothing
            // else opens.
            _tab = param != null && param.Length > 0 ? (GuildTab)param[0] : GuildTab.Map;
            Invoke("OpenShownTab", 0f);   //地图入栈后再打开页签的界面，否则其会压在地图下
        }

        private void OpenShownTab()
        {
            OpenTab(_tab);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // When the screen comes back to the top, a player no longer in a guild loses it
            // instead of seeing stale data.
            if (!MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsInGuild)
            {
                CloseForm();
                return;
            }
            RefreshGuild();
        }

        private void RefreshGuild()
        {
            _guildNameText.text = guildData.GuildName;
            _guildLevelText.text = guildData.GuildLv + GameConst.StringLv;
            // Every refresh hides the rank panel. Only a successful rank-top answer shows it
            // again.
            _rankPanel.SetActive(false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            if (button.name == "Close")
            {
                CloseForm();
                return;
            }
            if (button.name == "Log")
            {
                // The log list opens only inside the callback, after GetGuildBattleLogs has
                // finished.
                guildData.GetGuildBattleLogs(() => ShowForm(UIFormId.UIGuildBattleLogListForm));
                return;
            }
            GoToPage page;
            // GuildMap itself is excluded. For example, the GoToPage six past GuildMap gives 6,
            // which is GuildTab.Shop.
            if (System.Enum.TryParse(button.name, out page) && page > GoToPage.GuildMap && page <= GoToPage.GuildWar)
            {
                OpenTab((GuildTab)(page - GoToPage.GuildMap));
            }
        }

        private void OpenTab(GuildTab tab)
        {
            switch (tab)
            {
                case GuildTab.Info:
                    ShowForm(UIFormId.UIGuildForm);
                    break;
                case GuildTab.Member:
                    ShowForm(UIFormId.UIMemberListForm, guildData.GuildId);
                    break;
                case GuildTab.Task:
                    ShowForm(UIFormId.UIGuildTaskForm);
                    break;
                case GuildTab.Skill:
                    ShowForm(UIFormId.UiGuildSkillForm);
                    break;
                case GuildTab.Boss:
                    ShowForm(UIFormId.UIGuildBossForm);
                    break;
                case GuildTab.Shop:
                    ShowForm(UIFormId.UIGuildShopForm);
                    break;
                case GuildTab.Rank:
                    DisableFormTouch();
                    ConnectServer.Instance.GetGuildRankTop(RankTopServerBack);
                    break;
                case GuildTab.Box:
                    guildData.GetGuildBattleLogs(() => ShowForm(UIFormId.UIGuildBoxForm));
                    break;
                case GuildTab.Battle:
                case GuildTab.War:
                    // Battle and War share one request; the answer decides whether a form opens.
                    DisableFormTouch();
                    ConnectServer.Instance.GetGuildBattleData(BattleDataServerBack);
                    break;
            }
        }

        private void RankTopServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            _rankPanel.SetActive(true);
            // Each rank slot gets one entry. Slots beyond the answer's length are given null.
            for (int i = 0; i < _rankTops.Length; i++)
            {
                _rankTops[i].Init(i, i < data.Count ? data[i] : null);
            }
        }

        //公会战：交战中或仍可领取战利品时打开公会战界面
        private void BattleDataServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            // The answer is stored first, so the BattleState and BattleLeftTime read next are
            // fresh.
            guildData.AsynicsBattleServerData(data);
            if (guildData.BattleState == GuildBattleState.War || guildData.BattleLeftTime > 0)
            {
                ShowForm(UIFormId.UIGuildBattleForm);
            }
            else
            {
                // Otherwise only a tip is shown, and no form opens.
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildBattleIsOver, true);
            }
        }
    }
}
