/*
 * Chooses which tables the exchange shop and the decompose form read.
 */
namespace Assets.Scripts.UI.PopUp.Pet
{
    /// <summary>
    /// 转化商店的类型
    /// </summary>
    public enum DecomposeType
    {
        Pet,
        Trump,
        Tittle
    }
}
