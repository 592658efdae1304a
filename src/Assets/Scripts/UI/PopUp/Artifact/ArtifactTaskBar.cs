/*
 * Displays one task row with its progress text and either a completed marker or an action button,
 * and routes the player to the page that advances the task. Init decides completion in one of two
 * ways. Task ids in the Occuption1 to Occuption9 range count as done once progress reaches 1 and
 * are tied to an item to consume. Other ids compare progress with target using the count type from
 * AchivRequireConfig. Init also stores the task type and owning form; GoActive later uses them to
 * hide that form and open a page, and UseItem consumes the stored item only for the item-based
 * range.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Artifact
{
    public class ArtifactTaskBar : MonoBehaviour
    {
        [SerializeField] private Text _progressText;
        [SerializeField] private GameObject _completeGameObject;
        [SerializeField] private GameObject _buttonGameObject;
        private TaskType _taskType;
        /// <summary>
        /// Set by Init and readable by callers to learn the row's state.
        /// </summary>
        public bool IsComplete;
        private UIFormId _formId;
        /// <summary>
        /// True only after Init for an Occuption1 to Occuption9 task; gates UseItem.
        /// </summary>
        private bool useItem;
        private int targetId;
        private GoToPage _goToPage;

        public void Init(int taskId, long progress, int target, UIFormId form = UIFormId.UIArtifactForm)
        {
            _taskType = (TaskType) taskId;
            string name;
            string progressDes = string.Empty;
            // The numeric range check treats every id between Occuption1 and Occuption9 as an
            // item-based task.
            if (taskId >= (int) TaskType.Occuption1 && taskId <= (int) TaskType.Occuption9)
            {
                // For these tasks the target is an item id, whose name fills the description
                // template.
                name = ItemConfig.Get(target).ItemName;
                IsComplete = progress >= 1;
                if (!IsComplete)
                {
                    progressDes = progress + "/" + 1;
                }

                targetId = target;
                useItem = true;
            }
            else
            {
                string progressString = GetConditionDes(progress, taskId);
                string targetString = GetConditionDes(target, taskId);
                name = targetString;

                // CountType 1 means reaching or passing the target. Any other count type needs
                // progress between 1 and the target, so with target 10 a progress of 3 counts as
                // complete but 0 or 11 does not.
                if (AchivRequireConfig.Get(taskId).CountType == 1)
                {
                    IsComplete = progress >= target;
                }
                else
                {
                    IsComplete = progress > 0 && progress <= target;
                }

                if (!IsComplete)
                {
                    IsComplete = false;
                    // ReinPlayerLevel and ReinLevel tasks show only the formatted progress inside
                    // an InfoConfig template; other tasks show progress/target.
                    if (_taskType == TaskType.ReinPlayerLevel)
                    {
                        progressDes = string.Format(InfoConfig.Get(2911).Text, progressString);
                    }
                    else if (_taskType == TaskType.ReinLevel)
                    {
                        progressDes = string.Format(InfoConfig.Get(2912).Text, progressString);
                    }
                    else
                    {
                        progressDes = progressString + "/" + targetString;
                    }
                }

                useItem = false;
            }

            // Complete rows hide the button, show the marker and fill the description's second
            // slot with the completion text instead of the progress.
            if (IsComplete)
            {
                _buttonGameObject.SetActive(false);
                _completeGameObject.SetActive(true);
                _progressText.color = Color.green;
                _progressText.text = string.Format(AchivRequireConfig.Get(taskId).AchivDesc, name, GameConst.StringComplete);
            }
            else
            {
                _buttonGameObject.SetActive(true);
                _completeGameObject.SetActive(false);
                _progressText.color = Color.white;
                _progressText.text = string.Format(AchivRequireConfig.Get(taskId).AchivDesc, name, progressDes);
            }

            // Stored for GoActive, which hides this form before navigating.
            _formId = form;
        }

        /// <summary>
        /// Only for ReinPlayerLevel and ReinLevel values of 10000 or more is the value split into
        /// quotient and remainder by 10000 for the template, so 25030 gives 2 and 5030. Anything
        /// else prints as a plain number.
        /// </summary>
        private string GetConditionDes(long total, int taskType, bool target = false)
        {
            if (taskType == (int) TaskType.ReinPlayerLevel || taskType == (int) TaskType.ReinLevel)
            {
                if (total >= 10000)
                {
                    return string.Format(GameConst.StringRebornLevelWithoutUnit, total / 10000, total % 10000);
                }
            }

            return total.ToString();
        }

        public void UseItem()
        {
            if (useItem)
            {
                // Removes through InventoryManager using the item id stored by Init.
                InventoryManager.Instance.MinusItem(1, targetId, 1);
            }
        }

        public void GoActive()
        {
            // Hides the owning form before any target page is opened.
            SoundManager.Instance.PlaySound(SoundList.Click);
            UIManager.Instance.HideForm(_formId);
            // Maps the task type to a destination page; several types share one page.
            switch (_taskType)
            {
                case TaskType.Reborn:
                    _goToPage = GoToPage.ReBorn;
                    break;
                case TaskType.PlayerLevel:
                case TaskType.ReinPlayerLevel:
                    _goToPage = GoToPage.PowerUpPage;
                    break;
                case TaskType.Level:
                case TaskType.ReinLevel:
                    _goToPage = GoToPage.MapPage;
                    break;
                case TaskType.CombatePower:
                case TaskType.EquipGrade:
                    _goToPage = GoToPage.RolePage;
                    break;
                case TaskType.EquipIntensity:
                    _goToPage = GoToPage.EquipIntensityPage;
                    break;
                case TaskType.EquipStarLevel:
                    _goToPage = GoToPage.EquipStarPage;
                    break;
                case TaskType.EquipStoneLevel:
                    _goToPage = GoToPage.EquipStonePage;
                    break;
                case TaskType.WingLevel:
                    _goToPage = GoToPage.WingsPage;
                    break;
                case TaskType.SkillLevel:
                    _goToPage = GoToPage.SkillPage;
                    break;
                case TaskType.UseCoin:
                case TaskType.UseDiamond:
                    _goToPage = GoToPage.ShopEquipPage;
                    break;
                case TaskType.EnterPkTimes:
                case TaskType.WinPkTimes:
                    _goToPage = GoToPage.PvpPage;
                    break;
                case TaskType.SignTimes:
                    _goToPage = GoToPage.SignPage;
                    break;
                case TaskType.CombatePowerRank:
                case TaskType.LevelRank:
                    _goToPage = GoToPage.GuildRank;
                    break;
                case TaskType.VipLevel:
                    _goToPage = GoToPage.PayPage;
                    break;
                case TaskType.GetCoin:
                case TaskType.GetDiamond:
                    _goToPage = GoToPage.PayPage;
                    break;
                case TaskType.EnterArena:
                case TaskType.WinArena:
                    _goToPage = GoToPage.ArenaPage;
                    break;
                case TaskType.MysteryShop:
                    _goToPage = GoToPage.SecretShop;
                    break;
                case TaskType.Activity:
                    _goToPage = GoToPage.ActivityPage;
                    break;
                case TaskType.Occuption1:
                case TaskType.Occuption2:
                case TaskType.Occuption3:
                case TaskType.Occuption4:
                case TaskType.Occuption5:
                case TaskType.Occuption6:
                case TaskType.Occuption7:
                case TaskType.Occuption8:
                case TaskType.Occuption9:
                    _goToPage = GoToPage.OccuptionCreatePage;
                    break;
                default:
                    break;
            }

            // Only a page value above zero is opened through UIGotoManager.
            if (_goToPage > 0)
            {
                SingletonObject<UIGotoManager>.Instance.ShowForm(_goToPage);
            }
        }
    }
}
