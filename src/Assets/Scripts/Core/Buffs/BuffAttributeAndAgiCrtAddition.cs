/*
 * Timed buff that applies three effects at once: a CombatAttribute, an agility addition and a
 * critical addition. RecycleBuff undoes each add from ActiveBuff by removing the same stored
 * value, then recycles the attribute and clears the field; Recycle returns the buff to the
 * BuffPool.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    public class BuffAttributeAndAgiCrtAddition : BaseAttributeBuff
    {
        private ObscuredFloat _agiAddition;
        private ObscuredFloat _crtAddition;

        /// <summary>
        /// Sets duration and attribute through the two-argument Init, then the two amounts. These
        /// must not change while the buff is active, or its removal would not cancel its addition.
        /// </summary>
        public void Init(float duration, CombatAttribute attribute, float agiAddtion, float crtAddition)
        {
            Init(duration, attribute);
            _agiAddition = agiAddtion;
            _crtAddition = crtAddition;
        }

        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddAttribute(Attribute);
            buffContainer.AddAgiAddition(_agiAddition);
            buffContainer.AddCrtAddtion(_crtAddition);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveAttribute(Attribute);
            buffContainer.RemoveAgiAddition(_agiAddition);
            buffContainer.RemoveCrtAddtion(_crtAddition);
            Attribute.Recycle();
            Attribute = null;
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleAttAgiCrtAddBuff(this);
        }
    }
}
