/*
 * Shows one defender card in the guild battle form, including the defender's guard durability, and
 * sends the challenge request. Init copies an OnBattlePlayerData into the labels and images, then
 * starts CountTime. That coroutine restores durability on a fixed interval while the guard is
 * damaged but not beaten. Chanllenge asks the server for the team at this card's index and opens
 * the team form with the reply. OnBattlePlayerData is filled either from a server JSON array or
 * from the local player's data. Recycle stops the coroutine that Init started by name.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.Guild;
using Assets.Scripts.UI.Tips;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuildbattlePlayerInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject _hasBeatFlag;
    [SerializeField]
    private GameObject _vipPanel;
    [SerializeField]
    private Text _vipLevel;
    [SerializeField]
    private Text _playerName;
    [SerializeField]
    private Text _fightScore;
    [SerializeField]
    private Image _progressImage;
    [SerializeField]
    private Text _progressText;
    [SerializeField]
    private GameObject _chanllengeBtn;
    [SerializeField]
    private GameObject _chanllengeBtnParticle;
    [SerializeField]
    private AsynchronousImage _playerIcon;
    [SerializeField]
    private AsynchronousImage _playerFrame;
    [HideInInspector]
    public long PlayerId;
    [HideInInspector]
    public OnBattlePlayerData BattleData;
    private Occupation _occuption;
    private int _weaponId;
    private int _wingId;
    private int _modelId;
    private int _indexId;
    private UIGuildBattleForm _parentForm;
    public int Progress
    {
        get
        {
            return _progress;
        }
    }
    private int _progress;
    private int _leftTime;
    public void Init(UIGuildBattleForm form, OnBattlePlayerData data, int progress, int index, int interval)
    {
        _parentForm = form;
        BattleData = data;
        PlayerId = data.PlayerId;
        _playerName.text = data.PlayerName;
        int playerVip = data.PlayerVip;
        _vipPanel.SetActive(playerVip > 0);
        if (playerVip > 0)
        {
            _vipLevel.text = playerVip.ToString();
        }
        _fightScore.text = data.FightScore.ToString();
        // PlayerFrame packs two ids: the value modulo 10000 selects the head icon and the value
        // divided by 10000 selects the frame. For example, 30012 gives head 12 and frame 3.
        _playerIcon.SetImage(SetHeadConfig.Get(data.PlayerFrame % 10000).Icon, 0);
        _playerFrame.SetImage(SetHeadBoxConfig.Get(data.PlayerFrame / 10000).Icon, 0);
        _indexId = index;
        _progress = progress;
        // The interval is the number of seconds until the first durability restore, not the
        // regular period.
        _leftTime = interval;
        SetProgress();
        StartCoroutine("CountTime");
    }
    private void SetProgress()
    {
        _hasBeatFlag.SetActive(_progress <= 0);
        _chanllengeBtnParticle.SetActive(_progress > 0);
        // Example: progress 30 against a durability of 100 fills the bar to 0.3 and shows
        // "30/100".
        _progressImage.fillAmount = (float)_progress / (float)GameConfig.GuildBattleGuardDurability;
        _progressText.text = _progress + "/" + GameConfig.GuildBattleGuardDurability;
    }
    private IEnumerator CountTime()
    {
        // The loop runs only while the guard is damaged but not beaten. At 0 or at full durability
        // it ends, and only another Init starts it again.
        while (_progress > 0 && _progress < GameConfig.GuildBattleGuardDurability)
        {
            yield return GameConst.WaitOneSeconds;
            // The countdown drops by one each second. When it reaches 0, it resets to the relive
            // interval and one restore amount is added.
            _leftTime--;
            if (_leftTime <= 0)
            {
                _leftTime = GameConfig.GuildBattleGuardDurabilityReliveInterval;
                _progress += GameConfig.GuildBattleGuardDurabilityRelive;
                SetProgress();
            }
        }
    }
    /// <summary>
    /// Resolves the ids needed to show the model. The wing goes through its evolution config; the
    /// body comes from the suit or the class default; the weapon comes from the god weapon, else
    /// the suit's weapon, else the class default. The body model is then preloaded with ShowModel
    /// as the callback.
    /// </summary>
    private void CheckUseModle(OnBattlePlayerData data)
    {
        _occuption = data.Occupation;
        int suitid = data.SuitId;
        _weaponId = data.WeaponId;
        _wingId = data.WingId;
        if (_wingId > 0)
        {
            _wingId = ForgeWingEvolutionConfig.Get(_wingId).Model;
        }
        _modelId = ((suitid <= 0) ? RoleClassConfig.Get((int)_occuption).DefaultModel : GodSuitConfig.Get(suitid).SuitModel);
        _weaponId = ((_weaponId <= 0) ? ((suitid <= 0) ? RoleClassConfig.Get((int)_occuption).DefaultWeapon : GodSuitConfig.Get(suitid).WeaponModel) : GodWeaponConfig.Get(_weaponId).Model);
        MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPlayerModel(_modelId, ShowModel);
    }
    private void ShowModel(int modedId)
    {
        // The loaded id must still match the latest _modelId and the form must be visible, so a
        // load that finishes late does not show a stale model.
        if (_modelId == modedId && _parentForm != null && _parentForm.FormCanvas.enabled)
        {
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowServerArenaModel(_occuption, _indexId, _modelId, _weaponId, _wingId);
        }
    }
    public void Chanllenge()
    {
        // Progress at or below 0 means this guard is already beaten, so a tip is shown instead of
        // a request.
        if (_progress > 0)
        {
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetGuildBattleTeam(_indexId, GuildBattleTeamServerBack);
            return;
        }
        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDefeatGuildGuardTip, true);
    }
    private void GuildBattleTeamServerBack(int code, JsonData data)
    {
        _parentForm.EnableFormTouch();
        if (code == 0)
        {
            // The team form receives the card index and the raw reply as its arguments, in that
            // order.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildBattleTeamForm, new object[]
			{
				_indexId,
				data
			});
            return;
        }
        ErrorCode.GuildOperateErrorTips(code);
        MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIGuildBattleForm);
    }
    public void Recycle()
    {
        // The coroutine was started by its name string, so it is stopped the same way.
        StopCoroutine("CountTime");
        _chanllengeBtnParticle.SetActive(false);
    }
}
public class OnBattlePlayerData
{
    public long PlayerId;
    public int PlayerLv;
    public string PlayerName;
    public int PlayerVip;
    public long FightScore;
    public Occupation Occupation;
    public int SuitId;
    public int WeaponId;
    public int WingId;
    public int PlayerFrame;
    /// <summary>
    /// Reads a positional array: id, level, name, VIP, packed frame, fight score, then a nested
    /// array at index 6 whose elements 1 to 4 are occupation, suit, weapon and wing.
    /// </summary>
    public void AsycnisServerData(JsonData data)
    {
        // The id and the fight score are parsed from their text so that their full long values are
        // read.
        PlayerId = long.Parse(data[0].ToString());
        PlayerLv = (int)data[1];
        PlayerName = data[2].ToString();
        PlayerVip = (int)data[3];
        PlayerFrame = (int)data[4];
        FightScore = long.Parse(data[5].ToString());
        Occupation = (Occupation)((int)data[6][1]);
        SuitId = (int)data[6][2];
        WeaponId = (int)data[6][3];
        WingId = (int)data[6][4];
    }
    public void AsycnisMainPlayerData(long playeruid, BasePlayerData data, long fightScore)
    {
        PlayerId = playeruid;
        PlayerLv = (int)data.PlayerLevel;
        PlayerName = data.PlayerName;
        PlayerVip = (int)data.PlayerVip;
        PlayerFrame = data.PlayerAvatarFrame;
        // All look fields come from the first role entry, and the wing order is narrowed to a byte
        // before being stored.
        Occupation = data.RolesData[0].RoleOccupation;
        SuitId = data.RolesData[0].SuitId;
        WeaponId = data.RolesData[0].ArtifactId;
        WingId = (byte)data.RolesData[0].WingOrder;
        FightScore = fightScore;
    }
}
