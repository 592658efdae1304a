namespace Assets.Scripts.Core.Skill
{
    /// <summary>
    /// 麻痹状态.
    /// </summary>
    public class Paralysis : WarriorDizzy
    {
    }
}
