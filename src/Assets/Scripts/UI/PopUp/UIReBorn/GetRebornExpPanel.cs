/*
 * Panel of the reborn form that hosts the level row and two exp ball rows, forwarding CurrentExp,
 * ExpEnough and NeedExp to the owning UIReBornForm. Init must run first, because every property
 * reads that form. The rows turn off the panel's raycaster while a request runs, and Refresh turns
 * it back on and re-initialises all three rows.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.Reborn;

public class GetRebornExpPanel : CacheMonoBehaviour
{
    [SerializeField] private GraphicRaycaster _raycaster;

    [SerializeField] private GetExpByLv _lvItem;
    [SerializeField] private GetExpByRebornBall _rebornBallItem;
    [SerializeField] private GetExpByRebornBall _rebornSuperBallItem;

    private UIReBornForm _parentForm;

    /// <summary>
    /// Number of level-for-exp uses so far; GetExpByLv writes it from the server reply and reads it
    /// in its next Init.
    /// </summary>
    public int LvExpCount;

    public float CurrentExp
    {
        get { return _parentForm.CurrentExp; }
        set { _parentForm.CurrentExp = value; }
    }

    public bool ExpEnough
    {
        get { return _parentForm.ExpEnough; }
    }
    public float NeedExp
    {
        get { return _parentForm.NeedExp; }
    }

    public void Init(UIReBornForm form)
    {
        _parentForm = form;
        Refresh();
    }

    public void Refresh()
    {
        EnableFormTouch();
        _lvItem.Init(this);
        _rebornBallItem.Init(this,31);
        _rebornSuperBallItem.Init(this, 35);
    }

    public void DisableFormTouch()
    {
        _raycaster.enabled = false;
    }

    public void EnableFormTouch()
    {
        _raycaster.enabled = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
