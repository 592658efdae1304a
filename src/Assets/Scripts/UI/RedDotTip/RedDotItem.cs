/*
 * Shows or hides a red-dot marker and, for some dot kinds, drives an optional bubble tip, all in
 * response to bool events raised by the RedTipControl singleton. Awake hides the marker for most
 * kinds and then subscribes handlers chosen by redDotType. Acive sets the marker's visibility and
 * passes it on to ButtonFlexControl and, for SourceRecovery, to the main form. ChangeBubbleStatus
 * moves bubbleCheck between Lock and Active and adds or removes it in BubbleTipControl's ready
 * list. DetachEvent undoes exactly the subscriptions AttachEvent made, so both switches must be
 * kept in step when a case is added or changed.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.Forms.Main;
using System;
using UnityEngine;
namespace Assets.Scripts.UI.RedDotTip
{
    public class RedDotItem : CacheMonoBehaviour
    {
        /// <summary>
        /// Optional bubble driven by ChangeBubbleStatus; both bubble helpers check it for null, so
        /// a dot kind that subscribes the bubble handler but has no bubble assigned only skips the
        /// bubble work.
        /// </summary>
        [Space(10f)]
        public BubbleCheck bubbleCheck;

        /// <summary>
        /// Read by AttachEvent, DetachEvent and Acive; AttachEvent reads it only once, in Awake.
        /// Changing it later leaves the old subscription in place, and DetachEvent would then try
        /// to remove handlers from the new kind's event instead.
        /// </summary>
        public RedDotType redDotType = RedDotType.TaskRed;

        private SkillUpgradeConfig skillConfig;

        private PlayerServerData playerData;

        /// <summary>
        /// The base Awake is called first, ahead of any use of CacheGameObject below.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // MapRed and LimitBoss subscribe only ChangeBubbleStatus and never Acive, so nothing
            // would ever show them again if they were hidden here; every other kind starts hidden
            // until its event fires with true.
            if (this.redDotType != RedDotType.LimitBoss && this.redDotType != RedDotType.MapRed)
            {
                base.CacheGameObject.SetActive(false);
            }
            // Subscribing in Awake rather than OnEnable matters because the line above can
            // deactivate this object; the events are plain C# delegates, so Acive still runs on
            // the inactive object and can turn it back on.
            this.AttachEvent();
        }

        /// <summary>
        /// Picks the RedTipControl event for redDotType and adds handlers to it. Five kinds
        /// (SignRed, GodArtifactRed, GodSuitRed, ComradeRed, InventoryRed) get both Acive and
        /// ChangeBubbleStatus, MapRed and LimitBoss get only ChangeBubbleStatus, and the other
        /// listed kinds get only Acive. A kind that no case matches gets no handler at all.
        /// </summary>
        private void AttachEvent()
        {
            switch (this.redDotType)
            {
                case RedDotType.TaskRed:
                    // Multicast delegates run in the order they were added, so where both handlers
                    // are added, Acive updates the marker before ChangeBubbleStatus touches the
                    // bubble.
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnTaskRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.SignRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSignRedChange += new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSignRedChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.RiftRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRiftRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.MailRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnMailRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.RoyalMail:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRoyalMailRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.GodArtifactRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodArtifactRedChange += new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodArtifactRedChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.GodSuitRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodSuitRedChange += new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodSuitRedChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.ArenaRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnArenaRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.ComradeRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnComradeRedChange += new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnComradeRedChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.TitleRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnTitleRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.WingRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnWingRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.SkillRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSkillRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.RoleRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRoleRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.StrengthRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnStrengthRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.InventoryRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnInventoryRedChange += new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnInventoryRedChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.ShopRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnShopRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.PkRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnPkRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.MapRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnMapRedChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.LimitBoss:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnLimitBossChange += new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.SenvenDay:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSenvenDayRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Reborn:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRebornRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Trump:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnTrumpRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Friends:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnFriendsRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Guild:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGuildRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Pet:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnPetRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Acivity:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnAcivityRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.KingBattle:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnKingBattleRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.SourceRecovery:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSourceRecoveryRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.Fund:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnFundRedChange += new Action<bool>(this.Acive);
                    break;
                case RedDotType.MapBox:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnMapBoxRedChange += new Action<bool>(this.Acive);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors AttachEvent case for case. Removing with a new delegate works because delegates
        /// to the same method on the same target compare equal, and removing a handler that was
        /// never added does nothing. It is public, so unsubscribing is left to the caller; until it
        /// runs, the singleton's events keep a reference to this item.
        /// </summary>
        public void DetachEvent()
        {
            switch (this.redDotType)
            {
                case RedDotType.TaskRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnTaskRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.SignRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSignRedChange -= new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSignRedChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.RiftRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRiftRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.MailRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnMailRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.RoyalMail:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRoyalMailRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.GodArtifactRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodArtifactRedChange -= new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodArtifactRedChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.GodSuitRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodSuitRedChange -= new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGodSuitRedChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.ArenaRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnArenaRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.ComradeRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnComradeRedChange -= new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnComradeRedChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.TitleRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnTitleRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.WingRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnWingRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.SkillRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSkillRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.RoleRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRoleRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.StrengthRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnStrengthRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.InventoryRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnInventoryRedChange -= new Action<bool>(this.Acive);
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnInventoryRedChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.ShopRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnShopRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.PkRed:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnPkRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.MapRed:
                    // MapRed only ever added the bubble handler, so only that one is removed.
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnMapRedChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.LimitBoss:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnLimitBossChange -= new Action<bool>(this.ChangeBubbleStatus);
                    break;
                case RedDotType.SenvenDay:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSenvenDayRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Reborn:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnRebornRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Trump:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnTrumpRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Friends:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnFriendsRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Guild:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnGuildRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Pet:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnPetRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Acivity:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnAcivityRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.KingBattle:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnKingBattleRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.SourceRecovery:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnSourceRecoveryRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.Fund:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnFundRedChange -= new Action<bool>(this.Acive);
                    break;
                case RedDotType.MapBox:
                    MonoBehaviourSingleton<RedTipControl>.Instance.OnMapBoxRedChange -= new Action<bool>(this.Acive);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Event handler that sets the marker's visibility and passes the new state to the other
        /// places that show it.
        /// </summary>
        private void Acive(bool active)
        {
            // Visibility follows the event value directly; for example, an event with false hides
            // the marker even if it was just shown by an earlier true.
            base.CacheGameObject.SetActive(active);
            // ButtonFlexControl is told only about dot kinds it already contains, so types it does
            // not track are never added to it from here.
            if (MonoBehaviourSingleton<ButtonFlexControl>.Instance.ContainRedDotType(this.redDotType))
            {
                // activeSelf is read back after SetActive, so this passes the same value as
                // active; it is the object's own flag and ignores whether its parents are active.
                MonoBehaviourSingleton<ButtonFlexControl>.Instance.SetRedDotTypeState(this.redDotType, base.CacheGameObject.activeSelf);
            }
            // SourceRecovery has one extra effect: the main form's resource recovery button is
            // shown or hidden together with the dot.
            if (this.redDotType == RedDotType.SourceRecovery)
            {
                // The "as" cast yields null when the returned form is missing or is not a
                // UIMainForm, and the null check below then skips the button update.
                UIMainForm asset = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
                if (asset != null)
                {
                    asset.UpdateShowResourceRecoveryBtn(active);
                }
            }
        }

        /// <summary>
        /// Sends true to CheckBubbleStatus and false to RemoveBubbleStatus; which dot kinds reach
        /// this depends only on AttachEvent.
        /// </summary>
        private void ChangeBubbleStatus(bool show)
        {
            if (show)
            {
                this.CheckBubbleStatus();
            }
            else
            {
                this.RemoveBubbleStatus();
            }
        }

        /// <summary>
        /// Only a Lock bubble is activated and queued. For example, two true events in a row take
        /// Lock to Active and add the bubble once; the second event sees Active and does nothing,
        /// so the bubble is not added twice. A CoolDown bubble is also left alone.
        /// </summary>
        private void CheckBubbleStatus()
        {
            if (this.bubbleCheck != null && this.bubbleCheck.bubbleStatus == BubbleStatus.Lock)
            {
                // The status is changed before AddBeReadyBubble is called, so the control already
                // sees the bubble as Active when it receives it.
                this.bubbleCheck.bubbleStatus = BubbleStatus.Active;
                MonoBehaviourSingleton<BubbleTipControl>.Instance.AddBeReadyBubble(this.bubbleCheck);
            }
        }

        /// <summary>
        /// Locks and unregisters the bubble unless it is already Lock or in CoolDown. For example,
        /// Active with a false event becomes Lock and is removed; a second false event then sees
        /// Lock and does nothing; a CoolDown bubble keeps its state and is not removed by this
        /// call.
        /// </summary>
        private void RemoveBubbleStatus()
        {
            if (this.bubbleCheck != null && this.bubbleCheck.bubbleStatus != BubbleStatus.CoolDown && this.bubbleCheck.bubbleStatus != BubbleStatus.Lock)
            {
                // Setting Lock here is what lets a later true event pass the Lock check in
                // CheckBubbleStatus and queue the bubble again.
                this.bubbleCheck.bubbleStatus = BubbleStatus.Lock;
                MonoBehaviourSingleton<BubbleTipControl>.Instance.RemoveBeReadyBubble(this.bubbleCheck);
            }
        }
    }
}
