/*
 * Keeps one BossTip under this object and shows a name in it. The first call creates the tip from
 * the prefab, and later calls reactivate the same instance. Each call then sets the name and
 * schedules HideBossTip to deactivate the tip six seconds later.
 */
using Assets.Scripts.General;
using UnityEngine;

public class BossTipControl : MonoBehaviourSingleton<BossTipControl>
{

    public BossTip bossTipItem;

    private BossTip _bossTipCurrent;

    public void ShowBossTip(string name)
    {
        // A new instance is built when this object has no children or the cached reference is
        // null, so a tip that has been destroyed is rebuilt.
        if (transform.childCount == 0||_bossTipCurrent==null)
        {
            _bossTipCurrent = Instantiate(bossTipItem, transform);
            _bossTipCurrent.transform.localScale = bossTipItem.transform.localScale;
            _bossTipCurrent.name = bossTipItem.name;
            _bossTipCurrent.transform.localPosition = GameConst.Vector3Zero;
            RectTransform re = _bossTipCurrent.GetComponent<RectTransform>();
            re.sizeDelta = Vector2.zero;

        }
        else
        {
            _bossTipCurrent.gameObject.SetActive(true);
        }
        _bossTipCurrent.Init(name);
        Invoke("HideBossTip",6f);
    }

    private void HideBossTip()
    {
        _bossTipCurrent.gameObject.SetActive(false);
    }
}
