/*
 * Fills one task row from a server entry (task id, progress, status and a reward of type, item id
 * and amount) and its TaskConfig, then picks whether finished, claim or go is shown. IsFinish is
 * true both when status is 1 and when progress has reached the condition but status is not 1, so
 * it means the condition is met rather than that the reward was taken.
 */
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.PopUp.Task;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Task
{
    public class TaskItem : MonoBehaviour
    {
        [Space(5f)]
        public Image ImageTaskIcon;
        public Image ImageItemIcon;
        [Space(5f)]
        public GameObject TaskFinish;
        public GameObject GetTaskReward;
        public GameObject GoTask;
        [Space(5f)]
        public Text TaskName;
        public Text TaskContent;
        public Text TaskLiveAdd;
        public Text TextSchedule;
        public Text RewardNum;

        private TaskConfig _taskConfig;

        public int TaskId;
        [HideInInspector]
        public GoToPage TaskGoToPage;
        private int _taskProgress;
        public int TaskStatus;
        public bool IsFinish;
        public void InitTaskItem(JsonData jsonStr)
        {
            IsFinish = false;            
            TaskId = (int)jsonStr[0];            
            _taskProgress = (int)jsonStr[1];
            TaskStatus = (int)jsonStr[2];
            _taskConfig = TaskConfig.Get(TaskId);
            TaskGoToPage = (GoToPage)_taskConfig.GotoId;
            ImageTaskIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(_taskConfig.Icon);
            TaskName.text = _taskConfig.TaskName;
            TaskContent.text = _taskConfig.TaskDesc;
            // Progress is clamped to the condition so the text never exceeds the target; for
            // example, 7 of 5 shows "5/5".
            if (_taskProgress>_taskConfig.Condition)
            {
                _taskProgress = _taskConfig.Condition;
            }
            TextSchedule.text = string.Format("{0}/{1}", _taskProgress.ToString(), _taskConfig.Condition);
            TaskLiveAdd.text = GameConst.StringTaskLiveAdd +  _taskConfig.Active;
            // The fourth entry is read as reward type, item id and amount. The icon comes from the
            // item that type and id convert to.
            ImageItemIcon.sprite = CheckRewardIcon((int)jsonStr[3][0], (int)jsonStr[3][1]);
            RewardNum.text = jsonStr[3][2].ToString();
            CheckButtonShow();
        }

        private Sprite CheckRewardIcon(int type, int itemId)
        {
            return MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(ItemTransformer.TransformItem(type, itemId, 1).ItemIconId);
        }

        public void CheckButtonShow()
        {
            // Status 1 takes priority over progress. Otherwise the claim button appears once
            // progress reaches the condition.
            if (TaskStatus == 1)
            {
                TaskFinish.SetActive(true);
                GetTaskReward.SetActive(false);
                GoTask.SetActive(false);
                IsFinish = true;
            }
            else
            {
                TaskFinish.SetActive(false);
                if (_taskConfig.Condition <= _taskProgress)
                {
                    GetTaskReward.SetActive(true);
                    GoTask.SetActive(false);
                    IsFinish = true;
                }
                else
                {
                    GetTaskReward.SetActive(false);
                    GoTask.SetActive(true);
                    IsFinish = false;
                }
            }
        }
    }
}
