/*
 * Fills the skill panel for the selected role with one SkillItem per entry in the role's skill
 * levels. Each item is bound to the skill config looked up by slot number. Item views are pooled,
 * and the scene's template item is reused as the first slot.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.UserCheck;
using UnityEngine;

namespace Assets.Scripts.UI.UserInFo
{
    public class UserSkill : MonoBehaviour
    {
        private SkillConfig _skill;
        private SkillUpgradeConfig _skillUpdate;
        private RoleData roleData;
        public Transform SkillList;
        public SkillItem skillItem;
        private bool _init;
        private System.Collections.Generic.List<SkillItem> _skillItems = new System.Collections.Generic.List<SkillItem>();

        public void ShowSkill(UserSelectBar _roleSelectBar)
        {
            // Only the first call adds the template to the pool, as slot 0, so it is added once.
            if (!_init)
            {
                _skillItems.Add(skillItem);
                _init = true;
            }
            transform.gameObject.SetActive(true);
            roleData = _roleSelectBar.CurrentPlayer.RoleData;
            var count = roleData.SkillsLevel.Length;
            // Grows the pool up to the skill count and never shrinks it. For example, three skills
            // with one pooled item adds two clones under SkillList.
            for (int i = _skillItems.Count; i < count; i++)
            {
                _skillItems.Add(Instantiate(skillItem,SkillList));
            }

            for (int i = 0; i < count; i++)
            {
                // Slots are 1-based for skill ids and InitSkill, while the level and evolution
                // arrays are read at the 0-based index.
                _skill = SkillConfig.Get(_roleSelectBar.CurrentPlayer.GetSkillId(i+1)); 
                _skillItems[i].InitSkill(i+1,(short)roleData.SkillsLevel[i],roleData.SkillsEvolution[i],_skill);
            }
        }
    }
}
