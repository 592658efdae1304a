namespace Assets.Scripts.Core.Guild
{
    public enum GuildSkillType
    {
        AddAllPlayerCriticalDefence = 1, //全体成员增加暴躁
        AddAllPlayerAgi = 2, //全体成员增加闪躲
        AddAllPlayerDex = 3, //全体成员增加命中
        AddAllPlayerCritical = 4, //全体成员增加暴击

        /// <summary>
        /// Class-specific skills use the tens digit for the stat and the units digit for the class:
        /// 1 Warrior, 2 Wizard, 3 Hunter.
        /// </summary>
        AddWarriarHp = 11, //战士血量增加
        AddWizardHp = 12, //法师血量增加
        AddHunterHp = 13, //猎人血量增加

        AddWarriarDefence = 21, //战士防御增加
        AddWizardDefence = 22, //法师防御增加
        AddHunterDefence = 23, //猎人防御增加


        AddWarriarAttack = 31, //战士攻击增加
        AddWizardAttack = 32, //法师攻击增加
        AddHunterAttack = 33, //猎人攻击增加
    }
}
