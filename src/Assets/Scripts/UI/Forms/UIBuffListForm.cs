/*
 * Shows one player buff. OnFormShow passes an icon id, a time and a skill name to
 * PlayerBuffUpdate, which activates the buff panel when needed. Hiding the form clears all buffs
 * and deactivates the panel.
 */
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using UnityEngine;

public class UIBuffListForm : BaseForm
{
    [SerializeField]
    private PlayerBuffInfo _playerBuffInfo;

    public override void Init()
    {
        base.Init();
    }
    public override void OnFormShow(params object[] param)
    {
        base.OnFormShow(param);
        EnableFormTouch();
        // The parameters must come in the order int icon, int time, string name, because each is
        // cast to that type.
        PlayerBuffUpdate((int)param[0], (int)param[1], (string)param[2]);
    }

    public override void OnFormHide()
    {
        base.OnFormHide();
        _playerBuffInfo.HideAllBuff();
        _playerBuffInfo.gameObject.SetActive(false);
    }

    public override void OnFormDiscover()
    {
        base.OnFormDiscover();
        EnableFormTouch();
    }

    public void PlayerBuffUpdate(int itemIcon, int time, string skillName)
    {
        if (!_playerBuffInfo.gameObject.activeSelf) _playerBuffInfo.gameObject.SetActive(true);
        _playerBuffInfo.RefreshBuff(itemIcon, time, skillName);
    }
}
