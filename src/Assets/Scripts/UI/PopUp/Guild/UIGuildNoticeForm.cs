/*
 * Lists every GuildNoticeConfig key as a GuildNoticeBar and hands the chosen id back to the form
 * that asked. formIndex comes from the first show parameter and picks the receiver: 0, also the
 * default, refreshes UIGuildForm, and any other value refreshes UIGuildCreateForm. Each bar is
 * initialised with its key and this form. ChangeNoticeSuccess updates the receiver and then closes
 * the list.
 */
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 军团宣言选择：formIndex 0 修改本军团宣言(军团界面)，1 创建军团时选择(创建界面)
    /// </summary>
    public class UIGuildNoticeForm : BaseForm
    {
        [SerializeField] private GuildNoticeBar _noticeBar;
        [SerializeField] private Transform _noticeListParent;

        [HideInInspector]
        public int formIndex;

        private readonly List<GuildNoticeBar> _noticeBars = new List<GuildNoticeBar>();

        public override void Init()
        {
            base.Init();
            _noticeBars.Add(_noticeBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            formIndex = param != null && param.Length > 0 ? (int)param[0] : 0;
            // When there are more keys than bars, copies of the template are made under
            // _noticeListParent. Leftover bars from a longer list are hidden. This rebuilds the
            // list on every show without destroying anything.
            var keys = GuildNoticeConfig.GetKeys();
            for (int i = 0; i < keys.Length; i++)
            {
                if (i >= _noticeBars.Count)
                {
                    _noticeBars.Add(Instantiate(_noticeBar, _noticeListParent));
                }
                _noticeBars[i].gameObject.SetActive(true);
                _noticeBars[i].Init(keys[i], this);
            }
            for (int i = keys.Length; i < _noticeBars.Count; i++)
            {
                _noticeBars[i].gameObject.SetActive(false);
            }
        }

        public void ChangeNoticeSuccess(int noticeId)
        {
            if (formIndex == 0)
            {
                ((UIGuildForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIGuildForm)).RefreshGuildNotice(noticeId);
            }
            else
            {
                ((UIGuildCreateForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UICreateGuild)).RefreshGuildNotice(noticeId);
            }
            CloseForm();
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
