/*
 * Singleton that owns all tips under one canvas. Attribute tips are shown one after another
 * through a queue, item and info tips are pooled clones of loaded templates, and login tips are
 * cloned and destroyed each time. The canvas is switched on when a tip starts and off once the
 * counters and flag show nothing on screen. Init must run after Awake and before any tip is shown,
 * because it loads the templates. Item and info tips return themselves by calling RecycleItemTip
 * and RecycleInfoTip when their fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.Tips
{
    public class TipControl : MonoBehaviourSingleton<TipControl>
    {
        /// <summary>
        /// When true, attribute tips are shown without the role class name, because the flag is
        /// passed negated as showName.
        /// </summary>
        public static bool ISEQUIPCHANGE = false;

        private Transform tipTrans;
        public Canvas transCanvas;

        /// <summary>
        /// Limit on item tip slots; it also sizes the pools, giving the item queue (32 + 32)
        /// &gt;&gt; 1 = 32 and the info queue 32 &gt;&gt; 1 = 16.
        /// </summary>
        private readonly int _maxItemTipCount = 32;
        /// <summary>
        /// Spent AttributeTipData objects kept for reuse. The queue below holds tips waiting to
        /// show, and its head is the one currently on screen.
        /// </summary>
        private Queue<AttributeTipData> _tipDatas;
        private Queue<AttributeTipData> _willShowTipDatas;
        private AttributeTip _attributeTip;
        private GameObject _attributeTipGameObject;
        /// <summary>
        /// True while the TipAttribute coroutine is running; it keeps the canvas on.
        /// </summary>
        private bool _isTipAttribute;
        /// <summary>
        /// Counts down as item tips are shown and up as they are recycled; the slot number given to
        /// each item tip is derived from it.
        /// </summary>
        private int _freeItemTipCount;
        private int _showingItemTipCount;
        private Queue<ItemTip> _itemTips;
        private ItemTip _itemTipIns;
        private int _showingInfoTipCount;
        private Queue<InfoTip> _infoTips;
        private InfoTip _infoTipIns;

        protected override void Awake()
        {
            base.Awake();
            tipTrans = transform;
            _tipDatas = new Queue<AttributeTipData>(4);
            _willShowTipDatas = new Queue<AttributeTipData>(4);
            _attributeTip = null;
            _isTipAttribute = false;
            _itemTips = new Queue<ItemTip>((_maxItemTipCount + _maxItemTipCount) >> 1);
            _infoTips = new Queue<InfoTip>(_maxItemTipCount >> 1);
        }

        public void Init()
        {
            // Lifts the tip root to 11% of the screen height.
            tipTrans.SetLocalY(Screen.height * .11f);
            _showingItemTipCount = _showingInfoTipCount = 0;
            ResetItemTipIndex();
            InitAttributeTip();
            InitItemTip();
            InitInfoTip();
        }

        private void CheckEnableCanvas()
        {
            if (!transCanvas.enabled)
                transCanvas.enabled = true;
        }

        private void CheckDisableCanvas()
        {
            // Login tips are not counted here, so this check alone can turn the canvas off while
            // one is still fading.
            if (_isTipAttribute || _showingItemTipCount != 0 || _showingInfoTipCount != 0)
                return;
            transCanvas.enabled = false;
        }

        #region AttributeTip
        private void InitAttributeTip()
        {
            // A single attribute tip instance is loaded once and reused for every attribute tip.
            _attributeTipGameObject = ResourcesManager.Instance.LoadAsset(UIPath.TipText_3, false);
            _attributeTipGameObject.SetActive(false);
            _attributeTipGameObject.transform.SetParent(tipTrans, false);
            _attributeTip = _attributeTipGameObject.GetComponent<AttributeTip>();
        }

        private AttributeTipData GetFreeTipData()
        {
            AttributeTipData tipData =_tipDatas.Count > 0 ?
                _tipDatas.Dequeue() : new AttributeTipData();
            return tipData;
        }

        public void ShowAttributeTip(Occupation roleOccupation, string info, long attack)
        {
            // At most 4 tips can wait; a call made while 4 are queued is dropped.
            if (_willShowTipDatas.Count > 3)
                return;
            var tipData = GetFreeTipData();
            tipData.Reset(roleOccupation, info, attack);
            _willShowTipDatas.Enqueue(tipData);
            // The coroutine is started only for the first queued tip when none is running; later
            // tips are picked up by the running loop.
            if (!_isTipAttribute && _willShowTipDatas.Count == 1)
                StartCoroutine(TipAttribute());
        }

        IEnumerator TipAttribute()
        {
            _isTipAttribute = true;
            CheckEnableCanvas();
            while (_willShowTipDatas.Count > 0)
            {
                _attributeTipGameObject.SetActive(true);
                // The head is peeked rather than dequeued, so the count stays above 0 while it
                // shows and new calls do not start a second coroutine.
                _attributeTip.ShowTip(_willShowTipDatas.Peek(), !ISEQUIPCHANGE);
                // Waits 2.5 seconds in all, which is longer than the tip's own 2-second show and
                // fade. The tip is therefore hidden before the next loop reactivates it.
                yield return GameConst.WaitOneSeconds;
                yield return GameConst.WaitOneAndHalfSeconds;
                // After it has been shown, the data moves to the free pool for GetFreeTipData.
                _tipDatas.Enqueue(_willShowTipDatas.Dequeue());
            }
            _isTipAttribute = false;
            CheckDisableCanvas();
            yield break;
        }
        #endregion

        #region ItemTip
        private void InitItemTip()
        {
            _itemTipIns = ResourcesManager.Instance.LoadAsset<ItemTip>(UIPath.TipText_2, false);
            _itemTipIns.CacheTransform.SetParent(tipTrans, false);
            _itemTipIns.gameObject.SetActive(false);
        }

        public void ResetItemTipIndex()
        {
            _freeItemTipCount = _maxItemTipCount;
        }

        /// <summary>
        /// A recycled tip is reused when one is available; otherwise the template is cloned, and
        /// Init is called as BaseTip requires.
        /// </summary>
        private ItemTip GetFreeItemTip()
        {
            if (_itemTips.Count > 0)
                return _itemTips.Dequeue();
            ItemTip itemTip = Instantiate(_itemTipIns, tipTrans);
            itemTip.Init();
            return itemTip;
        }

        public void RecycleItemTip(ItemTip itemTip)
        {
            _itemTips.Enqueue(itemTip);
            // Each recycled tip frees one slot and takes one off the showing count.
            _freeItemTipCount++;
            _showingItemTipCount--;
            if (_showingItemTipCount == 0)
                CheckDisableCanvas();
        }

        public bool CanShowItemTip()
        {
            return _freeItemTipCount > 0;
        }

        public void Tip_GetItem(string itemName, int count, bool move = false)
        {
            Tip_GetItem(itemName, count.ToString(), move);
        }

        public void Tip_GetItem(string itemName, long count, bool move = false)
        {
            Tip_GetItem(itemName, count.ToString(), move);
        }

        private void Tip_GetItem(string itemName, string count, bool move = false)
        {
            // The counter is full only when no item tip is out, so this enables the canvas for the
            // first one.
            if (_freeItemTipCount == _maxItemTipCount)
                this.CheckEnableCanvas();
            _freeItemTipCount--;
            // The slot number is 32 minus the free count, so the first tip gets 1, the next 2 and
            // so on, which ItemTip turns into a stacked position. This method does not itself
            // check CanShowItemTip.
            GetFreeItemTip().ShowTip(itemName, count, _maxItemTipCount - _freeItemTipCount, move);
            _showingItemTipCount++;
        }
        #endregion

        #region InfoTip
        private void InitInfoTip()
        {
            _infoTipIns = ResourcesManager.Instance.LoadAsset<InfoTip>(UIPath.TipText_1, false);
            _infoTipIns.CacheTransform.SetParent(tipTrans, false);
            _infoTipIns.gameObject.SetActive(false);
        }

        private InfoTip GetFreeInfoTip()
        {
            if (_infoTips.Count > 0)
                return _infoTips.Dequeue();
            // The template is loaded again if it is null, so cloning has a source.
            if (_infoTipIns == null)
            {
                InitInfoTip();
            }
            InfoTip infoTip = Instantiate(_infoTipIns, tipTrans);
            infoTip.Init();
            return infoTip;
        }

        public void RecycleInfoTip(InfoTip infoTip)
        {
            _infoTips.Enqueue(infoTip);
            _showingInfoTipCount--;
            if (_showingInfoTipCount == 0)
                CheckDisableCanvas();
        }

        public void Tip_One(string info, bool move = true)
        {
            if (_showingInfoTipCount == 0)
                CheckEnableCanvas();
            this.GetFreeInfoTip().ShowTip(info, move);
            _showingInfoTipCount++;
        }

        /// <summary>
        /// Login tips are not pooled. Each call clones the prefab, raises it to anchored y 200, and
        /// DoAlpha destroys it afterwards.
        /// </summary>
        public void Tip_Login(string info)
        {
            transCanvas.enabled = true;
            Transform infoTrans = GameObjectDo.Clone(ResourcesManager.Instance.LoadResource<GameObject>(UIPath.TipText_Login, false), transform).transform;
            infoTrans.localPosition = GameConst.Vector3Zero;
            RectTransform rectTrans = infoTrans.GetComponent<RectTransform>();
            rectTrans.anchoredPosition3D = new Vector3(rectTrans.anchoredPosition3D.x, 200, rectTrans.anchoredPosition3D.z);
            Text infoText = infoTrans.Find("InfoText").GetComponent<Text>();
            infoText.text = info;
            StartCoroutine(DoAlpha(0.45f, infoTrans));
        }

        /// <summary>
        /// After 1 second, fades the text and image over `end` seconds ignoring time scale, waits
        /// another second, then destroys the tip. Destroy takes effect at frame end, so the
        /// destroyed tip still counts in childCount at this check, and the canvas is disabled only
        /// when exactly two children remain.
        /// </summary>
        IEnumerator DoAlpha(float end, Transform tip)
        {
            yield return GameConst.WaitOneSeconds;
            Text tipText = tip.Find("InfoText").GetComponent<Text>();
            Image tipImage = tip.Find("Image").GetComponent<Image>();
            tipText.CrossFadeAlpha(0, end, true);
            tipImage.CrossFadeAlpha(0, end, true);
            yield return GameConst.WaitOneSeconds;
            Destroy(tip.gameObject);
            if (tipTrans.childCount == 2)
            {
                transCanvas.enabled = false;
            }
            yield break;
        }
        #endregion
    }
}
