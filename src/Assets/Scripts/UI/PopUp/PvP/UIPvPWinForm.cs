/*
 * Win screen shown after an online PK match, with a countdown inherited from its base form. On
 * show it reads the reward data from the first parameter. Entries of `jd["d"][4]` are keyed by id:
 * 9001 becomes a coin item, 9003 fills the exp text and 9021 fills the integral text. The first
 * entries of `jd["d"][3]` and `jd["d"][1]` add a chest and a consumable. The items go to the
 * reward list, chest icons get a particle, and the music switches to the win sound. Hiding returns
 * the particles and items, and stopping the countdown resumes the level.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// 在线PK成功奖励界面
    /// </summary>
    public class UIPvPWinForm : BasePvPEndCountTimeForm
    {
        [Space(10f)] [SerializeField] private Text _expText;

        [SerializeField] private Text _integralText;

        [Space(10f)] [SerializeField] private RewardListBar _rewardListBar;

        private List<BaseItem> items = new List<BaseItem>(2);
        private List<Transform> _chestParticles = new List<Transform>(1);

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // param[0] must be the result JsonData. `jd["d"][4]` is read as an array of [id,
            // amount] pairs.
            JsonData jd = param[0] as JsonData;

            // The item list is reused across shows. The integral text is blanked so it stays empty
            // when no 9021 entry is present.
            items.Clear();
            _integralText.text = string.Empty;
            for (int i = 0; i < jd["d"][4].Count; i++)
                switch ((int) jd["d"][4][i][0])
                {
                    case 9001:
                        // The amount is parsed from its JSON text, so a numeric value of any size
                        // up to ulong is accepted.
                        items.Add(SingletonObject<ItemPool>.Instance.GetCoinItem(ulong.Parse(jd["d"][4][i][1].ToJson())));
                        break;
                    case 9003:
                        _expText.text = jd["d"][4][i][1].ToJson();
                        break;
                    case 9021:
                        _integralText.text = "积分+" + jd["d"][4][i][1].ToJson();
                        break;
                }

            // Only the first entry of each array is used; its two ints are passed to the pool.
            if (jd["d"][3] != null)
                items.Add(SingletonObject<ItemPool>.Instance.GetChestItem((int) jd["d"][3][0][0], (int) jd["d"][3][0][1]));
            if (jd["d"][1] != null)
                items.Add(SingletonObject<ItemPool>.Instance.GetConsumableItem((int) jd["d"][1][0][0], (int) jd["d"][1][0][1]));

            _rewardListBar.Init(items);
            // This must run after `_rewardListBar.Init`, because it indexes RewardIcons by each
            // item's position in `items`.
            CheckChestParticle();

            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Win);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            RecylceChestParticle();
            _rewardListBar.RecycleItems();
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            // Ending the countdown also tells LevelManager to continue the game, passing false.
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(false);
        }

        private void CheckChestParticle()
        {
            // Particles from the previous show are dropped from the list here, since
            // RecylceChestParticle does not clear it.
            _chestParticles.Clear();
            var icons = _rewardListBar.RewardIcons;
            for (int i = 0; i < items.Count; i++)
                if (items[i] is ChestItem)
                {
                    // The particle is parented to the chest's icon, then reset to the icon's local
                    // origin at unit scale.
                    var particle = MonoBehaviourSingleton<ParticleManager>.Instance.GetParticle(ParticleType.BattleChest, icons[i].transform);
                    particle.localScale = Vector3.one;
                    particle.localPosition = Vector3.zero;
                    _chestParticles.Add(particle);
                }
        }

        private void RecylceChestParticle()
        {
            for (int i = 0; i < _chestParticles.Count; i++)
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_chestParticles[i]);
        }
    }
}
