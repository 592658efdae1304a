/*
 * Main arena screen with three tabs: opponent cards, PK chests and the PK record. Showing the form
 * waits until PkManager has its data. Show then fills the opponent tab and starts a
 * once-per-second timer that redraws the remaining challenge count and the regeneration time.
 * OnTabChange sends each tab switch to the matching refresh, and the record tab is fetched from
 * the server every time it opens. The chest and record lists reuse pools that Init seeds from
 * serialized templates and that grow by instantiation. Hiding the form stops the timer, returns to
 * the first tab and marks the PK red dot for a server refresh.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
	/// <summary>
	/// 竞技场PK界面
	/// </summary>
	public class UIPvPForm : BaseFormWithHelp
	{
		[SerializeField, Space(10f)]
		private Toggle _firstToggle;

		[SerializeField, Header("PK")]
		private PkRoleBar[] _roleBars;
		[SerializeField]
		private Text _countText;
		[SerializeField]
		private Text _timeText;
		[SerializeField]
		private Text _infoText;

		[SerializeField, Header("Chest")]
		private TimeIcon _chestTimeIcon;
		/// <summary>
		/// Icon pool. Index 0 is the serialized template, and new icons are instantiated under its
		/// parent.
		/// </summary>
		private List<TimeIcon> _chestItems;
		[SerializeField]
		private ScrollRect _chestScrollRect;
		[SerializeField]
		private GameObject _chestRedDotGameObject;

		[SerializeField, Header("Record")]
		private PkRecordBar _recordBar;
		/// <summary>
		/// Last successful record response, kept for RefreshRecord.
		/// </summary>
		private JsonData _recordJsonData;
		private List<PkRecordBar> _recordBars;
		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private GameObject _noRecordGameObject;

		[SerializeField, Space(5f)]
		private GameObject[] RedDot;

        [SerializeField]
        private GameObject[] _rivalsParticle;

		/// <summary>
		/// PK chests filtered out of the inventory by GetPkChest. The list is rebuilt on each
		/// RefreshChest.
		/// </summary>
		private List<TimeChestItem> _pkChestes = new List<TimeChestItem>();

		public override void Init()
		{
			base.Init();
			_recordBars = new List<PkRecordBar>(20) { _recordBar };
			_chestItems = new List<TimeIcon> { _chestTimeIcon };
		}

		public override void OnFormShow(params object[] param)
		{
			// When data is missing, base.OnFormShow waits until Show runs, so the form only
			// appears after a successful refresh. A failed refresh closes it.
			if (MonoBehaviourSingleton<PkManager>.Instance.IsDataReady)
			{
				Show(param);
			}
			else
			{
				RefreshTimeAndCount();//请求数据前先刷新次数
				MonoBehaviourSingleton<PkManager>.Instance.RefreshPkData(a =>
				{
					if (a == ConnectReturnType.Success)
						Show(param);
					else
						CloseForm();
				});
			}
		}

		public override void OnFormCover()
		{
			base.OnFormCover();
			ShowRivalsParticle(false);
		}

		public override void OnFormDiscover()
		{
			base.OnFormDiscover();
			ShowRivalsParticle(true);
			_chestRedDotGameObject.SetActive(MonoBehaviourSingleton<InventoryManager>.Instance.HasRedDotActivePkChest());
		}

		private void Show(params object[] param)
		{
			base.OnFormShow(param);
			_firstToggle.isOn = true;
			RefreshPk();
			ShowRivalsParticle(true);
			_chestRedDotGameObject.SetActive(MonoBehaviourSingleton<InventoryManager>.Instance.HasRedDotActivePkChest());
		}

		public override void OnFormHide()
		{
			if (!_firstToggle.isOn)
				_firstToggle.isOn = true;
			base.OnFormHide();
			// Stops the repeating RefreshTimeAndCount started by RefreshPk.
			CancelInvoke();
			for (int i = 0; i < _chestItems.Count; i++)
				_chestItems[i].gameObject.SetActive(false);
			ShowRivalsParticle(false);
			MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.PkRed);
		}

        private void ShowRivalsParticle(bool show)
        {
            for (int i = 0; i < _rivalsParticle.Length; i++)
            {
                _rivalsParticle[i].SetActive(show);
            }
        }

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close"://关闭
					CloseForm();
					break;
				case "Rank"://排行榜
					ShowForm(UIFormId.UIPvPRankForm);
					break;
				case "Enemy"://复仇列表
					ShowForm(UIFormId.UIPvPEnemyForm);
					break;
				case "Record"://PK记录
					ShowForm(UIFormId.UIPvPRecordForm);
					break;
			}
		}

		public void OnTabChange(PvPTap pvPTap)
		{
			switch (pvPTap)
			{
				case PvPTap.PK:
					RefreshPk();
					break;
				case PvPTap.Chest:
					if (MonoBehaviourSingleton<InventoryManager>.Instance.GetTimeChestItemCount() > 0)
						MonoBehaviourSingleton<InventoryManager>.Instance.RequestTimeChestItem();
					RefreshChest();
					break;
				case PvPTap.Record:
					// The particles are hidden while the record request is pending. The callback
					// calls OnFormDiscover to show them again, whatever the result code.
					OnFormCover();
					ConnectServer.Instance.GetPKEvent(PkRecordCallBack);
					break;
			}
		}

		private void PkRecordCallBack(int code, JsonData jsonData)
		{
			OnFormDiscover();
			if (code == ConnectReturnType.Success)
			{
				_recordJsonData = jsonData;
				RefreshRecord();
			}
			else
			{
                Debug.Log(code);
            }
		}

		private void RefreshPk()
		{
			JsonData pkJsonData = MonoBehaviourSingleton<PkManager>.Instance.GetPkJsonData();
			_infoText.text = string.Format(GameConst.StringPkTip, MonoBehaviourSingleton<PkManager>.Instance.GetPkPurchaseCount(), MonoBehaviourSingleton<PkManager>.Instance.GetPkCoust());
			// Repeats every second with no initial delay. RefreshTimeAndCount cancels it once the
			// count reaches 10.
			InvokeRepeating("RefreshTimeAndCount", 0, 1);
			for (int i = 0; i < _roleBars.Length; i++)
				_roleBars[i].Init(i, pkJsonData["d"].Count > i ? pkJsonData["d"][i] : null);
			JsonData newProgress = MonoBehaviourSingleton<PkManager>.Instance.GetPkJsonData()["b"];
			// Element 0 of "b" is skipped. Element i drives RedDot[i - 1], which is shown when the
			// value is 1.
			for (int i = 1; i < newProgress.Count; i++)
				RedDot[i - 1].SetActive(int.Parse(newProgress[i].ToString()) == 1);
		}

		private void RefreshTimeAndCount()
		{
			int time = 0;
			int count = MonoBehaviourSingleton<PkManager>.Instance.GetPkCount();
			// At 10 or more challenges the timer stops and the clock shows 00:00.
			if (count >= 10)
			{
				CancelInvoke();
			}
			else
			{
				time = MonoBehaviourSingleton<PkManager>.Instance.GetPkCountTime();
				// A negative time means the countdown has run out. CheckCountAndTime updates
				// PkManager, and then both values are read again.
				if (time < 0)
				{
					MonoBehaviourSingleton<PkManager>.Instance.CheckCountAndTime();
					count = MonoBehaviourSingleton<PkManager>.Instance.GetPkCount();
					time = MonoBehaviourSingleton<PkManager>.Instance.GetPkCountTime();
				}
			}
			// Seconds are shown as minutes and seconds, so 125 becomes 02:05.
			_timeText.text = (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
			_countText.text = count + "/" + 10;
		}

        public void RefreshChest() {
			Transform parent = _chestTimeIcon.transform.parent;
			GetPkChest();
			// Grows the icon pool to the PK chest count, or hides the icons beyond it.
			if (_pkChestes.Count > _chestItems.Count)
			{
				for (int i = _chestItems.Count; i < _pkChestes.Count; i++)
					_chestItems.Add(Instantiate(_chestTimeIcon, parent));
			}
			else if (_pkChestes.Count < _chestItems.Count)
			{
				for (int i = _pkChestes.Count; i < _chestItems.Count; i++)
					_chestItems[i].gameObject.SetActive(false);
			}
			GridLayoutGroup gridLayoutGroup = parent.GetComponent<GridLayoutGroup>();
			// Height and scrolling use the count of all time chest items in the inventory, not
			// only the PK ones. Above 6 items the grid gets ceil(count / 3) rows, so 7 items give
			// 3 rows.
			if (MonoBehaviourSingleton<InventoryManager>.Instance.TimeChestItems.Count > 6)
			{
				RectTransform rect = gridLayoutGroup.GetComponent<RectTransform>();
				if (rect != null)
					rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.CeilToInt(MonoBehaviourSingleton<InventoryManager>.Instance.TimeChestItems.Count / 3f) * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y));
			}
			else
				gridLayoutGroup.SetLayoutVertical();
			for (int i = 0; i < _pkChestes.Count; i++)
				_chestItems[i].Init(_pkChestes[i]);
			_chestScrollRect.verticalNormalizedPosition = 1;
			_chestScrollRect.enabled = MonoBehaviourSingleton<InventoryManager>.Instance.TimeChestItems.Count > 3;
		}

		private void GetPkChest()
		{
			_pkChestes.Clear();
			for (int i = 0; i < MonoBehaviourSingleton<InventoryManager>.Instance.TimeChestItems.Count; i++)
			{
				var chestItem = MonoBehaviourSingleton<InventoryManager>.Instance.TimeChestItems[i];
				// Only items whose id lies in this inclusive range are kept.
				if (chestItem.ItemId >= 5381 && chestItem.ItemId <= 5390)
					_pkChestes.Add(chestItem);
			}
		}

		private void RefreshRecord()
		{
			if (_recordJsonData.Count > 0)
			{
				_noRecordGameObject.SetActive(false);
				_scrollRect.gameObject.SetActive(true);
				Transform parent = _recordBars[0].transform.parent;
				for (int i = _recordBars.Count; i < _recordJsonData.Count; i++)
					_recordBars.Add(Instantiate(_recordBar, parent));
				// Bars beyond the current response are hidden but stay in the pool.
				for (int i = _recordJsonData.Count; i < _recordBars.Count; i++)
					_recordBars[i].gameObject.SetActive(false);
				GridLayoutGroup grid = _recordBar.GetComponentInParent<GridLayoutGroup>();
				// The height uses the pool size, hidden bars included, so it never shrinks after a
				// longer response.
				if (_recordBars.Count > 5)
				{
					RectTransform rect = grid.GetComponent<RectTransform>();
					if (rect != null)
						rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _recordBars.Count * (grid.cellSize.y + grid.spacing.y));
				}
				else
					grid.SetLayoutVertical();
				for (int i = 0; i < _recordJsonData.Count; i++)
					_recordBars[i].Init(_recordJsonData[i]);
				_scrollRect.verticalNormalizedPosition = 1;
			}
			else
			{
				_noRecordGameObject.SetActive(true);
				_scrollRect.gameObject.SetActive(false);
			}
		}

		public void PkPlayer(int playerId)
		{
			// The id becomes UIPvPPlayerInfoForm's first parameter. That form casts it to int and
			// uses it as an index into the PK data's "d" list.
			ShowForm(UIFormId.UIPvPPlayerInfoForm, playerId);
		}
	}
}
