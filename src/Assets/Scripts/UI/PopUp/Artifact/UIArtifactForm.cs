/*
 * Shows artifact training for the role chosen in the role select bar: the next weapon or suit that
 * role has not activated, its task progress, and an activate button. Refresh picks that artifact
 * from config for the current type and occupation, then asks the server for progress. GodInfoBack
 * shows one task bar per returned row and enables activation only when every shown task is
 * complete. Activation runs through Active and ActiveBack, which stores the returned active list
 * and calls Refresh to move on to the next artifact. The form opens the role select bar form on
 * show, listens to its role changes and closes it on hide, so those steps must stay paired.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs.RoleBar;
using Assets.Scripts.UI.Forms;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Artifact
{
    /// <summary>
    /// 天神训练（神兵/神装）：显示当前角色下一件未激活神器的任务，完成后激活
    /// </summary>
    public class UIArtifactForm : BaseFormWithHelp
    {
        /// <summary>
        /// These values are sent to the server as the artifact type, so Weapon goes as 1 and Suit
        /// as 2.
        /// </summary>
        public enum ArtifactType
        {
            Weapon = 1,
            Suit = 2
        }

        [SerializeField]
        private Toggle _weaponToggle;

        [SerializeField]
        private Toggle _suitToggle;

        [SerializeField]
        private Text _artifactNameText;

        [SerializeField]
        private ArtifactTaskBar[] _taskBars;

        [SerializeField]
        private GameObject _activeButton;

        [SerializeField]
        private GameObject _allActiveGameObject;

        private ArtifactType _type;

        private RoleSelectBar _roleSelectBar;

        /// <summary>
        /// 当前显示的（下一件未激活的）神器ID，0为全部已激活
        /// </summary>
        private int _artifactId;

        public override void Init()
        {
            base.Init();
            // Only the toggle being switched on changes the type; the one switched off is ignored.
            _weaponToggle.onValueChanged.AddListener(isOn => { if (isOn) OnTypeChange(ArtifactType.Weapon); });
            _suitToggle.onValueChanged.AddListener(isOn => { if (isOn) OnTypeChange(ArtifactType.Suit); });
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Without a parameter the form opens on weapons.
            _type = param != null && param.Length > 0 ? (ArtifactType)param[0] : ArtifactType.Weapon;
            ShowForm(UIFormId.UIRoleSelectBar);
            _roleSelectBar = ((UIRoleSelectBar)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRoleSelectBar)).SelectBar;
            // Unsubscribed in OnFormHide, so reopening the form does not stack handlers.
            _roleSelectBar.OnSelectRoleChange += OnRoleChange;
            _roleSelectBar.ResetBar();
            if (_type == ArtifactType.Weapon)
            {
                _weaponToggle.isOn = true;
            }
            else
            {
                _suitToggle.isOn = true;
            }
            // Needed even after setting a toggle, because assigning isOn a value it already has
            // raises no onValueChanged.
            Refresh();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _roleSelectBar.OnSelectRoleChange -= OnRoleChange;
            CloseForm(UIFormId.UIRoleSelectBar);
        }

        private void OnTypeChange(ArtifactType type)
        {
            _type = type;
            Refresh();
        }

        private void OnRoleChange(Occupation occupation)
        {
            Refresh();
        }

        /// <summary>
        /// 找到当前角色下一件未激活的神器并请求其任务进度
        /// </summary>
        private void Refresh()
        {
            RoleData roleData = _roleSelectBar.CurrentPlayer.RoleData;
            // A value of 0 marks that every artifact of the type is active, so config ids must be
            // positive.
            _artifactId = 0;
            string artifactName = string.Empty;
            if (_type == ArtifactType.Weapon)
            {
                // Takes the first entry the enumeration yields that matches the role's occupation
                // and is not yet active.
                foreach (KeyValuePair<int, GodWeaponConfig> pair in GodWeaponConfig.GetDictionary())
                {
                    if (pair.Value.Class == (int)roleData.RoleOccupation && !roleData.IsArtifactActive(pair.Key))
                    {
                        _artifactId = pair.Key;
                        artifactName = pair.Value.Name;
                        break;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, GodSuitConfig> pair in GodSuitConfig.GetDictionary())
                {
                    if (pair.Value.Class == (int)roleData.RoleOccupation && !roleData.IsSuitActive(pair.Key))
                    {
                        _artifactId = pair.Key;
                        artifactName = pair.Value.Name;
                        break;
                    }
                }
            }

            _artifactNameText.text = artifactName;
            _allActiveGameObject.SetActive(_artifactId == 0);
            // The button and task bars stay hidden until the server replies, so rows from the
            // previous artifact never show.
            _activeButton.SetActive(false);
            for (int i = 0; i < _taskBars.Length; i++)
            {
                _taskBars[i].gameObject.SetActive(false);
            }
            // With nothing left to activate, no request is sent and only the all-active marker
            // shows.
            if (_artifactId > 0)
            {
                DisableFormTouch();
                ConnectServer.Instance.GetGodInfo((int)_type, _artifactId, GodInfoBack);
            }
        }

        /// <summary>
        /// 任务进度：每项[任务ID, 当前进度, 目标]
        /// </summary>
        private void GodInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            // Starts true, so a reply with no rows also shows the activate button.
            bool allComplete = true;
            for (int i = 0; i < _taskBars.Length; i++)
            {
                // Bars past the reply's row count are hidden; e.g. three bars and two rows show
                // two bars, and the button turns on only if both are complete.
                bool show = i < jsonData.Count;
                _taskBars[i].gameObject.SetActive(show);
                if (show)
                {
                    // The progress value is parsed from its JSON text into a long, so it can go
                    // beyond the int range used for the other two fields.
                    _taskBars[i].Init((int)jsonData[i][0], long.Parse(jsonData[i][1].ToJson()), (int)jsonData[i][2], FormId);
                    allComplete &= _taskBars[i].IsComplete;
                }
            }
            _activeButton.SetActive(allComplete);
        }

        private void Active()
        {
            // Only the task bars shown for the current artifact take part.
            for (int i = 0; i < _taskBars.Length; i++)
            {
                if (_taskBars[i].gameObject.activeSelf)
                {
                    _taskBars[i].UseItem();
                }
            }
            DisableFormTouch();
            ConnectServer.Instance.GetGodActivate((int)_type, _artifactId, ActiveBack);
        }

        /// <summary>
        /// 激活返回：[该角色已激活的神兵或神装ID]
        /// </summary>
        private void ActiveBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            RoleData roleData = _roleSelectBar.CurrentPlayer.RoleData;
            if (_type == ArtifactType.Weapon)
            {
                // The reply replaces the role's stored active list for the current type before
                // artifact data is reloaded.
                roleData.SetActiveArtifact(jsonData);
            }
            else
            {
                roleData.SetActiveSuit(jsonData);
            }
            MonoBehaviourSingleton<DataManager>.Instance.LoadArtifactData();
            // Running Refresh again moves the form to the next inactive artifact or to the
            // all-active state.
            Refresh();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Active":
                    Active();
                    break;
                default:
                    // Other buttons are routed to the task bar that contains them.
                    ArtifactTaskBar taskBar = button.GetComponentInParent<ArtifactTaskBar>();
                    if (taskBar != null)
                    {
                        taskBar.GoActive();
                    }
                    break;
            }
        }
    }
}
