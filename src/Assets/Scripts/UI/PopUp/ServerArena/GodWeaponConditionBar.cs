/*
 * Shows one condition row for a quest. The quest config points to an achievement requirement,
 * whose description is filled with a target text and either a progress text or a completion word.
 * Init decides completion from progress and target, picks the texts and color, and switches
 * between the go button and the done marker. GoActive opens the page that the quest config names.
 * IsComplete is public, so other code can read the result after Init.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class GodWeaponConditionBar : MonoBehaviour
    {
        [SerializeField]
        private Text _progressText;

        [SerializeField]
        private GameObject _completeGameObject;

        [SerializeField]
        private GameObject _buttonGameObject;

        public bool IsComplete;
        private GoToPage _goToPage;
        private ExcaliburQuestConfig _config;
        private AchivRequireConfig _achiConfig;
        public void Init(int id, int progress,int target)
        {
            _config = ExcaliburQuestConfig.Get(id);
            _achiConfig = AchivRequireConfig.Get(_config.TaskId);
            string targetString;
            string progressString = string.Empty;
            // Requirements 791 to 799 treat target as an item id shown by its name. They are done
            // once progress reaches 1, and until then progress reads as, for example, 0/1.
            if (_achiConfig.Id >= 791 && _achiConfig.Id <= 799)
            {
                targetString = ItemConfig.Get(target).ItemName;
                IsComplete = progress >= 1;
                if (!IsComplete)
                {
                    progressString = progress + "/" + 1;
                }
            }
            else
            {
                // CountType 1 is an at-least rule, and any other type is done only for progress
                // from 1 to target. Example: target 5 and progress 3 is done for another type but
                // not for type 1; progress 0 is never done.
                IsComplete = _achiConfig.CountType == 1 ? (progress >= target) : (progress > 0 && progress <= target);
                var progressString2 = GetConditionDes(progress);
                var targetString2 = GetConditionDes(target);
                targetString = targetString2;
                if (!IsComplete)
                {
                    IsComplete = false;
                    // Requirements 30 and 31 wrap the progress in InfoConfig texts 2911 and 2912.
                    // The others show progress/target, or a fixed 0/1 when ShowTarget is non-zero.
                    if (_achiConfig.Id == 30)
                    {
                        progressString = string.Format(InfoConfig.Get(2911).Text, progressString2);
                    }
                    else if (_achiConfig.Id == 31)
                    {
                        progressString = string.Format(InfoConfig.Get(2912).Text, progressString2);
                    }
                    else
                    {
                        progressString = _config.ShowTarget == 0 ? progressString2 + "/" + targetString2 : "0/1";
                    }
                }
            }
            
            if (IsComplete)
            {
                _buttonGameObject.SetActive(false);
                _completeGameObject.SetActive(true);
                _progressText.color = Color.green;
                // AchivDesc receives the target text as argument 0 and either the completion word
                // or the progress text as argument 1.
                _progressText.text = string.Format(_achiConfig.AchivDesc, targetString, GameConst.StringComplete);
            }
            else
            {
                _buttonGameObject.SetActive(true);
                _completeGameObject.SetActive(false);
                _progressText.color = Color.white;
                _progressText.text = string.Format(_achiConfig.AchivDesc, targetString, progressString);
            }

        }

        private string GetConditionDes(int total)
        {
            // For requirements 30 and 31, a value of 10000 or more is split into total / 10000 and
            // the remainder; for example, 25003 becomes 2 and 5003. All other values print as
            // plain numbers.
            if (_achiConfig.Id == 30 || _achiConfig.Id == 31 )
            {
                if (total >= 10000)
                {
                    return string.Format(GameConst.StringRebornLevelWithoutUnit, total / 10000, total % 10000);
                }
            }
            return total.ToString();
        }

        public void GoActive()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
            SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_config.JumpTo);
        }
    }
}
