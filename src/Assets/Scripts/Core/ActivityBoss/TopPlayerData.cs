/*
 * Holds one ranking entry, filled from a four-element JSON array of uid, raw avatar value, name
 * and damage. Refresh maps the raw avatar value through the player data's GetPlayerAvatarId, and
 * GetAvatarId then maps that to a SetHeadConfig icon, returning 0 when the avatar id is not
 * positive.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.ActivityBoss
{
    public class TopPlayerData
    {
        public ObscuredInt Uid;
        public int AvatarId;
        public ObscuredString Name;
        public ObscuredLong Damage;

        public TopPlayerData()
        {
            Uid = 0;
            AvatarId = 0;
            Name = GameConst.StringEmpty;
            Damage = 0;
        }

        public void Refresh(JsonData jsonData)
        {
            Uid = (int) jsonData[0];
            AvatarId = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId((int) jsonData[1]);
            Name = (string) jsonData[2];
            Damage = long.Parse(jsonData[3].ToString());
        }

        public int GetAvatarId()
        {
            return AvatarId > 0 ? SetHeadConfig.Get(AvatarId).Icon : 0;
        }
    }
}
