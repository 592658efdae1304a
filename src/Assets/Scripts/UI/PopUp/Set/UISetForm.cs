/*
 * Runs a settings pop-up. Its main page shows the player's id, name, avatar and frame, with music,
 * sound and graphics-quality toggles; sub-pages handle renaming, choosing an avatar or frame, and
 * redeeming a code. OnClick routes every button by its GameObject name. setType records which
 * sub-page is open, so the shared Close and Confirm buttons act on that page. Rename, avatar and
 * code requests disable form touch, and their callbacks enable it again before updating
 * PlayerData, this form and the main form. newIconID and newIconBoxID hold the pending avatar or
 * frame choice, reset from PlayerData whenever the main or portrait page opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.Login;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Player;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Set
{
	/// <summary>
	/// Pages live in setList and are shown or hidden in place, so the form itself stays open while
	/// the player moves between sub-pages.
	/// </summary>
	public class UISetForm : BaseForm
	{

		/// <summary>
		/// Main-page display fields; PreNickName shows the current name on the rename page.
		/// </summary>
		[Space(5f)]
		public Text NickName;
		public Text PlayerID;
		public AsynchronousImage PlayerIcon;
		public AsynchronousImage PlayerIconBox;
		public Text PreNickName;

		[Space(5f)]
		public InputField NewName;

		public GameObject BindAccount;
		public GameObject ShowNotice;
		[Space(10f)]
		public GameObject[] setList = new GameObject[3];

		/// <summary>
		/// Which page Close and Confirm act on; it returns to SetType.Set whenever a sub-page is
		/// closed.
		/// </summary>
		private SetType setType;
		/// <summary>
		/// Pending avatar and frame ids; ConfirmChange sends one of these, chosen by _avatarType.
		/// </summary>
		private int newIconID;
		private int newIconBoxID;

		public Toggle Music;
		public Toggle Sound;

        /// <summary>
        /// Map each icon id from the last server list to whether it is unlocked; they are cleared
        /// and rebuilt on every list response and checked by ConfirmChange.
        /// </summary>
        private Dictionary<int, bool> HeadIconLocks = new Dictionary<int, bool>();
        private Dictionary<int, bool> HeadIconBoxLocks = new Dictionary<int, bool>();

        public Text PortraitNickName;
        public Text PortraitID;
        public AsynchronousImage PortraitIcon;
        public AsynchronousImage PortraitIconBox;

        public Transform ChangeIconBtn;
        public Transform ChangeIconBoxBtn;
        public Transform IconViewTrans;
        
        [Space(5f)]
        public Transform IconList;
        public SetIconItem iconItem;
        /// <summary>
        /// Both lists start with the scene template item added in Init, and clones are appended
        /// after it, so list index i matches child index i under the list transform.
        /// </summary>
        private List<SetIconBoxItem> _setIconBoxItems = new List<SetIconBoxItem>();
        private List<SetIconItem> _setIconItems = new List<SetIconItem>();
        /// <summary>
        /// Chooses which list is visible, which id ConfirmChange sends and which PlayerData field
        /// GetUserAvaterBack writes.
        /// </summary>
        private AvatarType _avatarType = AvatarType.Avatar;

        [Space(5f)]
        public RectTransform SelectBar;

        public Transform IconBoxViewTrans;


        [Space(5f)]
        public Transform IconBoxList;
        public SetIconBoxItem IconBoxItem;

        [Space(5f)]
        public RectTransform IconBoxSelectBar;
        public Text InfoTips;

        /// <summary>
        /// Toggle index is the quality index passed to ServerData.UpdateQualitySetting: 0 Low, 1
        /// Mid, 2 High.
        /// </summary>
        public Toggle[] FrameLimitToggles;

        //兑换码
        [SerializeField]
        private InputField _cdKeyInput;

        [SerializeField]
        private GameObject qqGameObject;

        [SerializeField]
        private Text qqText;
        
        public override void Init()
		{
			base.Init();
			// The bind button appears only when there is no account, and the notice button only
			// when there is one.
			BindAccount.SetActive(!ServerData.AccountHava);
            ShowNotice.SetActive(ServerData.AccountHava);
            // The template items are registered once here so later list responses reuse them as
            // entry 0 instead of cloning.
            _setIconBoxItems.Add(IconBoxItem);
            _setIconItems.Add(iconItem);
        }

        /// <summary>
        /// Every show starts on the main page with all sub-pages hidden.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            setType = SetType.Set;
            HideAllPage();
            ShowForm();
            ShowQQInFo();
        }

        private void ShowQQInFo()
        {
            // The QQ row appears only when the current channel has a config entry whose ShowQQ
            // flag is set; unknown channels hide it.
            if (ChannelConfig.GetKeys().Contains(ServerData.ChannelId))
            {
                qqGameObject.SetActive(ChannelConfig.Get(ServerData.ChannelId).ShowQQ);
            }
            else
            {
                qqGameObject.SetActive(false);
            }

            qqText.text = GameConst.StringQqid;
        }

        public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			// Cases match scene object names exactly, so renaming a button in the scene silently
			// disconnects it.
			switch (button.name)
			{
				case "Close":
					CloseSetForm();
					break;
                case "ChangeIcon":
                case "UseIcon":
                    ShowUserPortrait();
                    break;
				case "ChangeName":
                    // Opening the rename page needs at least one of consumable item 4; with none,
                    // the item-obtain form opens with the item built by ItemTransformer instead.
                    ConsumableItem itemConfigBase = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(4);
                    if (itemConfigBase.CurrentAmount > 0)
                    {
                        ShowChangeNickName();
                    }
                    else
                    {
                        //item 不足 弹框
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                            ItemTransformer.TransformItem(1, 4, 1));
                    }
                    break;
				case "Confirm":
					ConfirmChange();
					break;
				case "Random":
					RandomNickName();
					break;
				// ShowForm routes the Music and Sound toggle clicks here, and the toggle's isOn
				// value at click time is saved.
				case "Music":
					ServerData.UpdateOpenMusic(this.Music.isOn);
					break;
				case "Sound":
					ServerData.UpdateOpenSound(this.Sound.isOn);
					break;
				case "BindAccount":
					ShowForm(UIFormId.UIRegisterForm);
					break;
				case "ChangeAccount":
					ErrorCode.SwitchAccount();
					break;
				case "ShowNotice":
					ShowNoticeUI();
					break;
                case "ChangeIconBtn":
                    GetHeadIconList();
                    break;
                case "ChangeIconBoxBtn":
                    ShowIconBoxList();
                    break;
                case "CDkey":
                    ShowCdKey();
                    break;
                case "CdKey_Close":
                    CloseCdKey();
                    break;
                case "CdKey_Confirm":
                    CdKeyExchange();
                    break;
                case "QQ":
                    MonoBehaviourSingleton<PayControl>.Instance.CopyTextToClipboard(GameConst.StringQqid,GameConst.StringCopySuccess);
                    break;
			}
		}

        /// <summary>
        /// Same button state Init sets when an account exists, applied while the form is already
        /// open.
        /// </summary>
        public void UpdateShowBindButton()
        {
            BindAccount.SetActive(false);
            ShowNotice.SetActive(true);
        }
        

        /// <summary>
        /// The bool argument is ignored: the first toggle that is on wins, so with toggle 0 off and
        /// toggle 1 on, index 1 is saved. If none is on, nothing is saved.
        /// </summary>
        private void FrameLimitChange(bool value)
        {
            for (int i = 0; i < FrameLimitToggles.Length; i++)
            {
                if (FrameLimitToggles[i].isOn)
                {
                    ServerData.UpdateQualitySetting(i);
                    return;
                }
            }
        }

        private void InitFrameLimitToggles()
        {
            for (int i = 0; i < FrameLimitToggles.Length; i++)
            {
                // Listeners are cleared first so repeated shows do not stack duplicate handlers.
                FrameLimitToggles[i].onValueChanged.RemoveAllListeners();
                FrameLimitToggles[i].onValueChanged.AddListener(FrameLimitChange);
            }

            // Setting isOn after the listener is attached fires FrameLimitChange when the value
            // changes, which saves the current quality back through ServerData.
            switch (MonoBehaviourSingleton<QualityManager>.Instance.CurrentQuality)
            {
                case GraphicsQualityType.Low:
                    FrameLimitToggles[0].isOn = true;
                    break;
                case GraphicsQualityType.Mid:
                    FrameLimitToggles[1].isOn = true;
                    break;
                case GraphicsQualityType.High:
                    FrameLimitToggles[2].isOn = true;
                    break;
                // An unrecognised quality falls back to the High toggle.
                default:
                    FrameLimitToggles[2].isOn = true;
                    break;
            }
        }

        private void CloseSetForm()
		{
			// On the main page Close closes the whole form; on the rename or portrait page it only
			// hides that page and returns to the main page.
			switch (this.setType)
			{
				case SetType.Set:
					CloseForm();
					break;
                case SetType.Name:
                case SetType.Icon:
                    this.setList[(int)this.setType].SetActive(false);
					this.setType = SetType.Set;
					break;
			}
		}

        private void ShowChangeNickName()
        {
            // setType must be set before indexing setList, because the page index comes from it.
            this.setType = SetType.Name;
            this.setList[(int)this.setType].SetActive(true);
            this.PreNickName.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName;
        }


        private void RandomNickName()
		{
			// The integer Random.Range excludes its maximum, so with 10 entries in a dictionary
			// the index falls between 1 and 8; the name is the first-part name followed by the
			// second-part name.
			int index1 = UnityEngine.Random.Range(1, LoginRndName1Config.GetDictionary().Count - 1);
			int index2 = UnityEngine.Random.Range(1, LoginRndName2Config.GetDictionary().Count - 1);
			LoginRndName1Config random1Name = LoginRndName1Config.Get(index1);
			LoginRndName2Config random2Name = LoginRndName2Config.Get(index2);
			string name = random1Name.Name1 + random2Name.Name2;
			RefreshInFo(name, NewName);
		}

		private void RefreshInFo(string name, InputField obj)
		{
			obj.text = name;
		}

		private void ConfirmChange()
		{
			// Confirm is shared by the rename and portrait pages, and setType picks the action.
			switch (this.setType)
			{
				case SetType.Name:
					if (this.NewName.text != null)
					{
					    ConsumableItem itemConfigBase = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(4);
				        // The item count is checked again because it may have changed since the
				        // page opened.
				        if (itemConfigBase.CurrentAmount > 0)
				        {
				            Debug.Log(NewName.text);
				            // Checks run in order: empty, shorter than 2, digits only, then only
				            // ASCII letters, digits and CJK characters U+4E00 to U+9FA5. For
				            // example "12345" fails as pure digits, "ab_c" fails as invalid, and
				            // "小明a" is sent.
				            if (string.IsNullOrEmpty(NewName.text))
				            {
				                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FORMATERROR);
				            }
				            else if (NewName.text.Length < 2)
				            {
				                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNickname + GameConst.StringLackCharacter);
				            }
				            else if (Regex.IsMatch(NewName.text, @"^[0-9]+$"))
				            {
				                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNickname +
				                                                                    GameConst.StringNotPureNumber);
				            }
				            else if (Regex.IsMatch(NewName.text, "^[a-zA-Z0-9\u4e00-\u9fa5]+$"))
				            {
				                DisableFormTouch();
				                // The name is URL-encoded before sending, and touch stays disabled
				                // until GetUseNameBack runs.
				                ConnectServer.Instance.GetUserName(ConnectServer.Instance.UrlEncode(NewName.text), GetUseNameBack);
				            }
				            else
				            {
				                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NICKNAME_INVALID);
				            }
				        }
				        else
				        {
				            //item 不足 弹框
				            ShowForm(UIFormId.UIItemObtainForm, itemConfigBase, 1);
				        }
					}
					else
					{
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringInputNewNickname, false);
					}
					break;
                case SetType.Icon:
                    // Only ids present in the lock map with true are sent; an id the server never
                    // listed counts as locked.
                    if (_avatarType == AvatarType.Avatar)
                    {
                        if (HeadIconLocks.ContainsKey(newIconID) && HeadIconLocks[newIconID])
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.SetUserAvater((int)_avatarType, newIconID, GetUserAvaterBack);
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTUNLOCK);
                        }
                    }
                    else
                    {
                        if (HeadIconBoxLocks.ContainsKey(newIconBoxID) && HeadIconBoxLocks[newIconBoxID])
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.SetUserAvater((int)_avatarType, newIconBoxID, GetUserAvaterBack);
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTUNLOCK);
                        }
                    }
                    break;
			}
		}

		/// <summary>
		/// On code 0, one of item 4 is consumed locally, and the name is taken from NewName, which
		/// still holds the sent text. The name is then refreshed here, on the main form and on the
		/// player's title, and the page returns to main. 801 also forces a login refresh, and
		/// unlisted codes are logged.
		/// </summary>
		private void GetUseNameBack(int code, JsonData jsonStr)
		{
		    EnableFormTouch();
            switch (code)
			{
				case 0:
				    MonoBehaviourSingleton<InventoryManager>.Instance.AddConsumableItem(4, -1);
					MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetPlayerName(NewName.text);
					NickName.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName;
					MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm).GetComponent<UIMainForm>().UpdatePlayerName();
				    MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.MainPlayerStatus.ShowNameTitle();
					setList[(int)setType].SetActive(false);
					setType = SetType.Set;
					// Cleared only after the name has been read into PlayerData above.
					NewName.text = null;
					break;
                case 800:
                case 887:
                case 888:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FORMATERROR);
                    break;
				case 804:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NICKNAMEHAVE, false);
					break;
				case 811:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_ITEM_NOT_ENOUGH);
					break;
				case 801:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_SESSION_INVALID, false);
					ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_SESSION_INVALID);
					break;
			    case 1031:
			        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FORBID_MODIFY_NAME);
                    break;
                default:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringReviseNicknameErr);
					Debug.LogError(" GetUseNameBack Error " + code);
					break;
			}
		}

        private void ShowUserPortrait()
        {
            // The pending ids are reset to the saved ones, so confirming without picking resends
            // the current avatar.
            newIconID = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId;
            newIconBoxID = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId;
            setType = SetType.Icon;
            setList[(int)setType].SetActive(true);
            this.PortraitNickName.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName;
            PortraitID.text = ServerData.gameUseID.ToString();
            PortraitIcon.SetImage(SetHeadConfig.Get(newIconID).Icon);
            PortraitIconBox.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId).Icon);
            // The portrait page always opens on the avatar list, not the frame list.
            GetHeadIconList();
        }

        private void GetUserAvaterBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            // On failure the page stays open with the pending choice kept, and only a log line is
            // written.
            if (code != 0)
            {
                Debug.Log(" GetUserAvaterBack Error " + code);
                return;
            }
            if (_avatarType == AvatarType.Avatar)
            {
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetPlayerAvatarId(newIconID);
                PlayerIcon.SetImage(SetHeadConfig.Get(newIconID).Icon, 0);
                PortraitIcon.SetImage(SetHeadConfig.Get(newIconID).Icon, 0);
            }
            else
            {
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetPlayerFrameId(newIconBoxID);
                PlayerIconBox.SetImage(SetHeadBoxConfig.Get(newIconBoxID).Icon, 0);
                PortraitIconBox.SetImage(SetHeadBoxConfig.Get(newIconBoxID).Icon, 0);
            }
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm).GetComponent<UIMainForm>().UpdataPlayerAvatar();
            // setType is Icon here, so CloseSetForm hides the portrait page and returns to the
            // main page.
            CloseSetForm();
        }

        private void HideAllPage()
        {
            for (var i = 0; i < setList.Length; i++)
            {
                setList[i].SetActive(false);
            }
        }

        private void ShowForm()
        {
            setList[0].SetActive(true);
            PlayerID.text = ServerData.gameUseID.ToString();
            newIconID = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId;
            newIconBoxID = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId;
            PlayerIcon.SetImage(SetHeadConfig.Get(newIconID).Icon);
            PlayerIconBox.SetImage(SetHeadBoxConfig.Get(newIconBoxID).Icon);
            NickName.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName;
            // OnClick is assigned rather than added, so showing the form again does not duplicate
            // the handlers.
            EventTriggerListener.Get(Sound.gameObject).OnClick = OnClick;
			EventTriggerListener.Get(Music.gameObject).OnClick = OnClick;
			Music.isOn = ServerData.OpenMusic;
            Sound.isOn = ServerData.OpenSound;
            InitFrameLimitToggles();
		}

        #region 设置切换头像框

        /// <summary>
        /// Shows the avatar list and the button for switching to frames; the preview is reset to
        /// the saved avatar and frame before the list request goes out.
        /// </summary>
        private void GetHeadIconList()
        {
            _avatarType = AvatarType.Avatar;
            ChangeIconBtn.gameObject.SetActive(false);
            ChangeIconBoxBtn.gameObject.SetActive(true);
            IconBoxViewTrans.gameObject.SetActive(false);
            IconViewTrans.gameObject.SetActive(true);
            PortraitIcon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId).Icon);
            PortraitIconBox.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId).Icon);
            ConnectServer.Instance.GetUserHeadIcon((int)_avatarType, GetUserHeadIconBack);
        }

        private void GetUserHeadIconBack(int code, JsonData jsonStr)
        {
            // Each response entry is read as [id, flag], where flag 0 means locked.
            EnableFormTouch();
            if (code != 0)
            {
                Debug.Log(" GetUserHeadIconBack Error " + code);
                return;
            }
            HeadIconLocks.Clear();
            List<JsonData> datas = GetSortData(jsonStr);
            // Clones the template until the child count reaches the entry count; for example 1
            // child and 5 entries gives 4 clones.
            for (int i = IconList.childCount; i < jsonStr.Count; i++)
            {
                _setIconItems.Add(Instantiate(iconItem, IconList));
            }
            // Every cached item is filled from datas by position, so item i shows the i-th sorted
            // entry.
            for (int i = 0; i < _setIconItems.Count; i++)
            {
                SetIconItem icon = _setIconItems[i];
                icon.InitIconItem(datas[i], i);
                // Dictionary.Add throws if the response repeats an id.
                HeadIconLocks.Add(icon.IconId, ((int)datas[i][1]) != 0);
                // The item's EventTriggerListener is switched off, and its Button gets one fresh
                // listener that captures this item.
                icon.transform.GetComponent<EventTriggerListener>().enabled = false;
                Button btn = icon.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    newIconID = icon.IconId;
                    UpdateSelectBar(icon.Index);
                    UpdateHeadTip(1, icon.IconId);
                    PortraitIcon.SetImage(SetHeadConfig.Get(newIconID).Icon);
                });
                // The select bar starts on the entry matching the saved avatar.
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId == (int)datas[i][0])
                {
                    UpdateSelectBar(icon.Index);
                    UpdateHeadTip(1, icon.IconId);
                }
            }
        }
        /// <summary>
        /// Frame counterpart of GetHeadIconList, showing the frame list and the button for
        /// switching back to avatars.
        /// </summary>
        private void ShowIconBoxList()
        {
            _avatarType = AvatarType.Frame;
            ChangeIconBtn.gameObject.SetActive(true);
            ChangeIconBoxBtn.gameObject.SetActive(false);
            IconViewTrans.gameObject.SetActive(false);
            IconBoxViewTrans.gameObject.SetActive(true);
            PortraitIcon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId).Icon);
            PortraitIconBox.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId).Icon);
            ConnectServer.Instance.GetUserHeadIcon((int)_avatarType, GetUserHeadIconBoxBack);
        }

        /// <summary>
        /// Same flow as GetUserHeadIconBack, but for frames: it fills HeadIconBoxLocks, moves
        /// IconBoxSelectBar and previews on PortraitIconBox.
        /// </summary>
        private void GetUserHeadIconBoxBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.Log(" GetUserHeadIconBoxBack Error " + code);
                return;
            }
            HeadIconBoxLocks.Clear();
            List<JsonData> datas = GetSortData(jsonStr);
            // Clones are counted against the sorted list size here.
            for (int i = IconBoxList.childCount; i < datas.Count; i++)
            {
                _setIconBoxItems.Add(Instantiate(IconBoxItem, IconBoxList));
            }
            for (int i = 0; i < _setIconBoxItems.Count; i++)
            {
                SetIconBoxItem icon = _setIconBoxItems[i];
                icon.InitIconItem(datas[i], i);
                HeadIconBoxLocks.Add(icon.IconId, ((int)datas[i][1]) != 0);
                icon.transform.GetComponent<EventTriggerListener>().enabled = false;
                Button btn = icon.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    newIconBoxID = icon.IconId;
                    UpdateIconBoxSelectbar(icon.Index);
                    UpdateHeadTip(2, icon.IconId);
                    PortraitIconBox.SetImage(SetHeadBoxConfig.Get(newIconBoxID).Icon);
                });
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId == (int)datas[i][0])
                {
                    UpdateIconBoxSelectbar(icon.Index);
                    UpdateHeadTip(2, icon.IconId);
                }
            }
        }
        /// <summary>
        /// Entries with flag 0 go to locks and all others to unlocks; each group is sorted by
        /// ascending id, and unlocked entries come first. For example [[5,0],[2,1],[3,0],[1,1]]
        /// becomes [1,1],[2,1],[3,0],[5,0].
        /// </summary>
        private List<JsonData> GetSortData(JsonData jsonStr)
        {
            List<JsonData> locks = new List<JsonData>();
            List<JsonData> unlocks = new List<JsonData>();
            for (int i = 0; i < jsonStr.Count; i++)
            {
                if ((int)jsonStr[i][1] == 0)
                {
                    locks.Add(jsonStr[i]);
                }
                else
                {
                    unlocks.Add(jsonStr[i]);
                }
            }
            locks.Sort((a, b) => ((int)a[0]).CompareTo((int)b[0]));
            unlocks.Sort((a, b) => ((int)a[0]).CompareTo((int)b[0]));
            unlocks.AddRange(locks);
            return unlocks;
        }

        private void UpdateSelectBar(int ID)
        {
            // The bar is reparented under the chosen item, so (60, -60) is measured from that
            // item, not from the list.
            SelectBar.SetParent(IconList.GetChild(ID));
            SelectBar.anchoredPosition = new Vector2(60f, -60f);
        }

        private void UpdateIconBoxSelectbar(int ID)
        {
            IconBoxSelectBar.SetParent(IconBoxList.GetChild(ID));
            IconBoxSelectBar.anchoredPosition = new Vector2(60f, -60f);
        }

        /// <summary>
        /// Type 1 reads the avatar config, and any other type reads the frame config; the unlock
        /// condition text is shown under the list.
        /// </summary>
        private void UpdateHeadTip(int type, int id)
        {
            string tip = string.Empty;
            if (type == 1)
            {
                tip = SetHeadConfig.Get(id).ConditionDesc;
            }
            else
            {
                tip = SetHeadBoxConfig.Get(id).ConditionDesc;
            }
            InfoTips.text = tip;
        }

        #endregion

        private void ShowNoticeUI()
        {
            // The GET response arrives as raw text in the string overload of GetNoticeBack.
            HttpHelper.Instance.GetRequest(UrlData.urlRoot + UrlData.GetLoginNotice(), GetNoticeBack, UseJsonData.SessionHeader);
        }

        private void GetNoticeBack(string str)
        {
            // A missing "err" key leaves the code at 0; a parse exception turns it into -1.
            int err = 0;
            JsonData json = null;
            try
            {
                JsonData jsonStr = JsonMapper.ToObject(str);
                if (jsonStr.Keys.Contains("err"))
                {
                    err = (int)jsonStr["err"];
                    // A nonzero err shows its tip here, and the int overload then stops on that
                    // code even if "ret" was read.
                    if (err != 0)
                    {
                        json = null;
                        ErrorCode.ErrorTip(err);
                    }
                }
                if (jsonStr.Keys.Contains("ret"))
                {
                    json = jsonStr["ret"];
                }
            }
            catch (Exception e)
            {
                Debug.LogError("GetNoticeBack Exception : " + e + " Error InFo:" + str);
                err = -1;
                json = null;
            }
            GetNoticeBack(err, json);
        }

        /// <summary>
        /// Takes the parsed notice list and decides whether to show it.
        /// </summary>
        private void GetNoticeBack(int code, JsonData jsonStr)
        {
            if (code != 0)
            {
                Debug.LogWarning("GetNoticeBack : " + code);
                return;
            }
            //实例化面板
            if (jsonStr != null && jsonStr.Count > 0)
            {
                // The notice prefab is created as a child of this form, with its position, scale
                // and size reset so it sits at the form's origin.
                RectTransform rectTrans = Instantiate(Resources.Load<GameObject>("UI/UILoginNotice"), transform).GetComponent<RectTransform>();
                rectTrans.localPosition = GameConst.Vector3Zero;
                rectTrans.localScale = GameConst.Vector3One;
                rectTrans.anchoredPosition3D = GameConst.Vector3Zero;
                rectTrans.sizeDelta = GameConst.Vector3Zero;
                UILoginNotice notice = rectTrans.GetComponent<UILoginNotice>();
                notice.ShowNoticeForm(jsonStr);
            }
            else
            {
                // A missing or empty "ret" shows the empty-notice tip instead of a panel.
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNoticeEmpty);
            }
        }

        #region 兑换码

        private void ShowCdKey()
        {
            // The clipboard request is made before the page opens.
            MonoBehaviourSingleton<PayControl>.Instance.GetPastTextFromClpboard();
            setList[3].SetActive(true);
        }

        /// <summary>
        /// Public setter that fills the code field from outside the form.
        /// </summary>
        public void InputCdKey(string text)
        {
            _cdKeyInput.text = text;
        }

        private void CloseCdKey()
        {
            // The code page has its own close button, and setType is never changed for it.
            setList[3].SetActive(false);
        }

        private void CdKeyExchange()
        {
            string cdKey = _cdKeyInput.text;
            // Checks run in order: empty, shorter than 16, then only ASCII letters and digits. A
            // 15-character code fails on length, and "ABCD-EFGH-IJKL-MNOP" fails on format.
            if (string.IsNullOrEmpty(cdKey))
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCDKeyEmpty);
            }
            else if (cdKey.Length < 16)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCDKeyLengthNotEnough);
            }
            else if (Regex.IsMatch(cdKey, "^[a-zA-Z0-9]+$"))
            {
                DisableFormTouch();
                // Touch stays disabled until OnCdkeyExchangeBack runs.
                UseJsonData.Instance.GetCDKeyComfirm(cdKey, OnCdkeyExchangeBack);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCDKeyFormatErr);
            }
        }

        private void OnCdkeyExchangeBack(string str)
        {
            // Touch is restored before parsing, so it comes back even when parsing throws.
            EnableFormTouch();
            try
            {
                JsonData jsonStr = JsonMapper.ToObject(str);
                // err 0 clears the input on success; 620 and 621 get their own tips. Any other
                // code, a missing "err" key or a parse failure shows the general failure tip.
                if (((IDictionary)jsonStr).Contains("err"))
                {
                    int code = (int)jsonStr["err"];
                    if (code == 0)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCDKeyExchangeSuccess, false);
                        _cdKeyInput.text = string.Empty;
                    }
                    else
                    {
                        switch (code)
                        {
                            case 620:
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCDKeyNotExist, false);
                                break;
                            case 621:
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCDKeyInvalid, false);
                                break;
                            default:
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringExchangeFailure, false);
                                break;
                        }
                    }
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringExchangeFailure, false);
                }
            }
            catch
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringExchangeFailure, false);
            }
        }

        #endregion
    }
}
