/*
 * Lets the player pick a main title. Init seeds the bar list with the serialized template once.
 * OnFormShow puts the current main title, or else the first active title, in the main slot. It
 * then resizes the bar list and grid content and fills the bars with the other active titles.
 * ChangeMainTitle, called from a TitleChooseBar, blocks input and sends an equip request. The
 * reply sets the main title and closes the form on success. OnFormHide recycles every bar.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Base;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class UIChangeTitleForm : BaseForm
    {
        [Space(10)] [SerializeField] private TitleChooseBar _chooseBar;
        /// <summary>
        /// Reused bars; index 0 is the serialized template and the rest are clones under the same
        /// parent.
        /// </summary>
        private List<TitleChooseBar> _chooseBars;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;
        [Space(10)] [SerializeField] private TitleChooseBar _mainTitleBar;
        [SerializeField] private GameObject _mainChooseButtonGameObject;
        [SerializeField] private GameObject _mainTextGameObject;
        /// <summary>
        /// Holds the requested id until the equip reply arrives.
        /// </summary>
        private int tempTitleId;
        public override void Init()
        {
            base.Init();
            if (_chooseBars == null)
            {
                // Built only once; its capacity comes from the active title count.
                _chooseBars = new List<TitleChooseBar>(DataManager.Instance.PlayerData.ActiveTitleKeys.Count);
                _chooseBars.Add(_chooseBar);
            }
        }

        public override void OnFormShow(params System.Object[] param)
        {
            base.OnFormShow(param);
            if (DataManager.Instance.PlayerData.MainTitleId > 0)
            {
                _mainChooseButtonGameObject.SetActive(false);
            }
            else
            {
                _mainChooseButtonGameObject.SetActive(true);
            }
            var titles = DataManager.Instance.PlayerData.ActiveTitleKeys;
            // A single title goes in the main slot and the list is hidden; with no titles the slot
            // and list are left as they were.
            if (titles.Count == 1)
            {
                _mainTitleBar.Init(titles[0]);
                _scrollRect.gameObject.SetActive(false);
            }
            else if (titles.Count > 1)
            {

                var offsetIndex = 0;
                var start = 0;

                if (DataManager.Instance.PlayerData.MainTitleId > 0)
                {
                    _mainTitleBar.Init(DataManager.Instance.PlayerData.MainTitleId);
                }
                else
                {
                    _mainTitleBar.Init(titles[0]);
                    // With no main title, the first title fills the main slot and start = 1 keeps
                    // it out of the list.
                    start = 1;
                }
                _scrollRect.gameObject.SetActive(true);
                var parent = _chooseBar.transform.parent;
                // Grows the list to titles.Count - 1 bars, because one title sits in the main
                // slot.
                for (var i = _chooseBars.Count; i < titles.Count-1; i++)
                {
                    _chooseBars.Add(Instantiate(_chooseBar, parent));
                }
                if (_chooseBars.Count > titles.Count)
                {
                    for (var i = _chooseBars.Count - 1; i > titles.Count-1; i--)
                    {
                        Destroy(_chooseBars[i].gameObject);
                        _chooseBars.RemoveAt(i);
                    }
                }
                // Content height is max(5, count) × (cell height + spacing). Example: 8 titles,
                // cell 60 and spacing 10 give 560, while 3 titles still get 5 rows (350).
                _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(5,titles.Count)* (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
                _scrollRect.verticalNormalizedPosition = 1;
                // Scrolling is enabled only when there are more than five titles.
                _scrollRect.enabled = titles.Count > 5; 
                for (var i = start; i < titles.Count; i++)
                {
                    // The main title is skipped, and offsetIndex fills the bars one after another.
                    if (DataManager.Instance.PlayerData.MainTitleId != titles[i])
                    {
                        _chooseBars[offsetIndex].Init(titles[i]);
                        offsetIndex++;
                    }
                    
                }
                
            }


        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (var i = 0; i < _chooseBars.Count; i++)
            {
                _chooseBars[i].Recycle();
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        public void ChangeMainTitle(int itemId)
        {
            DisableFormTouch();
            tempTitleId = itemId; 
            // Input stays disabled until OnChangeMainTitleBack runs.
            ConnectServer.Instance.GetMedalEquip(itemId, OnChangeMainTitleBack);
        }

        private void OnChangeMainTitleBack(int code,JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    // On success the player data takes the new main title and the form closes;
                    // other codes are only logged and the form stays open.
                    DataManager.Instance.PlayerData.SetMainTitle(tempTitleId);
                    CloseForm();
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }
    }
}
