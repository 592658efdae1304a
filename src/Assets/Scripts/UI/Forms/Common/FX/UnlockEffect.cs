/*
 * Pops an object up to MaxScale over 0.3 seconds, then lets it drift around an ellipse about its
 * starting local position for StayTime seconds. After that it tweens to the target while shrinking
 * to MinScale over MoveTime, and calls OnCompelete when the move ends. _moving gates the drift in
 * Update.
 */
using System;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;

public class UnlockEffect : CacheTransformMonoBehaviour
{
    public Action OnCompelete;

    [Header("放大倍数")] public float MaxScale = 1.1f;
    [Header("缩小倍数")] public float MinScale = 0.5f;

    [Header("停留时间")] public float StayTime = 10;

    [Header("移动时间")] public float MoveTime = 0.5f;
    public float a = 30;
    public float b = 10;
    public float angleSpeed=6;
    private bool _moving;
    private Vector3 _targetPos;
    private Vector3 _originPos;
    float angle;
    float x;
    float y;
    Vector3 _pos;

    public void StartMove(Vector3 targetPos)
    {
        _targetPos = targetPos;
        _originPos = transform.localPosition;
        transform.DOScale(GameConst.Vector3One * MaxScale, 0.3f).OnComplete(() =>
        {
            _moving = true;
            Invoke("FlyToTarget", StayTime);
        });
    }

    void FlyToTarget()
    {
        _moving = false;
        transform.DOLocalMove(_targetPos, MoveTime).OnComplete(() =>
        {
            if (OnCompelete != null) OnCompelete();
        });
        transform.DOScale(GameConst.Vector3One * MinScale, MoveTime);
    }

    /// <summary>
    /// Each frame eases toward a point on an ellipse with x radius a and y radius b. With
    /// angleSpeed 6 the angle gains 6 radians a second, about one lap per 1.05 s. Lerp by deltaTime
    /// gives a lagging follow, and angle carries over between runs.
    /// </summary>
    void Update()
    {
        if (!_moving) return;
        angle += Time.deltaTime * angleSpeed;
         x = a * Mathf.Cos(angle);
         y = b * Mathf.Sin(angle);
        _pos = _originPos+new Vector3(x, y, 0);
        transform.localPosition = Vector3.Lerp(transform.localPosition, _pos, Time.deltaTime);
    }
}
