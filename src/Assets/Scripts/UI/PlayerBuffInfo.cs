/*
 * Keeps a growing list of BuffItem views under _buffItemParent. RefreshBuff reuses the first
 * inactive view, which BuffItem deactivates itself when its time ends. If none is inactive, it
 * instantiates a new one from the _buffItem template. HideAllBuff deactivates them all, making
 * every one reusable; this class never removes views from the list.
 */
using Assets.Scripts.General;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Asynchronous;

namespace Assets.Scripts.UI
{
    public class PlayerBuffInfo : CacheGameObjectMonoBehaviour
    {
        [SerializeField]
        private BuffItem _buffItem;
        [SerializeField]
        private Transform _buffItemParent;

        private List<BuffItem> _buffs = new List<BuffItem>();

        public void RefreshBuff(int itemIcon, int time, string name)
        {
            for (int i = 0; i < _buffs.Count; ++i)
            {
                if (!_buffs[i].gameObject.activeSelf)
                {
                    _buffs[i].Init(itemIcon, time, name);
                    return;
                }
            }
            // A new view is created only when every existing one is still active.
            _buffs.Add(Instantiate(_buffItem, _buffItemParent));
            _buffs[_buffs.Count - 1].Init(itemIcon, time, name);
        }

        public void HideAllBuff()
        {
            for (int i = 0; i < _buffs.Count; i++)
            {
                _buffs[i].gameObject.SetActive(false);
            }
        }
    }
}
