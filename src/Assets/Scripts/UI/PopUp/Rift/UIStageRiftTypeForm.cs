/*
 * Shows a popup for one rift stage and either enters it or sweeps it through the server.
 * OnFormShow must receive six arguments in a fixed order: stage, sweep flag, item flag, current
 * times, max times and game mode. It stores them in fields that the display, enter and sweep paths
 * all read. Confirm sends an enter request and switches game mode on success. Sweep spends every
 * remaining attempt in one request, then zeroes currentTimes and redraws the counters. OnFormHide
 * recycles the reward items so the next show starts empty.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Rift
{
	/// <summary>
	/// 界面
	/// </summary>
	public class UIStageRiftTypeForm : BaseForm
	{
		/// <summary>
		/// 奖励物品父节点
		/// </summary>
		[SpaceAttribute(10)]
		[SerializeField]
		public Transform RewardItemParent;
		/// <summary>
		/// 面板物品列表
		/// </summary>
		public RewardListBar RewardList;

		/// <summary>
		/// Reused across shows: RefreshRewardItem and OnFormHide clear it before it is refilled.
		/// </summary>
		private List<BaseItem> _reawardItems;

		/// <summary>
		/// 神域副本剩余挑战时间
		/// </summary>
		[SpaceAttribute(5)]
		[SerializeField]
		private Text _riftTimeText;
		/// <summary>
		/// 副本名字
		/// </summary>
		[SerializeField]
		private Text _stageNameText;
		/// <summary>
		/// 副本扫荡组件
		/// </summary>
		[SerializeField]
		private GameObject _sweepGameObject;
		/// <summary>
		/// 副本没有扫荡文本
		/// </summary>
		[SerializeField]
		private GameObject _sweepTipGameObject;
		/// <summary>
		/// 副本需求道具组件
		/// </summary>
		[SerializeField]
		private GameObject _itemGameObject;
		/// <summary>
		/// 道具图标
		/// </summary>
		[SerializeField]
		private Image _itemImage;
		/// <summary>
		/// 道具数量文本
		/// </summary>
		[SerializeField]
		private Text _needItemText;
		/// <summary>
		/// 扫荡次数文本
		/// </summary>
		[SerializeField]
		private Text _sweepNumText;
		/// <summary>
		/// 扫荡次数文本
		/// </summary>
		[SerializeField]
		private Text _sweepMaxNumText;
		/// <summary>
		/// 神域道具
		/// </summary>
		private ConsumableItem _consumableItem;
		/// <summary>
		/// 副本数据
		/// </summary>
		private RiftStage riftStage;
		/// <summary>
		/// 是否可以扫荡
		/// </summary>
		private bool isCanSweep;
		/// <summary>
		/// 是否需要道具
		/// </summary>
		private bool isNeedItem;
		/// <summary>
		/// 当前可挑战次数
		/// </summary>
		private int currentTimes;
		/// <summary>
		/// 最大挑战次数
		/// </summary>
		private int maxChallengeTimes;
		/// <summary>
		/// 奖励道具模型
		/// </summary>
		private int[] rewardData;
		/// <summary>
		/// 挑战游戏模式
		/// </summary>
		private GameMode riftGameMode;
		public override void Init()
		{
			base.Init();
			const int maxItemCount = 8;
			// Capacity is only a preallocation; longer drop lists still grow the list.
			_reawardItems = new List<BaseItem>(maxItemCount);


		}
		
		public override void OnFormShow(params object[] param)
		{
			
			base.OnFormShow(param);
			// Length > 5 means at least six arguments; anything shorter, or null, closes the form
			// at once.
			if (param != null && param.Length > 5)
			{
				// These are unboxing casts, so each argument must have exactly this type; a boxed
				// long in slot 3, for example, throws InvalidCastException.
				riftStage = (RiftStage)param[0];
				isCanSweep = (bool)param[1];
				isNeedItem = (bool)param[2];
				currentTimes = (int)param[3];
				maxChallengeTimes = (int)param[4];
				riftGameMode = (GameMode)param[5];
				// The sweep text and the stage view both read currentTimes, so the fields above
				// must be set first.
				RefreshSweepText();
				ShowRiftStage();
			}
			else
			{
				CloseForm();
			}
		}

		public override void OnFormHide()
		{
			base.OnFormHide();

			// Returns the reward entries to the list's pool and empties _reawardItems, leaving
			// nothing stale for the next OnFormShow.
			RewardList.RecycleItems(true);

			_reawardItems.Clear();
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);

			// Dispatch is by the clicked GameObject's name, so renaming a button in the scene
			// silently disables its action; other names fall through and do nothing.
			switch (button.name)
			{
				case "Close":
					{
						CloseForm();
					}
					break;
				case "Confirm":
					{
						EnterRift();
					}
					break;
				case "Sweep":
					{
						EnterSweep();
					}
					break;
			}
		}

		/// <summary>
		/// 进入副本
		/// </summary>
		private void EnterRift()
		{
            // If the game cannot change mode right now, no request is sent and only a tip is
            // shown.
            if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
			{
				// Touch stays disabled until EnterDungeonCallBack runs, which blocks repeated taps
				// from sending duplicate enter requests.
				DisableFormTouch();
				
				// RequestFight is paired with RequestFightBack at the start of the callback.
				MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
				ConnectServer.Instance.GetQuestEnter(riftStage.StageID, riftStage.riftType, EnterDungeonCallBack);
			}
			else
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_CANNOTSWITCH, false);
			}
		}
		/// <summary>
		/// 进入副本
		/// </summary>
		private void EnterDungeonCallBack(int code, JsonData jsonData)
		{
			// Touch and the fight request state are restored before the switch, so every result
			// code, including errors, unlocks the form.
			EnableFormTouch();
			MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
			switch (code)
			{
				case 0:
					{
						// On success, the reply's "t" value becomes the fight headers before the
						// mode switch that starts the fight.
						ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());


						MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
						MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetLastDungeon(riftStage.StageID);
                        
                        MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(riftGameMode);
					}
					break;
				// Code 840 shows the no-attempts tip.
				case 840:
					{
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES, false);
					}
					break;
				default:
					{
                            ErrorCode.ErrorTip(code);
                        Debug.LogError("Error:" + code);
					}
					break;
			}
		}

		/// <summary>
		/// 显示可扫荡副本数据
		/// </summary>
		private void ShowRiftStage()
		{
			_stageNameText.text = riftStage._stageName;
			// Shows remaining over maximum attempts, for example "3/5".
			_riftTimeText.text = $"{currentTimes}/{maxChallengeTimes}";
			_sweepGameObject.SetActive(isCanSweep);
			_sweepTipGameObject.SetActive(isCanSweep);
			_sweepTipGameObject.SetActive(false);
			_itemGameObject.SetActive(isNeedItem);
			if (isNeedItem)
			{
				_itemImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(ItemConfig.Get(1).ItemIcon);
				_consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(1);
				_needItemText.text = _consumableItem.CurrentAmount + "/" + 1;
			}
            // EquipRift stages skip the reward list, so it keeps whatever RewardList last held.
            if (riftStage.riftType != RiftType.EquipRift)
            {
                RefreshRewardItem();
            }
        }

		private void RefreshRewardItem()
		{
			// Each rift type reads its drop preview from its own config table, looked up by the
			// stage ID; unlisted types use DungeonItemConfig.
			switch (riftStage.riftType)
			{
				case RiftType.VipRift:
					{
						DungeonVipConfig vipConfig = DungeonVipConfig.Get(riftStage.StageID);
						rewardData = new int[vipConfig.ShowDrop.Length];
						rewardData = vipConfig.ShowDrop;
					}
					break;
				case RiftType.GodRift:
					{
						DungeonGoldConfig goldConfig = DungeonGoldConfig.Get(riftStage.StageID);
						rewardData = new int[goldConfig.ShowDrop.Length];
						rewardData = goldConfig.ShowDrop;
					}
					break;

                case RiftType.FeatherRift:
                    {
                        DungeonFeatherConfig goldConfig = DungeonFeatherConfig.Get(riftStage.StageID);
                        rewardData = new int[goldConfig.ShowDrop.Length];
                        rewardData = goldConfig.ShowDrop;
                    }
                    break;

                default:
					{
						DungeonItemConfig itemConfig = DungeonItemConfig.Get(riftStage.StageID);
						rewardData = new int[itemConfig.ShowDrop.Length];
						rewardData = itemConfig.ShowDrop;
					}
					break;
			}
			_reawardItems.Clear();
			// ShowDrop is a flat array read as consecutive pairs; [a, b, c, d] yields two items,
			// (a, b) and (c, d). With an odd length the last value is ignored, for example 5
			// values give 2 items.
			for (int i = 0; i < rewardData.Length / 2; i++)
			{
				_reawardItems.Add(ItemTransformer.TransformItem(rewardData[i * 2], rewardData[i * 2 + 1]));
			}
			RewardList.Init(_reawardItems);
		}

		/// <summary>
		/// 挑战扫荡
		/// </summary>
		private void EnterSweep()
		{
			// A sweep uses all currentTimes in one request; with none left it only shows a tip.
			if (currentTimes > 0)
			{
				ConnectServer.Instance.GetQuestSweep(riftStage.StageID, riftStage.riftType, currentTimes, SweepCallBack);
				DisableFormTouch();
			}
			else
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES, false);
			}
		}
		/// <summary>
		/// 进入扫荡回掉
		/// </summary>
		/// <param name="code"></param>
		/// <param name="jsonData"></param>
		private void SweepCallBack(int code, JsonData jsonData)
		{
			EnableFormTouch();
			switch (code)
			{
				case 0:
					{
						// On success, the items in the reply's "d" field are added to the
						// inventory.
						MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"]);
						// When "f" is present, the bag-full tip is shown and the mail red dot is
						// turned on.
						if (jsonData.Keys.Contains("f"))
						{
							MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL);
							MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotTip.RedDotType.MailRed, 1);
						}
						// Non-VIP rifts update the counts held by the open UIRiftTypeForm, if any;
						// VIP rifts reset the count on the stage object itself.
						if (riftStage.riftType != RiftType.VipRift)
						{
							UIRiftTypeForm form = (UIRiftTypeForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRiftTypeForm);
							if (form != null)
							{
								form.MinusChanllegeTimes(currentTimes);
							}
						}
						else
						{
							riftStage.RefreshRiftChanllengeTimes(0);
						}

						// All attempts were spent, so the counter and the sweep text drop to zero.
						currentTimes = 0;
						_riftTimeText.text = $"{currentTimes}/{maxChallengeTimes}";
						RefreshSweepText();
					}
					break;
				case 840:
					{
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES, false);
					}
					break;
				case 839:
					{
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_STAGENOCLEAR, false);
					}
					break;
				// Unlike the enter callback, unknown codes are only logged and no tip is shown.
				default:
					{
						Debug.LogError("Error:" + code);
					}
					break;
			}
		}

		/// <summary>
		/// 刷新扫荡文本
		/// </summary>
		private void RefreshSweepText()
		{
			// Zero or fewer remaining attempts display as 1, so 0 shows 1 and 4 shows 4.
			_sweepMaxNumText.text = string.Format(GameConst.StringRiftSweepText, currentTimes > 0 ? currentTimes : 1);
		}
	}
	public class UISweepRiftForm
	{

	}
}
