/*
 * Routes a requested destination page to the matching UI form, checking first whether the player
 * has unlocked it. ShowForm is the entry point and always clears pop-ups before dispatching. Most
 * gates are synchronous level, server-day or tutorial checks that show a tip on failure. The
 * cross-server arena, transport and guild pages instead make a server request, and their callbacks
 * open the form later. Those callbacks read state stored in this singleton's fields before the
 * request, so each request's fields must be set before it is sent.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Intensity;
using Assets.Scripts.UI.Forms.Inventory;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.PopUp;
using Assets.Scripts.UI.PopUp.Artifact;
using Assets.Scripts.UI.PopUp.Guild;
using Assets.Scripts.UI.PopUp.Recharge;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using Assets.Scripts.Core;

/// <summary>
/// Singleton holding the per-request state that the server callbacks below need once a response
/// arrives.
/// </summary>
public class UIGotoManager : SingletonObject<UIGotoManager>
{
    /// <summary>
    /// Last unlock row loaded by any of the CheckLvOpen variants; each call overwrites it, so it
    /// only describes the most recent check.
    /// </summary>
    private SysOpenLvConfig _config;
    /// <summary>
    /// Tab chosen by EnterGuildForm, read later by GuildInfoServerBack to decide which guild tab to
    /// open.
    /// </summary>
    private GuildTab _guildTab;
    /// <summary>
    /// Form whose touch input is disabled while the guild request is pending; GuildInfoServerBack
    /// re-enables it on either result code.
    /// </summary>
    private BaseForm _topForm;
    /// <summary>
    /// Sub-page index passed from CheckServerArenaOpen to GetServerArenaBack; 0 for the plain arena
    /// page, 1 and 2 for the two king entries.
    /// </summary>
    private int _serverArenaIndex;
    /// <summary>
    /// Starts true and is only ever set to false, in GetServerArenaBack, after a failed or closed
    /// response; nothing in this class sets it back to true.
    /// </summary>
    private bool _isOpenServerArena = true;

    //跳转至建议页面 
    public bool ShowForm(GoToPage GoToPage)
    {
        // Pop-ups are cleared up front, so they close even when the chosen page then turns out to
        // be locked.
        MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
        switch (GoToPage)
        {
            case GoToPage.None:
                break;
            case GoToPage.GoldCardPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMonthCardForm, MonthCardType.GodCard);
                break;
            case GoToPage.PlatinumCardPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMonthCardForm, MonthCardType.PlatinumCard);
                break;
            case GoToPage.RainBowCardPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMonthCardForm, MonthCardType.SuperCard);
                break;
            case GoToPage.PayPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                break;
            case GoToPage.InventoryChestPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIInventoryForm, InventoryTabs.Chest);
                break;
            case GoToPage.MapPage:
                // The map opens only when the game manager allows a mode change; otherwise a
                // generic not-open tip appears and the caller gets false.
                if (!MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTOPEN);
                    return false;
                }
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMapForm);
                break;
            case GoToPage.InventoryEquipment:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIInventoryForm, InventoryTabs.Equipment);
                break;
            case GoToPage.RiftPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRiftEnterForm);
                break;
            case GoToPage.PvpPage:
                if (!CheckLvOpen((int)UnlockCheckType.LittleBones))
                {
                    return false;
                }
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPvPForm);
                break;
            case GoToPage.SuitPage:           //刻印
                // The carving and artifact pages use a plain level-id threshold instead of the
                // unlock table: ids 4 and above pass, and 3 or below shows the not-open tip.
                if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId > 3)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArtifactForm, UIArtifactForm.ArtifactType.Suit);
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTOPEN);
                    return false;
                }
                break;
            case GoToPage.ArtifactPage:   //神器
                if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId > 3)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArtifactForm, UIArtifactForm.ArtifactType.Weapon);
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTOPEN);
                    return false;
                }
                break;
            case GoToPage.RolePage:      //属性
                // Because || evaluates left to right, the tutorial check runs first and shows its
                // not-open tip whenever that tutorial is incomplete, even if a player level id
                // above 1 then lets the form open anyway.
                if (CheckTutorialComplete(TutorialSection.ChallengeBoss1) || (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId > 1)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRoleForm);
                }
                else
                {
                    return false;
                }
                break;
            case GoToPage.WingsPage:                //灵翼
                if (!CheckLvOpen((int)UnlockCheckType.Wing))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIWingForm);
                break;
            case GoToPage.SkillPage:                    //技能
                if (!CheckLvOpen((int)UnlockCheckType.Skill))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISkillForm);
                break;
            case GoToPage.EquipIntensityPage:                //装备打造
                // All three intensity tabs share one gate: the Intensity tutorial section must be
                // complete, and CheckTutorialComplete shows the tip when it is not.
                if (CheckTutorialComplete(TutorialSection.Intensity))
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIIntensityForm, IntensityTabs.Intensity);
                }
                else
                {
                    return false;
                }
                break;
            case GoToPage.EquipStarPage:                //装备星
                if (CheckTutorialComplete(TutorialSection.Intensity))
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIIntensityForm, IntensityTabs.Star);
                }
                else
                {
                    return false;
                }
                break;
            case GoToPage.EquipStonePage:
                if (CheckTutorialComplete(TutorialSection.Intensity))
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIIntensityForm, IntensityTabs.Stone);
                }
                else
                {
                    return false;
                }
                break;
            case GoToPage.WorldBossPage:                    //世界Boss
                // Whether a world boss form appears is decided entirely by the activity boss
                // manager; this branch always returns true.
                MonoBehaviourSingleton<ActivityBossManager>.Instance.ShowActiveWorldBoss();
                break;
            case GoToPage.ArenaPage:
                if (!CheckLvOpen((int)UnlockCheckType.Arena))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArenaForm);
                break;
            case GoToPage.ArenaShopPage:
                if (!CheckLvOpen((int)UnlockCheckType.Arena))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArenaShopForm);
                break;
            case GoToPage.ServerArenaPage:
                // The server request is only started here, and the flag is read right after it. A
                // false value therefore comes from an earlier GetServerArenaBack run, not from
                // this request's answer. CheckServerArenaOpen's own level tip can fail without
                // changing the flag.
                CheckServerArenaOpen();
                if (!_isOpenServerArena)
                { return false; };
                break;
            case GoToPage.ArenaKingWeapon:
                // The index is stored in _serverArenaIndex and used only if the server later
                // reports the arena open; these two cases return true whatever the outcome.
                CheckServerArenaOpen(1);
                break;
            case GoToPage.ArenaKingShop:
                CheckServerArenaOpen(2);
                break;
            case GoToPage.SignPage:                    //签到
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITaskForm, 2);
                break;
            case GoToPage.TaskPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITaskForm);
                break;
            // This page has no action and returns true.
            case GoToPage.VipDungeonPage:
                break;
            case GoToPage.CurrentVIPPage:
                // Passes the player's current VIP value, cast to int, as the form argument.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIVipForm, (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip);
                break;
            case GoToPage.Vip1Page:
            case GoToPage.Vip2Page:
            case GoToPage.Vip3Page:
            case GoToPage.Vip4Page:
            case GoToPage.Vip5Page:
            case GoToPage.Vip6Page:
            case GoToPage.Vip7Page:
            case GoToPage.Vip8Page:
            case GoToPage.Vip9Page:
            case GoToPage.Vip10Page:
            case GoToPage.Vip11Page:
            case GoToPage.Vip12Page:
            case GoToPage.Vip13Page:
            case GoToPage.Vip14Page:
            case GoToPage.Vip15Page:
                // The form argument is the enum's numeric value minus 201 plus 1, so a member
                // whose value is 205 passes 5. The mapping depends on these members keeping
                // consecutive values.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIVipForm, (int)GoToPage - 201 + 1);
                break;
            case GoToPage.ActivityPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityForm);
                break;
            case GoToPage.ShopEquipPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIShopForm);
                break;
            case GoToPage.ShopStonePage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIShopForm, ShopTabs.Stone);
                break;
            case GoToPage.ShopItem1Page:
            case GoToPage.ShopItem2Page:
            case GoToPage.ShopItem3Page:
            case GoToPage.ShopItem4Page:
            case GoToPage.ShopItem5Page:
            case GoToPage.ShopItem6Page:
            case GoToPage.ShopItem7Page:
            case GoToPage.ShopItem8Page:
            case GoToPage.ShopItem9Page:
            case GoToPage.ShopItem10Page:
                // Same offset scheme as the VIP pages, applied to the consumable shop tab: value
                // minus 411 plus 1, so a member valued 413 passes 3.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIShopForm, ShopTabs.Consumable, (int)GoToPage - 411 + 1);
                break;
            case GoToPage.ShopPet1Page:
            case GoToPage.ShopPet2Page:
            case GoToPage.ShopPet3Page:
            case GoToPage.ShopPet4Page:
            case GoToPage.ShopPet5Page:
            case GoToPage.ShopPet6Page:
                // Pet shop tab with offset 421: a member valued 424 passes 4.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIShopForm, ShopTabs.Pet, (int)GoToPage - 421 + 1);
                break;
            case GoToPage.ShopTrump1Page:
            case GoToPage.ShopTrump2Page:
            case GoToPage.ShopTrump3Page:
            case GoToPage.ShopTrump4Page:
            case GoToPage.ShopTrump5Page:
            case GoToPage.ShopTrump6Page:
                // Trump shop tab with offset 431: a member valued 431 passes 1.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIShopForm, ShopTabs.Trump, (int)GoToPage - 431 + 1);
                break;
            case GoToPage.OccuptionCreatePage:
                // The creation form opens only while fewer occupations are active than the
                // configured unlocked count. At or above that count nothing is shown, no tip is
                // given, and true is still returned.
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count < GameConfig.UnlockedOccuptionCount)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIOccuptionCreateForm);
                }
                break;
            case GoToPage.PowerUpPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPowerUpForm);
                break;
            case GoToPage.RiftMainPage:
                if (!CheckLvOpen((int)UnlockCheckType.Rift))
                {
                    return false;
                }
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRiftEnterForm);
                break;
            case GoToPage.VIPRiftPage:
                // The five rift types share EnterRiftFormByType, which applies the general rift
                // unlock check and either reuses or opens the rift form.
                EnterRiftFormByType(RiftType.VipRift);
                break;
            case GoToPage.EquipRiftPage:
                EnterRiftFormByType(RiftType.EquipRift);
                break;
            case GoToPage.CoinRiftPage:
                EnterRiftFormByType(RiftType.GodRift);
                break;
            case GoToPage.FeatherRiftPage:
                EnterRiftFormByType(RiftType.FeatherRift);
                break;
            case GoToPage.ItemRiftPage:
                EnterRiftFormByType(RiftType.ItemRift);
                break;
            case GoToPage.TowerRiftPage:
                // CheckLvOpen already shows the generic not-open tip on failure, so this branch
                // adds a second tip about insufficient level.
                if (!CheckLvOpen((int)UnlockCheckType.Tower))
                {
					TipControl.Instance.Tip_One (GameConst.StringLvNotEnough, false);
					return false;
				};
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITowerForm);
                break;
            case GoToPage.Friends:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIFriendForm);
                break;
			case GoToPage.ReBorn:                      //转生
            // When the rebirth gate fails, CheckLvOpen's tip is the only feedback, and execution
            // falls through to return true.
            if(CheckLvOpen((int)UnlockCheckType.ReBorn))
			{
				MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIReBornForm);
			}			
			break;
			case GoToPage.Pet:
                if (!CheckLvOpen((int)UnlockCheckType.Pet))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPetForm);
                break;
            case GoToPage.Trump:
            case GoToPage.TrumpList:
                if (!CheckLvOpen((int)UnlockCheckType.Trump))
                { return false; };
                // Trump opens with argument 0. For TrumpList, the argument is the enum value minus
                // 1390, and subtracting an int from an enum keeps the enum type.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITrumpForm, GoToPage.Equals(GoToPage.Trump) ? 0 : GoToPage - 1390);
                break;
            case GoToPage.Guild:
                if (!CheckLvOpen((int)UnlockCheckType.Guild))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildForm);
                break;
            case GoToPage.Transport:
                if (!CheckLvOpen((int)UnlockCheckType.Transport))
                { return false; };
                // Only the local level gate decides the return value; the server-side open flag is
                // checked later in GetTransportServerBack.
                CheckTransportOpen();
                break;
            case GoToPage.SecretShop:
                if (CheckLvOpen((int)UnlockCheckType.SecretShop))
				{
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMysteryShopForm);
				} 

                break;
            case GoToPage.BuyCoin:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBuyGoldForm);
                break;
            case GoToPage.GuildMap:
            case GoToPage.GuildInfo:
            case GoToPage.GuildMember:
            case GoToPage.GuildTask:
            case GoToPage.GuildSkill:
            case GoToPage.GuildBoss:
            case GoToPage.GuildShop:
            case GoToPage.GuildRank:
            case GoToPage.GuildBox:
            case GoToPage.GuildBattle:
            case GoToPage.GuildWar:
                if (!CheckLvOpen((int)UnlockCheckType.Guild))
                { return false; };
                // The guild tab is derived from the page's numeric value minus 600, so a page
                // valued 603 selects the GuildTab whose value is 3. These guild members must keep
                // their values aligned with GuildTab.
                EnterGuildForm((GuildTab)((int)GoToPage - 600));
                break;
            case GoToPage.PlayerTitlePage:
                if (!CheckLvOpen((int)UnlockCheckType.Title))
                { return false; };
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPlayerTitleForm);
                break;
            case GoToPage.KingBattlePage:
                if (CheckLvOpen((int)UnlockCheckType.KingPractice))
				{
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIKingBattleForm);
				}	
                break;
            case GoToPage.KingShop:
                if (CheckLvOpen((int)UnlockCheckType.KingPractice))
				{
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIKingBattleForm, 3);
				}				
                break;
            case GoToPage.MakeEquip:
                // Uses the detailed tip variant, which names the required level or the days left
                // instead of the generic not-open text.
                if (CheckLvOpenWithTip(UnlockCheckType.RedEquipMake))
				{
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMakeEquipmentForm);
				} 
                break;
            case GoToPage.AchievementGuide1Page:
            case GoToPage.AchievementGuide2Page:
            case GoToPage.AchievementGuide3Page:
            case GoToPage.AchievementGuide4Page:
				
			case GoToPage.AchievementGuide5Page:
                // All five guide pages fall through to one call passing the enum value minus 230;
                // a member valued 233 passes 3.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuideForm, (int)GoToPage - 230);
                break;
            case GoToPage.RankPage:
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRankHeadForm);
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Maps an item drop source to its page and ignores ShowForm's result; drop types with no page
    /// do nothing.
    /// </summary>
    public void ShowFormByDropType(ItemDropType type)
    {
        switch (type)
        {
            case ItemDropType.Map:
                ShowForm(GoToPage.MapPage);
                break;
            case ItemDropType.Rift:
                ShowForm(GoToPage.RiftPage);
                break;
            case ItemDropType.Pvp:
                ShowForm(GoToPage.PvpPage);
                break;
            case ItemDropType.Arena:
                ShowForm(GoToPage.ArenaPage);
                break;
            case ItemDropType.WorldBoss:
                ShowForm(GoToPage.WorldBossPage);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts the transport check by requesting the cross-server arena address; the answer is
    /// handled in GetTransportServerBack.
    /// </summary>
    private void CheckTransportOpen()
    {
        ConnectServer.Instance.GetServerArena(GetTransportServerBack);
    }

    /// <summary>
    /// Expects jsonData[0] as a host string, jsonData[1] as an int and jsonData[2] as an open flag.
    /// The cross-server URL is stored and applied before the flag is examined, so it is updated
    /// even when the transport form then stays closed.
    /// </summary>
    private void GetTransportServerBack(int code, JsonData jsonData)
    {
        if (code == 0)
        {
            UrlData.url_OutArena = UrlData.Geturl_OurArena((jsonData[0]).ToString(), (int)(jsonData[1]));
            ConnectServer.Instance.SetCrossServerUrl(UrlData.url_OutArena);
            // The flag is read by turning the element into a string and parsing it. Only the value
            // 1 opens the form; any other number shows the not-open tip.
            int isOpen = int.Parse((jsonData[2]).ToString());
            if (isOpen == 1)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITransportForm);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen);
            }          
        }
        else
        {
            // A non-zero result code shows the same not-open tip and leaves the stored URL
            // unchanged.
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen);
        }
    }

    /// <summary>
    /// The server request is sent only when the detailed level and day check passes. On failure
    /// that check has already shown its tip and _serverArenaIndex keeps its previous value.
    /// </summary>
    private void CheckServerArenaOpen(int index = 0)
    {
        if (CheckLvOpenWithTip(UnlockCheckType.ServerArena))
        {
            _serverArenaIndex = index;
            ConnectServer.Instance.GetServerArena(GetServerArenaBack);
        }
    }

    /// <summary>
    /// Parses the response in the same way as GetTransportServerBack. The difference is that a
    /// closed flag or error code also sets _isOpenServerArena to false, which later ServerArenaPage
    /// requests read.
    /// </summary>
    private void GetServerArenaBack(int code, JsonData jsonData)
    {
        if (code == 0)
        {
            UrlData.url_OutArena = UrlData.Geturl_OurArena((jsonData[0]).ToString(), (int)(jsonData[1]));
            ConnectServer.Instance.SetCrossServerUrl(UrlData.url_OutArena);
            int isOpen = int.Parse((jsonData[2]).ToString());
            if (isOpen == 1)
            {
                // _serverArenaIndex was stored before the request, which lets this callback open
                // the arena on the requested sub-page.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIServerArenaForm, _serverArenaIndex);
            }
            else
            {
                _isOpenServerArena = false;
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen);
            }
        }
        else
        {
            _isOpenServerArena = false;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen);
        }
    }

    /// <summary>
    /// Both the player level and the server day must reach the values configured for the id, with
    /// ties passing. For example, OpenLv 30 and OpenDay 3 fail for a level-30 player on server day
    /// 2. Any failure shows the same generic not-open tip.
    /// </summary>
    public bool CheckLvOpen(int id)
    {
        // The id is a numeric UnlockCheckType value, and _config is overwritten on every call.
        _config = SysOpenLvConfig.Get(id);
        if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= _config.OpenLv
            && MonoBehaviourSingleton<DataManager>.Instance.ServerDay >= _config.OpenDay)
            return true;
        else
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen);
            return false;
        }
    }

    /// <summary>
    /// Same two conditions as CheckLvOpen, tested in order, with a tip specific to the failing one.
    /// A level failure shows the formatted required level and stops before the day check is made.
    /// </summary>
    public bool CheckLvOpenWithTip(UnlockCheckType type)
    {
        _config = SysOpenLvConfig.Get((int)type);
        if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < _config.OpenLv)
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringTipUnlock, MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelTextWithoutUnit(_config.OpenLv)));
            return false;
        }
        if (MonoBehaviourSingleton<DataManager>.Instance.ServerDay < _config.OpenDay)
        {
            // The tip shows the days still missing: OpenDay 7 on server day 4 formats the message
            // with 3.
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringServerArenaDayTime, _config.OpenDay - (int)MonoBehaviourSingleton<DataManager>.Instance.ServerDay));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Silent version of the same check, for callers that only need the answer and no tip.
    /// </summary>
    public bool CheckLvOpenOnly(UnlockCheckType type)
    {
        _config = SysOpenLvConfig.Get((int)type);
        if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < _config.OpenLv)
        {
            return false;
        }
        if (MonoBehaviourSingleton<DataManager>.Instance.ServerDay < _config.OpenDay)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any incomplete tutorial section shows the generic not-open tip before returning false.
    /// </summary>
    private bool CheckTutorialComplete(TutorialSection t)
    {
        if (!MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(t))
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The rift unlock gate comes first. If the rift form already exists, it is told to switch to
    /// the type; otherwise the form is opened with the type as its argument.
    /// </summary>
    private void EnterRiftFormByType(RiftType type)
    {
        if (!CheckLvOpen((int)UnlockCheckType.Rift)) return;
        UIRiftEnterForm form = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRiftEnterForm) as UIRiftEnterForm;
        // The test uses UnityEngine.Object's bool conversion, which also treats a destroyed form
        // as absent, so a destroyed form is reopened instead of reused.
        if (form)
        {
            form.EnterRiftByType(type);
        }
        else
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRiftEnterForm, type);
        }
    }

    /// <summary>
    /// Targets the topmost pop-up, or the main form if there is none, and blocks its touch input
    /// until GuildInfoServerBack runs. This prevents a second guild request while one is pending.
    /// </summary>
    private void EnterGuildForm(GuildTab tab)
    {
        _topForm = MonoBehaviourSingleton<UIManager>.Instance.GetTopPopUpForm();
        if (_topForm==null)
        {
            _topForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm);
        }
        if (_topForm!=null)
        {
            _topForm.DisableFormTouch();
        }
        // The tab is saved before the request is sent, because the callback has no other way to
        // know which tab was asked for.
        _guildTab = tab;
        ConnectServer.Instance.GetGuildInFo(GuildInfoServerBack);
    }

    //连接服务器返回
    private void GuildInfoServerBack(int code, JsonData jsonData)
    {
        // Touch is restored before the result code is checked, so the blocked form is re-enabled
        // on success and on failure alike.
        if (_topForm!=null)
        {
            _topForm.EnableFormTouch();
        }
        if (code == 0)
        {
            // On success the guild data is loaded from the response before the guild map form
            // opens. Any non-zero code opens the no-guild form with the same tab.
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData.AsynicsServerData(jsonData);
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildMapForm, _guildTab);
        }
        else
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UINoGuildForm, _guildTab);
        }
    }
}
