/*
 * One slot in a guild-battle team. When filled from OnBattlePlayerData, it shows the player's name
 * and VIP level and asks for the player's 3D model. When empty, it shows an add button. The model
 * ids come from the suit, weapon, wing and class configs; ResourcesManager preloads the model and
 * ModelMaker shows it, but only if the form is still visible and the slot still wants that model.
 * KickTeamMate tells the parent form to drop the player and puts the slot back into its empty
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.Guild;


public class GuildBattleTeamPlayerInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject _playerNamePanel;
    [SerializeField]
    private GameObject _playerVipPanel;
    [SerializeField]
    private Text _playerName;
    [SerializeField]
    private Text _playerVip;

    [SerializeField]
    private GameObject _addBtn;

    UIGuildBattleTeamForm _parentForm;
    int _index;

    #region 模型
    Occupation _occuption;
    int _weaponId;
    int _wingId;
    int _modelId; 
    #endregion

    [HideInInspector]
    public long PlayerId = -1;
    [HideInInspector]
    public OnBattlePlayerData BattleData;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(UIGuildBattleTeamForm form, OnBattlePlayerData data, int index)
    {
        _parentForm = form;
        BattleData = data;

        PlayerId = data.PlayerId;
        _playerNamePanel.SetActive(true);
        _playerName.text = data.PlayerName;

        int vip = data.PlayerVip;
        _playerVipPanel.SetActive(vip > 0);
        if(vip > 0)
        {
            _playerVip.text = vip.ToString();
        }

        if (_addBtn)
        {
            _addBtn.SetActive(false);
        }

        _index = index;
        CheckUseModle();
    }

    /// <summary>
    /// Switches to the empty-slot view. It does not reset PlayerId or BattleData, so callers must
    /// do that.
    /// </summary>
    public void Init()
    {
        _playerNamePanel.SetActive(false);
        _playerVipPanel.SetActive(false);

        if (_addBtn)
        {
            _addBtn.SetActive(true);
        }
    }

    void CheckUseModle()
    {
        _occuption = BattleData.Occupation;

        var suitId = BattleData.SuitId;
        _weaponId = BattleData.WeaponId;
        _wingId = BattleData.WingId;
        // A positive wing id is replaced by the model id from its evolution config. A value of 0
        // or less means no wing.
        if (_wingId > 0)
            _wingId = ForgeWingEvolutionConfig.Get(_wingId).Model;

        // A suit replaces the class's default body. For the weapon, the order is the player's own
        // weapon model, then the suit's weapon, then the class default. For example, weapon 0 with
        // suit 5 uses suit 5's WeaponModel.
        _modelId = suitId > 0
            ? GodSuitConfig.Get(suitId).SuitModel
            : RoleClassConfig.Get((int)_occuption).DefaultModel;
        _weaponId = _weaponId > 0
            ? GodWeaponConfig.Get(_weaponId).Model
            : suitId > 0
                ? GodSuitConfig.Get(suitId).WeaponModel
                : RoleClassConfig.Get((int)_occuption).DefaultWeapon;

        // ShowModel runs when the preload finishes, which may be after the slot has been refilled.
        MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPlayerModel(_modelId, ShowModel);
    }

    void ShowModel(int modedId)
    {
        // Drops stale callbacks: if the slot now wants a different model, or the form's canvas is
        // off, nothing is shown.
        if (_modelId == modedId && _parentForm != null && _parentForm.FormCanvas.enabled)
        {
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowGuildBattleMember(_occuption, _index, _modelId, _weaponId, _wingId);
        }
    }

    public void KickTeamMate()
    {
        if (PlayerId > 0)
        {
            _parentForm.TeamMateKick(PlayerId);

            // Only slots with an index above 5 have their model removed here.
            if (_index > 5)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.RemoveGuildBattleMember(_index);
            }

            Init();
            // Reset after Init, because Init leaves PlayerId unchanged.
            PlayerId = -1;
        }
    }

    /// <summary>
    /// Unlinks the player without changing the visible panels.
    /// </summary>
    public void Recycle()
    {
        BattleData = null;
        PlayerId = -1;
    }
}
