/*
 * A notice board shown at start. It takes a bool in param[0] that decides the follow-up, and a
 * JsonData array in param[1] of board config ids. Banners are shown one at a time: "Close" moves
 * to the next banner and closes after the last one, while "GoTo" closes and jumps to the banner's
 * configured page. The skip toggle stores today's day of the year under "showNotification". On
 * hide, the form releases every banner sprite and destroys itself. Closing then either opens the
 * offline reward form or sets IsAutoDefendReady.
 */
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;

namespace Assets.Scripts.UI.PopUp
{
    public class UIStartNotificationForm : BaseForm
    {
        /// <summary>
        /// Chooses the follow-up in CloseForm: the offline reward form when true, otherwise the
        /// auto-defend ready flag.
        /// </summary>
        private bool _showOfflineReward;

        [SerializeField]
        private AsynchronousImage _banner;
        [SerializeField]
        private Text _timeText;

        [SerializeField]
        private Toggle _skipToggle;

        [SerializeField]
        private GameObject _gotoButtonGameObject;

        private ActivityBoardConfig _config;

        private JsonData _jsonData;

        /// <summary>
        /// Index into _jsonData of the banner on screen. It is reset to 0 only in Init.
        /// </summary>
        private int _bannerIndex;

        public override void Init()
        {
            base.Init();
            // The toggle is on only when the stored value equals today's day of the year. The
            // default of -1 never matches, since DayOfYear runs from 1 to 366.
            _skipToggle.isOn = LocalDataBase.GetInt("showNotification", -1) == System.DateTime.Now.DayOfYear;
            _skipToggle.onValueChanged.AddListener(SkillChange);
            _bannerIndex = 0;
        }

        private void SkillChange(bool isOn)
        {
            // Turning the toggle on stores today's day, and turning it off stores -1.
            LocalDataBase.SetInt("showNotification", isOn ? System.DateTime.Now.DayOfYear : -1);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            _showOfflineReward = (bool)param[0];
            _jsonData = (JsonData)param[1];

            Refresh();
        }

        private void Refresh()
        {
            // Each element of _jsonData is a config id that is looked up in ActivityBoardConfig.
            _config = ActivityBoardConfig.Get((int)_jsonData[_bannerIndex]);
            _banner.SetImage(_config.Banner, 0);
            // The jump button appears only when JumpTo is positive.
            _gotoButtonGameObject.SetActive(_config.JumpTo>0);
            _timeText.text = _config.TimeDesc;
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            // Releases the sprite for every banner in the list, including any that were never
            // reached.
            for (int i = 0; i < _jsonData.Count; i++)
            {
                MonoBehaviourSingleton<SpriteManager>.Instance.RemoveSprite(ActivityBoardConfig.Get((int)_jsonData[i]).Banner);
            }
            MonoBehaviourSingleton<UIManager>.Instance.DestoryForm(FormId);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    // With 3 banners, "Close" moves from 0 to 1 and then to 2. At index 2 it
                    // closes the form.
                    if (_bannerIndex < _jsonData.Count-1)
                    {
                        _bannerIndex++;
                        Refresh();
                    }
                    else
                    {
                        CloseForm();
                    }
                    break;
                case "GoTo":
                     // The form is closed first, so the CloseForm follow-up runs before the page
                     // jump opens.
                     CloseForm();
                    SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_config.JumpTo);
                    break;
            }
        }
        protected override void CloseForm()
        {
            base.CloseForm();
            if (_showOfflineReward)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIOfflineRewardForm);
            }
            else
            {
                MonoBehaviourSingleton<DataManager>.Instance.IsAutoDefendReady = true;
            }
        }
    }
}
