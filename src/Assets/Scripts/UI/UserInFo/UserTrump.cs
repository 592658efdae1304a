/*
 * Shows a role's treasure summary: title lines with the class name and graded attribute, the
 * active treasure, skill and resonance counts, and the total attribute text. It also shows two
 * special treasure items and one list entry per resonance. Init must run once before InitSummary
 * so that the scene's template list becomes pooled slot 0. InitSummary stores the RoleData that
 * the refresh methods read, and Recycle releases every pooled entry and both special items.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Skill;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.Trump;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UserInFo
{
    public class UserTrump : MonoBehaviour
    {
        [SerializeField]
        private Text summaryTittle;

        [SerializeField]
        private Text trumpNum;

        [SerializeField]
        private Text trumpSkillNum;

        [SerializeField]
        private Text trumpLinkNum;

        [SerializeField]
        private Text attributeTittle;

        [SerializeField]
        private Text[] attribute;

        [SerializeField]
        private ScrollRect _scroll;
        [SerializeField]
        private SpecialTrumpItem _invincibleTrump;
        [SerializeField]
        private SpecialTrumpItem _riviveTrump;

        [SerializeField]
        private SummaryTrumpList _trumpList;
        [SerializeField]
        private Transform _trumpListParent;

        /// <summary>
        /// Pooled resonance list entries; the pool only grows, and surplus entries are hidden
        /// rather than destroyed.
        /// </summary>
        private List<SummaryTrumpList> _trumpLists=new List<SummaryTrumpList>(3); 
        private RoleData _currentData;
      
        public void Init()
        {
            // Without this call the pool starts empty and the template itself is never filled.
            _trumpLists.Add(_trumpList);
        }

        public void InitSummary(RoleData data)
        {
            gameObject.SetActive(true);
            // A normalized vertical position of 1 scrolls the ScrollRect back to its top each time
            // the page opens.
            _scroll.verticalNormalizedPosition = 1;
            _currentData = data;
            InitTrumpTotalAttribute();
            
            summaryTittle.text = string.Format(GameConst.StringSummaryTittle, RoleClassConfig.Get((int)_currentData.RoleOccupation).Name,GradeManager.GradeCombatArritbute(_currentData.SuperTreasureAttribute));
            attributeTittle.text = string.Format(GameConst.StringAttributeTittle, RoleClassConfig.Get((int)_currentData.RoleOccupation).Name);
            
            trumpNum.text = _currentData.GetActiveTreasureAmount().ToString();
            trumpSkillNum.text = _currentData.GetActiveTreasureSkillAmount().ToString();
            trumpLinkNum.text = _currentData.GetActiveTreasureResonanceAmount().ToString();


            RefreshSummaryTrumpItems();
        }

        private void RefreshSummaryTrumpItems()
        {


            // Slots 3 and 4 of AllTreasureKeys hold the invincible and revive treasures, which are
            // shown in their own fixed items.
            _invincibleTrump.Init(_currentData.AllTreasureKeys[3],_currentData  );
            _riviveTrump.Init(_currentData.AllTreasureKeys[4],_currentData  );


            var activeResonanceCount = _currentData.ActiveResonanceKeys.Count;
            var resonanceCount = _currentData.ResonanceKeys.Count;
            
            // Active resonances come first, then the rest. With 2 active and 3 others, count is 5
            // and pool slots 0–4 are used.
            var count = activeResonanceCount+resonanceCount;
            
            for (int i = _trumpLists.Count; i < count; i++)
            {
               
                _trumpLists.Add(Instantiate(_trumpList,_trumpListParent));
            }

            // Entries left over from an earlier, larger role are hidden. If the previous role
            // filled 6 entries and this one needs 5, slot 5 is hidden.
            for (int i = count; i < _trumpLists.Count; i++)
            {

                _trumpLists[i].gameObject.SetActive(false);
            }
          
            for (int i = 0; i < activeResonanceCount; i++)
            {

                _trumpLists[i].Init(_currentData.ActiveResonanceKeys[i], _currentData,i,true);
            }
            
            for (int i = 0; i < resonanceCount; i++)
            {
                // Offset by the active count so that these entries follow the active ones; the
                // index passed matches the slot.
                _trumpLists[i+activeResonanceCount].Init(_currentData.ResonanceKeys[i], _currentData,i+activeResonanceCount,true);
            }

        }

        private void InitTrumpTotalAttribute()
        {
            attribute[0].text = _currentData.SuperTreasureAttribute.GetTrumpString1();
            attribute[1].text = _currentData.SuperTreasureAttribute.GetTitleString2();
        }


        public void Recycle()
        {
            // Covers hidden entries too, since the loop walks the whole pool.
            for (int i = 0; i < _trumpLists.Count; i++)
            {
                _trumpLists[i].Recycle();
            }
                _invincibleTrump.Recycle();
                _riviveTrump.Recycle();
        }

      
       
    }
}
