/*
 * Character screen for the role chosen in the shared role select bar, showing eight equipment slot
 * icons, four special rings, combat power, title, reincarnation level, king weapon level and a 3D
 * model with the equipped pet. Init builds the eight EquipmentIcon instances once. OnFormShow
 * opens the select bar, subscribes to role and combat-power changes and calls ResetFormShow, and
 * OnFormHide undoes each of these. The "CA" button runs ChangeAllEquip, which collects one best
 * item per slot into three parallel lists, sends them to the server, and applies them locally only
 * in ChangeAllEquipCallBack. The equip-all and equipment-making red dots are recomputed after each
 * refresh.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Customs.RoleBar;
using LitJson;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.PopUp;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.UI.PopUp.PlayerTitle;

namespace Assets.Scripts.UI.Forms.Role
{
    public class UIRoleForm : BaseForm
    {
        /// <summary>
        /// The attribute only adds inspector spacing; _roleSelectBar is not serialized and is
        /// fetched from the select bar form on first show.
        /// </summary>
        [SpaceAttribute(10)]

        private RoleSelectBar _roleSelectBar;

        public GameObject ModelImage;

        public Text CombatPowerText;

        public EquipmentIcon EquipmentItem;

        public Transform ParentTransform;

        /// <summary>
        /// Icon i shows EquipmentSlots.Slots[i]; after Init the list holds eight icons, which the
        /// fixed loops of eight rely on.
        /// </summary>
        private List<EquipmentIcon> _equipmentIcons;

        [SerializeField]
        private TitleHub titleHub;

        [SerializeField]
        private SpecialRingIcon[] _specialRings;

        [SerializeField] private Text RebornLv;

        [SerializeField] private GameObject RebornLvObtain;

        [SerializeField] private GameObject _buttonDot;
        [SerializeField] private GameObject _makeEquipDot;

        [SerializeField] private GameObject _godWeaponGo;
        [SerializeField] private Image _godWeaponImage;
        [SerializeField] private Text _godWeaponLvText;

        public override void Init()
        {
            base.Init();
            _equipmentIcons = new List<EquipmentIcon>(8);
            _equipmentIcons.Add(EquipmentItem);

            // The serialized EquipmentItem serves as slot 0, and seven clones under
            // ParentTransform become slots 1 to 7.
            for (int i = 1; i < 8; i++)
            {
                _equipmentIcons.Add(Instantiate(EquipmentItem, ParentTransform));
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowForm(UIFormId.UIRoleSelectBar);

            if (_roleSelectBar == null)
            {
                // Fetched once and cached; this works because UIRoleSelectBar was shown just
                // above.
                _roleSelectBar = ((UIRoleSelectBar)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRoleSelectBar)).SelectBar;
            }
            MonoBehaviourSingleton<PlayerController>.Instance.OnCombatPowerChanged += UpdateCombatPower;
            _roleSelectBar.OnSelectRoleChange += OnRoleChange;

            // The text is set only above level zero; ResetFormShow hides RebornLvObtain otherwise.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel > 0)
            {
                RebornLv.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel.ToString();
            }

            ModelImage.SetActive(true);

            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.ChangeEquipment))
            {
                // Loads step 2 of the ChangeEquipment tutorial, whose completion runs
                // ChangeAllEquip.
                MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.ChangeEquipment, 2, ChangeAllEquip);
            }

            if (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIReplaceEquipForm) != null)
            {
                CloseForm(UIFormId.UIReplaceEquipForm);
            }
            // Passing false skips refreshing the select bar's role icons.
            ResetFormShow(false);
        }

        public void ResetFormShow(bool init = false)
        {
            if (init)
            {
                _roleSelectBar.RefreshRoleIcons();
            }
            _roleSelectBar.ResetBar(Occupation.None);
            // OnRoleChange is called directly for the bar's current player after ResetBar instead
            // of waiting for the selection event.
            OnRoleChange(_roleSelectBar.CurrentPlayer.RoleOccupation);
            UpdateCombatPower();
            
            titleHub.CacheGameObject.SetActive(true);
            titleHub.SetTitle(_roleSelectBar.CurrentPlayer.PlayerData.MainTitleId, (int)_roleSelectBar.CurrentPlayer.PlayerData.PlayerLevel);
            RebornLvObtain.SetActive(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel > 0);
            // Must follow OnRoleChange, because it reads the red dots that RefreshSlot just set on
            // the icons.
            CheckHeroEquipRed();
        }

        /// <summary>
        /// The equip-all button dot is on when any of the eight icons shows its red dot, that is,
        /// when any slot has an inventory candidate.
        /// </summary>
        private void CheckHeroEquipRed()
        {
            _roleSelectBar.RefreshRoleDot();
            CheckHeroRedquipDot();
            for (int i = 0; i < _equipmentIcons.Count; i++)
            {
                if (_equipmentIcons[i].RedDotGameObject.activeSelf)
                {
                    _buttonDot.SetActive(true);
                    return;
                }
            }
            _buttonDot.SetActive(false);
        }

        private void CheckHeroRedquipDot()
        {
            // Below the opening level from SysOpenLvConfig entry 22, the making dot is always off.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < SysOpenLvConfig.Get(22).OpenLv)
            {
                _makeEquipDot.SetActive(false);
                return;
            }

            var slots = _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.Slots;
            for (int i = 0; i < slots.Count; i++)
            {
                // The dot turns on as soon as one slot of the current player reports
                // TargetRedEquipCanMake.
                if (slots[i].TargetRedEquipCanMake())
                {
                    _makeEquipDot.SetActive(true);
                    return;
                }
            }
            _makeEquipDot.SetActive(false);
        }

        private void OnRoleChange(Occupation occupation)
        {
            RefreshSlot();
            RefreshRings();
            UpdateCombatPower();
            ShowModel();
            
            CheckHeroEquipRed();

            // The attribute form is refreshed only while it is shown.
            UIRoleAttributeForm roleForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRoleAttributeForm) as UIRoleAttributeForm;
            if (roleForm != null)
            {
                roleForm.Refresh(_roleSelectBar.CurrentPlayer.MainPlayerStatus.ToString());
            }
            // The king weapon display is hidden at level 0; at level 3 the text reads "+3".
            _godWeaponGo.SetActive(_roleSelectBar.CurrentPlayer.RoleData.KingWeaponLevel > 0);
            if (_roleSelectBar.CurrentPlayer.RoleData.KingWeaponLevel > 0)
            {
                _godWeaponLvText.text = "+" + _roleSelectBar.CurrentPlayer.RoleData.KingWeaponLevel;
                // The sprite index is the occupation's numeric value minus one.
                _godWeaponImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetKingWeaponLvSprite((int)occupation - 1); 
            }
        }

        private void UpdateCombatPower()
        {
            CombatPowerText.text = _roleSelectBar.CurrentPlayer.MainPlayerStatus.CombatPower.ToString();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            titleHub.ClearChild();

            ModelImage.SetActive(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();

            ResetSlot();
            MonoBehaviourSingleton<PlayerController>.Instance.OnCombatPowerChanged -= UpdateCombatPower;
            _roleSelectBar.OnSelectRoleChange -= OnRoleChange;
            CloseForm(UIFormId.UIRoleSelectBar);
            // Particles go back to ParticleManager when the form hides; ResetSlot above has
            // already detached the slot handlers.
            for (int i = 0; i < 8; i++)
            {
                _equipmentIcons[i].HideParticle();
            }

            for (int i = 0; i < _specialRings.Length; i++)
            {
                _specialRings[i].HideEffect();
            }
        }

        public override void OnFormCover()
        {
            base.OnFormCover();

            // When another form covers this one, the title, model and slot icons are hidden and
            // the menu form is covered too; OnFormDiscover reverses each step.
            titleHub.CacheGameObject.SetActive(false);

            MonoBehaviourSingleton<ModelMaker>.Instance.HideModel();
            ModelImage.SetActive(false);
            ParentTransform.gameObject.SetActive(false);
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();

            titleHub.CacheGameObject.SetActive(true);

            // Reuses the model if ModelMaker still holds one, and otherwise builds it for the
            // current role.
            if (MonoBehaviourSingleton<ModelMaker>.Instance.HasModel())
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ReShowModel();
            }
            else
            {
                ShowModel();
            }
            ModelImage.SetActive(true);
            ParentTransform.gameObject.SetActive(true);
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();

            // Rings and dots are refreshed because a covering form may have changed them.
            RefreshRings();
            
            CheckHeroEquipRed();
        }

        /// <summary>
        /// Pet model id of the latest preload request; the callback compares against it so only the
        /// most recent request is displayed.
        /// </summary>
        private int _lastPetId;

        private void ShowModel()
        {
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowModel(_roleSelectBar.CurrentPlayer.RoleData, DarkAnimationState.ShowPose, true);

            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.EquipedPetId > 0)
            {
                int petId = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.EquipedPetId;
                int model = PetConfig.Get(petId).Model;
                // Nothing is preloaded when that pet model is already displayed.
                if (!MonoBehaviourSingleton<ModelMaker>.Instance.IsPetShowingInModelShow(model))
                {
                    _lastPetId = model;
                    MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPetModel(model ,(int id) =>
                    {
                         // Ignores callbacks that arrive after the canvas is hidden or after a
                         // newer preload replaced _lastPetId.
                         if (FormCanvas.isActiveAndEnabled && _lastPetId == id)
                         {
                            // The label combines the pet's level data, the level string and the
                            // pet name colored by its Star value cast to ItemQuality.
                            string lvStr = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PetData[petId].ToString() + GameConst.StringLevel + " "
                                + QualityColor.TransToColor(PetConfig.Get(petId).Name, (ItemQuality)PetConfig.Get(petId).Star);
                            MonoBehaviourSingleton<ModelMaker>.Instance.ShowPetInModelShow(id, new Vector3(-0.55f, 0f, 0.1f), 0, lvStr);
                         }
                    });
                }
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    ShowForm(UIFormId.UIMenuForm);
                    break;
                case "SA":
                    ShowForm(UIFormId.UIRoleAttributeForm, _roleSelectBar.CurrentPlayer.MainPlayerStatus);
                    break;
                case "CA":
                    TipControl.ISEQUIPCHANGE = true;
                    ChangeAllEquip();
                    break;
                case "Leader":
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UILeaderForm);
                    break;
                case "MakeEquip":
                    // The form stays open when the unlock check fails.
                    if (!SingletonObject<UIGotoManager>.Instance.CheckLvOpenWithTip(UnlockCheckType.RedEquipMake))
                    {
                        return;
                    }
                    // The occupation is read before CloseForm, so the making form opens for the
                    // role that was on screen.
                    Occupation occ = _roleSelectBar.CurrentPlayer.RoleOccupation;
                    CloseForm();
                    ShowForm(UIFormId.UIMakeEquipmentForm, occ);
                    break;
            }
        }

        private void ChangeAllEquip()
        {
            // Touch stays disabled until the server callback runs, or until the no-candidate
            // branch below re-enables it.
            DisableFormTouch();
            _slotTypes.Clear();
            _equipIds.Clear();
            _equipments.Clear();
            for (int i = 0; i < 8; i++)
            {
                Equipment bestEquip = _equipmentIcons[i].Slot.GetBestEquipInInventory();

                // Two ring slots can choose the same best ring. When an earlier slot already
                // claimed this one, it is briefly removed from inventory to find this slot's next
                // best, then added back.
                if (_equipmentIcons[i].Slot.GetEquipmentType() == EquipmentType.Ring && bestEquip != null && _equipments.Contains(bestEquip))
                {
                    //装备戒指
                    int index = _equipments.IndexOf(bestEquip);
                    EquipmentSlot orginalSlot = _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot((SlotType)_slotTypes[index]);
                    Equipment orginalEquipment = bestEquip;
                    MonoBehaviourSingleton<InventoryManager>.Instance.RemoveEquip(bestEquip);

                    bestEquip = _equipmentIcons[i].Slot.GetBestEquipInInventory();
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddEquipment(orginalEquipment);

                    // If the earlier ring slot already holds a ring and IsBetterEquipmentInSlot
                    // passes for that equipped ring, the claimed ring's entry is moved to this
                    // slot's type and nothing new is added for this slot.
                    if (orginalSlot.HasEquipment())
                    {
                        if (bestEquip == null)
                        {
                            if (_equipmentIcons[i].Slot.HasEquipment() && _equipmentIcons[i].Slot.IsBetterEquipmentInSlot(orginalSlot.EquipedEquipment))
                            {
                                _slotTypes[index] = (int)_equipmentIcons[i].Slot.Type;
                                continue;
                            }
                        }
                        else
                        {
                            if (_equipmentIcons[i].Slot.IsBetterEquipmentInSlot(orginalSlot.EquipedEquipment, bestEquip))
                            {
                                _slotTypes[index] = (int)_equipmentIcons[i].Slot.Type;
                                continue;
                            }
                        }
                    }
                }

                // Database ids already listed are skipped, so one item is never sent for two
                // slots; slots without a candidate add no entry.
                if (bestEquip != null && !_equipIds.Contains(bestEquip.DataBaseId))
                {
                    _slotTypes.Add((int)_equipmentIcons[i].Slot.Type);
                    _equipIds.Add(bestEquip.DataBaseId);
                    _equipments.Add(bestEquip);
                }
            }
            if (_equipIds.Count > 0)
            {
                // Sends the role's database id with the parallel id and slot-type arrays;
                // ChangeAllEquipCallBack applies the result.
                ConnectServer.Instance.GetRoleEquipS((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, _equipIds.ToArray(), _slotTypes.ToArray(), ChangeAllEquipCallBack);
            }
            else
            {
                EnableFormTouch();
                // The dots are recomputed only if the button dot was showing, since no candidate
                // was found.
                if (_buttonDot.activeSelf)
                {
                    CheckHeroEquipRed();
                }
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTFINDEQUIP);
                
                // With nothing to equip, the tutorial section completes here instead of reaching
                // step 3.
                if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.ChangeEquipment))
                {
                    CompleteTutorial();
                }
            }
        }

        /// <summary>
        /// Parallel lists: entry i in each describes one equip action. ChangeAllEquip fills them,
        /// and ChangeAllEquipCallBack consumes them and clears them whatever the code.
        /// </summary>
        List<int> _slotTypes = new List<int>(8);
        List<int> _equipIds = new List<int>(8);
        List<Equipment> _equipments = new List<Equipment>(8);

        private void ChangeAllEquipCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    // Items are equipped locally only after server success, in list order, then
                    // the slots and dots are redrawn.
                    for (int i = 0; i < _slotTypes.Count; i++)
                    {
                        _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot((SlotType)_slotTypes[i]).Equip(_equipments[i]);
                    }
                    RefreshSlot();
                    CheckHeroEquipRed();
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.RoleRed, false);
                    if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment)
                    {
                        MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshEquipDot();
                    }
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ShopRed, false);
                    break;
                // These three codes and 816 send the player back to login, with a network error or
                // session-invalid message.
                case 814:
                case 800:
                case 843:
                    ErrorCode.ErrorRefreshLogin(GameConst.StringNetConnectErr);
                    break;
                case 816:
                    ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_SESSION_INVALID);
                    break;
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }
            
            // Tutorial step 3 loads whatever the server answered.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.ChangeEquipment))
            {
                MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.ChangeEquipment, 3, CompleteTutorial);
            }

            _slotTypes.Clear();
            _equipIds.Clear();
            _equipments.Clear();
        }

        private void CompleteTutorial()
        {
            MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.ChangeEquipment);
            CloseForm();
            ShowForm(UIFormId.UIMainForm);
        }

        private void RefreshSlot()
        {
            // Reads Slots[0] to Slots[7] of the current player into the matching icons.
            for (int i = 0; i < 8; i++)
            {
                _equipmentIcons[i].Init(_roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.Slots[i]);
            }
        }

        private void ResetSlot()
        {
            for (int i = 0; i < 8; i++)
            {
                _equipmentIcons[i].Clear();
            }
        }

        private void RefreshRings()
        {
            // Rings[0] to Rings[3] feed the first four ring icons, so _specialRings needs at least
            // four entries.
            for (int i = 0; i < 4; i++)
            {
                _specialRings[i].Init(_roleSelectBar.CurrentPlayer.MainPlayerStatus.SpecialRingSlot.Rings[i]);
            }
        }
    }
}
