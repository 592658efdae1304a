/*
 * Shows floating combat text: each public method picks a prefab name from the "DamageText" spawn
 * pool and passes one or two strings. ShowText spawns the prefab, converts the world position to
 * screen pixels with Camera.main and hands the strings to the DamageText component;
 * RecycleDamageText despawns it again. _isShow silences every text at once and is switched by the
 * main form's enter and exit events after BindingMainFormEvent has run.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Damage;
using Assets.Scripts.UI.Forms.Main;
using PathologicalGames;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 飘字管理：伤害、治疗、闪避等文字从对象池DamageText中取出，显示在角色头顶，2秒后由DamageText自行回收。
    /// 只有在主界面显示时才飘字
    /// </summary>
    public class DamageTextManager : MonoBehaviourSingleton<DamageTextManager>
    {
        private const string PoolName = "DamageText";

        private SpawnPool _damageTextPool;

        /// <summary>
        /// Defaults to true, so text shows before the main form events are bound.
        /// </summary>
        private bool _isShow = true;

        protected override void Awake()
        {
            base.Awake();
            _damageTextPool = PoolManager.Pools[PoolName];
        }

        /// <summary>
        /// 进入主界面时显示飘字，离开时不再显示
        /// </summary>
        public void BindingMainFormEvent()
        {
            // If the main form is not found, nothing is bound and _isShow keeps its current value.
            UIMainForm mainForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
            if (mainForm != null)
            {
                // Lambdas cannot be detached later, and every call adds another pair of handlers
                // to the form.
                mainForm.OnEnterMainForm += () => { _isShow = true; };
                mainForm.OnExitMainForm += () => { _isShow = false; };
            }
        }

        private void ShowText(string textType, Vector3 worldPos, string text1, string text2 = null)
        {
            if (!_isShow)
            {
                return;
            }
            // textType must match a prefab name in the DamageText pool.
            Transform textTransform = _damageTextPool.Spawn(textType);
            // The world point becomes pixel coordinates and is written straight into position,
            // which suits a screen-space UI parent.
            textTransform.position = Camera.main.WorldToScreenPoint(worldPos);
            textTransform.GetComponent<DamageText>().SetText(text1, text2);
        }

        public void ShowPlayerDamageText(Vector3 pos, string damage)
        {
            ShowText("PlayerDamage", pos, damage);
        }

        public void ShowPlayerCrtDamageText(Vector3 pos, string damage)
        {
            ShowText("PlayerCrtDamage", pos, damage);
        }

        public void ShowSkillDamage(Vector3 pos, string damage, string skillName)
        {
            ShowText("SkillDamage", pos, damage, skillName);
        }

        public void ShowSkillCrtDamage(Vector3 pos, string damage, string skillName)
        {
            ShowText("SkillCrtDamage", pos, damage, skillName);
        }

        public void ShowPlayerSkillName(Vector3 pos, string skillName)
        {
            ShowText("SkillName", pos, skillName);
        }

        public void ShowPlayerCure(Vector3 pos, string cure)
        {
            ShowText("Cure", pos, cure);
        }

        public void ShowPlayerMiss(Vector3 pos)
        {
            // Miss, Invincible and Revive pass an empty first string and no second string, so the
            // prefab's own look carries the message.
            ShowText("Miss", pos, string.Empty);
        }

        public void ShowInvincible(Vector3 pos)
        {
            ShowText("Invincible", pos, string.Empty);
        }

        public void ShowRevive(Vector3 pos)
        {
            ShowText("Revive", pos, string.Empty);
        }

        public void ShowPlayerHold(Vector3 pos, string time)
        {
            ShowText("Hold", pos, time);
        }

        public void ShowPlayerParry(Vector3 pos, long value)
        {
            // Numbers are turned into text with the default ToString, with no grouping or
            // abbreviation.
            ShowText("Parry", pos, value.ToString());
        }

        public void ShowPlayerFireDamage(Vector3 pos, long damage)
        {
            ShowText("FireDamage", pos, damage.ToString());
        }

        public void ShowPlayerOffsetDamage(Vector3 pos, long damage)
        {
            ShowText("OffsetDamage", pos, damage.ToString());
        }

        public void RecycleDamageText(Transform textTransform)
        {
            // Must receive a transform spawned from this pool.
            _damageTextPool.Despawn(textTransform);
        }
    }
}
