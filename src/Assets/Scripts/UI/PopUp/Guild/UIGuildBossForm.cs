/*
 * Lists guild bosses in config order and scrolls to one whose reward can be claimed. On show it
 * requests the bosses from the server. The callback reads the guild's current HP from "c" and the
 * boss rows from "d". It shows one more bar than the server has bosses, at least the configured
 * minimum and at most the configured boss count. Each bar is bound either to its server row or to
 * its config id alone, and the grid is sized to the bar count before the scroll is set. Bars are
 * pooled from a template and recycled on hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBossForm : BaseForm
    {
        [Header("工会Boss")]
        [SerializeField]
        private GuildBossBar _guildBossBarItem;

        [SerializeField]
        private GridLayoutGroup _guildBossParent;

        [SerializeField]
        private ScrollRect _guildScroll;

        private List<GuildBossBar> _guildBossBarList;

        public override void Init()
        {
            base.Init();
            // Capacity is the configured boss count, the most bars that can be shown; the scene
            // template is reused as the first bar.
            _guildBossBarList = new List<GuildBossBar>(GuildDungeonConfig.GetDictionary().Count);
            _guildBossBarList.Add(_guildBossBarItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowGuildBoss();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    this.CloseForm();
                    break;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            Recycle();
        }

        private void ShowGuildBoss()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildBosses(GuildBossServerBack);
        }

        private void GuildBossServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code == 0)
            {
                long guildCurHp = 0;
                if (data.Keys.Contains("c"))
                {
                    guildCurHp = Int64.Parse(data["c"].ToString());
                }
                if (data.Keys.Contains("d"))
                {
                    JsonData bossData = data["d"];
                    int nowBossInfoCount = bossData.Count;
                    int bossConfigCount = GuildDungeonConfig.GetDictionary().Count;
                    // E.g. with 10 configured bosses, a minimum of 4 and 2 server rows, max(4, 3)
                    // gives 4 bars; with 6 rows it gives 7.
                    int showItemCount = Mathf.Min(bossConfigCount,
                        Mathf.Max(GameConfig.GuildBossShowMinCount, nowBossInfoCount + 1));
                    for (int i = _guildBossBarList.Count; i < showItemCount; i++)
                    {
                        _guildBossBarList.Add(Instantiate(_guildBossBarItem, _guildBossParent.transform));
                    }
                    GuildDungeonConfig[] values = GuildDungeonConfig.GetValues();
                    for (int i = 0; i < showItemCount; i++)
                    {
                        // Bar i always shows config entry i; its server row is looked up by boss
                        // id, not by position.
                        JsonData bossDatas = GetServerBoss(bossData, values[i].Id);
                        if (bossDatas == null)
                        {
                            // A boss without server data gets true only when it is the last bar
                            // shown and more configured bosses follow; every other such bar gets
                            // false.
                            if (i == showItemCount - 1 && i < bossConfigCount - 1)
                            {
                                _guildBossBarList[i].Init(values[i].Id, guildCurHp, true);
                            }
                            else
                            {
                                _guildBossBarList[i].Init(values[i].Id, guildCurHp, false);
                            }
                        }
                        else _guildBossBarList[i].Init(bossDatas, guildCurHp);
                    }
                    // Grid height is bars × (cell height + vertical spacing), so the scroll range
                    // matches the content.
                    _guildBossParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(
                        RectTransform.Axis.Vertical, showItemCount * (_guildBossParent.cellSize.y + _guildBossParent.spacing.y));
                    int index = GetRewardsIndex(bossData);
                    if (index == -1)
                    {
                        // With no claimable reward, the list starts at the top (1) when everything
                        // fits in the minimum view, otherwise at the bottom (0).
                        _guildScroll.verticalNormalizedPosition = showItemCount <= GameConfig.GuildBossShowMinCount ? 1 : 0;
                    }
                    else
                    {
                        //获取的后方还有一倍可以看见
                        int num = showItemCount - index + 1;
                        // num counts the bars from the claimable one to the end, plus one. E.g. 7
                        // bars and index 1 give 7, above a minimum of 4, so the list goes to the
                        // top and shifts up one row to put that boss first. Index 5 gives 3, so
                        // the list just goes to the bottom.
                        if (num <= GameConfig.GuildBossShowMinCount)
                        {
                            _guildScroll.verticalNormalizedPosition = 0;
                        }
                        else
                        {
                            _guildScroll.verticalNormalizedPosition = 1;
                            _guildBossParent.transform.localPosition += new Vector3(0,(_guildBossParent.cellSize.y + _guildBossParent.spacing.y )* index);
                        }
                    }
                }

            }
            else
            {
                // On failure an error tip is shown and the form closes.
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
            }

        }

        /// <summary>
        /// Returns the first position i, below the server row count, whose configured boss reward
        /// can be claimed, or -1. It checks config entries by position, not the server rows.
        /// </summary>
        private int GetRewardsIndex(JsonData data)
        {
            int index = -1;
            GuildDungeonConfig[] values = GuildDungeonConfig.GetValues();
            for (int i = 0; i < data.Count; i++)
            {
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData.CanGetBossReward(values[i].Id))
                {
                    return i;
                }
            }
            return index;
        }

        /// <summary>
        /// Linear search on column 1 of each row; returns null when the boss has no server row.
        /// </summary>
        private JsonData GetServerBoss(JsonData serverBosses, int bossId)
        {
            for (int i = 0; i < serverBosses.Count; i++)
            {
                if ((int)serverBosses[i][1] == bossId)
                {
                    return serverBosses[i];
                }
            }
            return null;
        }

        private void Recycle()
        {
            for (int i = 0; i < _guildBossBarList.Count; i++)
            {
                _guildBossBarList[i].RecycleItems();
            }
        }
    }
}
