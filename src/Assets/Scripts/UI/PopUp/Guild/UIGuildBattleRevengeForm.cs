/*
 * Lists the guilds offered for revenge. Each show disables touch and requests the enemy list from
 * the server. The callback grows a pool of item views cloned from the serialized template and
 * hides the surplus views. It then initialises one view per entry with this form and shows the
 * empty marker when there are no entries or the data is null.
 */
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBattleRevengeForm : BaseForm
    {
        [SerializeField]
        private Transform _listParent;

        [SerializeField]
        private GuildRevengeItem _item;

        [SerializeField]
        private GameObject _noGuild;

        /// <summary>
        /// Pool of item views whose first entry is the serialized template, added in Init.
        /// </summary>
        private List<GuildRevengeItem> _items = new List<GuildRevengeItem>();

        public override void Init()
        {
            base.Init();
            _items.Add(_item);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            DisableFormTouch();
            ConnectServer.Instance.GetGuildEnemies(ServerDataBack);
        }

        private void ServerDataBack(int code,JsonData jsonData)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            if(jsonData!=null)
            {
                // Example: with one pooled view and three entries, two clones are added; a later
                // reply with one entry hides views 1 and 2 and keeps them for reuse.
                for (int i = _items.Count; i < jsonData.Count; i++)
                {
                    _items.Add(Instantiate(_item, _listParent));
                }
                for (int i = jsonData.Count; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < jsonData.Count; i++)
                {
                    _items[i].gameObject.SetActive(true);
                    _items[i].Init(jsonData[i],this);
                }
                // An empty array reaches here with every view hidden, so only the empty marker
                // shows.
                _noGuild.SetActive(jsonData.Count <= 0);
            }else
            {
                // Null data hides every pooled view, including the template.
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
                _noGuild.SetActive(true);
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

                default:
                    break;
            }
        }
    }
}
