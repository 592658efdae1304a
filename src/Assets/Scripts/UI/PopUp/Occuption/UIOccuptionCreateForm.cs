/*
 * Lets the player recruit an occupation that is not yet active and choose its look while
 * previewing the model. OnFormShow resets the occupation icons and hands the first inactive
 * occupation to every icon. OnOccupationChange lists that occupation's suits on the toggles and
 * shows the default look, and OnSuitChange switches the preview to a suit. _occupation, _suitIds
 * and _suitIndex are shared by these methods and read by the Create button, which sends the
 * occupation and the chosen suit id, or 0 for the default look.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Occuption
{
    /// <summary>
    /// 招募新职业：选择未激活的职业和神装外观，预览模型后招募
    /// </summary>
    public class UIOccuptionCreateForm : BaseForm
    {
        [SerializeField]
        private OccuptionChooseIcon[] _occuptionIcons;

        [SerializeField]
        private OccuptionSuitToggle[] _suitToggles;

        [SerializeField]
        private Text _occuptionNameText;

        [SerializeField]
        private GameObject _modelImageGameObject;

        private Occupation _occupation;

        /// <summary>
        /// 当前职业可选的神装
        /// </summary>
        private readonly List<int> _suitIds = new List<int>();

        /// <summary>
        /// -1 means the default look; any other value is an index into _suitIds.
        /// </summary>
        private int _suitIndex;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Cleared first, so Create does nothing if every unlocked occupation is already
            // active.
            _occupation = Occupation.None;
            for (int i = 0; i < _occuptionIcons.Length; i++)
            {
                _occuptionIcons[i].Init();
            }
            var activeOccuptions = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption;
            // Scans occupations from the one after None up to the unlocked count and stops at the
            // first one not yet active.
            for (int i = (int)Occupation.None + 1; i <= GameConfig.UnlockedOccuptionCount; i++)
            {
                if (!activeOccuptions.Contains((Occupation)i))
                {
                    for (int j = 0; j < _occuptionIcons.Length; j++)
                    {
                        // Every icon is given the same chosen occupation.
                        _occuptionIcons[j].OnToggleChange((Occupation)i);
                    }
                    break;
                }
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // The preview model and its image are torn down so the next show starts empty.
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();
            _modelImageGameObject.SetActive(false);
        }

        /// <summary>
        /// 选择职业：列出该职业的神装外观
        /// </summary>
        public void OnOccupationChange(Occupation occupation)
        {
            _occupation = occupation;
            _occuptionNameText.text = RoleClassConfig.Get((int)occupation).Name;
            _suitIds.Clear();
            // Suits are collected in the order the dictionary yields them, and that order sets the
            // toggle order.
            foreach (KeyValuePair<int, GodSuitConfig> pair in GodSuitConfig.GetDictionary())
            {
                if (pair.Value.Class == (int)occupation)
                {
                    _suitIds.Add(pair.Key);
                }
            }
            for (int i = 0; i < _suitToggles.Length; i++)
            {
                // Toggles beyond the suit count are hidden; e.g. two suits and four toggles leave
                // the last two off.
                _suitToggles[i].gameObject.SetActive(i < _suitIds.Count);
                if (i < _suitIds.Count)
                {
                    _suitToggles[i].RefreshSuit(i, _suitIds[i]);
                }
            }
            _suitIndex = -1;
            ShowModel(0);
        }

        /// <summary>
        /// 选择神装外观
        /// </summary>
        public void OnSuitChange(int suitIndex)
        {
            // Toggle index k maps to preview index k + 1, which keeps preview 0 free for the
            // default look.
            ShowModel(suitIndex + 1);
        }

        /// <summary>
        /// 预览模型，0为职业默认外观，否则为第index个神装
        /// </summary>
        private void ShowModel(int index)
        {
            // Example: index 0 gives -1 and the class default model and weapon; index 2 gives 1,
            // the second collected suit.
            _suitIndex = index - 1;
            RoleClassConfig classConfig = RoleClassConfig.Get((int)_occupation);
            int modelId = classConfig.DefaultModel;
            int weaponId = classConfig.DefaultWeapon;
            if (_suitIndex >= 0)
            {
                GodSuitConfig suitConfig = GodSuitConfig.Get(_suitIds[_suitIndex]);
                modelId = suitConfig.SuitModel;
                weaponId = suitConfig.WeaponModel;
            }
            _modelImageGameObject.SetActive(true);
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowModel(_occupation, modelId, weaponId, 0);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Create":
                    if (_occupation != Occupation.None)
                    {
                        DisableFormTouch();
                        // Sends the selected suit's id, or 0 when the default look is chosen.
                        ConnectServer.Instance.GetRoleRecruit((int)_occupation, _suitIndex >= 0 ? _suitIds[_suitIndex] : 0, RecruitBack);
                    }
                    break;
            }
        }

        private void RecruitBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveNewOccuption(jsonData);
            // A successful recruit clears the local comrade red dot before the form closes.
            MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ComradeRed, false);
            CloseForm();
        }
    }
}
