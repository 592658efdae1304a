/*
 * Decompose form for trumps or titles. Refresh shows each inventory entry with a positive count as
 * a pooled icon and adds its id to a queue. The Decompose button sends the queued ids to the
 * server one at a time; each reply clears the matching local items, adds the returned rewards and
 * sends the next request. Touch stays disabled during this chain, which ends with a new Refresh
 * once the queue is empty, or early on a failed reply.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Pet
{
    /// <summary>
    /// 分解：列出可分解的称号（满级称号的多余数量）或神器（满级神器的碎片），一键分解成分解资源
    /// </summary>
    public class UIDecomposeForm : BaseForm
    {
        [SerializeField]
        private Text _decomposeDiscribeText;

        [SerializeField]
        private Transform _itemParent;

        private readonly List<DisplayRewardItemIcon> _itemIcons = new List<DisplayRewardItemIcon>();

        private readonly List<int> _decomposeIds = new List<int>();

        private DecomposeType _type;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _type = (DecomposeType)param[0];
            _decomposeDiscribeText.text = GameConst.GetDecomposeDiscribe(_type);
            Refresh();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            Recycle();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Decompose":
                    // An empty queue shows the type's no-item tip instead of starting the chain.
                    if (_decomposeIds.Count == 0)
                    {
                        GameConst.DecomposeTipNoItem(_type);
                        break;
                    }
                    DisableFormTouch();
                    DecomposeNext();
                    break;
            }
        }

        /// <summary>
        /// 可分解的物品：称号Id或神器Id -> 数量
        /// </summary>
        private Dictionary<int, int> GetDecomposeItems()
        {
            // Any type other than Trump is treated as titles here.
            return _type == DecomposeType.Trump
                ? MonoBehaviourSingleton<InventoryManager>.Instance.GetTrumpDecomposeItems()
                : MonoBehaviourSingleton<InventoryManager>.Instance.GetTittleDecomposeItems();
        }

        private void Refresh()
        {
            Recycle();
            _decomposeIds.Clear();
            foreach (KeyValuePair<int, int> pair in GetDecomposeItems())
            {
                // Entries with a zero or negative count are neither shown nor queued.
                if (pair.Value <= 0)
                {
                    continue;
                }
                _decomposeIds.Add(pair.Key);
                // For a trump, the icon shows its fragment item, found through TrumpConfig, with
                // the count that can be decomposed.
                BaseItem item = _type == DecomposeType.Trump
                    ? (BaseItem)SingletonObject<ItemPool>.Instance.GetConsumableItem(TrumpConfig.Get(pair.Key).Item, pair.Value)
                    : SingletonObject<ItemPool>.Instance.GetTitleItem(pair.Key, pair.Value);
                DisplayRewardItemIcon icon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_itemParent);
                icon.Init(item, true);
                _itemIcons.Add(icon);
            }
        }

        private void DecomposeNext()
        {
            // Reaching the end enables touch again and rebuilds the list from the updated
            // inventory.
            if (_decomposeIds.Count == 0)
            {
                EnableFormTouch();
                Refresh();
                return;
            }
            if (_type == DecomposeType.Trump)
            {
                // Only the head of the queue is sent; DecomposeBack removes it once the server
                // accepts it.
                ConnectServer.Instance.GetTrumpDecompose(_decomposeIds[0], DecomposeBack);
            }
            else
            {
                ConnectServer.Instance.GetTittleDecompose(_decomposeIds[0], DecomposeBack);
            }
        }

        private void DecomposeBack(int code, JsonData jsonData)
        {
            // On failure the failed id stays at the head with the rest behind it, so the next
            // Decompose click starts again from there.
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                EnableFormTouch();
                ErrorCode.ErrorTip(code);
                return;
            }
            // Example: for the queue [5, 8], a successful reply for 5 leaves [8] and sends 8, and
            // the reply for 8 empties the queue.
            int id = _decomposeIds[0];
            _decomposeIds.RemoveAt(0);
            if (_type == DecomposeType.Trump)
            {
                ConsumableItem fragment = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(TrumpConfig.Get(id).Item);
                // Using the whole current amount leaves zero fragments of that trump in the local
                // inventory.
                fragment.UseItem(fragment.CurrentAmount);
            }
            else
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.GetTitleItem(id).CurrentAmount = 0;
            }
            // Rewards in field d are added to the inventory before the next request goes out.
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            DecomposeNext();
        }

        private void Recycle()
        {
            for (int i = 0; i < _itemIcons.Count; i++)
            {
                _itemIcons[i].Recycle();
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcons[i]);
            }
            _itemIcons.Clear();
        }
    }
}
