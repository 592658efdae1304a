/*
 * Shows a single loading overlay under this object and hides it again, with a once-per-second
 * counter that gives up after about fifteen seconds. Every show call restarts the counter, even
 * when the overlay is already visible. When the counter runs out, a network-error tip is shown and
 * the overlay is closed.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using UnityEngine;

public class UIWaitForm : MonoBehaviourSingleton<UIWaitForm>
{
    bool _isShowing = false;
    GameObject wait;
    public void ShowWaitForm()
    {
        ResetLoading();
        // The counter is reset before this early return, so repeated show calls keep extending the
        // wait.
        if (_isShowing) return;
        _isShowing = true;
        if (transform.childCount < 1)
        {
            // The prefab is created only the first time; later calls reuse child 0.
            wait = Instantiate(Resources.Load<GameObject>("UI/UILoadingForm"), transform);
            wait.transform.localPosition = GameConst.Vector3Zero;
            wait.transform.localScale = GameConst.Vector3One;
            var rect = wait.GetComponent<RectTransform>();
            // A zero sizeDelta makes the rect match its anchor area.
            rect.sizeDelta = GameConst.Vector3Zero;
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void CloseWaitForm()
    {
        CancelInvoke("LoadingCount");
      
        if (!_isShowing) return;
        _isShowing = false;
        if (transform.childCount >= 1)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    int _timeCount = 0;
    void ResetLoading()
    {
        this.CancelInvoke("LoadingCount");
        _timeCount = 0;
        this.InvokeRepeating("LoadingCount", 0, 1);
    }

    void LoadingCount()
    {
        _timeCount++;
        // Ticks run at 0 s, 1 s, 2 s and so on, so the 16th tick (at about 15 s) pushes the count
        // to 16 and triggers the timeout.
        if (_timeCount > 15)
        {
            TipControl.Instance.Tip_One(ErrorCode.TIP_NETWORKERROR,true);
            CloseWaitForm();
            this.CancelInvoke("LoadingCount");
        }
    }
}
