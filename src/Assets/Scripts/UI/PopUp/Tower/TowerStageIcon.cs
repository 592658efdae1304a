/*
 * Shows one tower stage's level label and status marker. Clicking it opens the stage info form for
 * the current or later levels, and shows an already-passed tip for earlier ones.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Tower
{
    public class TowerStageIcon : MonoBehaviour,IPointerClickHandler
    {

        [SerializeField] private Text _levelText;
        [SerializeField] private GameObject[] _statusGameObjects;

        private int _level;

        public void Init(int level,StageStatus status)
        {
            _level = level;
            _levelText.text = string.Format(GameConst.StringTowerLevel, _level);
            // Shows exactly the status object whose index equals the StageStatus value; if the
            // value is outside the array, all of them stay hidden.
            for (var i = 0; i < _statusGameObjects.Length; i++)
            {
                _statusGameObjects[i].SetActive((int)status == i);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Levels below the player's current tower level count as passed.
            if (_level >= MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.CurrentLevel)
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITowerStageInfoForm, _level);
            else
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringHasPassLv, true);
        }
    }
}
