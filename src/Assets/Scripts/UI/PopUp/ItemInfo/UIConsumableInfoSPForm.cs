/*
 * Fills a read-only detail popup for a consumable that stands for either a pet or a treasure.
 * OnFormShow takes the item, a type flag and a config id from its parameters: type 0 takes the pet
 * path, and any other value takes the treasure path. Each path sets the name, the stars, the
 * attributes at maximum level and the skill rows. The pet path then loads a pet model
 * asynchronously, while the treasure path fills the treasure icon. The stored type tells
 * OnFormHide whether a pet model must be destroyed.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.Trump;
using Assets.Scripts.Core.Pools;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ItemInfo
{
    public class UIConsumableInfoSPForm : BaseForm
    {
        [SerializeField]
        private GameObject[] _stars;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _fightScore;
        [SerializeField]
        private Text _desc;
        [SerializeField]
        private Text _attribute1;
        [SerializeField]
        private Text _attribute2;

        [SerializeField]
        private AsynchronousImage[] _skillImages;
        [SerializeField]
        private Text[] _skillNames;
        [SerializeField]
        private Text[] _skillDescs;
        [SerializeField]
        private TrumpHub _treasureIcon;
        [SerializeField]
        private GameObject _petIcon;
        [SerializeField]
        private GameObject _3thSkill;
        /// <summary>
        /// Read again in OnFormHide; only 0 is tested, so any nonzero value counts as a treasure.
        /// </summary>
        private int _itemType;      //0:宠物 1：法宝

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The parameter order is fixed: [0] the item, [1] a boxed int type, [2] a config id.
            // These are direct casts, so a different type or a missing entry throws.
            ConsumableItem item = (ConsumableItem)param[0];
            _desc.text = item.Discribe;

            int type = _itemType = (int)param[1];
            // Exactly one of the two icons is visible for any type value.
            _treasureIcon.gameObject.SetActive(type != 0);
            _petIcon.SetActive(type == 0);
            if (type == 0)
            {
                PetConfig pet = PetConfig.Get((int)param[2]);
                _name.text = pet.Name;
                SetStar(pet.Star);

                CombatAttribute attr = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(pet.Attr);
                // Gives the attribute at maximum level: the base attribute plus the per-level
                // addition times MaxLevel. For example, MaxLevel 50 adds fifty times AttrAdd.
                CombatAttribute attrAdd = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(pet.AttrAdd) * pet.MaxLevel;
                attr.CombineAttribute(attrAdd);
                SetAttribute(attr);
                // attr comes from the pool and goes back to it only after SetAttribute has copied
                // its values into the texts.
                attr.Recycle();
                // Pets fill only skill rows 0 and 1, so the third row is hidden.
                _3thSkill.SetActive(false);

                // Skill is a JSON array of entries. Element 1 of each entry is a skill config id,
                // and the later elements are format arguments: the first skill uses one argument
                // and the second uses three.
                JsonData data = JsonMapper.ToObject(pet.Skill);
                SetSkill(0, pet.SkillIcon[0], pet.SkillName[0], string.Format(PetSkillConfig.Get((int)data[0][1]).Desc, (int)data[0][2]));
                SetSkill(1, pet.SkillIcon[1], pet.SkillName[1], string.Format(PetSkillConfig.Get((int)data[1][1]).Desc, (int)data[1][2], (int)data[1][3], (int)data[1][4]));
                
                int lastShowPet = pet.Model;
                // The callback shows the model only while the form canvas is still enabled and the
                // loaded id is the one requested. A load that finishes after the form has closed
                // therefore shows nothing.
                MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPetModel(lastShowPet, delegate(int modelid)
                {
                    if (FormCanvas.enabled && lastShowPet == modelid)
                    {
                        MonoBehaviourSingleton<ModelMaker>.Instance.ShowPet(modelid);
                    }
                });
            }
            else
            {
                TrumpConfig trump = TrumpConfig.Get((int)param[2]);
                _name.text = trump.Name;
                SetStar(trump.Star);

                CombatAttribute attr = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(trump.Attr);
                CombatAttribute attrAdd = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(trump.AttrAdd) * trump.MaxLevel;
                attr.CombineAttribute(attrAdd);
                SetAttribute(attr);
                attr.Recycle();
                // Treasures use the third skill row. The loop runs over data.Count entries, so
                // that count must not exceed the length of the skill arrays.
                _3thSkill.SetActive(true);

                JsonData data = JsonMapper.ToObject(trump.Skill);
                for (int i = 0; i < data.Count; i++)
                {
                    SetSkill(i, trump.SkillIcon[i], trump.SkillName[i], string.Format(TrumpSkillConfig.Get((int)data[i][1]).Desc, (int)data[i][2]));
                }

                _treasureIcon.SetTrump(trump.Id);
            }
        }

        /// <summary>
        /// Turns on the first star objects and turns off the rest. For example, star 3 with five
        /// objects shows 0 to 2 and hides 3 and 4. A value at or above the array length shows all
        /// stars.
        /// </summary>
        private void SetStar(int star)
        {
            for (int i = 0; i < _stars.Length; i++)
            {
                if (i < star)
                {
                    _stars[i].SetActive(true);
                }
                else
                {
                    _stars[i].SetActive(false);
                }
            }
        }

        private void SetAttribute(CombatAttribute attr)
        {
            _fightScore.text = GradeManager.GradeCombatArritbute(attr).ToString();
            _attribute1.text = attr.GetTrumpString1();
            _attribute2.text = attr.GetTitleString2();
        }

        private void SetSkill(int index, int iconId, string name, string desc)
        {
            _skillNames[index].text = name;
            _skillDescs[index].text = desc;
            _skillImages[index].SetImage(iconId);
        }

        /// <summary>
        /// Only the pet path created a model, so only that path destroys it. The treasure icon's
        /// children are cleared for both types.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();
            if (_itemType == 0)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.DestroyPet();
            }
            _treasureIcon.ClearChild();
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
