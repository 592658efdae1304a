/*
 * A pooled treasure-box model driven by Animator triggers. Init resets it and fires "Idle",
 * OnClick fires "Hurt", and Recycle returns it to GamePool under its model id, once per Init.
 */
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;

public class TreasureBox : CacheTransformMonoBehaviour
{
    private Animator _control;
    private bool _isRecycle;
    private int _modelId;

    public void Init(int modelId)
    {
        _isRecycle = false;
        _modelId = modelId;
        OnShow();
    }

    private void OnShow()
    {
        // The Animator is fetched on the first show and then cached.
        if (_control == null)
        {
            _control = gameObject.GetComponent<Animator>();
        }
        _control.SetTrigger("Idle");
    }

    public void OnClick()
    {
        // A click before the first Init finds no Animator and is ignored.
        if (_control != null)
        {
            _control.SetTrigger("Hurt");
        }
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
        MonoBehaviourSingleton<GamePool>.Instance.AddTreasureBoxModel( _modelId,this);
    }
}
