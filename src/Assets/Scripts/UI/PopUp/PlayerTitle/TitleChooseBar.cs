/*
 * Acts as one selectable entry in the change-title list. Init stores the item id and shows its
 * title through TitleHub. ChooseMainTitle asks the open UIChangeTitleForm to equip that id, and
 * Recycle releases the shown title.
 */
using Assets.Scripts.UI.Customs;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class TitleChooseBar : MonoBehaviour
    {
        [SerializeField] private TitleHub _titleBarHub;
        private int _itemId;

        public void Init(int itemId)
        {
            _itemId = itemId;
            _titleBarHub.SetTitle(itemId);
        }

        public void ChooseMainTitle()
        {
            var form = UIManager.Instance.GetShowForm(UIFormId.UIChangeTitleForm) as UIChangeTitleForm;
            if (form != null)
            {
                form.ChangeMainTitle(_itemId);
            }
        }

        public void Recycle()
        {
            _titleBarHub.ClearChild();
        }
    }
}
