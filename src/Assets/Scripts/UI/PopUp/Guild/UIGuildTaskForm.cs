/*
 * Shows the guild task list, with one row for each entry in GuildTaskConfig and each row's
 * progress taken from the server. Showing the form blocks touch and requests the task data; the
 * callback unblocks touch and first creates any missing rows. It then gives row i the i-th config
 * key and its point count, and finally moves finished tasks to the bottom. _guildTaskItems is kept
 * in the same order as the rows under _guildTaskParent, so list position and on-screen position
 * match.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using DG.Tweening;
using JetBrains.Annotations;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.UI.PopUp.Boss;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.PopUp.Arena;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildTaskForm : BaseForm
    {
        [Header("工会任务")]
        [SerializeField]
        private GuildTaskItem _guildTaskItem;
        [SerializeField]
        private Transform _guildTaskParent;
        /// <summary>
        /// Row pool whose first entry is the serialized template row; Init adds it, so the pool
        /// starts with one row.
        /// </summary>
        private List<GuildTaskItem> _guildTaskItems = new List<GuildTaskItem>();

        public override void Init()
        {
            base.Init();
            _guildTaskItems.Add(_guildTaskItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowGuildTask();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch(button.name)
            {
                case "Close": CloseForm(); break;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
        }

        private void ShowGuildTask()
        {
            DisableFormTouch();
            // Touch stays disabled until GuildTaskServerBack runs, which stops taps while the
            // request is pending.
            ConnectServer.Instance.GetGuildTask(GuildTaskServerBack);
        }

        private void GuildTaskServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            // On any non-zero code an error tip is shown and the form closes, so no rows are built
            // from failed data.
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
                return;
            }
            var configCount = GuildTaskConfig.GetKeys().Length;
            var itemCount = _guildTaskParent.childCount;
            // Only the shortfall is created. For example, with 1 existing child and 5 config keys,
            // 4 rows are instantiated.
            for (int i = itemCount; i < configCount; i++)
            {
                _guildTaskItems.Add(Instantiate(_guildTaskItem, _guildTaskParent));
            }

            for (int i = 0; i < _guildTaskParent.childCount; i++)
            {
                var item = _guildTaskItems[i];
                if (item != null)
                {
                    var pointCount = 0;
                    var itemKey = GuildTaskConfig.GetKeys()[i];
                    // The data maps task keys, as strings, to point counts. A key the server omits
                    // keeps a count of 0.
                    if (data.Keys.Contains(itemKey.ToString()))
                    {
                        pointCount = (int)data[itemKey.ToString()];
                    }
                    
                    item.Init(itemKey, pointCount);
                }
            }
            // Walking backwards lets a finished row be removed and re-added at the end without
            // being visited twice, because later rows shift down into positions already checked.
            // The row is moved in both the hierarchy and the list so that the two orders stay in
            // step.
            for (int i = _guildTaskItems.Count - 1; i >= 0; i--)
            {
                var item = _guildTaskItems[i];
                if (item.IsFinished)
                {
                    item.transform.SetAsLastSibling();
                    _guildTaskItems.Remove(item);
                    _guildTaskItems.Add(item);
                }
            }
        }
    }
}
