/*
 * Sends one amount of boss damage to the server. The amount is copied from BossProgress.TempDamage
 * when the request is created, so later hits do not change it. IsSending ignores a second
 * SendDamge call while a reply is pending. On success the request removes itself from
 * ActivityBossManager. On failure it stays, so it can be sent again with the same amount.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;

namespace Assets.Scripts.Core.ActivityBoss
{
    /// <summary>
    /// 一次向服务器上报世界Boss伤害的请求，失败时保留以便重发
    /// </summary>
    public class DamageRequest
    {
        private readonly BossProgress _bossProgress;

        public long Damage;
        public bool IsSending;

        public DamageRequest(BossProgress bossProgress)
        {
            _bossProgress = bossProgress;
            Damage = (long)bossProgress.TempDamage;
        }

        public void SendDamge()
        {
            if (IsSending)
            {
                return;
            }
            IsSending = true;
            ConnectServer.Instance.GetBossDamage((int)_bossProgress.BossServerId, Damage, SendDamageBack);
        }

        private void SendDamageBack(int code, JsonData jsonData)
        {
            IsSending = false;
            if (code == ErrorCode.ERROR_SUCCESS)
            {
                MonoBehaviourSingleton<ActivityBossManager>.Instance.RemoveDamageRequest(this);
            }
        }
    }
}
