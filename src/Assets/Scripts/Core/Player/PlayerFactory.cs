/*
 * Returns the BasePlayer object for an occupation, trying the game pool first and falling back to
 * a resource load from the Player/ folder named after that occupation. An occupation that is not
 * in the switch gets null when the pool has none.
 */
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Player
{
    public class PlayerFactory
    {
        private const string PlayerPath = "Player/";
        public static BasePlayer CreatePlayer(Occupation occupation)
        {
            // A pooled instance, if any, is returned directly and no resource is loaded.
            BasePlayer prefab = MonoBehaviourSingleton<GamePool>.Instance.GetOccuption(occupation);
            if (prefab == null)
            {
                switch (occupation)
                {
                    case Occupation.Warrior:
                        // Each path is PlayerPath plus the occupation's name, for example
                        // "Player/Warrior".
                        prefab = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<BasePlayer>(PlayerPath + "Warrior", false);
                        break;
                    case Occupation.Wizard:
                        prefab = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<BasePlayer>(PlayerPath + "Wizard", false);
                        break;
                    case Occupation.WitchHunter:
                        prefab = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<BasePlayer>(PlayerPath + "WitchHunter", false);
                        break;
                    case Occupation.Crusader:
                        prefab = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<BasePlayer>(PlayerPath + "Crusader", false);
                        break;
                }
            }
            return prefab;
        }
    }
}
