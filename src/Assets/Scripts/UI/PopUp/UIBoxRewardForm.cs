/*
 * Pops up the reward list of one box, looked up by id in the task or peak-arena chest config
 * according to the box type, and recycles the list when hidden.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// 箱子奖励
    /// </summary>
    public class UIBoxRewardForm : BaseForm
    {
        private TaskActiveConfig taskActiveConfig;
        private PeakArenaChestConfig peakArenaChestConfig;
        private int[] BoxData;
        private int BoxID;
        /// <summary>
        /// Kept between shows: if OnFormShow gets only the id, the type from the previous show, or
        /// the enum default on the first one, is used.
        /// </summary>
        private BoxRewardType boxRewardType;

        [SerializeField, Space(10)]
        private RewardListBar _rewardListBar;
        [SerializeField, Space(10)]
        private Text titleText;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            BoxID = (int)param[0];
            // param[0] must be a boxed int; the type is optional.
            if (param.Length > 1)
            {
                boxRewardType = (BoxRewardType)param[1];
            } 
            InitRewardData();
            _rewardListBar.Init(ItemTransformer.TransformItems(BoxData));
        }

        private void InitRewardData()
        {
            // Types other than the two handled here leave BoxData and the title as they were.
            switch (boxRewardType)
            {
                case BoxRewardType.TaskBox:
                    taskActiveConfig = TaskActiveConfig.Get(BoxID);
                    BoxData = taskActiveConfig.Reward;
                    titleText.text = GameConst.StringTaskRewardText;
                    break;
                case BoxRewardType.ServerArenaBox:
                    // Arena chest keys are the box id plus 100; for example, box 3 reads chest
                    // 103.
                    peakArenaChestConfig = PeakArenaChestConfig.Get(BoxID + 100);
                    BoxData = peakArenaChestConfig.ItemList;
                    titleText.text = GameConst.StringArenaRewardText;
                    break;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Passes true to the list bar's recycle call when the form hides.
            _rewardListBar.RecycleItems(true);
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
    }
}
