/*
 * Fills one skill row of a trump from config.Skill, a JSON array read at the given index. The name
 * and icon come from SkillName and SkillIcon at that same index. Open rows show a green active
 * label. Closed rows show a red label built from entry[0] and a grayed description.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class TrumpSkillItem : MonoBehaviour
    {
        public Text SkillName;
        public AsynchronousImage SkillIcon;
        public Text SkillDes;
        public void Init(TrumpConfig config, bool open, int index)
        {
            string name = config.SkillName[index];
            JsonData skillInfo = JsonMapper.ToObject(config.Skill)[index];
            if (open)
            {
                SkillName.text = name + string.Format(GameConst.StringGreenContent, "(" + GameConst.StringHasActive + ")");
            }
            else
            {
                SkillName.text = name + string.Format(GameConst.StringRedContent, string.Format(GameConst.StringUpgradeCanActive, skillInfo[0]));
            }
            SkillIcon.SetImage(config.SkillIcon[index]);
            // entry[1] picks the skill config, and entry[2] is placed in its description.
            string desc = string.Format(TrumpSkillConfig.Get((int)skillInfo[1]).Desc, (int)skillInfo[2]);
            SkillDes.text = open ? desc : string.Format(GameConst.StringGrayContent, desc);
            SkillIcon.material = MonoBehaviourSingleton<MaterialManager>.Instance.GetStencilMaterial(open);
        }
    }
}
