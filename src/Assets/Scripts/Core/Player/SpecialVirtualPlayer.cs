/*
 * Builds a randomly dressed display player from a VirtualPlayerShowConfig and drives any followers
 * attached to it. Init picks a random name and occupation and starts preloading the model.
 * OnModelLoaded then fits the weapon and wing and hands the model to the base Init, which starts
 * the roam-and-fight loop. Show, Hide, Clear, the transfer steps and enemy changes are applied to
 * this player first and then to each follower in list order.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    public class SpecialVirtualPlayer : VirtualPlayer
    {
        public Vector3 OriginPos;
        protected int _occupation;
        public List<SpecialFollowedVirtualPlayer> _followedPlayers = new List<SpecialFollowedVirtualPlayer>(1);
        private VirtualPlayerShowConfig _playerConfig;
        public void Init(VirtualPlayerShowConfig config, Vector3 pos)
        {
            _nameText.text = RandomSpecailName();
            OriginPos = pos;
            CacheTransform.position = pos;
            _playerConfig = config;
            // Draws an occupation from the shared PkManager list and removes it, so special
            // players initialised from the same list get different occupations. If the list is
            // empty, Random.Range(0, 0) returns 0 and the index access throws.
            int rndOccu = Random.Range(0, PkManager.Instance.SpecialPlayerClass.Count);
            _occupation = PkManager.Instance.SpecialPlayerClass[rndOccu];
            PkManager.Instance.SpecialPlayerClass.RemoveAt(rndOccu);
            // God suit entries are keyed by occupation * 100 + suit level, e.g. occupation 2 with
            // GodSuit 3 reads entry 203; a GodSuit of 0 or less falls back to the class default
            // model.
            _modelId = (config.GodSuit > 0 ? GodSuitConfig.Get(_occupation * 100 + config.GodSuit).SuitModel : RoleClassConfig.Get(_occupation).DefaultModel);
            ResourcesManager.Instance.PreloadPlayerModel(_modelId, OnModelLoaded);
        }

        private void OnModelLoaded(int modelId)
        {
            // Callbacks for any model id other than the one last requested are ignored, so an
            // earlier preload cannot replace the current model.
            if (modelId == _modelId)
            {
                // The integer upper bound is exclusive, hence the +1: WingMin 0 and WingMax 2 give
                // 0, 1 or 2, and 0 means no wing.
                int wingie = Random.Range(_playerConfig.WingMin, _playerConfig.WingMax + 1);
                PlayerModel playerModel = ResourcesManager.Instance.GetPlayerModel((Occupation)_occupation, modelId);
                playerAnimEvent = playerModel.GetComponent<PlayerAnimEvent>();
                // Removing the handler first keeps AttackEnemy from being attached twice to the
                // same component.
                playerAnimEvent.OnDamageFrame -= AttackEnemy;
                playerAnimEvent.OnDamageFrame += AttackEnemy;
                // Weapon priority is the god weapon, then the god suit's weapon, then the class
                // default; both god entries use the occupation * 100 key.
                playerModel.SetWeapon((Occupation)_occupation, _playerConfig.GodWeapon > 0 ? GodWeaponConfig.Get(_occupation * 100 + _playerConfig.GodWeapon).Model : (_playerConfig.GodSuit > 0 ? GodSuitConfig.Get(_occupation * 100 + _playerConfig.GodSuit).WeaponModel : RoleClassConfig.Get(_occupation).DefaultWeapon));
                if (wingie > 0)
                {
                    playerModel.SetWing(ForgeWingEvolutionConfig.Get(wingie).Model);
                }

                Init(playerModel);
            }
        }

        private string RandomSpecailName()
        {
            // Each index runs from 1 to Count - 2 of its name table; a joined name equal to the
            // local player's name is drawn again.
            int nameIndex1 = Random.Range(1, LoginRndName1Config.GetDictionary().Count - 1);
            int nameIndex2 = Random.Range(1, LoginRndName2Config.GetDictionary().Count - 1);
            string tempStr = LoginRndName1Config.Get(nameIndex1).Name1 + LoginRndName2Config.Get(nameIndex2).Name2;
            return tempStr.Equals(DataManager.Instance.PlayerData.PlayerName) ? RandomSpecailName() : tempStr;
        }

        public void AddFollowedPlayer(SpecialFollowedVirtualPlayer player)
        {
            // A player already in the list is ignored; each newly added follower gets this player
            // as GuidPlayer.
            if (!_followedPlayers.Contains(player))
            {
                player.GuidPlayer = this;
                _followedPlayers.Add(player);
            }
        }

        public void Show()
        {
            base.Show();
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                _followedPlayers[i].Show();
            }
        }

        public void Hide()
        {
            base.Hide();
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                _followedPlayers[i].Hide();
            }
        }


        public void Clear()
        {
            base.Clear();
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                _followedPlayers[i].Clear();
            }
        }

        protected override void TransIn()
        {
            base.TransIn();
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                _followedPlayers[i].TransIn();
            }
        }

        protected override void TransOut()
        {
            base.TransOut();
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                _followedPlayers[i].TransOut();
            }
        }

        public new void RefreshEnemy(MonsterConfig monsterConfig)
        {
            base.RefreshEnemy(monsterConfig);
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                // Followers get this player's enemy object and animator instead of loading their
                // own, so the whole group fights one enemy.
                _followedPlayers[i].RefreshEnemy(_enemyModel, _enemyAnimator);
            }
        }
        protected new void RePlaceEnemy()
        {
            base.RePlaceEnemy();
            for (int i = 0; i < _followedPlayers.Count; i++)
            {
                _followedPlayers[i].LookAt();
            }
        }

    }
}
