/*
 * Fills each attribute text with a percentage read from config keys starting at 101. It shows the
 * button only to the king after the battle has ended, and does this once per Show until Recycle.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingPowerPanelOld : CacheGameObjectMonoBehaviour
    {
        [SerializeField] private Text[] _attribute;
        [SerializeField] private GameObject _onButton;

        private bool isInit;

        public void Init()
        {
            
        }

        /// <summary>
        /// 如果活动结束了并且自己是王
        /// 获取键值对，并且设置button
        /// </summary>
        public void Show(KingBattleData data)
        {
            if (!isInit)
            {
                isInit = true;
                for (int i = 0; i < _attribute.Length; i++)
                {
                    // Text i reads key i + 101, so three texts would read keys 101, 102 and 103.
                    _attribute[i].text = RoyalContendParamConfig.Get(i+101).Value + "%";
                }
                _onButton.SetActive(data.State == KingBattleState.End && data.IsKing);
            }
        }
        

        /// <summary>
        /// Only clears the flag; the texts keep their values until the next Show refills them.
        /// </summary>
        public void Recycle()
        {
            isInit = false;
        }
    }
}
