namespace Assets.Scripts.UI.PopUp.Pet
{
    /// <summary>
    /// 分解界面分解的物品类
    /// </summary>
    public enum DecomposeType
    {
        Pet = 1,
        Trump = 2,
        Tittle = 3,
    }
}
