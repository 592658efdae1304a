/*
 * Shows a guide popup for one main-quest lead config. OnFormShow takes a config id as its first
 * parameter, fills the banner and title from that config, and lays out one GuideItem per entry in
 * its UnitList. If no parameter is given, the form closes itself. The serialized _item is both the
 * first row and the template cloned for extra rows, and rows are kept in _items across shows.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guide
{
    public class UIGuideForm : BaseForm
    {
        [SerializeField]
        private GuideItem _item;
        [SerializeField]
        private AsynchronousImage _bannerImage;
        [SerializeField]
        private Transform _itemParent;
        [SerializeField]
        private Text _tittle;
        /// <summary>
        /// Pool of rows reused across shows. After Init its first element is the template itself.
        /// </summary>
        List<GuideItem> _items = new List<GuideItem>(3);
        MainQuestLeadConfig _config;
        public override void Init()
        {
            base.Init();
            // The template becomes row 0, so InitItemList only clones rows for index 1 and above.
            _items.Add(_item);
        }
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (param != null && param.Length > 0)
            {
                // The cast unboxes, so the first parameter must be a boxed int.
                int configId = (int)param[0];
                _config = MainQuestLeadConfig.Get(configId);
                _bannerImage.SetImage(_config.Banner);
                _tittle.text = _config.Name;
                InitItemList();
            }
            else
            {
                CloseForm();
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        void InitItemList()
        {
            var length = _config.UnitList.Length;
            // Grows the pool to the unit count and never shrinks it. For example, with 2 pooled
            // rows and 4 units, rows 2 and 3 are cloned.
            for (int i = _items.Count; i < length; i++)
            {
                _items.Add(Instantiate(_item, _itemParent));
            }
            // Rows left over from a longer earlier config are hidden, not destroyed.
            for (int i = length; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < length; i++)
            {
                _items[i].Init(i, _config);
            }
        }
    }
}
