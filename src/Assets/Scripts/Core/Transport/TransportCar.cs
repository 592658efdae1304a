/*
 * A pooled car model in the transport view. Init places it and records its model and player ids,
 * OnClick passes the player id to the transport form when that form is shown, and Recycle returns
 * the car to GamePool under its model id.
 */
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp.Transport;
using UnityEngine;

public class TransportCar : CacheTransformMonoBehaviour
{
    [SerializeField]
    private Transform _tittlePoint;



    private int _modelId;
    private long _playerId;
    /// <summary>
    /// Starts true, so a car that was never initialized cannot be pooled. Init clears the flag and
    /// Recycle sets it, so each Init allows one return to the pool.
    /// </summary>
    private bool _isRecycle = true;

    /// <summary>
    /// 上车
    /// </summary>
    public void Init(int modelId,Vector3 position,Camera cam,long playerId,string playerName)
    {
        SetPosition(position);
        _isRecycle = false;
        _modelId = modelId;
        _playerId = playerId;
    }

    public void OnClick()
    {
        // Nothing happens if the transport form is not currently shown.
        var getShowForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UITransportForm);
        if (getShowForm != null)
        {
            UITransportForm uiTransportForm = (UITransportForm)getShowForm;
            uiTransportForm.CarBoxOnClick(_playerId);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }


    /// <summary>
    /// 由外部调用，隐藏
    /// </summary>
    public void Clear()
    {
        Hide();
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="pos"></param>
    private void SetPosition(Vector3 pos)
    {
        // Sets the local position, so the value is relative to the parent transform.
        CacheTransform.localPosition = pos;
    }

    /// <summary>
    /// 回收
    /// </summary>
    public void Recycle()
    {
        if (_isRecycle)
        {
            return;
        }
        _isRecycle = true;
        MonoBehaviourSingleton<GamePool>.Instance.AddTransportCarModel( _modelId, this);
    }

    public Vector3 GetTittlePosition()
    {
        return _tittlePoint.position;
    }
}
