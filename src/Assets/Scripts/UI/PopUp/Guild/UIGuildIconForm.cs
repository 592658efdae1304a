/*
 * Fills a scrolling grid with every configured guild icon, highlights one and tracks the player's
 * choice in _selectIconId. Items are cloned from a template only as far as needed, then each is
 * re-initialised and rewired on every show. On confirm the form either just closes, leaving the
 * choice for the caller to read, or in change mode sends it to the server. After success it pushes
 * the new icon into the open UIGuildForm.
 */
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildIconForm : BaseForm
    {
        private int _currentIconId;
        [HideInInspector]
        public int _selectIconId;
        [Space(10)]
        [SerializeField]
        private RectTransform _selectBarImage;

        [Space(5)]
        [SerializeField] private GuildIcon guildIconItem;
        [SerializeField] private Transform IconListParent;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GridLayoutGroup  _gridLayoutGroup;
        private GuildIconConfig _guildIconConfig;
        private List<GuildIcon> _guildIcons = new List<GuildIcon>();
        private int[] iconKeys;
        private bool isChangeIcon;
        private UIGuildForm _parentForm;
        public override void Init()
        {
            base.Init();
            // The template item is entry 0, so list index i must match child i of IconListParent.
            _guildIcons.Add(guildIconItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            _parentForm = (UIGuildForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIGuildForm);

            // param[0] is the icon to highlight and param[1] turns on server-change mode; with no
            // parameters, icon 1 is highlighted.
            if (param != null && param.Length > 0)
            {
                _currentIconId = (int) param[0];
                if (param.Length > 1)
                {
                    isChangeIcon = (bool)param[1];
                }
                else
                {
                    isChangeIcon = false;
                }
            }
            else
            {
                _currentIconId = 1;
            }
            _selectIconId = _currentIconId;
            ShowGuildIcon();
        }

        private void ShowGuildIcon()
        {
            var childNum=IconListParent.childCount;
            // Only the missing items are cloned. For example, 10 keys and 1 existing child gives 9
            // clones, and a later show with 10 children adds none.
            var cur = GuildIconConfig.GetKeys().Length - childNum;
            iconKeys = new int[GuildIconConfig.GetKeys().Length];
            iconKeys = GuildIconConfig.GetKeys();
            for (int i = 0; i < cur; i++)
            {
                _guildIcons.Add(Instantiate(guildIconItem, IconListParent));
            }
            for (int i = 0; i < iconKeys.Length; i++)
            {
                var guildIcon = _guildIcons[i];
                guildIcon.InitIcon(iconKeys[i], i);
                if (guildIcon.iconId == _currentIconId)
                {
                    UpdateIconSelectbar(guildIcon.index);
                }
                // The item's EventTriggerListener is turned off; clicks are handled by the button
                // listener set below.
                guildIcon.transform.GetComponent<Assets.Scripts.UI.Event.EventTriggerListener>().enabled = false;
                Button _btn = guildIcon.clickButton;
                _btn.onClick.RemoveAllListeners();
                // guildIcon is declared inside the loop, so each lambda captures its own item.
                _btn.onClick.AddListener(() =>
                {
                    _selectIconId = guildIcon.iconId;
                    UpdateIconSelectbar(guildIcon.index);
                });
            }

            // Height is rows times (cell height + spacing). The rows are the children count
            // divided by 4, rounded up, with a minimum of 4. For example, 10 icons give 4 rows and
            // 21 icons give 6 rows.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(4, (IconListParent.childCount + 3) / 4) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            _scrollRect.verticalNormalizedPosition = 1f;


        }

        private void UpdateIconSelectbar(int ID)
        {
                // The bar is reparented onto the chosen child and placed at (60,-60) in that
                // child's space, so it moves with the item.
                _selectBarImage.SetParent(IconListParent.GetChild(ID));
                _selectBarImage.anchoredPosition = new Vector2(60, -60);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Confirm":
                    // Touch stays disabled until GetGuildIconBack runs, which keeps a second
                    // request from being sent.
                    if (isChangeIcon)
                    {
                        DisableFormTouch();
						ConnectServer.Instance.GetGuildIcon(_selectIconId,GetGuildIconBack);
                    }
                    else
                    {
                        CloseForm();
                    }
                    break;
            }
        }

		private void GetGuildIconBack(int code, LitJson.JsonData jsonData)
		{
			EnableFormTouch();
			if (code != ErrorCode.ERROR_SUCCESS)
			{
				// On failure only the code is logged; the form stays open with the selection kept.
				Debug.LogError(code);
			}
			else
			{
				CloseForm();
				_parentForm.RefreshGuildIcon(_selectIconId);
			}
		}
    }
}
