/*
 * Hands out UI sprites from two sources. The first is serialized arrays set in the inspector, read
 * by index or through enum-keyed dictionaries built in Awake. The second is icon sprites loaded by
 * Icon table id and cached in _spritesPool. GetSprite loads synchronously on a cache miss.
 * LoadSprite, the activity callback and the seven-day loader instead run LoadImage, which loads
 * asynchronously and stores the result through AddSprite, replacing any cached null.
 * LoadActivityResource is the entry point: it requests the activity list, queues banner loads and
 * preloads the icons named in the preload config.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Activity;
using Assets.Scripts.UI.PopUp.Recharge;
using Assets.Scripts.UI.PopUp.Rift;
using LitJson;
using UnityEngine;

namespace  Assets.Scripts.Core.Manager
{
    public class SpriteManager : MonoBehaviourSingleton<SpriteManager>
    {
        [SerializeField]
        private Sprite[] _qualitySprites;

        [SerializeField]
        private Sprite[] _stoneSprites;

        [SerializeField]
        private Sprite[] _slotSprites;

        [SerializeField]
        private Sprite[] _levelUpSprites;

        [SerializeField]
        private Sprite[] _occuptionSprites;

        [SerializeField]
        private Sprite[] _rankFrameIcon;

        [SerializeField]
        private Sprite[] _arenaBgSprites;

        [SerializeField]
        private Sprite[] _monthCradSprites;

        [SerializeField]
        private Sprite[] _monthCardBannerSprites;

        [SerializeField]
        private Sprite[] _rankTopIconSprites;
        [SerializeField]
        private Sprite[] _guildRankTopIconSprites;

        [SerializeField]
        private Sprite[] _rankBgSprites;

        [SerializeField]
        private Sprite[] _rankMonthCardSprites;

        [SerializeField]
        private Sprite[] _kingWeaponLvSprites;

        [SerializeField]
        private Sprite _defaultRoleIconSprites;

        [SerializeField]
        private Sprite[] _riftEquipStagesSprites;


        [SerializeField]
        private Sprite[] _riftStagesSprites;

        [SerializeField]
        private Sprite[] _transportCarName;

        private Dictionary<ItemQuality, Sprite> _qualitySpritesDictionary;

        /// <summary>
        /// Icon sprites keyed by Icon table id. An entry may hold null after a failed synchronous
        /// load.
        /// </summary>
        private Dictionary<int, Sprite> _spritesPool = new Dictionary<int, Sprite>(20);

        private Dictionary<SlotType, Sprite> _slotSpritesDictionary;

        private Dictionary<LevelUpType, Sprite> _levelUpSpritesDictionary;

        private Dictionary<Occupation, Sprite> _occuptionSpritesDictionary;

        protected override void Awake()
        {
            base.Awake();
            _qualitySpritesDictionary = new Dictionary<ItemQuality, Sprite>(6);
            // Quality values 1 to 6 map to array slots 0 to 5, so _qualitySprites needs at least
            // six entries or Awake throws.
            for (var i = 1; i < 7; i++)
            {
                _qualitySpritesDictionary.Add((ItemQuality) i, _qualitySprites[i - 1]);
            }

            _slotSpritesDictionary = new Dictionary<SlotType, Sprite>(8);
            // Slot types 1 to 8 map to slots 0 to 7, so eight sprites are required.
            for (var i = 1; i < 9; i++)
            {
                _slotSpritesDictionary.Add((SlotType) i, _slotSprites[i - 1]);
            }

            _levelUpSpritesDictionary = new Dictionary<LevelUpType, Sprite>(5);
            // Level-up types start at 0 and follow the array length, so the array decides which
            // types get a sprite.
            for (var i = 0; i < _levelUpSprites.Length; i++)
            {
                _levelUpSpritesDictionary.Add((LevelUpType) i, _levelUpSprites[i]);
            }

            _occuptionSpritesDictionary = new Dictionary<Occupation, Sprite>(GameConfig.UnlockedOccuptionCount);
            for (var i = 0; i < _occuptionSprites.Length; i++)
            {
                // Occupation values start at 1, so sprite 0 becomes occupation 1. The capacity
                // taken from GameConfig does not limit how many are added.
                _occuptionSpritesDictionary.Add((Occupation) i + 1, _occuptionSprites[i]);
            }
        }

        
        /// <summary>
        /// 依据Icon表ID获取Sprite
        /// </summary>
        /// <param name="spriteId">Icon表ID</param>
        /// <returns></returns>
        public Sprite GetSprite(int spriteId)
        {
            if (_spritesPool.ContainsKey(spriteId))
            {
                return _spritesPool[spriteId];
            }

            // A miss loads from "Icon/<id>" and caches the result even when it is null, so later
            // calls return that null until AddSprite replaces it.
            var sprite = ResourcesManager.Instance.Load<Sprite>("Icon/" + spriteId);
            
            _spritesPool.Add(spriteId,sprite);
            return sprite;
        }

        public void RemoveSprite(int spriteId)
        {
            if ((_spritesPool.ContainsKey(spriteId)))
            {
                _spritesPool.Remove(spriteId);
            }
        }

        public void AddSprite(int spriteId, Sprite sprite)
        {
            if (_spritesPool.ContainsKey(spriteId))
            {
                // Overwriting lets LoadImage replace a null that GetSprite cached earlier.
                _spritesPool[spriteId] = sprite;
            }
            else
            {
                _spritesPool.Add(spriteId, sprite);
            }
        }

        public Sprite GetQualitySprite(ItemQuality quality)
        {
            // Throws KeyNotFoundException for a quality outside 1 to 6. The slot, level-up and
            // occupation getters fail the same way for keys Awake did not add.
            return _qualitySpritesDictionary[quality];
        }

        public Sprite GetSlotSprite(SlotType slotType)
        {
            return _slotSpritesDictionary[slotType];
        }

        public Sprite GetStoneSprite(int id)
        {
            // Stone ids index the array directly from 0.
            return _stoneSprites[id];
        }

        public Sprite GetLevelUpSprite(LevelUpType levelUpType)
        {
            return _levelUpSpritesDictionary[levelUpType];
        }

        public Sprite GetOccuptionSprite(Occupation occupation)
        {
            return _occuptionSpritesDictionary[occupation];
        }


        public Sprite GetRankSprite(int rankId)
        {
            // Ranks 1 to 3 use slots 0 to 2, and any other rank, including 0 and negatives, gets
            // the last sprite. For example, rank 2 gives slot 1 and rank 7 gives the last one.
            if (rankId > 0 && rankId < 4)
            {
                return _rankFrameIcon[rankId - 1];
            }

            return _rankFrameIcon[_rankFrameIcon.Length - 1];
        }

        public Sprite GetArenaBgSprite(int rankId)
        {
            // Same mapping as GetRankSprite, over the arena backgrounds.
            if (rankId > 0 && rankId < 4)
            {
                return _arenaBgSprites[rankId - 1];
            }

            return _arenaBgSprites[_arenaBgSprites.Length - 1];
        }

        public Sprite GetMonthCardSprite(int cardId)
        {
            // Card ids start at 1, and there is no range check.
            return _monthCradSprites[cardId - 1];
        }

        public Sprite GetMonthCardBannerSprite(int id)
        {
            // Ids from 1 to the array length use slot id-1, and larger ids fall back to slot 0. An
            // id of 0 or less reaches index -1 and throws.
            if (id <= _monthCardBannerSprites.Length)
                return _monthCardBannerSprites[id - 1];
            return _monthCardBannerSprites[0];
        }

        public Sprite GetRankTopSprite(int rankId)
        {
            // Zero-based, unlike the rank frame getters: rank 0 gives the first sprite. The guild
            // version below works the same way.
            return _rankTopIconSprites[rankId];
        }

        public Sprite GetGuildRankTopSprite(int rankId)
        {
            return _guildRankTopIconSprites[rankId];
        }

        public Sprite GetRoleIcon()
        {
            return _defaultRoleIconSprites;
        }

        public Sprite GetRankBgSprite(int rankId)
        {
            // Same mapping as GetRankSprite, over the rank backgrounds.
            if (rankId > 0 && rankId < 4)
            {
                return _rankBgSprites[rankId - 1];
            }

            return _rankBgSprites[_rankBgSprites.Length - 1];
        }
        public Sprite GetRankMonthCardSprite(MonthCardType type)
        {
            switch (type)
            {
                // God and Platinum cards share sprite 0, Super uses sprite 1, and every other type
                // falls back to sprite 0.
                case MonthCardType.GodCard:
                case MonthCardType.PlatinumCard:
                    return _rankMonthCardSprites[0];
                case MonthCardType.SuperCard:
                    return _rankMonthCardSprites[1];
            }
            return _rankMonthCardSprites[0];
        }

        public Sprite GetRiftEquipStageSprite(RiftEquipStageType type)
        {
            int id = (int)type;
            // The enum value is used as a one-based index, and values past the array end get the
            // last sprite.
            if (id <= _riftEquipStagesSprites.Length)
                return _riftEquipStagesSprites[id - 1];
            return _riftEquipStagesSprites[_riftEquipStagesSprites.Length - 1];
        }

        public Sprite GetRiftStageSprite(int id)
        {
            // Unlike the rift equip stages, out-of-range stages fall back to the first sprite.
            if (id <= _riftStagesSprites.Length)
                return _riftStagesSprites[id -1];
            return _riftStagesSprites[0];
        }

        public Sprite GetTransportCarName(int lv)
        {
            // Levels past the array length fall back to the first sprite, and lv must be at least
            // 1.
            if (_transportCarName.Length >= lv)
                return _transportCarName[lv - 1];
            return _transportCarName[0];
        }

        public void LoadActivityResource()
        {
            // Activity banners load later in OnActivityBack, once the server replies; the work
            // below starts right away.
            ConnectServer.Instance.GetActivityList(OnActivityBack);
            if (DataManager.Instance.ServerDay < 8)//在新手登陆七天内加载七天图片资源
            {
                LoadSevenDayResource();
            }

            PreloadSprite();
        }

        private void PreloadSprite()
        {
            int[] keys = PreLoadConfig.GetKeys();
            for (int i = 0; i < keys.Length; i++)
            {
                string path = PreLoadConfig.Get(keys[i]).Path;
                // The match is case-sensitive, so only paths containing lowercase "icon" are
                // preloaded.
                if (path.Contains("icon"))
                {
                    string[] words = path.Split('/');
                    try
                    {
                        // The file name without ".data" must be the Icon id, e.g.
                        // "x/icon/105.data" gives 105. A parse failure is logged and rethrown,
                        // which stops the remaining preloads and reaches LoadActivityResource's
                        // caller.
                        int spriteId = int.Parse(words[words.Length - 1].Replace(".data",null));
                        LoadSprite(spriteId);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError(ex);
                        throw;
                    }
                }
            }
        }

        public void LoadSevenDayResource()
        {
            int[] keys = SevenDayTargetConfig.GetKeys();
            for (int i = 0; i < keys.Length; i++)
            {
                // Starts one coroutine per seven-day entry, all running at the same time.
                StartCoroutine(LoadImage(SevenDayTargetConfig.Get(keys[i]).Banner));
            }
        }

        public Sprite GetKingWeaponLvSprite(int occ)
        {
            // Indexed by the occupation value directly, with no offset, unlike the occupation
            // dictionary.
            return _kingWeaponLvSprites[occ];
        }

        private void OnActivityBack(int code, JsonData jsonData)
        {
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }

            for (int i = 0; i < jsonData.Count; i++)
            {
                int bannerId = 0;
                // Each row holds the activity type at index 2 and that activity's config id at
                // index 1. The type picks which config table supplies the banner id.
                switch ((ActivityType)(int)jsonData[i][2])
                {
                    case ActivityType.Lottery:
                        bannerId = ActvRouletteConfig.Get((int)jsonData[i][1]).Banner;
                        break;
                    case ActivityType.Comsume:
                        bannerId = ActvConsumeConfig.Get((int)jsonData[i][1]).Banner;
                        break;
                    case ActivityType.Sale:
                        bannerId = ActvOnSaleConfig.Get((int)jsonData[i][1]).Banner;
                        break;
                    case ActivityType.FlopCard:
                        bannerId = ActvDrawCardConfig.Get((int)jsonData[i][1]).Banner;
                        break;
                    case ActivityType.Recharge:
                        bannerId = ActvPayTotalConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    case ActivityType.Login:
                        bannerId = ActvLoginTotalConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    case ActivityType.DailyRecharge:
                        bannerId = ActvDayDayPayConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    case ActivityType.ItemExchange:
                        bannerId = ActvLimExchConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    case ActivityType.ItemCollect:
                        bannerId = ActvLimStandConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    case ActivityType.Shop:
                        bannerId = Actv10StoreConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    case ActivityType.ActvBoard:
                        bannerId = Actv11BoardConfig.Get((int) jsonData[i][1]).Banner;
                        break;
                    default:
                        // Unknown types are logged and skipped, since bannerId stays 0.
                        Debug.LogError("New Activty!Need load sprite!");
                        break;
                }
                // A banner id of 0 means no banner, so nothing is loaded.
                if (bannerId > 0)
                    StartCoroutine(LoadImage(bannerId));
            }
        }

        private IEnumerator LoadImage(int imageId)
        {
            var asset = ResourcesManager.Instance.LoadSpriteAsync(imageId);
            // With no request there is nothing to wait for, so the coroutine ends without caching
            // anything.
            if (asset == null)
            {
                yield break;
            }
            // Waits for the asynchronous load by running the request as a nested coroutine.
            yield return StartCoroutine(asset);

            // After a finished load, the sprite is cached if one was found, and the
            // "icon/<id>.data" bundle is unloaded either way.
            if (asset.IsDone())
            {
                Sprite image = asset.GetAsset<Sprite>();

                if (image != null)
                {
                    AddSprite(imageId, image);
                }
                //unload result
                AssetBundleManager.UnloadAssetBundle("icon/" + imageId + ".data");
            }
        }

        public void LoadSprite(int spriteId)
        {
            // GetSprite tries the synchronous load first and caches its result. Only a null starts
            // the asynchronous load, whose sprite then replaces that null.
            if (GetSprite(spriteId) == null)
            {
                StartCoroutine(LoadImage(spriteId));
            }
        }
    }
}
