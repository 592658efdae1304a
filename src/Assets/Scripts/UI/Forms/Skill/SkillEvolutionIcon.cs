/*
 * Draws one evolution node of a skill: the branch's name and icon for the role's occupation with a
 * "+level" suffix, and a material picked by whether the role already owns that level. Clicks pass
 * the node's branch and level to the parent form.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using LitJson;

namespace Assets.Scripts.UI.Forms.Skill
{
    public class SkillEvolutionIcon : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _skillIcon;
        [SerializeField]
        private Text _skillName;

        private RoleData _roleData;
        private int _skillId;
        private int _skillIndex;
        private int _evolutionIndex;
        private int _evolutionLv;
        private UISkillEvolutionForm _parentForm;

        // Use this for initialization
        public void Init(RoleData role, int skillId, int evoIndex, int evoLv, UISkillEvolutionForm form = null)
        {
            _roleData = role;
            _skillId = skillId;
            // The slot index comes from the last two digits of the skill id, e.g. 203 gives 203 %
            // 100 - 1 = 2.
            _skillIndex = _skillId % 100 - 1;
            _evolutionIndex = evoIndex;
            _evolutionLv = evoLv;
            _parentForm = form;

            SkillAdaptUpgradeConfig config = SkillAdaptUpgradeConfig.Get(skillId);
            int skillAdaptId = (int)JsonMapper.ToObject(config.Adapt)[evoIndex];
            SkillAdaptConfig adaptConfig = SkillAdaptConfig.Get(skillAdaptId);
            // Name and icon lists are indexed by occupation minus one, so occupation values start
            // at 1.
            _skillName.text = adaptConfig.NameList[(int)_roleData.RoleOccupation - 1] + "+" + evoLv;
            _skillIcon.SetImage(adaptConfig.IconList[(int)_roleData.RoleOccupation - 1]);
            this._skillIcon.material = MonoBehaviourSingleton<MaterialManager>.Instance.
                GetUIMaterial(_roleData.SkillsEvolution[_skillIndex][evoIndex] >= evoLv);
        }

        /// <summary>
        /// Re-runs Init with the stored arguments so the material follows changed role data, and
        /// returns this so callers can chain OnClick.
        /// </summary>
        public SkillEvolutionIcon Refresh()
        {
            this.Init(_roleData, _skillId, _evolutionIndex, _evolutionLv, _parentForm);

            return this;
        }

        public void OnClick()
        {
            _parentForm.ShowEvolutionSkillInfo(_evolutionIndex, _evolutionLv);
        }
    }
}
