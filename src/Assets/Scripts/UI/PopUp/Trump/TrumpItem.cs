/*
 * Fills one cell of the trump list in either of two modes. InitOpen shows an activated trump's
 * score, level, star and count, and opens UIInfoTrumpForm on a click. InitClose shows the locked
 * view: star slots, a fight score range from base to max level, and either an activate button or a
 * button to the info form. Activation calls the server with the parent form's touch disabled.
 * ActiveTrumpServerBack turns touch back on, updates role data and the item count, then calls
 * InitOpen to switch the cell to the open view. The pooled icon is fetched once and must be given
 * back with RecycleIcon.
 */
using System;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class TrumpItem : MonoBehaviour
    {
        public Transform IconParent;
        public Text TrumpName;
        //开启后 panel
        public GameObject OpenPanel;
        public Text FightScoreText;
        public Text TrumpLv;
        public Text TrumpStarLv;
        public Text TrumpNum;
        public GameObject GotoInfo;

        //未开启panel
        public GameObject LockPanel;
        public GameObject[] TrumpStars;
        public Text TrumpMinFightScore;
        public Text TrumpMaxFightScore;
        public Button GotoGet;
        public Button ActiveButton;
        public GameObject RedDot;
        public Text OpenLvTip;
        public GameObject OpenLvGo;

        /// <summary>
        /// Graded score of the current attributes, or 0 for a locked cell.
        /// </summary>
        [HideInInspector]
        public long FightScore;
        /// <summary>
        /// True after InitOpen, false after InitClose.
        /// </summary>
        [HideInInspector]
        public bool Openflag;

        /// <summary>
        /// Config from the last Init call. The click handlers and the server callback read it.
        /// </summary>
        public TrumpConfig _config;
        private RoleData _data;
        private UITrumpForm _parentForm;
        private DisplayRewardItemIcon _trumpIcon;
        /// <summary>
        /// Set by InitClose: true only when the trump is in DisActiveTreasure and at least one of
        /// its items is held.
        /// </summary>
        public bool CanActive = false;
        public void InitOpen(TrumpConfig config, CombatAttribute attr, int lv, int star, int num, RoleData data)
        {
            Openflag = true;
            OpenPanel.SetActive(true);
            LockPanel.SetActive(false);
            SetTrumpIconAndName(config.Item);
            // Reduces the whole attribute set to one score.
            FightScore = GradeManager.GradeCombatArritbute(attr);
            FightScoreText.text = FightScore.ToString();
            TrumpLv.text = lv.ToString();
            TrumpStarLv.text = star.ToString();
            TrumpNum.text = num.ToString();
            // Assignment replaces the previous handler, so repeated InitOpen calls don't stack
            // clicks.
            EventTriggerListener.Get(GotoInfo).OnClick = GotoInfoOnClick;
            _config = config;
            _data = data;
            // The red dot shows when the trump can be strengthened or its star raised.
            RedDot.SetActive(data.CanIntensityTreasure(_config.Id) || data.CanUpgradeStarTreasure(_config.Id));
        }

        public void InitClose(TrumpConfig config, RoleData data)
        {
            Openflag = false;
            OpenPanel.SetActive(false);
            LockPanel.SetActive(true);
            _config = config;
            _data = data;
            FightScore = 0;
            for (int i = 0; i < TrumpStars.Length; i++)
            {
                // Example: config.Star 3 with five star objects shows the first three.
                TrumpStars[i].SetActive(i < config.Star);
            }
            CombatAttribute min = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(config.Attr);
            // The max is the base plus one AttrAdd step for each level past the first. Example:
            // Attr attack 20, AttrAdd attack 5 and MaxLevel 10 give 20 + 5 * 9 = 65.
            CombatAttribute max = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(config.AttrAdd) * (config.MaxLevel - 1);
            max.CombineAttribute(min);
            TrumpMinFightScore.text = GradeManager.GradeCombatArritbute(min).ToString();
            TrumpMaxFightScore.text = GradeManager.GradeCombatArritbute(max).ToString();
            // Both attributes go back to the pool once they are graded.
            min.Recycle();
            max.Recycle();
            SetTrumpIconAndName(config.Item, true);

            CanActive = data.DisActiveTreasure.Contains(config.Id) &&
                        MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(config.Item).CurrentAmount > 0;
            ActiveButton.gameObject.SetActive(CanActive);
            GotoGet.gameObject.SetActive(!CanActive);
            if (CanActive)
            {
                // Listeners are cleared before adding, so a reused cell fires one handler.
                ActiveButton.onClick.RemoveAllListeners();
                ActiveButton.onClick.AddListener(() =>
                {
                    // The player level is checked at click time, not when the cell is built.
                    if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= _config.Level)
                    {
                        // Touch stays off until ActiveTrumpServerBack runs.
                        _parentForm.DisableTouch();
                        ConnectServer.Instance.ActiveTrump(_config.Id, ActiveTrumpServerBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringLevelNotEnough);
                    }
                });
            }
            else
            {
                GotoGet.onClick.RemoveAllListeners();
                GotoGet.onClick.AddListener(() =>
                {
                    // The third argument makes UIInfoTrumpForm use this max attribute instead of
                    // computing its own.
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIInfoTrumpForm, config, _data,
                        SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(config.AttrAdd) * (config.MaxLevel - 1));
                });
            }
        }

        /// <summary>
        /// The icon is taken from PoolHandler on first use and reused after that. Locked cells get
        /// the gray stencil material. Also looks up UITrumpForm once, which the activate button and
        /// the server callback need.
        /// </summary>
        private void SetTrumpIconAndName(int id,bool locked = false)
        {
            BaseItem item = ItemTransformer.TransformItem(1, id, 1);
            if (_trumpIcon == null)
            {
                _trumpIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(IconParent);
            }
            _trumpIcon.Init(item);
            _trumpIcon.SetIconAndQualityMaterial(locked ? MonoBehaviourSingleton<MaterialManager>.Instance.StencilGrayMaterial : MonoBehaviourSingleton<MaterialManager>.Instance.StencilMaterial);
            TrumpName.text = item.GetItemName();
            if (_parentForm == null)
            {
                _parentForm = (UITrumpForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UITrumpForm);
            }
        }

        private void GotoInfoOnClick(GameObject o)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIInfoTrumpForm, _config, _data);
        }

        /// <summary>
        /// Code 0 is success. Only a reply with a "y" key activates the trump locally, and y[0] is
        /// read as the new item count.
        /// </summary>
        private void ActiveTrumpServerBack(int code, JsonData jsondata)
        {
            _parentForm.EnableTouch();
            if (code != 0)
            {
                Debug.LogError("active trump error,code = " + code + " id:" + _config.Id);
            }
            else
            {
                if (jsondata.Keys.Contains("y"))
                {
                    _data.ActiveTreasure(_config.Id);
                    MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_config.Item).CurrentAmount = (int)jsondata["y"][0];
                    // Re-init in open mode, which turns this locked cell into an active one.
                    InitOpen(_config, _data.GetActiveTreasureAttribute(_config.Id),
                        _data.ActiveTreasureLevel[_config.Id], _data.ActiveTreasureStar[_config.Id],
                        (int)jsondata["y"][0], _data);
                    _parentForm.RefreshSummuryAndLink();
                    MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.Active);
                }
                // Trump red dots are marked for refresh on any successful reply.
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotDirty(RedDotType.Trump);
            }
        }

        public void RecycleIcon()
        {
            if (_trumpIcon != null)
            {
                // Restores the normal material so the next user of the pooled icon isn't gray.
                _trumpIcon.SetIconAndQualityMaterial(MonoBehaviourSingleton<MaterialManager>.Instance.StencilMaterial);
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_trumpIcon);
            }
            _trumpIcon = null;
        }

    }
}
