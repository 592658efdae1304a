/*
 * Shows one achievement row. It turns a server entry (id, current value, reached tier) plus
 * AchievementConfig into a target value, description, progress text, up to two reward icons with
 * amounts, and a go, claim or finished state. A config either lists each tier's target, or, with
 * ConditionType 1, gives start, step and end so tier n needs start plus step times n. Reward
 * amounts follow the same scheme. InitAchievmentItem must run first, since every property reads
 * achiConfig, and Refresh moves to the next tier after a claim.
 */
using Assets.Scripts.UI.Event;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Task
{
    public class AchievmentItem : MonoBehaviour
    {
        [Space(5f)]
        public Image Image_TaskIcon;
        public Image Image_ItemIcon1;
        public Image Image_ItemIcon2;
        public GameObject GetTaskReward;
        public GameObject GoTask;
        public GameObject Finish;
        [Space(5f)]
        public Text TaskName;
        public Text TaskContent;
        public Text TextSchedule;
        public Text RewardNum1;
        public Text RewardNum2;

        private AchievementConfig achiConfig;
        private AchievementConfig nextAchiConfig;

        public int achiID;
        [HideInInspector]
        public int achiType;
        private int achiProgress;
        private int achiStatus;
        private ulong achiCurrent;
        /// <summary>
        /// Target for the current tier, set by InitCondition and compared with achiCurrent in
        /// CanRecieve.
        /// </summary>
        private int achiCondition;
        public int GotoId;
        /// <summary>
        /// 1 means Condition holds start, step and end. Any other value means it lists one target
        /// per tier.
        /// </summary>
        private int conditionType;

        public void InitAchievmentItem(JsonData jsonStr)
        {
            achiID = (int)jsonStr[0];
            // Parsed from the string form into a ulong, so large totals are not limited to int.
            achiCurrent = ulong.Parse(jsonStr[1].ToString());
            achiProgress = (int)jsonStr[2];
            achiConfig = AchievementConfig.Get(achiID);

            achiType = achiConfig.Type;
            GotoId = achiConfig.GotoId;
            conditionType = achiConfig.ConditionType;


            InitCondition();
            InitAchievement();
        }

        private int MaxLev
        {
            get
            {
                if (conditionType == 1)
                {
                    // For example, Condition [10, 10, 50] gives (50 - 10) / 10 = 4, so tiers 0 to
                    // 4 exist. A list of five targets also gives 4.
                    return (achiConfig.Condition[2] - achiConfig.Condition[0]) / achiConfig.Condition[1];
                }
                else
                {
                    return achiConfig.Condition.Length - 1;
                }
            }
        }

        public bool IsFinish
        {
            get
            {
                // Finished once progress passes the last tier; for example, progress 5 with MaxLev
                // 4.
                return achiProgress > MaxLev;
            }
        }

        public bool CanRecieve
        {
            get
            {
                // A current value of 0 is never claimable, whatever the count type.
                if (achiCurrent <= 0)
                    return false;

                // The count type decides the comparison: 1 needs at least the target, 2 at most
                // the target, 3 exactly the target. Any other type is never claimable. For
                // example, target 30 and current 35 is claimable only under type 1.
                var countType = AchivRequireConfig.Get(achiConfig.Type).CountType;
                if (countType == 1)
                {
                    return achiCurrent >= (ulong)achiCondition;
                }
                else if (countType == 2)
                {
                    return achiCurrent <= (ulong)achiCondition;
                }
                else if (countType == 3)
                {
                    return achiCurrent == (ulong)achiCondition;
                }
                return false;
            }
        }

        private void InitCondition()
        {
            // A finished item shows the last tier's target. A conditionType other than 1 or 2
            // leaves achiCondition as it was.
            if (IsFinish)
            {
                if (conditionType == 2)
                {
                    achiCondition = achiConfig.Condition[MaxLev];
                }
                if (conditionType == 1)
                {
                    achiCondition = achiConfig.Condition[2];
                }
            }
            else
            {
                if (conditionType == 2)
                {
                    achiCondition = achiConfig.Condition[achiProgress];
                }
                if (conditionType == 1)
                {
                    // For example, Condition [10, 10, 50] at progress 2 gives 10 + 10 * 2 = 30.
                    achiCondition = achiConfig.Condition[0] + (achiConfig.Condition[1]) * achiProgress;
                }
            }
        }

        private void InitAchievement()
        {
            Image_TaskIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(achiConfig.AchivIcon);
            TaskName.text = achiConfig.AchivName;
            if (achiType == 2)
            {
                // For type 2, the target also serves as a chapter id, so the text gets both the
                // number and that chapter's MapName.
                TaskContent.text = string.Format(achiConfig.AchivDesc, achiCondition, ChapterConfig.Get(achiCondition).MapName);
            }
            else
            {
                TaskContent.text = string.Format(achiConfig.AchivDesc, NumberFormater.FormatNumber(achiCondition));
            }
            // Shows current over target, both passed through NumberFormater.
            TextSchedule.text = string.Format("{0}/{1}", NumberFormater.FormatNumber(achiCurrent), NumberFormater.FormatNumber(achiCondition));
            int itemNum1 = 0;
            int itemNum2 = 0;
            // Reward amounts use the same tier scheme as the target, and a finished item shows the
            // amounts for tier MaxLev. An empty Reward1Num hides the first reward.
            if (achiConfig.Reward1Num.Length >= 1)
            {
                if (!IsFinish)
                {
                    if (conditionType == 1)
                    {
                        itemNum1 = achiConfig.Reward1Num[0] + (achiConfig.Reward1Num[1]) * achiProgress;
                    }
                    else
                    {
                        itemNum1 = achiConfig.Reward1Num[achiProgress];
                    }
                }
                else
                {
                    if (conditionType == 1)
                    {
                        itemNum1 = achiConfig.Reward1Num[0] + (achiConfig.Reward1Num[1]) * MaxLev;
                    }
                    else
                    {
                        itemNum1 = achiConfig.Reward1Num[MaxLev];
                    }
                }
                // Reward1 holds the reward type, then the item id. The icon is taken from the item
                // that pair converts to.
                Image_ItemIcon1.sprite = CheckRewardIcon(achiConfig.Reward1[0], achiConfig.Reward1[1]);
                RewardNum1.text = itemNum1.ToString();
                Image_ItemIcon1.gameObject.SetActive(true);
                RewardNum1.gameObject.SetActive(true);
            }
            else
            {
                Image_ItemIcon1.gameObject.SetActive(false);
                RewardNum1.gameObject.SetActive(false);
            }

            // The second reward follows the first reward's rules, using Reward2Num and Reward2.
            if (achiConfig.Reward2Num.Length >= 1)
            {
                if (!IsFinish)
                {
                    if (conditionType == 1)
                    {
                        itemNum2 = achiConfig.Reward2Num[0] + (achiConfig.Reward2Num[1]) * achiProgress;
                    }
                    else
                    {
                        itemNum2 = achiConfig.Reward2Num[achiProgress];
                    }
                }
                else
                {
                    if (conditionType == 1)
                    {
                        itemNum2 = achiConfig.Reward2Num[0] + (achiConfig.Reward2Num[1]) * MaxLev;
                    }
                    else
                    {
                        itemNum2 = achiConfig.Reward2Num[MaxLev];
                    }
                }
                Image_ItemIcon2.sprite = CheckRewardIcon(achiConfig.Reward2[0], achiConfig.Reward2[1]);
                RewardNum2.text = itemNum2.ToString();
                Image_ItemIcon2.gameObject.SetActive(true);
                RewardNum2.gameObject.SetActive(true);
            }
            else
            {
                Image_ItemIcon2.gameObject.SetActive(false);
                RewardNum2.gameObject.SetActive(false);
            }
            CheckButtonShow();
        }

        private Sprite CheckRewardIcon(int type, int itemID)
        {
            return MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(ItemTransformer.TransformItem(type, itemID, 1).ItemIconId);
        }

        public void CheckButtonShow()
        {
            // Finished hides both buttons. Otherwise exactly one of claim or go is shown, chosen
            // by CanRecieve.
            Finish.SetActive(IsFinish);
            if (!IsFinish)
            {    
                GetTaskReward.SetActive(CanRecieve);
                GoTask.SetActive(!CanRecieve);
            }
            else
            {
                GetTaskReward.SetActive(false);
                GoTask.SetActive(false);
            }
        }

        /// <summary>
        /// Shows or hides the control matching the current state. When the reward can't be claimed,
        /// the claim button and the other unused control are hidden too.
        /// </summary>
        public void ButtonEnable(bool enable)
        {
            if (CanRecieve)
            {
                GetTaskReward.SetActive(enable);
            }
            else
            {
                if (IsFinish)
                {
                    Finish.SetActive(enable);
                    GoTask.SetActive(false);
                }
                else
                {
                    GoTask.SetActive(enable);
                    Finish.SetActive(false);
                }
                GetTaskReward.SetActive(false);
            }
        }

        /// <summary>
        /// Flashes the claim button's pressed colour without a real click. ButtonNormal restores
        /// the normal colour 0.15 seconds later, invoked by method name.
        /// </summary>
        public void AutoClick()
        {
            if (CanRecieve)
            {
                GetTaskReward.SetActive(true);
                Button Btn = GetTaskReward.GetComponent<Button>();
                Color visualColor = Btn.colors.pressedColor;
                Btn.targetGraphic.color = visualColor;
                Invoke("ButtonNormal", 0.15f);
            }
        }

        private void ButtonNormal()
        {
            Button Btn = GetTaskReward.GetComponent<Button>();
            Color visualColor = Btn.colors.normalColor;
            Btn.targetGraphic.color = visualColor;
        }

        public void Refresh()
        {
            // Moves to the next tier after a claim. The current value is kept, so CanRecieve is
            // then tested against the new target. Once finished, only the buttons are redrawn.
            achiProgress += 1;
            if (!IsFinish)
            {
                InitCondition();
                InitAchievement();
            }
            else
            {
                CheckButtonShow();
            }
        }
    }
}
