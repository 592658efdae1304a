/*
 * A timed prompt that offers to put a new piece of equipment into a slot. It takes the slot and
 * the equipment from param[0] and param[1], shows the item icon and a grade figure, and then, in
 * the StopCountTime override, sends an equip request to the server. On success it equips the item
 * locally and refreshes the role and shop red dots, and it closes in every case. While open, it
 * listens to UIManager.OnFormShow and closes itself when the role form opens. It removes that
 * handler in CloseForm, not in OnFormHide.
 */
using UnityEngine;
using Assets.Scripts.Core.Manager;
using LitJson;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using UnityEngine.UI;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp
{
	/// <summary>
	/// 装备替换UI
	/// </summary>
	public class UIReplaceEquipForm : BaseCountTimeForm
	{
		
		/// <summary>
		/// 等级Text
		/// </summary>
        [Space(10f)]
		[SerializeField]
		private Text _gradeText;
		
		/// <summary>
		/// 装备图标父容器
		/// </summary>
        [Space(10f)]
		[SerializeField]
		private Transform _equipmentParenTransform;
				
		/// <summary>
		/// 装备图标
		/// </summary>
		private DisplayRewardItemIcon _equipItemIcon;	

		/// <summary>
		/// 装备位置
		/// </summary>
		private EquipmentSlot _slot;

		/// <summary>
		/// 装备
		/// </summary>
		private Equipment _equipment;

		public override void OnFormShow(params object[] param)
		{
			// Set before base.OnFormShow, so the value is already 5 when the base call runs.
			DefaultTime = 5;
			base.OnFormShow(param);

			_slot = param[0] as EquipmentSlot;
			_equipment = param[1] as Equipment;

			// If either parameter is missing or has the wrong type, the form closes before
			// subscribing, so no handler is left behind.
			if (_slot == null || _equipment == null)
			{
				CloseForm();
				return;
			}

			_equipItemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_equipmentParenTransform);
			_equipItemIcon.Init(_equipment, ItemIconOption.ShowNameEnableTouch, ShowType.Display);
			if (_slot.HasEquipment())
			{
				var compareResult = _slot.CompareEquipInSlot(_equipment, _slot.EquipedEquipment);
				// The comparison result is shown when it is positive, and otherwise 1. A result of
				// 3 shows 3, while 0 or -2 shows 1.
				_gradeText.text = GameConst.StringEquipGrade + (compareResult > 0 ? compareResult : 1);
			}
			else
			{
				// An empty slot has nothing to compare against, so the item's combat power in that
				// slot is shown instead.
				_gradeText.text = GameConst.StringEquipGrade + _slot.EquipCombatPowerInSlot(_equipment);
			}

			MonoBehaviourSingleton<UIManager>.Instance.OnFormShow += OtherFormShow;
		}

		public override void OnFormHide()
		{
			base.OnFormHide();

			// Returns the pooled icon. The next show takes a fresh one from the pool.
			MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_equipItemIcon);
			_equipItemIcon = null;
		}

		private void OtherFormShow(UIFormId formId)
		{
			if (formId == UIFormId.UIRoleForm)
			{
				CloseForm();
			}
		}		
		
		protected override void StopCountTime()
		{
			// Touch and pending invokes are stopped first, so no further input or scheduled call
			// runs while the server request is in flight.
			DisableFormTouch();
			CancelInvoke();

			// The owning player is found by the slot's occupation, and that player's database id
			// is sent with the request.
			var playerId = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(_slot.SlotOccupation).RoleData.DataBaseId;
			ConnectServer.Instance.GetRoleEquip((int)playerId,_equipment.DataBaseId,(int)_slot.Type, ChangeEquipCallBack);
		}

		private void ChangeEquipCallBack(int code,JsonData jsonData)
		{
			if (code == 0)
			{
				// The item is equipped locally only after the server accepts. On any other code
				// the form just closes.
				_slot.Equip(_equipment);

				//角色界面通知刷新								
				MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.RoleRed, false);
				// The shop equipment dot is recomputed only while the shop data still reports
				// better equipment.
				if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment)
				{
					MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshEquipDot();
				}
				MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ShopRed, false);
			}
			CloseForm();
		}

		protected override void CloseForm()
		{
			base.CloseForm();
			MonoBehaviourSingleton<UIManager>.Instance.OnFormShow -= OtherFormShow;
		}
	}
}
