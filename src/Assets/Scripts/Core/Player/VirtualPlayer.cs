/*
 * Shows another real player from server JSON in the display fight loop. Init sets the name,
 * position and model id and starts preloading. OnModelLoaded, for the matching id, equips the
 * weapon and wing and hands the model to VirtualBase.Init, which starts the loop.
 */
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    public class VirtualPlayer : VirtualBase
    {
        protected int _modelId;
        private JsonData _playerData;
        public void Init(JsonData jsonData, Vector3 pos)
        {
            _playerData = jsonData;
            // A value of 1 at index 8 shows the mystery-player text; otherwise the name at index 2
            // is used.
            _nameText.text = (int)jsonData[8] == 1 ? GameConst.StringMysteryPlayer : jsonData[2].ToString();
            CacheTransform.position = pos;
            int occupation = (int)jsonData[6][1];
            int godSuit = (int)jsonData[6][2];
            // Here the god suit value is the config key itself, with no occupation * 100 offset.
            _modelId = (godSuit > 0 ? GodSuitConfig.Get(godSuit).SuitModel : RoleClassConfig.Get(occupation).DefaultModel);
            ResourcesManager.Instance.PreloadPlayerModel(_modelId, OnModelLoaded);
        }

        private void OnModelLoaded(int modelId)
        {
            // Callbacks for an older model id are ignored, so only the last requested model is set
            // up.
            if (modelId == _modelId)
            {
                int occupation = (int)_playerData[6][1];
                int godSuit = (int)_playerData[6][2];
                int godWeapon = (int)_playerData[6][3];
                int evoWing = (int)_playerData[6][4];
                PlayerModel playerModel = ResourcesManager.Instance.GetPlayerModel((Occupation)occupation, _modelId);
                playerAnimEvent = playerModel.GetComponent<PlayerAnimEvent>();
                // Removing before adding keeps AttackEnemy attached at most once to this
                // component.
                playerAnimEvent.OnDamageFrame -= AttackEnemy;
                playerAnimEvent.OnDamageFrame += AttackEnemy;
                // Weapon priority is the god weapon, then the suit's weapon, then the class
                // default; a wing value of 0 or less leaves the model without a wing.
                playerModel.SetWeapon((Occupation)occupation, godWeapon > 0 ? GodWeaponConfig.Get(godWeapon).Model : (godSuit > 0 ? GodSuitConfig.Get(godSuit).WeaponModel : RoleClassConfig.Get(occupation).DefaultWeapon));
                if (evoWing > 0)
                {
                    playerModel.SetWing(ForgeWingEvolutionConfig.Get(evoWing).Model);
                }

                Init(playerModel);
            }
        }
    }
}
