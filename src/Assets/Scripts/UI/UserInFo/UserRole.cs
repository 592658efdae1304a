/*
 * Shows the selected player's role panel. It shows eight equipment icons filled from the player's
 * slots and preloads the suit model and the equipped pet's model. Each model is displayed through
 * ModelMaker only if, when its load completes, it is still the one requested and the panel is
 * still active. ShowRoleUI has to run before CloseUI, because the icon list is built on its first
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.UI.PopUp.UserCheck;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.UI.Forms.Role;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.UserInFo;
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Core.Player;

namespace Assets.Scripts.UI.UserInFo
{
    public class UserRole : MonoBehaviour
    {
        UserSelectBar roleSelectBar;

        public GameObject RoleModelImage;

        public EquipmentIcon EquipmentItem;
        public Transform ParentTransform;

        private List<EquipmentIcon> _equipmentIcons;

        int _modelId = 0;

        /// <summary>
        /// Holds the pet model id requested last, so a callback for an older request can tell it is
        /// out of date.
        /// </summary>
        int _lastShowPetId = -1;

        public void Init()
        {
            // The template icon plus seven clones gives the eight icons that RefreshSlot and
            // ResetSlot index.
            _equipmentIcons = new List<EquipmentIcon>(8);
            _equipmentIcons.Add(EquipmentItem);
            for (int i = 1; i < 8; i++)
            {
                _equipmentIcons.Add(Instantiate(EquipmentItem, ParentTransform));
            }
        }

        public void ShowRoleUI(UserSelectBar _roleSelectBar)
        {
            transform.gameObject.SetActive(true);
            // A single child is taken as the state before the clones exist. Each clone is added
            // under ParentTransform, so later calls skip Init.
            if (ParentTransform.childCount == 1)
            {
                Init();
            }
            roleSelectBar = _roleSelectBar;
            RefreshSlot();

            _modelId = roleSelectBar.CurrentPlayer.RoleData.GetSuitModelId();
            ResourcesManager.Instance.PreloadPlayerModel(_modelId, OnModelLoaded);

            if (roleSelectBar.CurrentPlayer.PlayerData.EquipedPetId > 0)
            {
                int petId = roleSelectBar.CurrentPlayer.PlayerData.EquipedPetId;
                int modelId = PetConfig.Get(petId).Model;
                // The model id is stored, not the pet id, because the load callback receives a
                // model id.
                _lastShowPetId = modelId;
                if (!ModelMaker.Instance.IsPetShowingInModelShow(modelId))
                {
                    ResourcesManager.Instance.PreloadPetModel(modelId, (int id) =>
                   {
                       // The pet is skipped if the select bar has been closed or a different pet
                       // was requested meanwhile.
                       if (roleSelectBar.isActiveAndEnabled && _lastShowPetId == id)
                       {
                           // The label combines the pet's value from PetData, the level string,
                           // and the name coloured by the quality that matches its Star.
                           string petName = roleSelectBar.CurrentPlayer.PlayerData.PetData[petId] + GameConst.StringLevel + " " + QualityColor.TransToColor
                           (PetConfig.Get(petId).Name, (ItemQuality)PetConfig.Get(petId).Star);
                           ModelMaker.Instance.ShowPetInModelShow(id, new Vector3(-0.55f, 0, 0.1f), 0, petName);
                       }
                   });
                }
            }
        }

        void OnModelLoaded(int modelId)
        {
            // Ignores loads for a model that is no longer current, and shows nothing unless the
            // user-check form's canvas is enabled.
            if(modelId == _modelId &&
                UIManager.Instance.GetForm(UIFormId.UIUserCheckForm).FormCanvas.enabled)
                ModelMaker.Instance.ShowModel(roleSelectBar.CurrentPlayer.RoleData, DarkAnimationState.ShowPose, true);
        }

        void RefreshSlot()
        {
            PlayerEquipmentSlot playerEquipmentSlots = roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots;
            for (int i = 0; i < 8; i++)
            {
                // Assumes the slot list holds at least eight entries. The action button is hidden
                // on every icon.
                _equipmentIcons[i].Init(playerEquipmentSlots.Slots[i],true);
                _equipmentIcons[i].ShowButton = false;
            }
        }

        public void CloseUI()
        {
            ResetSlot();
        }

        void ResetSlot()
        {
            // All icons are cleared first, then their particles are hidden in a second pass.
            for (int i = 0; i < 8; i++)
            {
                _equipmentIcons[i].Clear();
            }
            for (int i = 0; i < 8; i++)
            {
                _equipmentIcons[i].HideParticle();
            }
        }
    }
}
