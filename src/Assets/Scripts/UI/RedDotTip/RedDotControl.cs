/*
 * Tracks the red notification dots of the game's menus as one integer per dot type, filled from
 * two sources. Local types are worked out on the client from player, inventory and equipment data.
 * Server types are fetched by sending a list of type ids to the server and parsing its JSON reply.
 * Each source keeps a check list of the types that are active now and a dirty list of the types
 * that need work; a type usually leaves its dirty list once its dot is lit. Every stored value
 * goes through RefreshRedDot, which raises the matching bool event for UI listeners. InitRedTip
 * must run before the rest, and polling reschedules itself through Invoke after each server reply.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Forms.Intensity;
using Assets.Scripts.UI.Forms.Role;
using DG.Tweening;
using LitJson;
using Assets.Scripts.Core.Items;
using UnityEngine;


namespace Assets.Scripts.UI.RedDotTip
{
	/// <summary>
	/// 红点提示管理器
	///  工作原理：
	///  1，本地写死检测点，需要时标脏（只刷新一次）
	///  2，服务器检测点通过接口刷新。请求时如未脏则请求包含本地的红点跳过数组，还有需要检测点数组，服务器只需返回需要的检测点数据即可
	/// </summary>
	public class RedTipControl : MonoBehaviourSingleton<RedTipControl>
	{
		#region Field
		/// <summary>
		/// 红点容器
		/// </summary>
		private Dictionary<RedDotType, int> _redDictionary;
		/// <summary>
		/// 本地检测类型列表
		/// </summary>
		private List<RedDotType> _localCheckList;
		/// <summary>
		/// 本地脏列表
		/// </summary>
		private List<RedDotType> _localDirtyList;
		/// <summary>
		/// 服务器检测类型列表
		/// </summary>
		private List<RedDotType> _severCheckList;
		/// <summary>
		/// 服务器脏列表
		/// </summary>
		private List<RedDotType> _severDirtytList;
		/// <summary>
		/// 请求列表
		/// </summary>
		private List<int> _requesttList;
		/// <summary>
		/// 上次请求时间
		/// </summary>
		private float _lastConnectTime = -60;
		/// <summary>
		/// 上次本地检测时间
		/// </summary>
		private float _lastLocalCheckTime = -4;
		/// <summary>
		/// 检测点请求时间
		/// </summary>
		public int CheckTime = 60;
		#endregion

		#region Init
		/// <summary>
		/// 初始化
		/// </summary>
		public void InitRedTip()
		{
			// The flag makes repeat calls do nothing, so the handlers below are subscribed only
			// once.
			if (!_finishInit)
			{
				_finishInit = true;
				// Player data must be read before both reset calls, since they compare the player
				// level against the open-level configs.
				playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
				this._severDirtytList = new List<RedDotType>(32);
				this._severCheckList = new List<RedDotType>(16);
				this._localDirtyList = new List<RedDotType>(16);
				this._localCheckList = new List<RedDotType>(16);
				this._requesttList = new List<int>(32);
				this._redDictionary = new Dictionary<RedDotType, int>(34);
				// Pre-fills types 0 through 31 with zero so that NeedRequest and the SetServer
				// methods can index the dictionary without a missing-key check.
				for (int i = 0; i < 32; i++)
				{
					_redDictionary.Add((RedDotType)i, 0);
				}
				this.ResetServerDirty();
				this.ResetLocalDirty();
				MonoBehaviourSingleton<DataManager>.Instance.OnNewDay += NewDayReset;
                playerData.OnPlayerLevelChanged += LevelChange;
				playerData.OnGuildChanged += CheckGuild;
                MonoBehaviourSingleton<TutorialManager>.Instance.OnFunctionUnlock += CheckUnlcokRedCheck;
			}
		}

		/// <summary>
		/// Guild is added when the player is out of a guild, or in one at or above the open level;
		/// it is removed only when the player is in a guild below that level.
		/// </summary>
		void CheckGuild()
		{
			if (SysOpenLvConfig.Get(13).OpenLv <= (int)playerData.PlayerLevel && playerData.IsInGuild || !playerData.IsInGuild)
				AddServerCheckType(RedDotType.Guild);
			else RemoveServerCheckType(RedDotType.Guild);
		}

		/// <summary>
		/// Local types are added and checked at once so their dot can appear right away. Server
		/// types are only added and marked dirty, so they go out with the next request.
		/// </summary>
		void CheckUnlcokRedCheck(UnlockCheckType unlockType)
		{
			switch (unlockType)
			{
				case UnlockCheckType.Wing:
					AddLocalCheckType(RedDotType.WingRed);
					CheckLocalRedDot(RedDotType.WingRed);
					break;
				case UnlockCheckType.Skill:
					AddLocalCheckType(RedDotType.SkillRed);
					CheckLocalRedDot(RedDotType.SkillRed);
					break;
				case UnlockCheckType.Rift:
					AddServerCheckType(RedDotType.RiftRed);
					break;
				case UnlockCheckType.RandomPK:
					AddServerCheckType(RedDotType.PkRed);
					break;
				case UnlockCheckType.Arena:
					AddServerCheckType(RedDotType.ArenaRed);
					break;
				case UnlockCheckType.Title:
					AddLocalCheckType(RedDotType.TitleRed);
					CheckLocalRedDot(RedDotType.TitleRed);
					break;
				case UnlockCheckType.Treasure:
					AddLocalCheckType(RedDotType.Trump);
					CheckLocalRedDot(RedDotType.Trump);
					break;
				case UnlockCheckType.Pet:
					AddLocalCheckType(RedDotType.Pet);
					CheckLocalRedDot(RedDotType.Pet);
					break;
				case UnlockCheckType.Guild:
					AddServerCheckType(RedDotType.Guild);
					break;
				case UnlockCheckType.ResourcesRecovery:
					AddServerCheckType(RedDotType.SourceRecovery);
					break;
				case UnlockCheckType.Fund:
					AddServerCheckType(RedDotType.Fund);
					break;
				default:
					break;
			}
		}
		#endregion

		#region OnDestroy
		public void OnDestroy()
		{
            // Unsubscribes the player data handlers and cancels any poll still pending from
            // Invoke.
            if (this.playerData != null)
			{
                this.playerData.OnPlayerLevelChanged -= LevelChange;
				playerData.OnGuildChanged -= CheckGuild;
			}
			CancelInvoke();
		}

        /// <summary>
        /// RefreshLocalRedDot marks a type dirty only if it is in the local check list, so types
        /// not yet unlocked are left alone here.
        /// </summary>
        private void LevelChange()
        {
			RefreshLocalRedDot(RedDotType.SkillRed);
            if (playerData.ActiveOccuption.Count < GameConfig.UnlockedOccuptionCount)
                RefreshLocalRedDot(RedDotType.ComradeRed);
            RefreshLocalRedDot(RedDotType.StrengthRed);
        }
		#endregion

		#region Local
		/// <summary>
		/// 设置本地检测类型
		/// </summary>
		private void ResetLocalDirty()
		{
			// Rebuilds the local check list from the current level gates and then marks every
			// entry dirty, so the next full pass evaluates all of them.
			_localCheckList.Clear();
			_localDirtyList.Clear();
			int pLv = (int)playerData.PlayerLevel;
			if (SysOpenLvConfig.Get(4).OpenLv <= pLv)
			{
				_localCheckList.Add(RedDotType.SkillRed);
			}
			if (SysOpenLvConfig.Get(3).OpenLv <= pLv)
			{
				_localCheckList.Add(RedDotType.WingRed);
			}
			if (SysOpenLvConfig.Get(8).OpenLv <= pLv)
			{
				_localCheckList.Add(RedDotType.TitleRed);
            }
            // Comrade is checked only while fewer occupations are active than the unlocked count.
            if (playerData.ActiveOccuption.Count < GameConfig.UnlockedOccuptionCount)
            {
                _localCheckList.Add(RedDotType.ComradeRed);
            }
            // These types have no level gate and are always checked.
            _localCheckList.Add(RedDotType.RoleRed);
			_localCheckList.Add(RedDotType.StrengthRed);
			_localCheckList.Add(RedDotType.InventoryRed);
			_localCheckList.Add(RedDotType.ShopRed);
			_localCheckList.Add(RedDotType.MapRed);
			// MakeEquip is added after RoleRed, so in a full pass RoleRed reads the MakeEquip
			// value left by the previous pass.
			_localCheckList.Add(RedDotType.MakeEquip);
			_localCheckList.Add(RedDotType.MapBox);
			if (SysOpenLvConfig.Get(11).OpenLv <= pLv)
			{
				_localCheckList.Add(RedDotType.Trump);
			}
			if (SysOpenLvConfig.Get(12).OpenLv <= pLv)
			{
				_localCheckList.Add(RedDotType.Pet);
			}
			_localDirtyList.AddRange(_localCheckList);
		}
		#endregion

		#region Server
		/// <summary>
		/// 检测点次日重置
		/// </summary>
		void NewDayReset()
		{
			// Rebuilds the server lists for the new day and then requests under the normal 30
			// second throttle.
			this.ResetServerDirty();
			this.RefreshServerRedDot();
		}
		/// <summary>
		/// 设置服务器检测类型
		/// </summary>
		private void ResetServerDirty()
		{
			// Clears the sign-in bitmasks together with the lists, so sign-in state counts from
			// zero after each reset.
			_signTarget = _signFlag = 0;
			_severCheckList.Clear();
			_severDirtytList.Clear();
			_severCheckList.Add(RedDotType.TaskRed);
			_severCheckList.Add(RedDotType.SignRed);
			if (SysOpenLvConfig.Get(5).OpenLv <= (int)playerData.PlayerLevel)
			{
				_severCheckList.Add(RedDotType.RiftRed);
			}
			_severCheckList.Add(RedDotType.MailRed);
			// The god weapon and suit types are polled only while some role still lacks an item
			// listed in the config.
			RefreshDisactiveWeapon();
			if (_hasDisactiveWeapon)
			{
				_severCheckList.Add(RedDotType.GodArtifactRed);
			}
			RefreshDisactiveSuit();
			if (_hasDisactiveSuit)
			{
				_severCheckList.Add(RedDotType.GodSuitRed);
			}
			if (SysOpenLvConfig.Get(7).OpenLv <= (int)playerData.PlayerLevel)
			{
				_severCheckList.Add(RedDotType.ArenaRed);
			}
			// Unlike ResetLocalDirty, this compares the count of role data rather than active
			// occupations, and uses != rather than <.
			if (playerData.RolesData.Count != GameConfig.UnlockedOccuptionCount)
			{
				_severCheckList.Add(RedDotType.ComradeRed);
			}
			if (SysOpenLvConfig.Get(6).OpenLv <= (int)playerData.PlayerLevel)
			{
				_severCheckList.Add(RedDotType.PkRed);
			}
			_severCheckList.Add(RedDotType.LimitBoss);
			// Seven-day type is polled only while the server day is below 8.
			if ((int)MonoBehaviourSingleton<DataManager>.Instance.ServerDay < 8)
			{
				_severCheckList.Add(RedDotType.SenvenDay);

			}
			if (SysOpenLvConfig.Get(13).OpenLv <= (int)playerData.PlayerLevel && playerData.IsInGuild)
			{
				_severCheckList.Add(RedDotType.Guild);
			}
			if (SysOpenLvConfig.Get(20).OpenLv <= (int)playerData.PlayerLevel)
			{
				_severCheckList.Add(RedDotType.KingBattle);
			}
			if (SysOpenLvConfig.Get(21).OpenLv <= (int)playerData.PlayerLevel && (int)MonoBehaviourSingleton<DataManager>.Instance.ServerDay >= SysOpenLvConfig.Get(21).OpenDay)
			{
				_severCheckList.Add(RedDotType.SourceRecovery);
			}
			_severCheckList.Add(RedDotType.Acivity);
			// Only the types added so far start dirty. Reborn and Fund are appended after this
			// line, so they reach a request only through NeedRequest or a later dirty mark.
			_severDirtytList.AddRange(_severCheckList);
			if (SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.Reborn))
			{
				_severCheckList.Add(RedDotType.Reborn);
			}
            if (SysOpenLvConfig.Get(24).OpenLv <= (int)playerData.PlayerLevel)
            {
                _severCheckList.Add(RedDotType.Fund);
            }
		}
		/// <summary>
		/// 刷新是否有未穿戴神器
		/// </summary>
		public void RefreshDisactiveWeapon()
		{
			// Sets the flag when any role's active artifact count differs from the count of config
			// entries. When no role differs, the GodArtifactRed key is removed from the
			// dictionary.
			_hasDisactiveWeapon = false;
			for (int i = 0; i < playerData.RolesData.Count; i++)
			{
				if (playerData.RolesData[i].ActiveArtifacts.Length != GodWeaponConfig.GetDictionary().Count)
				{
					_hasDisactiveWeapon = true;
					return;
				}
			}
			if (_redDictionary.ContainsKey(RedDotType.GodArtifactRed))
			{
				_redDictionary.Remove(RedDotType.GodArtifactRed);
			}
		}
		/// <summary>
		/// 刷新是否有未穿戴神装
		/// </summary>
		public void RefreshDisactiveSuit()
		{
			// Same test as RefreshDisactiveWeapon, done for god suits and the GodSuitRed key.
			_hasDisactiveSuit = false;
			for (int i = 0; i < playerData.RolesData.Count; i++)
			{
				if (playerData.RolesData[i].ActiveSuits.Length != GodSuitConfig.GetDictionary().Count)
				{
					_hasDisactiveSuit = true;
					return;
				}
			}
			if (_redDictionary.ContainsKey(RedDotType.GodSuitRed))
			{
				_redDictionary.Remove(RedDotType.GodSuitRed);
			}
		}
		/// <summary>
		/// 获取红点信息
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public int GetRedInfo(RedDotType type)
		{
			// Throws KeyNotFoundException for a type without an entry, such as one removed by
			// RefreshDisactiveWeapon or RefreshDisactiveSuit.
			return _redDictionary[type];
		}
		/// <summary>
		/// 刷新红点
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		private void RefreshRedDot(RedDotType type, int data)
		{
			// Stores the raw value first, so handlers and later checks read the new value. Most
			// cases then fire their event with data > 0.
			_redDictionary[type] = data;
			switch (type)
			{
				case RedDotType.TaskRed:
					TaskRedChange(data > 0);
					break;
				case RedDotType.SignRed:
					// ORs the value into the target mask. When the value is target minus flag,
					// every bit of it is already in the target, so the mask does not change.
					_signTarget |= data;
					SignRedChange(data > 0);
					break;
				case RedDotType.RiftRed:
					RiftRedChange(data > 0);
					break;
				case RedDotType.MailRed:
					MailRedChange(data > 0);
					// A mail value of 2 lights both the normal and the royal mail dot; a value of
					// 1 lights only the normal one.
					RoyalMailRedChange(data == 2);
					break;
				case RedDotType.GodArtifactRed:
					GodArtifactRedChange(data > 0);
					break;
				case RedDotType.GodSuitRed:
					GodSuitRedChange(data > 0);
					break;
				case RedDotType.ArenaRed:
					ArenaRedChange(data > 0);
					break;
				case RedDotType.ComradeRed:
					ComradeRedChange(data > 0);
					break;
				case RedDotType.TitleRed:
					TitleRedChange(data > 0);
					break;
				case RedDotType.WingRed:
					WingRedChange(data > 0);
					break;
				case RedDotType.SkillRed:
					SkillRedChange(data > 0);
					break;
				case RedDotType.RoleRed:
					RoleRedChange(data > 0);
					break;
				case RedDotType.StrengthRed:
					StrengthRedChange(data > 0);
					break;
				case RedDotType.InventoryRed:
					InventoryRedChange(data > 0);
					break;
				case RedDotType.ShopRed:
					ShopRedChange(data > 0);
					break;
				case RedDotType.PkRed:
					PkRedChange(data > 0);
					break;
				case RedDotType.MapRed:
					MapRedChange(data > 0);
					break;
				case RedDotType.LimitBoss:
					// The raw integer is passed to the boss manager before the event fires.
					LimiteBossChange(data);
					break;
				case RedDotType.SenvenDay:
					SenvenDayChange(data > 0);
					break;
				case RedDotType.Reborn:
					RebornChange(data > 0);
					break;
				case RedDotType.Trump:
					TrumpChange(data > 0);
					break;
				case RedDotType.Friends:
					FriendsChange(data > 0);
					break;
				case RedDotType.Guild:
					GuildRedChange(data > 0);
					break;
				case RedDotType.Pet:
					PetChange(data > 0);
					break;
				case RedDotType.Acivity:
					AcivityChange(data > 0);
					break;
				case RedDotType.KingBattle:
					KingBattleChange(data > 0);
					break;
				case RedDotType.SourceRecovery:
					RecoveryRedChange(data > 0);
					break;
				case RedDotType.GuildChange:
					// These two types carry data, not a dot. The value is forwarded to DataManager
					// or PlayerData and is only stored here.
					MonoBehaviourSingleton<DataManager>.Instance.CheckGuildChange(data);
					break;
				case RedDotType.OverlordChange:
					MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetOverlord(data == 1);
					break;
				case RedDotType.MakeEquip:
					// MakeEquip only stores its value, which the RoleRed check reads later.
					break;
				case RedDotType.Fund:
					FundRedChange(data > 0);
					break;
				case RedDotType.MapBox:
					MapBoxRedChange(data > 0);
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// 设置服务器红点激活状态
		/// </summary>
		/// <param name="type"></param>
		/// <param name="param"></param>
		public void SetServerRedDotActive(RedDotType type, int param)
		{
			// Push updates for types not currently in the server check list are ignored.
			if (!this._severCheckList.Contains(type))
			{
				return;
			}
			switch (type)
			{
				case RedDotType.MailRed:
					// Mail keeps the larger of the stored and the pushed value. For example,
					// stored 1 and pushed 2 becomes 2 and refreshes, while stored 2 and pushed 1
					// stays 2 with no refresh.
					param = _redDictionary[type] > param ? _redDictionary[type] : param;
					if (_redDictionary[type] != param)
					{
						this.RefreshRedDot(type, param);
					}
					break;
				case RedDotType.Reborn:
					// Reborn takes a push only while its dot is unlit; a nonzero value is not
					// overwritten here.
					if (_redDictionary[type] == 0)
					{
						this.RefreshRedDot(type, param);
					}
					break;
				case RedDotType.SignRed:
					// Sign-in treats param as bits. A bit already in _signFlag is ignored;
					// otherwise it joins the target and the shown value is target minus flag.
					// Example: target 1, flag 1, param 4 gives target 5 and a value of 4.
					if ((_signFlag & param) == 0)
					{
						_signTarget |= param;
						this.RefreshRedDot(RedDotType.SignRed, _signTarget - _signFlag);
					}
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// 设置服务器数据脏
		/// </summary>
		/// <param name="type"></param>
		public void SetServerRedDotDirty(RedDotType type, int param = 0)
		{
			// Clears or marks a server type after the player acts on it; types outside the check
			// list are ignored.
			if (!this._severCheckList.Contains(type))
			{
				return;
			}
			switch (type)
			{
				case RedDotType.MailRed:
				case RedDotType.GodArtifactRed:
				case RedDotType.GodSuitRed:
				case RedDotType.PkRed:
				case RedDotType.SenvenDay:
				case RedDotType.Guild:
				case RedDotType.Acivity:
					// These types clear a lit dot at once and stay dirty, so the next request asks
					// the server for their real value.
					if (_redDictionary[type] > 0)
					{
						RefreshRedDot(type, 0);
					}
					if (!_severDirtytList.Contains(type))
					{
						_severDirtytList.Add(type);
					}
					break;
				case RedDotType.TaskRed:
					if (_redDictionary[type] > 0)
					{
						// Task replaces a lit value with param instead of zero, so a caller can
						// pass a new count.
						RefreshRedDot(type, param);
					}
					if (!_severDirtytList.Contains(type))
					{
						_severDirtytList.Add(type);
					}
					break;
				case RedDotType.SignRed:
					// Sign-in param is a bit that was consumed. Example: stored 6, flag 1, param
					// 4: 6 & 4 is nonzero, so stored becomes 2 and flag becomes 5. The target is
					// 7, which differs from 5, so the dot is refreshed to 2 and stays dirty.
					if (param > 0)
					{
						if ((_redDictionary[type] & param) > 0)
						{
							_redDictionary[type] -= param;
							if ((_signFlag & param) == 0)
							{
								_signFlag += param;
							}
						}
					}
					_signTarget |= param;
					if (_signTarget == _signFlag)
					{
						RefreshRedDot(type, 0);
					}
					else
					{
						RefreshRedDot(type, _signTarget - _signFlag);
						if (!_severDirtytList.Contains(type))
						{
							_severDirtytList.Add(type);
						}
					}
					break;
				case RedDotType.RiftRed:
				case RedDotType.ArenaRed:
				case RedDotType.SourceRecovery:
					// The three once-only types leave the check list the first time a lit value of
					// 1 is acted on, so they are not polled again until something adds them back.
					if (_redDictionary[type] == 1 && _onceDotTypes.Contains(type))
					{
						this.RemoveServerCheckType(type);
						RefreshRedDot(type, 0);
					}
					break;
				case RedDotType.Reborn:
					if (_redDictionary[type] > 0)
					{
						RefreshRedDot(type, 0);
					}
					break;
				default:
					// Other types are only marked dirty, and their stored value is kept until the
					// server answers.
					if (!_severDirtytList.Contains(type))
					{
						_severDirtytList.Add(type);
					}
					break;
			}
		}
        /// <summary>
        /// Types whose lit dot is shown only once; SetServerRedDotDirty drops them from polling
        /// after use.
        /// </summary>
        readonly List<RedDotType> _onceDotTypes = new List<RedDotType>() {
            RedDotType.ArenaRed,
            RedDotType.RiftRed,
            RedDotType.SourceRecovery
        };
        /// <summary>
        /// 去除服务器需要检测类型
        /// </summary>
        /// <param name="type"></param>
        public void RemoveServerCheckType(RedDotType type)
		{
			if (_severCheckList.Contains(type))
				_severCheckList.Remove(type);
			if (_severDirtytList.Contains(type))
				_severDirtytList.Remove(type);
		}
		/// <summary>
		/// 增加服务器需要检测类型
		/// </summary>
		/// <param name="type"></param>
		public void AddServerCheckType(RedDotType type)
		{
			if (!_severCheckList.Contains(type))
				_severCheckList.Add(type);
			if (!_severDirtytList.Contains(type))
				_severDirtytList.Add(type);
		}
		/// <summary>
		/// 过滤请求数组
		/// </summary>
		private void FiltrateRequestList()
		{
			// Sends a checked type when it is dirty or when NeedRequest asks for it. Types that
			// are not in the check list are never sent.
			_requesttList.Clear();
			for (int i = 0; i < _severCheckList.Count; i++)
			{
				if (_severDirtytList.Contains(_severCheckList[i]) || NeedRequest(_severCheckList[i]))
					_requesttList.Add((int)_severCheckList[i]);
			}
		}
		/// <summary>
		/// 请求红点(单个)
		/// </summary>
		/// <param name="type"></param>
		public void RequestRedDot(RedDotType type)
		{
			// Asks for one type and skips the throttle. Setting the time here still delays the
			// next throttled request.
			_lastConnectTime = Time.time;
			if (!_severDirtytList.Contains(type))
				_severDirtytList.Add(type);
			_requesttList.Clear();
			_requesttList.Add((int)type);
			ConnectServer.Instance.GetRadBadgeInFo(_requesttList, GetRedInfoBack);
		}

		/// <summary>
		/// 刷新服务器红点
		/// </summary>
		public void RefreshServerRedDot(bool directly = false)
		{
			// While the game manager reports sleep, a single id of -1 is sent in place of the
			// filtered list, and no throttle applies.
			if (MonoBehaviourSingleton<GameManager>.Instance.IsSleep)
			{
				_requesttList.Clear();
				_requesttList.Add(-1);
				ConnectServer.Instance.GetRadBadgeInFo(_requesttList, GetRedInfoBack);
			}
			else if ((directly && _lastConnectTime + 2 < Time.time) ||
					 (_lastConnectTime + 30 < Time.time && _finishInit))
			{
				_lastConnectTime = Time.time;
				this.FiltrateRequestList();
				if (_requesttList.Count == 0)
				{
					// An empty filtered list is replaced by two fixed ids, so each poll still
					// sends at least one type.
					_requesttList.Add(18);
					_requesttList.Add(23);
				}
				ConnectServer.Instance.GetRadBadgeInFo(_requesttList, GetRedInfoBack);
			}
		}

		/// <summary>
		/// String target of Invoke in GetRedInfoBack; it takes the throttled path of
		/// RefreshServerRedDot.
		/// </summary>
		private void TryRequsetServerRedDot()
		{
			this.RefreshServerRedDot();
		}
		/// <summary>
		/// 分析红点信息
		/// </summary>
		/// <param name="jsonData"></param>
		public void AnalysisRedDotData(JsonData jsonData)
		{
			// Each key is a type id as a decimal string. An array value is a king battle [flag,
			// seconds] pair and is handled apart from the key's type.
			string[] keys = new string[jsonData.Keys.Count];
			jsonData.Keys.CopyTo(keys, 0);
			// Reset before the loop; the artifact and suit handlers set it when a value is lit, so
			// LoadArtifactData runs at most once per reply.
			_needRefreshArtifactData = false;
			try
			{
				for (int i = 0; i < keys.Length; i++)
				{
					RedDotType type = (RedDotType)int.Parse(keys[i]);
					if (jsonData[keys[i]].IsArray)
					{
						KingBattleChange(jsonData[keys[i]]);
						continue;
					}
					int value = (int)jsonData[keys[i]];
					this.RefreshRedDot(type, value);
					if (_severDirtytList.Contains(type))
					{
						// A type leaves the dirty list only when the server returns nonzero; a
						// zero keeps it in the next request.
						if (value != 0)
						{
							_severDirtytList.Remove(type);
						}
					}
				}
			}
			catch (System.Exception)
			{
				// A key that is not an integer, or a value that is neither number nor array, ends
				// the loop; keys after it in this reply are not processed.
				Debug.LogError("AnalysisRedDotData:" + jsonData.ToJson());
			}
			if (_needRefreshArtifactData) MonoBehaviourSingleton<DataManager>.Instance.LoadArtifactData();
		}
		#endregion

		private void GetRedInfoBack(int code, JsonData jsonStr)
		{
			// Time is stamped on every reply, so a failed request also counts toward the throttle.
			_lastConnectTime = Time.time;
			switch (code)
			{
				case 0:
					AnalysisRedDotData(jsonStr);
					break;
				// Code 801 shows the error tip, cancels every pending Invoke and returns before
				// rescheduling, so polling stops until a caller requests again.
				case 801:
					ErrorCode.ErrorTip(code);
					CancelInvoke();
					return;
				case 832:
					Debug.LogWarning(code);
					break;
				default:
					Debug.LogError("RedTip " + code);
					// Other failures retry after 1.5 seconds. Since that Invoke is pending, the 60
					// second poll below is skipped for this reply.
					Invoke("TryRequsetServerRedDot", 1.5f);
					break;
			}
			// Keeps at most one pending poll; the next reply schedules the one after.
			if (!IsInvoking("TryRequsetServerRedDot"))
			{
				Invoke("TryRequsetServerRedDot", CheckTime);
			}
		}
		/// <summary>
		/// 是否需要向服务器请求
		/// </summary>
		/// <param name="redDotType"></param>
		/// <returns></returns>
		private bool NeedRequest(RedDotType redDotType)
		{
			// Decides whether a type that is not dirty is still sent with a request.
			switch (redDotType)
			{
				case RedDotType.None:
					return false;
				case RedDotType.TaskRed:
				case RedDotType.SignRed:
				case RedDotType.MailRed:
				case RedDotType.GodArtifactRed:
				case RedDotType.GodSuitRed:
				case RedDotType.ComradeRed:
				case RedDotType.TitleRed:
				case RedDotType.WingRed:
				case RedDotType.SkillRed:
				case RedDotType.RoleRed:
				case RedDotType.StrengthRed:
				case RedDotType.InventoryRed:
				case RedDotType.ShopRed:
				case RedDotType.MapRed:
				case RedDotType.SenvenDay:
				case RedDotType.Trump:
				case RedDotType.Friends:
				case RedDotType.Pet:
				case RedDotType.Acivity:
				case RedDotType.Fund:
					// These types are sent while their dot is unlit, so a lit dot is not asked for
					// again.
					return _redDictionary[redDotType] == 0;
				case RedDotType.RiftRed:
				case RedDotType.ArenaRed:
				case RedDotType.PkRed:
				case RedDotType.SourceRecovery:
					// These types go only when dirty, since they are cleared once and then
					// dropped.
					return false;
				case RedDotType.LimitBoss:
				case RedDotType.Reborn:
				case RedDotType.Guild:
					// All three types share the reborn level gate. Above it, an unlit type is
					// marked dirty. Below it, a value of 1 goes to SetServerRedDotDirty, which
					// clears Reborn, clears and marks Guild, and only marks LimitBoss.
					bool canCheckReborn = CanCheckReborn();
					if (canCheckReborn)
					{
						if (_redDictionary[redDotType] == 0 && !_severDirtytList.Contains(redDotType))
						{
							_severDirtytList.Add(redDotType);
						}
					}
					else
					{
						if (_redDictionary[redDotType] == 1)
						{
							this.SetServerRedDotDirty(redDotType, 0);
						}
					}
					return canCheckReborn;
				default:
					return false;
			}
		}
		/// <summary>
		/// 更新菜单按钮红点
		/// </summary>
		public void UpdateMenuRedTip()
		{
			// Runs at most once every 2 seconds: one full local pass, then a direct server
			// refresh.
			if (Time.time > _lastLocalCheckTime + 2)
			{
				_lastLocalCheckTime = Time.time;
				this.CheckLocalRedDot();
				this.RefreshServerRedDot(true);
			}
		}
		#region ValueChange
		public float KingBattleLeftTime
		{
			get
			{
				// Seconds left, worked out from the absolute end time stored by KingBattleChange;
				// it becomes negative once that time has passed.
				return this.kingBattleLeftTime - Time.time;
			}
		}
		public string GetKingBattleLeftTimeStr
		{
			get
			{
				// The remaining time is cut to whole seconds and split into minutes and seconds.
				// For example, 125 seconds gives 2 and 5, shown as 02:05 under the D2 format.
				// Flags other than 1 and 2 give an empty string.
				int time = (int)KingBattleLeftTime;
				if (KingBattleFlag == 1)
				{
					return GameConst.StringFighting + "\n" + string.Format(GameConst.StringTimeText, time / 60, time % 60);
				}
				else if (KingBattleFlag == 2)
				{
					return string.Format("<color=#00FFFFFF>" + GameConst.StringOpenTime + "\n{0:D2}:{1:D2}</color>", time / 60, time % 60);
				}
				else
				{
					return string.Empty;
				}
			}
		}
		/// <summary>
		/// 新增
		/// </summary>
		/// <param name="type"></param>
		private void AddLocalCheckType(RedDotType type)
		{
			// Adds the type and marks it dirty, so the next check evaluates it.
			if (!_localCheckList.Contains(type))
				_localCheckList.Add(type);
			if (!_localDirtyList.Contains(type))
				_localDirtyList.Add(type);
		}
		/// <summary>
		/// 移除
		/// </summary>
		/// <param name="type"></param>
		public void RemoveLocalCheckType(RedDotType type)
		{
			// Only leaves the check list; the type's dirty entry and stored value are not touched.
			if (_localCheckList.Contains(type))
				_localCheckList.Remove(type);
		}
		/// <summary>
		/// 设置本地红点激活
		/// </summary>
		/// <param name="type"></param>
		/// <param name="active"></param>
		public void SetLocalRedDotActive(RedDotType type, bool active = true)
		{
			// A caller can set a local dot directly. Active removes the dirty mark so checks won't
			// turn it off. Inactive marks it dirty so the next check evaluates it again.
			if (!this._finishInit || !this._localCheckList.Contains(type))
			{
				return;
			}
			if (active)
			{
				if (_localDirtyList.Contains(type))
					_localDirtyList.Remove(type);
			}
			else
			{
				if (!_localDirtyList.Contains(type))
					_localDirtyList.Add(type);
			}
			this.RefreshRedDot(type, active ? 1 : 0);
		}
		/// <summary>
		/// 设置本地数据脏
		/// </summary>
		/// <param name="type"></param>
		public void SetLocalRedDotDirty(RedDotType type)
		{
			if (!_localCheckList.Contains(type))
				return;
			if (!_localDirtyList.Contains(type))
				_localDirtyList.Add(type);
		}
		/// <summary>
		/// 刷新本地红点(只刷新当前使用实时刷新的红点类型)
		/// </summary>
		/// <param name="type"></param>
		public void RefreshLocalRedDot(RedDotType type, bool checkState = false)
		{
			// With checkState set, a dot already lit at 1 is left alone, and no evaluation runs.
			if (checkState && this._redDictionary[type] == 1)
				return;
			this.SetLocalRedDotDirty(type);
			this.CheckLocalRedDot(type);
		}
		/// <summary>
		/// 检测所有需要检测的类型
		/// </summary>
		private void CheckLocalRedDot()
		{
			// Walks the check list in order; only the dirty entries do work.
			for (int i = 0; i < _localCheckList.Count; i++)
			{
				CheckLocalRedDot(_localCheckList[i]);
			}
		}
		/// <summary>
		/// 检测本地红点
		/// </summary>
		/// <param name="type"></param>
		private void CheckLocalRedDot(RedDotType type)
		{
			// A type that is not dirty keeps its stored value.
			if (!_finishInit || !_localDirtyList.Contains(type))
				return;
			bool res = false;
			switch (type)
			{
				case RedDotType.ComradeRed:
					if (playerData.CanAciveNewOccuption())
						res = true;
					break;
				case RedDotType.TitleRed:
					if (playerData.HasNewOrCanIntensityTitle())
						res = true;
					break;
				case RedDotType.WingRed:
					if (HasWingDot())
						res = true;
					break;
				case RedDotType.SkillRed:
					if (HasSkillDot())
						res = true;
					break;
				case RedDotType.RoleRed:
					// Role is lit when MakeEquip's stored value is 1 or any slot has a better item
					// in the inventory.
					if (_redDictionary[RedDotType.MakeEquip] == 1 || this.HasBetterEquip())
						res = true;
					break;
				case RedDotType.StrengthRed:
					if (this.HasIntensity())
						res = true;
					break;
				case RedDotType.InventoryRed:
					if (MonoBehaviourSingleton<InventoryManager>.Instance.IsInventoryFull() || HasItemRedDot())
						res = true;
					break;
				case RedDotType.ShopRed:
					if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData != null && MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment)
						res = true;
					break;
				case RedDotType.MapRed:
					if (this.HasMapDot())
						res = true;
					break;
				case RedDotType.Trump:
					if (HasTreasureDot())
						res = true;
					break;
				case RedDotType.Pet:
					if (HasPetDot())
						res = true;
					break;
				case RedDotType.MakeEquip:
					res = HasMakeEquipRedDot();
					break;
				case RedDotType.MapBox:
					res = HasMapBoxRedDot();
					break;
				default:
					break;
			}
			// A lit dot leaves the dirty list and stays lit until marked dirty again. An unlit one
			// stays dirty and is checked again on the next pass.
			if (res)
			{
				_localDirtyList.Remove(type);
			}
			RefreshRedDot(type, res ? 1 : 0);
		}

		bool HasItemRedDot()
		{
			// Returns true at the first consumable, and then the first chest, whose item reports
			// an active dot.
			List<int> keys = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItemKeys();
			for (int i = 0; i < keys.Count; i++)
			{
				if (MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(keys[i]).IsRedDotActive())
				{
					return true;
				}
			}
			keys = MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItemKeys();
			for (int i = 0; i < keys.Count; i++)
			{
				if (MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItem(keys[i]).IsRedDotActive())
				{
					return true;
				}
			}
			return false;
		}

		bool HasPetDot()
		{
			if (playerData.HasReadyPet() || playerData.HasIntensityPet())
				return true;
			return false;
		}

		bool HasTreasureDot()
		{
			for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData.Count; i++)
			{
				if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData[i].HasNewOrCanIntensityTreasure())
				{
					return true;
				}
			}
			return false;
		}

		bool CanCheckReborn()
		{
			// Compares the player level with the level required in the config for the current
			// reincarnation level.
			RebornConfig config = RebornConfig.Get((int)playerData.ReincarnationLevel);
			if ((int)playerData.PlayerLevel >= config.Lv)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// 地图红点是否存在
		/// </summary>
		/// <returns></returns>
		private bool HasMapDot()
		{
			// The stage id is the level id modulo 10000, so 1020015 gives 15. The dot also needs
			// that stage to be below MaxLevel.
			int currentStageId = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000;
			StageConfig config = StageConfig.Get(currentStageId);
			long si_giang = config.SuggestPower;
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsReincarnation)
			{
				RebornConfig rebornConfig = RebornConfig.Get((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel);
				// For a reincarnated player the power needed is floor(stage power × StandStagePer
				// + reference stage power × StandStageList[0]). For example, 1000 × 0.5 + 2000 ×
				// 0.25 = 1000, and combat power of 1000 or more passes. Without reincarnation,
				// combat power must be strictly above the stage's suggested power.
				long so_ngang = System.Convert.ToInt64(Mathf.Floor(si_giang * rebornConfig.StandStagePer + StageConfig.Get(rebornConfig.StandStage).SuggestPower * rebornConfig.StandStageList[0]));

				return (so_ngang <= MonoBehaviourSingleton<PlayerController>.Instance.CombatPower && currentStageId < (int)MonoBehaviourSingleton<DataManager>.Instance.MaxLevel);
			}
			return si_giang < MonoBehaviourSingleton<PlayerController>.Instance.CombatPower && currentStageId < (int)MonoBehaviourSingleton<DataManager>.Instance.MaxLevel;
		}
		/// <summary>
		/// 强化有没有
		/// </summary>
		/// <returns></returns>
		private bool HasIntensity()
		{
			// Nothing is lit until the decompose tutorial is complete. After that, any active
			// occupation with an upgradable slot returns true, and the star and stone checks count
			// only at or above their open levels.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment))
			{
				for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; i++)
				{
					List<EquipmentSlot> slots = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(i).MainPlayerStatus.EquipmentSlots.Slots;
					for (int j = 0; j < slots.Count; j++)
					{
						if (slots[j].CanIntensity())
							return true;
					}
					//洗练解锁
					if ((int)playerData.PlayerLevel >= SysOpenLvConfig.Get(1).OpenLv)
					{
						for (int j = 0; j < slots.Count; j++)
						{
							if (slots[j].CanIntensityStar())
								return true;
						}
					}
					//镶嵌解锁
					if ((int)playerData.PlayerLevel >= SysOpenLvConfig.Get(2).OpenLv)
					{
						for (int j = 0; j < slots.Count; j++)
						{
							if (slots[j].CanIntensityStone())
								return true;
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// 有没有更好的装备
		/// </summary>
		/// <returns></returns>
		private bool HasBetterEquip()
		{
			for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; i++)
			{
				BasePlayer player = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(i);
				List<EquipmentSlot> slots = player.MainPlayerStatus.EquipmentSlots.Slots;
				// Checks the first 8 equipment slots and then 4 special rings for each active
				// occupation; the first match returns true.
				for (int j = 0; j < 8; j++)
				{
					Equipment bestEquip = slots[j].GetBestEquipInInventory();
					if (bestEquip != null)
					{
						return true;
					}
				}
				for (int k = 0; k < 4; k++)
				{
					if (player.MainPlayerStatus.SpecialRingSlot.Rings[k].CanUpgrade())
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// 是否拥有锻造的红点
		/// </summary>
		/// <returns></returns>
		private bool HasMakeEquipRedDot()
		{
			for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; i++)
			{
				BasePlayer player = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(i);
				List<EquipmentSlot> slots = player.MainPlayerStatus.EquipmentSlots.Slots;
				for (int j = 0; j < 8; j++)
				{
					if (slots[j].TargetRedEquipCanMake())
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// 主界面宝箱红点
		/// </summary>
		/// <returns></returns>
		private bool HasMapBoxRedDot()
		{

			// Lit unless the stored chapter array has ChapterNum minus 1 entries, or is null while
			// the stage has a single chapter. For example, with ChapterNum 5 and 4 entries the dot
			// is hidden, and with 3 entries it shows.
			bool isShowRed = true;
			int currentStageId = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000;
			StageConfig config = StageConfig.Get(currentStageId);
			int allChapterCount = config.ChapterNum;
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerChapter != null)
			{
				if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerChapter.Length == allChapterCount - 1)
					isShowRed = false;
			}
			else
			{
				if (allChapterCount == 1)
					isShowRed = false;
			}
			return isShowRed;
		}
		/// <summary>
		/// 是否有技能红点 
		/// </summary>
		/// <returns></returns>
		private bool HasSkillDot()
		{
			for (int i = 0; i < playerData.RolesData.Count; i++)
			{
				if (playerData.RolesData[i].HasUpgradabiltySkill())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 羽翼红点
		/// </summary>
		/// <returns></returns>
		private bool HasWingDot()
		{
			// A role with WingOrder 0 lights the dot even without material. With material, a role
			// lights it when it is below the evolution count or not at star 10, and also below the
			// max level, or at the max level with fewer than 10 stars. Example: max 10, order 10
			// and star 10 gives false.
			int material = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(5).CurrentAmount;
			int wingLv = ForgeWingEvolutionConfig.GetDictionary().Count;
			for (int i = 0; i < playerData.RolesData.Count; i++)
			{
				if (playerData.RolesData[i].WingOrder == 0)
				{
					return true;
				}
				else
				{
					if (material > 0)
					{
						if (playerData.RolesData[i].WingOrder < wingLv || playerData.RolesData[i].WingStar != 10)
						{
							if (playerData.RolesData[i].WingOrder < MonoBehaviourSingleton<DataManager>.Instance.WingMaxLevel
								|| (playerData.RolesData[i].WingOrder == MonoBehaviourSingleton<DataManager>.Instance.WingMaxLevel && playerData.RolesData[i].WingStar < 10))
								return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region RedEvent

		private UIRoleForm uiRoleForm;

		/// <summary>
		/// One bool event per dot type, raised by the change methods below with data &gt; 0 unless
		/// noted there.
		/// </summary>
		public event Action<bool> OnTaskRedChange;
		public event Action<bool> OnSignRedChange;
		public event Action<bool> OnRiftRedChange;
		public event Action<bool> OnMailRedChange;
		public event Action<bool> OnRoyalMailRedChange;
		public event Action<bool> OnGodArtifactRedChange;
		public event Action<bool> OnGodSuitRedChange;
		public event Action<bool> OnArenaRedChange;
		public event Action<bool> OnComradeRedChange;
		public event Action<bool> OnTitleRedChange;
		public event Action<bool> OnWingRedChange;
		public event Action<bool> OnSkillRedChange;
		public event Action<bool> OnRoleRedChange;
		public event Action<bool> OnStrengthRedChange;
		public event Action<bool> OnInventoryRedChange;
		public event Action<bool> OnShopRedChange;
		public event Action<bool> OnPkRedChange;
		public event Action<bool> OnMapRedChange;
		public event Action<bool> OnLimitBossChange;
		public event Action<bool> OnSenvenDayRedChange;
		public event Action<bool> OnRebornRedChange;
		public event Action<bool> OnTrumpRedChange;
		public event Action<bool> OnFriendsRedChange;
		public event Action<bool> OnGuildRedChange;
		public event Action<bool> OnPetRedChange;
		public event Action<bool> OnAcivityRedChange;
		public event Action<bool> OnKingBattleRedChange;
		public event Action<bool> OnKingBattleTimeChange;
		public event Action<bool> OnSourceRecoveryRedChange;
		public event Action<bool> OnFundRedChange;
        public event Action<bool> OnMapBoxRedChange;

		void RecoveryRedChange(bool b)
		{
			if (OnSourceRecoveryRedChange != null)
			{
				OnSourceRecoveryRedChange(b);
			}
			// A cleared recovery dot drops the type from server polling until something adds it
			// again.
			if (!b)
			{
				RemoveServerCheckType(RedDotType.SourceRecovery);
			}
		}

		void KingBattleChange(bool b)
		{
			if (OnKingBattleRedChange != null)
			{
				OnKingBattleRedChange(b);
			}
		}


		void KingBattleChange(JsonData data)
		{
			// Needs at least two elements: a flag, then the seconds left. Flags 1 and 2 store an
			// absolute end time and report a running timer, while flag 3 lights the dot; other
			// flags turn both off.
			if (data.Count > 1)
			{
				KingBattleFlag = (int)data[0];
				if (KingBattleFlag == 1 || KingBattleFlag == 2)
				{
					kingBattleLeftTime = (int)data[1] + Time.time;
				}

				if (OnKingBattleTimeChange != null)
				{
					OnKingBattleTimeChange(KingBattleFlag == 1 || KingBattleFlag == 2);
				}

				if (OnKingBattleRedChange != null)
				{
					OnKingBattleRedChange(KingBattleFlag == 3);
				}
			}

		}

		void AcivityChange(bool b)
		{
			if (OnAcivityRedChange != null)
			{
				OnAcivityRedChange(b);
			}
		}

		void PetChange(bool b)
		{
			if (OnPetRedChange != null)
			{
				OnPetRedChange(b);
			}
		}

		void GuildRedChange(bool b)
		{
			if (OnGuildRedChange != null)
			{
				OnGuildRedChange(b);
			}
		}

		void FriendsChange(bool b)
		{
			if (OnFriendsRedChange != null)
			{
				OnFriendsRedChange(b);
			}
		}

		void TrumpChange(bool b)
		{
			if (OnTrumpRedChange != null)
			{
				OnTrumpRedChange(b);
			}
		}

		void RebornChange(bool b)
		{
			if (OnRebornRedChange != null)
			{
				OnRebornRedChange(b);
			}
		}

		void SenvenDayChange(bool b)
		{
			if (OnSenvenDayRedChange != null)
			{
				OnSenvenDayRedChange(b);
			}
		}

		void MapRedChange(bool b)
		{
			if (OnMapRedChange != null)
			{
				OnMapRedChange(b);
			}
		}

		void LimiteBossChange(int data)
		{
			MonoBehaviourSingleton<ActivityBossManager>.Instance.AddNewWorldBoss(data);
			if (OnLimitBossChange != null)
			{
				OnLimitBossChange(data > 0);
			}
		}

		void PkRedChange(bool b)
		{
			if (OnPkRedChange != null)
			{
				OnPkRedChange(b);
			}
		}

		void ShopRedChange(bool b)
		{
			if (OnShopRedChange != null)
			{
				OnShopRedChange(b);
			}
		}

		void InventoryRedChange(bool b)
		{
			if (OnInventoryRedChange != null)
			{
				OnInventoryRedChange(b);
			}
		}

		void StrengthRedChange(bool b)
		{
			if (OnStrengthRedChange != null)
			{
				OnStrengthRedChange(b);
			}
		}

		void RoleRedChange(bool b)
		{
			if (OnRoleRedChange != null)
			{
				OnRoleRedChange(b);
			}
		}

		void SkillRedChange(bool b)
		{
			if (OnSkillRedChange != null)
			{
				OnSkillRedChange(b);
			}
		}

		void WingRedChange(bool b)
		{
			if (OnWingRedChange != null)
			{
				OnWingRedChange(b);
			}
		}

		void TitleRedChange(bool b)
		{
			if (OnTitleRedChange != null)
			{
				OnTitleRedChange(b);
			}
		}

		void ComradeRedChange(bool b)
		{
			if (OnComradeRedChange != null)
			{
				OnComradeRedChange(b);
			}
		}

		void ArenaRedChange(bool b)
		{
			if (OnArenaRedChange != null)
			{
				OnArenaRedChange(b);
			}
		}

		void GodSuitRedChange(bool b)
		{
			// ORs into the per-reply flag so that any lit artifact or suit value in a reply
			// triggers one LoadArtifactData afterwards.
			_needRefreshArtifactData |= b;
			if (OnGodSuitRedChange != null)
			{
				OnGodSuitRedChange(b);
			}
		}

		void GodArtifactRedChange(bool b)
		{
			_needRefreshArtifactData |= b;
			if (OnGodArtifactRedChange != null)
			{
				OnGodArtifactRedChange(b);
			}
		}

		void MailRedChange(bool b)
		{
			if (OnMailRedChange != null)
			{
				OnMailRedChange(b);
			}
		}
		void RoyalMailRedChange(bool b)
		{
			if (OnRoyalMailRedChange != null)
			{
				OnRoyalMailRedChange(b);
			}
		}

		void RiftRedChange(bool b)
		{
			if (OnRiftRedChange != null)
			{
				OnRiftRedChange(b);
			}
		}

		void SignRedChange(bool b)
		{
			if (OnSignRedChange != null)
			{
				OnSignRedChange(b);
			}
		}

		void TaskRedChange(bool active)
		{
			if (this.OnTaskRedChange != null)
				this.OnTaskRedChange(active);
		}

		void FundRedChange(bool active)
		{
			if (this.OnFundRedChange != null)
				this.OnFundRedChange(active);
		}
        void MapBoxRedChange(bool active)
        {
            if (OnMapBoxRedChange != null)
                OnMapBoxRedChange(active);
        }
		#endregion

		bool _finishInit;

		bool _hasDisactiveWeapon;

		bool _hasDisactiveSuit;

		/// <summary>
		/// Bits of the sign-in mask that SetServerRedDotDirty has consumed.
		/// </summary>
		int _signFlag;

		/// <summary>
		/// Bits the server or a push has reported; the shown sign-in value is this mask minus
		/// _signFlag.
		/// </summary>
		int _signTarget;

		private PlayerServerData playerData;

		private Transform RoleEquipList;

		private GameObject RolerEquipAllChange;

		private UIIntensityForm uiIntensityForm;

		/// <summary>
		/// Set by the artifact and suit handlers while one server reply is parsed.
		/// </summary>
		bool _needRefreshArtifactData;

		[HideInInspector]
		public int KingBattleFlag;

		/// <summary>
		/// Absolute Time.time at which the king battle countdown ends.
		/// </summary>
		private float kingBattleLeftTime;
	}
}
