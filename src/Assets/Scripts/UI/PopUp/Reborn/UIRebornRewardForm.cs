/*
 * Shows one reincarnation level's requirement text and rewards. OnFormShow expects param[0] to be
 * a RebornConfig, whose Id and four Top values fill the format text taken from InfoConfig. It
 * expects param[1] to be a List<BaseItem> for the reward bar. Hiding the form recycles the bar's
 * items.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Reborn {
    public class UIRebornRewardForm : BaseForm {
        public Text RebornContent;
        public RewardListBar RewardListBar;

        public override void OnFormShow(params object[] param) {
            base.OnFormShow(param);
            var rebornConfig = (RebornConfig)param[0];
            RebornContent.text = string.Format((InfoConfig.Get(2910)).Text,
                rebornConfig.Id,
                rebornConfig.TopStreng,
                rebornConfig.TopStar,
                rebornConfig.TopGem,
                rebornConfig.TopWing);
            RewardListBar.Init((List<BaseItem>)param[1]);
        }

        public override void OnFormHide() {
            base.OnFormHide();
            RewardListBar.RecycleItems(true);
        }

        public override void OnClick(GameObject button) {
            base.OnClick(button);
            switch (button.name) {
                case "Close":
                    CloseForm();
                    break;
            }
        }
    }
}
