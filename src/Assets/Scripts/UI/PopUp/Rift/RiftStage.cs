/*
 * Shows one rift stage tile: its picture, name, lock and pass markers, open-level text and, for
 * VIP stages, a remaining-challenge count. It has two setup paths. InitRiftEquipStage takes an
 * encoded equipment stage id and flags already worked out by the list form. InitRiftStage reads
 * the other rift types' stage data from their config tables and the server quest JSON through
 * InitInfo and the passed-dungeon helpers. The public fields set during setup (lock, pass, ids,
 * counts) are what the owning forms read when the tile is clicked, and OnClick forwards sweep and
 * confirm buttons to whichever rift form is open.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Data;
using LitJson;
using Assets.Scripts.UI.Base;
using DG.Tweening;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class RiftStage : MonoBehaviour
    {
        [SerializeField]
        private Image _stageImage;
        [SerializeField]
        private Image _lockStageImage;
        [SerializeField]
        private GameObject _stageLockGameObject;
        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _openLevelText;
        [SerializeField]
        private Text _stageChallengeTimes;
        [SerializeField]
        private GameObject _openStageGameObject;
        [SerializeField]
        private GameObject _openNextStageGameObject;

        [SerializeField]
        private GameObject finishStageGameObject;

        [SerializeField]
        private GameObject lockStageGameObject;

        [HideInInspector]
        public RiftType riftType;
        [HideInInspector]
        public RiftEquipStageType equipStageType;
        [HideInInspector]
        public string _stageName;

        /// <summary>
        /// Config and passed-dungeon key for this tile. InitRiftStage sets it to the list index
        /// plus 100, while equipment tiles use the encoded id passed in.
        /// </summary>
        public int StageID;
        [HideInInspector]
        public int IndexID;
        [HideInInspector]
        public int vipStageTimes;
        [HideInInspector]
        public int maxVipStageTimes;

        private DungeonVipConfig dungeonVipConfig;

        private DungeonGoldConfig dungeonGodConfig;

        private DungeonFeatherConfig dungeonFeatherConfig;

        private DungeonItemConfig dungeonItemConfig;
        private DungeonEquipmentConfig dungeonEquipmentConfig;

        private VipConfig vipConfig;
        [HideInInspector]
        public bool isLock;

        private int openLevel;

        [HideInInspector]
        public bool isPass;

        private PlayerServerData playerData;

        [HideInInspector]
        public int otherStageTimes;

        [HideInInspector]
        public bool _isPassServer;

        [SerializeField]
        private GameObject _buttonGameObject;
        [SerializeField]
        private GameObject _sweepGameObject;
        [SerializeField]
        private GameObject _sweepTipGameObject;
        [SerializeField]
        private Text _sweepNumText;
        [HideInInspector]
        public int _sweepCount = 1;

        private int[] _passDungeonsId;

        public void InitRiftEquipStage(int id, RiftEquipStageType type, bool _pass, bool _lock, int RebornLevel)
        {
            transform.gameObject.SetActive(true);
            StageID = id;
            riftType = RiftType.EquipRift;
            equipStageType = type;
            isPass = _pass;
            isLock = _lock;
            _stageImage.sprite = SpriteManager.Instance.GetRiftEquipStageSprite(equipStageType);

            // Packs the level index for GetRiftLevelText: the hundreds digit of StageID times 10
            // when RebornLevel is 0, otherwise RebornLevel times 10000 with the stage part
            // dropped. For example, id 312 with RebornLevel 0 gives 30, and RebornLevel 2 gives
            // 20000.
            var RiftLevel = StageID / 100 * 10 * ((RebornLevel > 0)?0:1) + RebornLevel*10000;

            _stageName = EquipStageName() + DataManager.Instance.PlayerData.GetRiftLevelText(RiftLevel);


            // Equipment tiles never show the open-level overlay.
            _openStageGameObject.SetActive(false);
            // The locked overlay reuses the stage picture so both states look the same underneath.
            _lockStageImage.sprite = _stageImage.sprite;
            _stageLockGameObject.SetActive(_lock);
            _nameText.text = _stageName;
            // The finished and not-finished markers are kept mutually exclusive.
            finishStageGameObject.SetActive(isPass);
            lockStageGameObject.SetActive(!isPass);
        }


        private string EquipStageName()
        {
            // Any type other than Suit or Weapon falls through to the ornament name.
            switch (equipStageType)
            {
                case RiftEquipStageType.Suit:
                    return GameConst.StringSuitRift;
                case RiftEquipStageType.Weapon:
                    return GameConst.StringWeaponRift;
                default:
                    return GameConst.StringOrnamentRift;
            }
        }


        public void OnClick(GameObject button)
        {
            // Only the three battle buttons are handled here; any other button name does nothing.
            switch (button.name)
            {
                case "Confirm":
                case "Sweep":
                case "SweepMore":
                    BaseForm form;
                    if (riftType == RiftType.EquipRift)
                    {
                        form = UIManager.Instance.GetForm(UIFormId.UIRiftEquipMentForm);
                        // If the matching form is not open, the click is dropped.
                        if (form != null)
                        {
                            UIRiftEquipMentForm riftEquipMentForm = (UIRiftEquipMentForm)form;
                            riftEquipMentForm.OnClick(button);
                        }
                    }
                    else
                    {
                        form = UIManager.Instance.GetForm(UIFormId.UIRiftTokenForm);
                        if (form != null)
                        {
                            UIRiftTokenForm riftTokenForm = (UIRiftTokenForm)form;
                            riftTokenForm.OnClick(button);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// For non-VIP rifts, jsonData is the quest reply: [0] holds the passed ids and [1] the
        /// remaining times. VIP rifts instead index jsonData per stage inside InitInfo. The config
        /// key is offset by 100, so index 3 reads config and pass id 103.
        /// </summary>
        public void InitRiftStage(int id, RiftType type, JsonData jsonData, bool isPassStage, bool isPassServer = true)
        {
            transform.gameObject.SetActive(true);
            _openStageGameObject.gameObject.SetActive(true);

            StageID = id + 100;
            IndexID = id;

            riftType = type;
            // Must run after StageID and riftType are set, because it picks the config table and
            // key from them.
            InitInfo(id, jsonData);

            _nameText.text = _stageName;

            if (type == RiftType.VipRift)
            {
                _openLevelText.text = string.Format(GameConst.StringVipOpenText, openLevel);
                isLock = openLevel > DataManager.Instance.PlayerData.PlayerVip;
                isPass = true;
                finishStageGameObject.SetActive(false);
                _openNextStageGameObject.SetActive(false);
            }
            else
            {
                _openLevelText.text = string.Format(GameConst.StringLevelOpenText, DataManager.Instance.PlayerData.GetPlayerLevelText(openLevel));
                isLock = openLevel > DataManager.Instance.PlayerData.PlayerLevel;
                isPass = isPassStage;
                _isPassServer = isPassServer;
                // Parsed from the JSON text, so a non-numeric entry throws here.
                otherStageTimes = int.Parse(jsonData[1].ToString());
                DataManager.Instance.PlayerData.SetDungeonTokenTimes(otherStageTimes);

                CheckPassDungeonsId(jsonData[0]);
                // The finished marker comes from the server pass list for StageID, not from the
                // isPassStage argument.
                bool isPassed = CheckStagePass(StageID);
                finishStageGameObject.SetActive(isPassed);

            }

            // Open-level text shows only while locked. The lock overlay covers locked or unpassed
            // stages, and the next-stage marker shows only for unlocked stages that are not yet
            // passed.
            _openStageGameObject.gameObject.SetActive(isLock);
            _stageLockGameObject.SetActive(isLock || !isPass);
            _openNextStageGameObject.SetActive(!isLock && !isPass);
        }			

        /// <summary>
        /// Rebuilds _passDungeonsId from a JSON array by parsing each element's text as an int.
        /// </summary>
        private void CheckPassDungeonsId(JsonData jsonData)
        {
            if (jsonData != null)
            {
                _passDungeonsId = new int[jsonData.Count];
                for (int i = 0; i < jsonData.Count; i++)
                {
                    _passDungeonsId[i] = int.Parse(jsonData[i].ToString());
                }
            }
            else
            {
                _passDungeonsId = null;
            }
        }

        /// <summary>
        /// Linear search of the pass list; returns false when there is no list.
        /// </summary>
        private bool CheckStagePass(int id)
        {
            if (_passDungeonsId != null)
            {
                for (int i = _passDungeonsId.Length - 1; i >= 0; i--)
                {
                    if (_passDungeonsId[i] == id)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        private bool CheckOpenNextStage(int id)
        {
            if (_passDungeonsId != null)
            {
                for (int i = _passDungeonsId.Length - 1; i >= 0; i--)
                {
                    if (_passDungeonsId[i] + 1 == id)
                    {
                        return true;
                    }
                }

                return false;
            }
            return id != 101;
        }


	    private void InitInfo(int id, JsonData jsonData)
	    {
            // Hidden by default; only the VIP branch turns the count back on.
            _stageChallengeTimes.gameObject.SetActive(false);

            // Fallback banner for rift types with no case below; in that case openLevel and
            // _stageName are not assigned here.
            var banner = 1;
            switch (riftType)
            {
                case RiftType.VipRift:
                    dungeonVipConfig = DungeonVipConfig.Get(StageID);
                    banner = dungeonVipConfig.Banner;
                    openLevel = dungeonVipConfig.Vip;
                    _stageName = dungeonVipConfig.MapName;
                    var vipOrigin = DungeonConfig.Get(1).Count;
                    if (DataManager.Instance.PlayerData.PlayerVip > 0)
                    {
                        vipConfig = VipConfig.Get(DataManager.Instance.PlayerData.PlayerVip);
                        // Example: with a base Count of 2 and DungeonVipTime[id - 1] of 1, the cap
                        // becomes 3. The VIP bonus table is indexed by the 1-based stage index.
                        maxVipStageTimes = vipConfig.DungeonVipTime[id - 1] + vipOrigin;
                    }
                    else
                        maxVipStageTimes = vipOrigin;

	                // For VIP rifts, the JSON is an array of remaining times with one entry per
	                // stage.
	                vipStageTimes = int.Parse(jsonData[id - 1].ToString());
                    _stageChallengeTimes.gameObject.SetActive(true);
                    _stageChallengeTimes.text = string.Format(GameConst.StringRiftStageCount, vipStageTimes, maxVipStageTimes);
                    break;
                case RiftType.GodRift:
                    dungeonGodConfig = DungeonGoldConfig.Get(StageID);
                    banner = dungeonGodConfig.Banner;
                    openLevel = dungeonGodConfig.Level;
                    _stageName = dungeonGodConfig.MapName;
                    break;
                case RiftType.FeatherRift:
                    dungeonFeatherConfig = DungeonFeatherConfig.Get(StageID);
                    banner = dungeonFeatherConfig.Banner;
                    openLevel = dungeonFeatherConfig.Level;
                    _stageName = dungeonFeatherConfig.MapName;
                    break;
                case RiftType.ItemRift:
                    dungeonItemConfig = DungeonItemConfig.Get(StageID);
                    banner = dungeonItemConfig.Banner;
                    openLevel = dungeonItemConfig.Level;
                    _stageName = dungeonItemConfig.MapName;
                    break;

            }
            _stageImage.sprite = SpriteManager.Instance.GetRiftStageSprite(banner);
            _lockStageImage.sprite = _stageImage.sprite;
	    }

	    public void RefreshRiftChanllengeTimes(int time)
	    {
	        // Updates only the remaining count; the cap is not recalculated.
	        vipStageTimes = time;
            _stageChallengeTimes.text = string.Format(GameConst.StringRiftStageCount, vipStageTimes, maxVipStageTimes);
	    }
	}
}
