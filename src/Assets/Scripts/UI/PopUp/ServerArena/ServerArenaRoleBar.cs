/*
 * Fills one row of the cross-server arena ranking list from a per-player JSON array, or shows an
 * empty placeholder instead. InitData reads fixed array positions and hands them on. Init sets the
 * texts and the rank frame, CheckMonthCard sets the card badge, CheckUseModle resolves the model,
 * weapon and wing ids, and CheckStatus sets the dead and challenge buttons. Showing the model is
 * asynchronous: the preload callback ShowModel reads the ids stored in fields, so they are set
 * before the preload is requested. OnClick routes button presses by GameObject name.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.PlayerTitle;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class ServerArenaRoleBar : MonoBehaviour
    {
        [SerializeField] private Image _rankFrameImage;
        [SerializeField] private Image _monthImage;
        [SerializeField] private Text _nameAndServerText;
        [SerializeField] private Text _combatePowerText;
        [SerializeField] private Text _vipText;
        [SerializeField] private Text _rankText;
        [SerializeField] private Text _levelText;
        [SerializeField] private TitleHub titleHub;
        
        [SerializeField] private GameObject _vipGameObject;
        [SerializeField] private GameObject _deadButtonGameObject;
        [SerializeField] private GameObject _challengeGameObject;
        [SerializeField] private GameObject _monthCardGameObject;
        [SerializeField] private GameObject _emptyPanel;
        [SerializeField] private GameObject _playerPanel;
        
        protected int Rank;
        protected long PlayerId;
        /// <summary>
        /// Row position passed to ModelMaker so the model is shown for this row.
        /// </summary>
        private int _indexId; 
        /// <summary>
        /// Read by both CheckStatus and OnClick; the value 1 marks the player as killed.
        /// </summary>
        private int StatusId;
        /// <summary>
        /// These resolved appearance ids are kept in fields because ShowModel runs later, from the
        /// preload callback.
        /// </summary>
        private Occupation _occuption;
        private int _modelId;
        private int _wingId;
        private int _weaponId;

        /// <summary>
        /// Array positions used: 0 player id, 1 sex, 2 name, 3 vip level, 5 combat power, 6
        /// appearance array, 7 month-card timestamps or null, 8 title id, 9 rank, 10 server id, 11
        /// status.
        /// </summary>
        public void InitData(JsonData jsonData, int index)
        {
            _emptyPanel.SetActive(false);
            _playerPanel.SetActive(true);
            _indexId = index;
            var sex = (int) jsonData[1];
            // Ids and power are parsed from their JSON text, so the value is read as a long
            // whether LitJson stored it as an int or a long.
            Init(jsonData[2].ToString(),sex,(int) jsonData[3],long.Parse(jsonData[5].ToJson()),long.Parse(jsonData[0].ToJson()),(int)jsonData[9],(int)jsonData[10]);

            CheckMonthCard(jsonData[7]);
            CheckUseModle(jsonData[6],jsonData[8],sex);
            //杀戮状态(1杀戮锁住, 0次数)
            StatusId = (int) jsonData[11];       
            // Runs after Init because it compares PlayerId with the local player's id.
            CheckStatus();
        }

        public void InitEmpty()
        {
            _emptyPanel.SetActive(true);
            _playerPanel.SetActive(false);
        }

        void Init(string playerName, int level, int vipLevel, long value, long playerId, int rank, int serverId)
        {
            // Reactivates the row itself in case it was hidden earlier.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            _nameAndServerText.text = playerName;
            _combatePowerText.text = string.Format(GameConst.StringCombatPowerText, NumberFormater.FormatNumber(value));
            _levelText.text = string.Format(GameConst.StringPlayerLevelText, level);
            _vipGameObject.SetActive(vipLevel > 0);
            _vipText.text = vipLevel.ToString();
            Rank = rank;
            _rankText.text = rank.ToString();
            // Any rank below 4, in practice the top three, gets a rank-specific frame sprite;
            // other ranks hide the frame.
            if (Rank < 4)
            {
                _rankFrameImage.gameObject.SetActive(true);
                _rankFrameImage.sprite = SpriteManager.Instance.GetArenaBgSprite(rank);
            }
            else
            {
                _rankFrameImage.gameObject.SetActive(false);
            }
            
            PlayerId = playerId;
        }
        
        private void CheckStatus()
        {
            _deadButtonGameObject.SetActive(StatusId == 1);
            // Challenge is offered only when the local player holds a positive cross-server rank
            // and this row is another player.
            _challengeGameObject.SetActive(PkManager.Instance.CrossServerArenaRank > 0 && PlayerId != ServerData.gameUseID);
        }

        private void CheckMonthCard(JsonData cardJson)
        {
            if (cardJson != null)
            {
                _monthImage.gameObject.SetActive(true);
                _monthCardGameObject.SetActive(true);

                var serverTime = GameConst.SwitchUTCTime(DateTime.Now);
                var monthIndex = 0;

                // monthIndex ends as the 1-based position of the last timestamp later than now.
                // For example, [past, future, past] gives 2 and picks sprite 2. With no future
                // timestamp it stays 0 and the badge is hidden.
                for (int j = 0; j < cardJson.Count; j++)
                {
                    if (long.Parse(cardJson[j].ToJson()) > serverTime)
                    {
                        monthIndex = j + 1;
                    }
                }
                if (monthIndex <= cardJson.Count && monthIndex > 0)
                {
                    _monthImage.sprite = SpriteManager.Instance.GetMonthCardSprite(monthIndex);
                }
                else
                {
                    _monthImage.gameObject.SetActive(false);
                    _monthCardGameObject.SetActive(false);
                }
                
            }
            else
            {
                _monthImage.gameObject.SetActive(false);
                _monthCardGameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Positions in jsonData: 1 occupation, 2 suit id, 3 weapon id, 4 wing id, 5 holy atlas
        /// flag, 6 excalibur level; an id of 0 means nothing equipped.
        /// </summary>
        private void CheckUseModle(JsonData jsonData,JsonData titleHubJsonData,int level)
        {
            // Weapon model priority below: the excalibur model picked by occupationType - 1 when
            // the flag is set and the level is positive, else the god weapon, else the suit
            // weapon, else the class default.
            var occupationType = (int)jsonData[1];
            _occuption = (Occupation) occupationType;
            var suitId = (int) jsonData[2];
            _weaponId = (int) jsonData[3];
            _wingId = (int) jsonData[4];
            var openHolyAtlasIntensify = (int) jsonData[5] == 1;
            var excaliburLevel = (int) jsonData[6];

            //羽翼外观
            if (_wingId > 0)
                _wingId = ForgeWingEvolutionConfig.Get((int) jsonData[4]).Model;

            //人物外观
            _modelId = suitId > 0 ? GodSuitConfig.Get(suitId).SuitModel : RoleClassConfig.Get(occupationType).DefaultModel;

            //武器外观
            if (openHolyAtlasIntensify && excaliburLevel > 0)
                _weaponId = ExcaliburConfig.Get(excaliburLevel).Model[occupationType - 1];
            else
                _weaponId = _weaponId > 0
                    ? GodWeaponConfig.Get(_weaponId).Model
                    : suitId > 0 ? GodSuitConfig.Get(suitId).WeaponModel : RoleClassConfig.Get(occupationType).DefaultWeapon;
            //称号
            titleHub.SetTitle(int.Parse(titleHubJsonData.ToString()),level);

            // ShowModel receives the loaded model id once loading finishes.
            ResourcesManager.Instance.PreloadPlayerModel(_modelId, ShowModel);
        }
        
        private void ShowModel(int modedId)
        {
            // Drops a callback for any model other than the current _modelId, such as a preload
            // from an earlier InitData. Also skips display while the arena form's canvas is
            // disabled.
            if (_modelId == modedId && UIManager.Instance.GetForm(UIFormId.UIServerArenaForm).FormCanvas.enabled)
            {
                ModelMaker.Instance.ShowServerArenaModel(_occuption,_indexId, _modelId, _weaponId, _wingId);
            }
        }

        public void ClearTitleHub()
        {
            titleHub.ClearChild();
        }
        
        public void OnClick(GameObject button)
        {
            // Dispatches on the clicked GameObject's name, so button names in the scene must match
            // these strings.
            switch (button.name)
            {
                case "Challenge":        //挑战
                    // A killed player (status 1) cannot be challenged; only a tip is shown.
                    if (StatusId != 1)
                    {
                        var actionForm = UIManager.Instance.GetShowForm(UIFormId.UIServerArenaForm) as UIServerArenaForm;
                        if (actionForm != null)
                        {
                            // A local player without a cross-server rank gets a tip instead of a
                            // challenge.
                            if (PkManager.Instance.CrossServerArenaRank > 0)
                            {
                                actionForm.ChallangeRival(PlayerId ,Rank);
                            }
                            else
                            {
                                TipControl.Instance.Tip_One(GameConst.StringOutInServerArena, false);
                            }
                        }
                    }
                    else
                    {
                        TipControl.Instance.Tip_One(GameConst.StringKillPlayerYet, true);
                    }
                    
                    break;

                case "Dead":            //被杀戮了，可以报仇
                    TipControl.Instance.Tip_One(GameConst.StringKillPlayerYet, true);
                    break;
            }
        }
    }
}
