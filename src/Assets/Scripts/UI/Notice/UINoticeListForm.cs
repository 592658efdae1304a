/*
 * Turns server notice arrays into text and plays it in one shared Text in two ways: a scrolling
 * marquee and fading player notices shown one at a time. Each entry holds raw text at [0], a type
 * at [1] and arguments at [2]; type 0 uses the raw text, other types fill the PresetNoticeConfig
 * template through a type-specific branch. ShowNoticeList fills NoticeList, and SetNoticeList
 * starts each scroll, which DoMove runs from LateUpdate until the text reaches its end X.
 * ShowNoticePlayer fills NoticePlayer and cycles it on Invoke timers: 3 s shown, 1.5 s fading,
 * then the next.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Notice
{
	public class UINoticeListForm : MonoBehaviourSingleton<UINoticeListForm>
	{
		#region Field
		[Space(5)]
		public Canvas TransForCanvas;
		public Image BgImage;
		[Space(5)]
		public Text Text_Notice;
		public Transform TextNoticeTrans;
		public Transform StarTransform;
		public Transform EndTransform;
		#endregion
		#region Variable
		/// <summary>
		/// Assigned per entry in InitNoticeList and then read by the Check helpers, so it must be
		/// set before they run.
		/// </summary>
		private PresetNoticeConfig _noticeConfig;
		private GodSuitConfig _godSuitConfig;
		private GodWeaponConfig _godWeaponConfig;
		private int _noticeCount;
		private int _noticePlayerCount;
		/// <summary>
		/// X position at which the current marquee text stops and the next one starts.
		/// </summary>
		private float _endX;
		public bool Move;
		private bool _show;
		private bool _hide;
		#endregion
		private List<string> NoticeList = new List<string>();
		private List<string> NoticePlayer = new List<string>();
		#region Unity
		#region ShowNoticeList
		public void ShowNoticeList(JsonData jsonStr)
		{
			NoticeList.Clear();
			InitNoticeList(jsonStr, NoticeList);
			_noticeCount = 0;
			if (NoticeList.Count > 0)
			{
				// The list is still built when NoticeControl disallows showing it; only the canvas
				// stays off.
				TransForCanvas.enabled = MonoBehaviourSingleton<NoticeControl>.Instance.IsCanShowList;
				SetNoticeList();
			}
		}

		private void InitNoticeList(JsonData jsonStr, List<string> noticeInfo)
		{
			if (jsonStr != null)
			{
				var tempStr = string.Empty;
				for (int i = 0; i < jsonStr.Count; i++)
				{
					if (jsonStr[i] != null)
					{
						var noticeType = (int)jsonStr[i][1];
						// Branch order matters: the range tests for 300-399, 2000-2899 and
						// 2901-2999 come before the generic fallback, and type 2900 itself reaches
						// the generic branch.
						if (noticeType != 0)
						{
							_noticeConfig = PresetNoticeConfig.Get(noticeType);
							if (noticeType == 107)
							{
								tempStr = CheckEquipNotice(jsonStr[i][2]);
							}
							else if (noticeType == 108)
							{
								tempStr = CheckEquipNotice(jsonStr[i][2]);
							}
							else if (noticeType == 202 || noticeType == 1201)
							{
								_godWeaponConfig = GodWeaponConfig.Get((int)jsonStr[i][2][1]);
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0].ToString(), _godWeaponConfig.Name);
							}
							else if (noticeType == 203 || noticeType == 1202)
							{
								_godSuitConfig = GodSuitConfig.Get((int)jsonStr[i][2][1]);
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0].ToString(), _godSuitConfig.Name);
							}
							else if (noticeType == 204)
							{
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0].ToString(), jsonStr[i][2][1]);
							}
							else if (noticeType == 205 || noticeType == 1203)
							{
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0], PetConfig.Get((int)jsonStr[i][2][1]).Name);
							}
							else if (noticeType == 206 || noticeType == 1204)
							{
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0], TrumpConfig.Get((int)jsonStr[i][2][1]).Name);
							}
							else if (noticeType >= 300 && noticeType < 400)
							{
								// Added only when [2] is an array of at least three with a known
								// chapter id; the arguments are name, order text (empty when [1]
								// is 0), chapter id and map name.
								if (jsonStr[i].Count > 2 && jsonStr[i][2].IsArray && jsonStr[i][2].Count > 2 && ChapterConfig.GetDictionary().ContainsKey((int) jsonStr[i][2][2]))
								{
									var chapterStr = jsonStr[i][2];
									var chapter = ChapterConfig.Get((int) chapterStr[2]);
									tempStr = string.Format(_noticeConfig.Content,
										jsonStr[i][2][0], 
										(int) chapterStr[1] == 0 ? string.Empty : string.Format(GameConst.StringOrder, chapterStr[1]), 
										chapter.Id, 
										chapter.MapName);
								}
							}
							else if (noticeType == 1101)
							{
								// The escort types place fields differently: 1101 has name then
								// escort id, 1102 has the name at [1] and escort id at [2], and
								// 1006 has the id at [0] and puts the coloured car name first.
								var config = EscortConfig.Get((int)jsonStr[i][2][1]);
								var name = jsonStr[i][2][0].ToString();
								tempStr = string.Format(_noticeConfig.Content, name, QualityColor.TransToColor(config.CarName, (ItemQuality) config.CarLv));
							}
							else if (noticeType == 1102)
							{
								var config = EscortConfig.Get((int)jsonStr[i][2][2]);
								var name = jsonStr[i][2][1].ToString();
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0], name, QualityColor.TransToColor(config.CarName, (ItemQuality) config.CarLv));
							}
							else if (noticeType == 1006)
							{
								var config = EscortConfig.Get((int) jsonStr[i][2][0]);
								var name = jsonStr[i][2][1].ToString();
								tempStr = string.Format(_noticeConfig.Content, QualityColor.TransToColor(config.CarName, (ItemQuality) config.CarLv), name);
							}
							else if (noticeType == 1302)
							{
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0], jsonStr[i][2][1]);
							}
							else if (noticeType >= 2000 && noticeType < 2900)
							{
								tempStr = CheckActivityNotice(jsonStr[i][2]);
							}
							else if (noticeType > 2900 && noticeType < 3000)
							{
								tempStr = CheckSevenDayNotice(jsonStr[i][2]);
							}
							else if (noticeType == 291)
							{
								var defConfig = ExcaliburConfig.Get(1);
								// [1] is one-based: 1 picks Name[0] of Excalibur config 1.
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0], defConfig.Name[(int)jsonStr[i][2][1] - 1]);
							}
							else if (noticeType == 292)
							{
								var id = (int) jsonStr[i][2][2];
								var config = ExcaliburConfig.Get(id);
								tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2][0], config.Name[(int)jsonStr[i][2][1] - 1], id);
							}
							else if (jsonStr[i][2] != null)
							{
								// Array arguments are turned into strings and passed as format
								// arguments, a scalar becomes the only argument, and a null [2]
								// leaves the template unchanged.
								if (jsonStr[i][2].IsArray)
								{
									var args = new string[jsonStr[i][2].Count];
									for (int j = 0; j < args.Length; j++)
									{
										args[j] = jsonStr[i][2][j].ToString();
									}
									tempStr = string.Format(_noticeConfig.Content, args);
								}
								else
									tempStr = string.Format(_noticeConfig.Content, jsonStr[i][2].ToString());
							}
							else 
								tempStr = _noticeConfig.Content;
								
						}
						else
							tempStr = jsonStr[i][0].ToString();
						noticeInfo.Add(tempStr);
					}
				}
			}
		}
		#region 活动公告
		/// <summary>
		/// Arguments shaped type,id are resolved: at the ActvSite position to an activity name,
		/// elsewhere to a quality-coloured item name. Example: 3,12 at ActvSite gives the name of
		/// ActvOnSaleConfig 12.
		/// </summary>
		private string CheckActivityNotice(JsonData jsonData)
		{
			var argArray = new string[jsonData.Count];
			for (int i = 0; i < argArray.Length; i++)
			{
				argArray[i] = jsonData[i].ToString();
				if (argArray[i].Contains(","))
				{
					var typeAndId = argArray[i].Split(',');
					if (i == _noticeConfig.ActvSite)
						argArray[i] = GetActivityName(int.Parse(typeAndId[0]), int.Parse(typeAndId[1]));
					else
						argArray[i] = GetItemName(int.Parse(typeAndId[0]), int.Parse(typeAndId[1]));
				}
			}
			return string.Format(_noticeConfig.Content, argArray);
		}
		#endregion
		#region 七天公告
		private string CheckSevenDayNotice(JsonData jsonData)
		{
			var argArray = new string[jsonData.Count];
			for (int i = 0; i < argArray.Length; i++)
			{
				argArray[i] = jsonData[i].ToString();
				// Only the ActvSite argument is replaced, by the theme name of that seven-day
				// target id.
				if (i == _noticeConfig.ActvSite)
					argArray[i] = SevenDayTargetConfig.Get(int.Parse(argArray[i])).ThemeName;
			}
			return string.Format(_noticeConfig.Content, argArray);
		}
		#endregion
		#region 装备公告
		private string CheckEquipNotice(JsonData jsonData)
		{
			// Example: 3001234 % 1000000 gives equipment id 1234.
			var index = (int)jsonData[1] % 1000000;
			var equipConfig = EquipmentConfig.Get(index);
			var starUp = 0;
			// Levels at or above the configured threshold show as a star order: threshold 100 and
			// level 135 give 35 / 10 = 3, while level 105 gives 0 and falls back to the plain
			// level text.
			if (equipConfig.EqpLevel >= GameConfigConfig.Get(3103).Value)
			{
				starUp = (equipConfig.EqpLevel - GameConfigConfig.Get(3103).Value) / 10;
			}
			var lv = starUp > 0 ? string.Format(GameConst.StringOrder, starUp) : equipConfig.EqpLevel + GameConst.StringLevel;
			return string.Format(_noticeConfig.Content, jsonData[0], lv, equipConfig.EqpName);
		}
		#endregion
		private string GetActivityName(int type, int id)
		{
			switch (type)
			{
				case 1:
					return ActvRouletteConfig.Get(id).Name;
				case 2:
					return ActvConsumeConfig.Get(id).Name;
				case 3:
					return ActvOnSaleConfig.Get(id).Name;
				case 4:
					return ActvDrawCardConfig.Get(id).Name;
				case 5:
					return ActvPayTotalConfig.Get(id).Name;
				case 6:
					return ActvLoginTotalConfig.Get(id).Name;
				case 9:
					return ActvLimStandConfig.Get(id).Name;
			}
			// Unlisted types such as 7 or 8 return the type number as text.
			return type.ToString();
		}

		private string GetItemName(int type, int id)
		{
			var item = ItemTransformer.TransformItem(type, id, 1);
			return QualityColor.TransToColor(item.ItemName, item.Quality);
		}

		private void SetNoticeList()
		{
			if (_noticeCount < NoticeList.Count)
			{
				Text_Notice.text = NoticeList[_noticeCount];
				// Text length is reduced by an estimate for markup and spaces: text without
				// "color" splits into one piece and adds 0, three pieces add 3 / 2 * 11 + 2 * 7 =
				// 25, and each space-separated word adds one more.
				var colorArray = Text_Notice.text.Split(new string[]{"color"}, System.StringSplitOptions.RemoveEmptyEntries);
				var fontSizeCount = 0;
				if (colorArray.Length > 0)
				{
					fontSizeCount = colorArray.Length / 2 * 11 + (colorArray.Length - 1) * 7;
				}
				var spaceArray = Text_Notice.text.Split(new string[]{" "}, System.StringSplitOptions.RemoveEmptyEntries);
				if (spaceArray.Length > 0)
				{
					fontSizeCount = fontSizeCount + spaceArray.Length;
				}
				TextNoticeTrans.localPosition = StarTransform.localPosition;
				var length = Text_Notice.text.Length - fontSizeCount;
				// Example: 20 counted characters at font size 24 stop at EndTransform X minus 288;
				// 5 characters stop at minus 120.
				if (length > 8)
				{
					_endX = EndTransform.localPosition.x - (length - 8) * Text_Notice.fontSize ;
				}
				else
				{
					_endX = EndTransform.localPosition.x - length * Text_Notice.fontSize ;
				}
				Move = true;
				
			}
			else
			{
				// Once every notice has scrolled, the list resets and the canvas hides until the
				// next ShowNoticeList.
				NoticeList.Clear();
				_noticeCount = 0;
				TransForCanvas.enabled = false;
				Move = false;
			}
		}

		private void SetNoticePlayer()
		{
			if (_noticePlayerCount < NoticePlayer.Count)
			{
				Text_Notice.text = NoticePlayer[_noticePlayerCount];
				_show = true;
				_hide = false;
				// Invoke finds StartHide by name, so renaming it breaks the show/hide cycle.
				Invoke("StartHide", 3.0f);
			}
			else
			{
				_hide = false;
				_show = false;
				TransForCanvas.enabled = false;
			}
		}

		public void LateUpdate()
		{
			if (Move)
			{
				DoMove();
			}
			if (_show)
			{
				DoAlpha();
			}
			if (_hide)
			{
				HideAlpha();
			}
		}

		private void DoMove()
		{
			TextNoticeTrans.SetLocalX(TextNoticeTrans.GetLocalX() - MonoBehaviourSingleton<NoticeControl>.Instance.MoveSpeed * Time.deltaTime);
			if (TextNoticeTrans.GetLocalX() <= _endX)
			{
				Move = false;
				_noticeCount++;
				SetNoticeList();
			}
		}

		private void DoAlpha()
		{
			BgImage.CrossFadeAlpha(1.0f, 1.0f, true);
			Text_Notice.CrossFadeAlpha(1.0f, 1.0f, true);
			TransForCanvas.enabled = true;
		}

		private void HideAlpha()
		{
			BgImage.CrossFadeAlpha(0.0f, 1.0f, true);
			Text_Notice.CrossFadeAlpha(0.0f, 1.0f, true);
		}

		private void StartHide()
		{
			_show = false;
			_hide = true;
			// After 1.5 s of fading out, StartShow advances to the next player notice.
			Invoke("StartShow", 1.5f);
		}

		private void StartShow()
		{
			_noticePlayerCount ++;
			SetNoticePlayer();
		}
		#endregion
		#region ShowNoticePlayer
		public void ShowNoticePlayer(JsonData jsonStr)
		{
			// Timers left from an earlier list are cancelled so they cannot advance the new list's
			// index.
			CancelInvoke("StartHide");
			CancelInvoke("StartShow");
			NoticePlayer.Clear();
			InitNoticeList(jsonStr, NoticePlayer);
			_noticePlayerCount = 0;
			if (NoticePlayer.Count > 0)
			{
				SetNoticePlayer();
			}
		}
		#endregion
		#endregion
	}
}
