/*
 * Lists rank categories. On show it blocks touch, requests the top entries and fills one row per
 * entry, cloning the template as needed. Clicking a row saves its rank type, requests that full
 * list and, on success, opens UIRankForm with the type and the reply, the order that form reads
 * its params in. A failing reply closes this form, and covering or hiding it switches off the
 * DynamicGameObjects.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Base;
using System.Collections.Generic;
using LitJson;
using Assets.Scripts.UI.PopUp.Rank;

namespace Assets.Scripts.UI.PopUp.Rank
{
    public class UIRankHeadForm : BaseFormWithHelp
    {
        public Transform RankList;
        public RankTopItem _RankTopItem;
        CommonRankType _rankType;

        /// <summary>
        /// displaying Rank dynamic object
        /// </summary>
        public GameObject[] DynamicGameObjects;

        /// <summary>
        /// Row pool, with the scene template as element 0, registered in Init.
        /// </summary>
        private List<RankTopItem> _rankTopItems = new List<RankTopItem>();
        private void ActiveDynamicObjects(bool active)
        {
            for (int i = 0; i < DynamicGameObjects.Length; i++)
            {
                DynamicGameObjects[i].SetActive(active);
            }
        }

        public override void Init()
        {
            base.Init();
            _rankTopItems.Add(_RankTopItem);
            GetRankTopItem(_RankTopItem);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            ActiveDynamicObjects(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            ActiveDynamicObjects(true);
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

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ActiveDynamicObjects(true);
            DisableFormTouch();
            // Touch stays off until RankTopBack runs.
            ConnectServer.Instance.GetRankTop(RankTopBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiveDynamicObjects(false);
        }

        void RankListBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                // An error closes this form rather than leaving an empty list behind.
                CloseForm();
                Debug.Log("Error RankList " + code);
                return;
            }
            ShowForm(UIFormId.UIRankForm, _rankType, jsonStr);
        }

        void RankTopBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                Debug.Log("Error RankTop " + code);
                return;
            }
            ShowRank(jsonStr);
        }
        void ShowRank(JsonData jsonStr)
        {
			// Cloning starts at RankList's current child count, so existing children count as rows
			// already made; each clone gets its click handler right after it is added.
			for(int i = RankList.childCount; i < jsonStr.Count; i++)
            {
                _rankTopItems.Add(Instantiate(_RankTopItem, RankList));
                GetRankTopItem(_rankTopItems[i]);
            }
            // Every pooled row is filled from the reply entry at its own index, and that index is
            // passed as the row's type value.
            for (int i = 0; i < _rankTopItems.Count; i++)
            {
                ShowRanItem(_rankTopItems[i], jsonStr[i], i);
            }
        }

        void ShowRanItem(RankTopItem item, JsonData jsonStr, int type)
        {
            item.gameObject.SetActive(true);
            item.ShowRanTop(type, jsonStr);
            item.UpdateRanTopParticle(true);
        }
		void GetRankTopItem(RankTopItem item)
		{
            item.name = "Rank";
            Button button = item.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
                {
                    DisableFormTouch();
                    // The type is saved before the request because RankListBack receives only the
                    // code and payload but must pass the type on to UIRankForm.
                    _rankType = item.RanType;
                    ConnectServer.Instance.GetRankList(_rankType, RankListBack);
                });
		}
    }
}
