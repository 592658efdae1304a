/*
 * Fills one leaderboard entry, either as a top card via ShowRanTop or as a list row via
 * ShowRankList. Both read a JsonData row by position: 0 is the score, the uid is at
 * GameConst.RankJson_Uid, 2 level, 3 name, 4 VIP level, 5 avatar/frame id, 6 power and 7
 * month-card expiry times; list rows also use 8 as the guild name. InitRoleData fills the shared
 * name, VIP and head fields and formats the Info line according to RanType, which the caller must
 * set first. CheckMonthCard picks the badge and stores MonthCardIndex, which the super-card
 * particle checks read afterwards.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.PopUp.Recharge;
using Assets.Scripts.Core.Manager;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Rank
{
    public class RankTopItem : MonoBehaviour
    {
        public AsynchronousImage Head_Icon;
        public AsynchronousImage HeadBg;
        public Image TopRank;
        public Text VipLevel;
        public Text Name;
        public Text Info;
        public GameObject VipGameObject;

        [Space(5f)] public GameObject EmptyRank;
        public GameObject HaveRank;
        public Image buttonImage;

        [Space(5f)] [Space(10f)] public Image ListRank;
        public Text RankLevel;
        /// <summary>
        /// Cached from the last RankLevel score decode in InitRoleData.
        /// </summary>
        private ChapterConfig _chapter;
        private StageConfig _stage;
        /// <summary>
        /// Set by ShowRanTop or ShowRankList before InitRoleData reads it to choose the Info
        /// format.
        /// </summary>
        [HideInInspector] public CommonRankType RanType;
        public Image rankMonthCard;
        public GameObject ParticleParent;
        public Image _rankBgImage;
        public Text _guildNameText;
        public GameObject NoRankGameObject;
        public GameObject FirstPlaceSuperCardPartical;

        [SerializeField]
        private GameObject _kingWeaponPanel;

        [SerializeField]
        private GameObject[] _kingWeaponImages;

        [SerializeField]
        private Text[] _kingweaponLvs;
        /// <summary>
        /// The 1-based index of the last unexpired month card, or the None value when there is
        /// none.
        /// </summary>
        [HideInInspector] public int MonthCardIndex;
        /// <summary>
        /// Created on first need by CheckSuperCardPartical, then only toggled.
        /// </summary>
        GameObject _superCardPartical;

        private long _uid;

        private bool _showVip = true;

        public long Uid
        {
            get { return _uid; }
        }

        public void InitRoleData(ulong scoreRank, long uid, int level, string _name, int vipLevel, int avatarFrameId, JsonData combotPower)
        {
            _uid = uid;
            Name.text = _name;
            // A VIP level of zero or less hides both the VIP text and its marker.
            _showVip = vipLevel > 0;
            VipLevel.text = vipLevel.ToString();
            VipLevel.gameObject.SetActive(_showVip);
            VipGameObject.SetActive(_showVip);

            // Both head images resolve their icons from the same combined avatarFrameId through
            // PlayerData.
            if (Head_Icon != null)
                Head_Icon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(avatarFrameId)).Icon);

            if (HeadBg != null)
                HeadBg.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerFrameId(avatarFrameId)).Icon);

            if (RanType == CommonRankType.RankLevel)
            {
                try
                {
                    // For level ranks, the low four decimal digits of scoreRank are the stage id
                    // and the rest is a count. For example, 30105 gives stage 105 and score 3. If
                    // the lookup throws for any reason, stage 1 and chapter 1 are used.
                    _stage = StageConfig.Get((int) scoreRank % 10000);
                    _chapter = ChapterConfig.Get(_stage.ChapterNum);
                }
                catch
                {
                    _stage = StageConfig.Get(1);
                    _chapter = ChapterConfig.Get(1);
                }

                var score = scoreRank / 10000;
                // A positive count adds a StringOrder prefix before the chapter and stage. Arena
                // ranks print the power JSON value, player-level ranks print PlayerData's level
                // text, and all other types print the raw score.
                if (score > 0)
                    Info.text = string.Format("{0}{1}{2}-{3}", GameConst.RanTitle(RanType), string.Format(GameConst.StringOrder, score), _chapter.MapName, _stage.StageNum.ToString());
                else
                    Info.text = string.Format("{0}{1}-{2}", GameConst.RanTitle(RanType), _chapter.MapName, _stage.StageNum.ToString());
            }
            else if (RanType == CommonRankType.RankArena)
                Info.text = string.Format("{0}{1}", GameConst.RanTitle(RanType), combotPower);
            else if (RanType == CommonRankType.RankPlayerLevel)
                Info.text = string.Format("{0}{1}", GameConst.RanTitle(RanType), MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText((int) scoreRank));
            else
                Info.text = string.Format("{0}{1}", GameConst.RanTitle(RanType), scoreRank.ToString());
        }

        /// <summary>
        /// `lvs` must not be longer than either serialized array. Each slot is shown only for a
        /// level above 0, its label is written either way, and the panel appears if any slot is
        /// shown.
        /// </summary>
        public void ShowKingWeapon(int[] lvs)
        {
            bool isShow = false;
            for (var i = 0; i < lvs.Length; i++)
            {
                bool show = lvs[i] > 0;
                isShow |= show;
                _kingWeaponImages[i].gameObject.SetActive(show);
                _kingweaponLvs[i].text = "+" + lvs[i];
            }

            _kingWeaponPanel.SetActive(isShow);
        }

        public void ShowRanTop(int type, JsonData ItemJson)
        {
			// Types 6 and above hide the card entirely.
			if (type >= 6)
			{
				this.gameObject.SetActive(false);
				return;
			}
            // Types are zero-based here, so type 0 maps to rank enum value 1.
            RanType = (CommonRankType)(byte)(type + 1);
            CheckRankPartical(type);
            // A row with fewer than 8 fields counts as empty and gets head icon 10000.
            if (ItemJson == null || ItemJson.Count < 8)
            {
                CheckEmptyRank(true);
                Head_Icon.SetImage(10000);
            }
            else
            {
                CheckEmptyRank(false);
                InitRoleData(
                    ulong.Parse(ItemJson[0].ToString()),
                    (int) ItemJson[GameConst.RankJson_Uid],
                    (int) ItemJson[2],
                    ItemJson[3].ToString(),
                    (int) ItemJson[4],
                    (int) ItemJson[5],
                    ItemJson[6]);
                CheckMonthCard(ItemJson[7], rankMonthCard);
            }
        }

        public void CheckFirstPlayerCardParticle()
        {
            if (FirstPlaceSuperCardPartical != null)
                FirstPlaceSuperCardPartical.SetActive(MonthCardIndex == (byte) MonthCardType.SuperCard);
        }

        void CheckRankPartical(int type)
        {
            UpdateRanTopParticle(true);
            TopRank.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankTopSprite(type);
            // The child named type+1 is activated and moved to index 0. The loop then destroys
            // every child from the last down to index 1, leaving only that child.
            TopRank.transform.Find((type + 1).ToString()).gameObject.SetActive(true);
            TopRank.transform.Find((type + 1).ToString()).SetAsFirstSibling();
            for (int i = TopRank.transform.childCount - 1; i > 0; i--)
                DestroyImmediate(TopRank.transform.GetChild(i).gameObject);
        }

        public void UpdateRanTopParticle(bool show)
        {
            ParticleParent.SetActive(show);
        }

        void CheckEmptyRank(bool empty)
        {
            EmptyRank.SetActive(empty);
            HaveRank.SetActive(!empty);
            // Empty entries do not receive clicks.
            buttonImage.raycastTarget = !empty;
        }

        public void CheckMonthCard(JsonData cardJson, Image monthCard)
        {
            int type = (byte) MonthCardType.None;
            if (cardJson != null)
            {
                monthCard.gameObject.SetActive(true);
                // The current time is converted with GameConst.SwitchUTCTime and compared with
                // each expiry. The type ends as the index+1 of the last expiry still in the
                // future: [past, future] gives 2, and all past gives 0 and hides the badge.
                int nowTime = GameConst.SwitchUTCTime(System.DateTime.Now);
                for (int j = 0; j < cardJson.Count; j++)
                {
                    if (long.Parse(cardJson[j].ToJson()) > nowTime)
                        type = j + 1;
                }

                if (type <= cardJson.Count && type > 0)
                    monthCard.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetMonthCardSprite(type);
                else
                    monthCard.gameObject.SetActive(false);
            }
            else
                monthCard.gameObject.SetActive(false);
            // This is stored in every branch, and stays the None value when cardJson is null.
            MonthCardIndex = type;
        }

        public void ShowRankList(CommonRankType type, JsonData ItemJson, int rankLevel)
        {
            RanType = type;
            // Ranks 1–3 get a special badge sprite and higher ranks hide it. The rank number text
            // and background sprite are always set.
            if (rankLevel > 3)
                ListRank.gameObject.SetActive(false);
            else
            {
                ListRank.gameObject.SetActive(true);
                ListRank.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetArenaBgSprite(rankLevel);
            }

            RankLevel.text = rankLevel.ToString();
            _rankBgImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankBgSprite(rankLevel);
            // A null row shows default head 10000 and frame 11000, hides the banner and uses the
            // None button sprite.
            if (ItemJson == null)
            {
                CheckEmptyRank(true);
                Head_Icon.SetImage(10000);
                HeadBg.SetImage(11000);
                if (_superCardPartical != null)
                    _superCardPartical.SetActive(false);
                buttonImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankMonthCardSprite(MonthCardType.None);
            }
            else
            {
                CheckEmptyRank(false);
                InitRoleData(
                    ulong.Parse(ItemJson[0].ToString()),
                    (int) ItemJson[GameConst.RankJson_Uid],
                    (int) ItemJson[2],
                    ItemJson[3].ToString(),
                    (int) ItemJson[4],
                    (int) ItemJson[5],
                    ItemJson[6]);
                CheckMonthCard(ItemJson[7], rankMonthCard);
                // MonthCardIndex, just set by CheckMonthCard, is read as a MonthCardType to choose
                // the button sprite and banner.
                MonthCardType monthCardType = (MonthCardType) MonthCardIndex;
                buttonImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankMonthCardSprite(monthCardType);
                CheckSuperCardPartical(monthCardType);
                CheckGuildName(ItemJson[8].ToString());
            }
        }

        public void CheckGuildName(string guildName)
        {
            if (_guildNameText != null)
                if (string.Equals(guildName, "0") || string.IsNullOrEmpty(guildName))
                    _guildNameText.gameObject.SetActive(false);
                else
                {
                    _guildNameText.gameObject.SetActive(true);
                    _guildNameText.text = string.Format(GameConst.StringRankGuildName, guildName);
                }
        }

        public void CheckSuperCardPartical(MonthCardType type)
        {
            if (type == MonthCardType.SuperCard)
            {
                if (_superCardPartical == null)
                {
                    // The banner is loaded from Resources and parented under the button image at
                    // its local origin, at unit scale.
                    _superCardPartical = Instantiate(MonoBehaviourSingleton<ResourcesManager>.Instance.LoadResource<GameObject>("Effects/SuperCardBanner", false), buttonImage.transform);
                    _superCardPartical.transform.localPosition = GameConst.Vector3Zero;
                    _superCardPartical.transform.localScale = GameConst.Vector3One;
                }

                _superCardPartical.SetActive(true);
            }
            else if (_superCardPartical != null)
                _superCardPartical.SetActive(false);
        }

        public void Recycle()
        {
            // The banner instance is kept for reuse and only deactivated.
            if (_superCardPartical != null)
                _superCardPartical.SetActive(false);
        }
    }
}
