/*
 * Shows one guild chest's icon, quality frame, name and description, and optionally runs a
 * one-second countdown that changes the form's state. With only a chest id the form is a static
 * preview with a confirm button. With a callback and two times, TimeCount first counts down the
 * opening wait and then the remaining lifetime. It switches the button label through
 * RefreshOperationText, and it closes the form when the lifetime ends. OnClick runs the callback
 * only in the second phase, and OnFormHide stops the timer.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBoxInfoForm : BaseForm
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _quality;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _info;
        [SerializeField]
        private Text _operationText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Text _timeTip;
        private int _boxId;
        private Action _action;
        private int _leftTime;
        private int _overTime;
        private int _type;
        /// <summary>
        /// param[0] must be a boxed int chest id; optional param[1..3] are an Action and two int
        /// second counts, and all three are cast without checks.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _boxId = (int)param[0];
            GuildBattleChestConfig gcfg = GuildBattleChestConfig.Get(_boxId);
            _icon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(gcfg.Icon);
            _quality.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetQualitySprite((ItemQuality)gcfg.Grade);
            _info.text = gcfg.Desc;
            _name.text = gcfg.Name;
            // -1 matches neither label type, so the first RefreshOperationText call always writes
            // the button text.
            _type = -1;
            if (param.Length > 1)
            {
                _action = (Action)param[1];
                _leftTime = (int)param[2];
                _overTime = (int)param[3];
                // Delay 0 runs the first tick at once, so the displayed times start one second
                // below the values passed in.
                InvokeRepeating("TimeCount", 0, 1);
                _timeText.gameObject.SetActive(true);
                _timeTip.gameObject.SetActive(true);
            }
            else
            {
                _action = null;
                _leftTime = _overTime = 0;
                RefreshOperationText(0);
                _timeText.gameObject.SetActive(false);
                _timeTip.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Worked trace with leftTime 2 and overTime 5: ticks show 1 and 0 with the green opening
        /// tip, then 2 and 1 with the red disappearing tip, and the fifth tick closes the form.
        /// </summary>
        private void TimeCount()
        {
            // Both counts share one start point, because the lifetime also drops during the
            // opening wait.
            _overTime--;
            if (_leftTime > 0)
            {
                _leftTime--;
                RefreshOperationText(0);
                _timeText.text = GameConst.GetFormatTimeHourMinSecLit(_leftTime);
                _timeTip.text = string.Format(GameConst.StringGreenContent, GameConst.StringOpenInTip);
            }
            else if (_overTime > 0)
            {
                RefreshOperationText(1);
                _timeText.text = GameConst.GetFormatTimeHourMinSecLit(_overTime);
                _timeTip.text = string.Format(GameConst.StringRedContent, GameConst.StringDisappearedInTip);
            }
            else
            {
                CloseForm();
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildBoxDisappear, true);
            }
        }
        public override void OnFormHide()
        {
            base.OnFormHide();
            // Stops the repeating tick so a hidden form cannot close itself or pop the disappear
            // tip later.
            CancelInvoke("TimeCount");
        }
        private void RefreshOperationText(int type)
        {
            // The cache keeps the label from being rewritten on every tick; 0 gives the confirm
            // text and 1 gives the use text.
            if (_type != type)
            {
                _type = type;
                _operationText.text = type == 0 ? GameConst.StringConfirm : GameConst.StringUse;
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
                case "Sell":
                    // The callback runs only in the use phase (_type 1), and the form closes
                    // whichever phase it is in.
                    if (_type == 1 && _action != null)
                        _action();
                    CloseForm();
                    break;
            }
        }
    }
}
