/*
 * Shows one entry of a quest guide. Init fills the icon, title and description from the same index
 * of the config's parallel lists, and stores a page id that the go-to button later opens.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;

public class GuideItem : MonoBehaviour
{

    [SerializeField]
    private AsynchronousImage _icon;

    [SerializeField]
    private Text _tittle;

    [SerializeField]
    private Text _desc;

    int jumpId;

    public void Init(int index, MainQuestLeadConfig config)
    {
        gameObject.SetActive(true);
        _icon.SetImage(config.IconList[index], 0);
        _tittle.text = config.UnitList[index];
        _desc.text = config.DescList[index];
        jumpId = config.JumpList[index];
    }

    public void GotoBtnOnClick()
    {
        UIGotoManager.Instance.ShowForm((GoToPage)jumpId);
    }
}
