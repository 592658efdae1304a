/*
 * Shows one guild ranking board, chosen by an int type given as the first show parameter, together
 * with the player's own guild. The type sets the title and is sent with the player's guild id. The
 * answer's 'd' fills one GuildRankItem per guild, and 'm' fills the own-guild row.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 公会排行榜（点击榜首打开）：该榜的公会列表与本公会的名次
    /// </summary>
    public class UIGuildRankForm : BaseForm
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private GuildRankItem _rankItem;
        [SerializeField] private GuildRankItem _myGuildItem;

        private readonly List<GuildRankItem> _rankItems = new List<GuildRankItem>();
        private int _type;

        public override void Init()
        {
            base.Init();
            _rankItems.Add(_rankItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Must be a boxed int. It is kept because each row's Init also needs it.
            _type = (int)param[0];
            _titleText.text = GameConst.GetGuildRankTittle(_type);
            DisableFormTouch();
            ConnectServer.Instance.GetGuildRankList(_type, MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData.GuildId, RankListServerBack);
        }

        private void RankListServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
                return;
            }
            JsonData list = data["d"];
            ShowListItems(_rankItems, _rankItem, list.Count, (item, i) => item.Init(_type, list[i]));
            // The own-guild row is shown and filled only when m[0] is above zero; zero or less
            // hides it.
            _myGuildItem.gameObject.SetActive((int)data["m"][0] > 0);
            if ((int)data["m"][0] > 0)
            {
                _myGuildItem.InitMyGuild(_type, data["m"]);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            if (button.name == "Close")
            {
                CloseForm();
            }
        }
    }
}
