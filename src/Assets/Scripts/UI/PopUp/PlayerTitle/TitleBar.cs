/*
 * Shows one title as a row: its item icon, the rendered title model through TitleHub, a graded
 * combat power and a level label, with buttons chosen by the show type. Init must run first,
 * because it stores the id and show type that Refresh and the other methods read. In Active mode
 * the row shows the config's base attribute at level 0. In Intensity and View modes it shows the
 * player's current level and attribute. Active sends an activation request and blocks form input
 * until OnTitleActiveBack re-enables it. On success the row switches to Intensity mode and
 * redraws.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class TitleBar : MonoBehaviour
    {
        [SerializeField] private PureItemIcon _itemIcon;
        [SerializeField] private Text _combatPowerText;
        [SerializeField] private Text _levelText;
        [SerializeField] private TitleHub _titleHub;
        [SerializeField] private GameObject _intensityButtonGameObject;
        [SerializeField] private GameObject _activeButtonGameObject;
        [SerializeField] private GameObject _redDotGameObject;
        /// <summary>
        /// Shown in place of the intensify button once the title has reached its configured
        /// MaxLevel.
        /// </summary>
        [SerializeField] private GameObject _fullLevel;

        public int TitleId
        {
            get { return _titleId; }
        }

        #region Private Members

        private int _titleId;
        /// <summary>
        /// Decides which branch Refresh and RefreshRedDot take; a successful activation sets it to
        /// Intensity.
        /// </summary>
        private TitleShowType _showType;

        #endregion

        /// <summary>
        /// titleId must have an ItemTitleConfig entry, since Refresh looks it up in every mode.
        /// </summary>
        public void Init(int titleId, TitleShowType titleShowType)
        {
            _titleId = titleId;
            _itemIcon.Init(InventoryManager.Instance.GetTitleItem(titleId));
            _titleHub.SetTitle(titleId);
            _showType = titleShowType;

            Refresh();
        }


        public void Refresh()
        {
            switch (_showType)
            {
                case TitleShowType.Active:
                    _fullLevel.SetActive(false);
                    _intensityButtonGameObject.SetActive(false);
                    // The attribute comes from a pool, is built from the config's Attr, and is
                    // recycled right after grading.
                    var attr = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
                        ItemTitleConfig.Get(_titleId).Attr);

                    _combatPowerText.text = GradeManager.GradeCombatArritbute(attr).ToString();
                    attr.Recycle();
                    // The title is not active yet, so the level label is fixed at 0.
                    _levelText.text = (GameConst.StringIntensityPre + 0);
                    break;
                case TitleShowType.Intensity:
                case TitleShowType.View:
                    // Both modes index ActiveTitlesLevel by this id, so they expect the title to
                    // be active already. Example: stored level 5 with MaxLevel 5 gives levelOk
                    // true, which hides intensify and shows the full-level marker.
                    var levelOk = (int) DataManager.Instance.PlayerData.ActiveTitlesLevel[_titleId] >=
                                  ItemTitleConfig.Get(_titleId).MaxLevel;

                    _activeButtonGameObject.SetActive(false);
                    _intensityButtonGameObject.SetActive(!levelOk);
                    _fullLevel.SetActive(levelOk);
                    var playerAttr = DataManager.Instance.PlayerData.GetActiveTitleAttribute(_titleId);
                    _combatPowerText.text = GradeManager.GradeCombatArritbute(playerAttr).ToString();
                    _levelText.text =
                        (GameConst.StringIntensityPre + DataManager.Instance.PlayerData.ActiveTitlesLevel[_titleId]);
                    break;
            }
            // Every Refresh ends here, so the button and red-dot state always follow the current
            // show type.
            RefreshRedDot();
        }

        public void RefreshRedDot()
        {
            switch (_showType)
            {
                case TitleShowType.Active:
                    // In Active mode the activate button is shown and the red dot is left as it
                    // is.
                    _activeButtonGameObject.SetActive(true);
                    break;
                case TitleShowType.Intensity:
                case TitleShowType.View:
                    _redDotGameObject.gameObject.SetActive(DataManager.Instance.PlayerData.CanIntensityTitle(_titleId));
                    break;
            }
        }


        public void Intensity()
        {
            // Passes this bar as the form's parameter.
            UIManager.Instance.ShowForm(UIFormId.UIIntensityTitleForm, this);
        }


        public void Active()
        {
            // Form input stays disabled until the server reply reaches OnTitleActiveBack.
            var form = UIManager.Instance.GetShowForm(UIFormId.UIPlayerTitleForm) as UIPlayerTitleForm;
            if (form != null)
            {
                form.DisableFormTouch();
            }

            ConnectServer.Instance.GetMedalActivate(_titleId, OnTitleActiveBack);
        }

        private void OnTitleActiveBack(int code, JsonData jsonData)
        {
            // The form is looked up again because it may have closed while the request was
            // pending.
            var form = UIManager.Instance.GetShowForm(UIFormId.UIPlayerTitleForm) as UIPlayerTitleForm;
            if (form != null)
            {
                form.EnableFormTouch();
            }

            switch (code)
            {
                case 0:
                    // The first element of the reply's "y" array becomes the title item's current
                    // amount.
                    InventoryManager.Instance.GetTitleItem(_titleId).CurrentAmount = (int) jsonData["y"][0];
                    DataManager.Instance.PlayerData.ActiveTitle(_titleId);
                    _showType = TitleShowType.Intensity;
                    Refresh();
                    // Marks the title red-dot state dirty so it is recomputed.
                    RedTipControl.Instance.SetLocalRedDotDirty(RedDotType.TitleRed);
                    if (form != null)
                    {
                        form.ShowTitleList();
                    }

                    break;
                case 909: //重复激活
                    // The row switches to Intensity only when local data already has a level for
                    // this title; otherwise it stays in Active mode.
                    if (DataManager.Instance.PlayerData.ActiveTitlesLevel.ContainsKey(_titleId))
                    {
                        _showType = TitleShowType.Intensity;
                        Refresh();
                    }

                    break;
                default:
                    // Any other code is only logged, and the row keeps its current mode.
                    Debug.LogError(code);
                    break;
            }
        }


        /// <summary>
        /// Returns the icon and the title model so the row can be reused with a different title.
        /// </summary>
        public void Recycle()
        {
            _itemIcon.RecycleItemIcon(true);
            _titleHub.ClearChild();
        }
    }
}
