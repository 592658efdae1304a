/*
 * Draws one linked treasure group from TrumpLinkConfig. Each treasure id in the group's Trumps
 * JSON fills a SummaryTrumpItem, and the background material and effects show whether the group's
 * resonance is active for the role. TrumpListData pairs an id with its active flag and compares
 * active entries before inactive ones.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class SummaryTrumpList : MonoBehaviour
    {
        [SerializeField]
        private Image _trumpBg;
        [SerializeField]
        private Image _trumpBg2;
        [SerializeField]
        private SummaryTrumpItem[] _trumpItems;
        [SerializeField]
        private GameObject _effects;

        private RoleData roleData;
        private Image _bg;

        List<TrumpListData> _trumpListDatas = new List<TrumpListData>(3);

        public void Init(int key, RoleData data, int index, bool check = false)
        {
            gameObject.SetActive(true);
            // The first group uses the first background, and every later group uses the second.
            _trumpBg.gameObject.SetActive(index == 0);
            _trumpBg2.gameObject.SetActive(index != 0);
            _bg = index == 0 ? _trumpBg : _trumpBg2;
            _trumpListDatas.Clear();
            roleData = data;
            var info = TrumpLinkConfig.Get(key);
            var trumps = LitJson.JsonMapper.ToObject(info.Trumps);
            int activeCout = 0;
            for (int i = 0; i < trumps.Count; i++)
            {
                // The first value of each Trumps entry is the treasure id.
                var trumpId = (int)trumps[i][0];
                var active = data.IsActiveTreasure(trumpId);
                if(active)
                {
                    activeCout++;
                }
                _trumpListDatas.Add(new TrumpListData(trumpId, active));
            }
            // Items are filled in config order, so _trumpItems needs a slot for every treasure in
            // the link.
            for (int i = 0; i < _trumpListDatas.Count; i++)
            {
                _trumpItems[i].InitTrump(_trumpListDatas[i].TrumpId, roleData, check);
            }
            _bg.material = MonoBehaviourSingleton<MaterialManager>.Instance.GetStencilMaterial(roleData.IsResonanceActive(key));
            _effects.SetActive(roleData.IsResonanceActive(key));
        }

        public void Recycle()
        {
            _effects.SetActive(false);
        }
    }

    public class TrumpListData : IComparable<TrumpListData>
    {
        public int TrumpId;
        public bool Active;

        public TrumpListData(int trumpId, bool active)
        {
            TrumpId = trumpId;
            Active = active;
        }

        public int CompareTo(TrumpListData other)
        {
            // Active entries sort before inactive ones; two entries with the same flag compare
            // equal, so their relative order depends on the sort that is used.
            return Active ? (other.Active ? 0 : -1) : (other.Active ? 1 : 0);
        }
    }
}
