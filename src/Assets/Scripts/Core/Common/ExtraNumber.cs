/*
 * Extension methods that let int and long values call NumberFormater.FormatNumber directly. Each
 * overload only forwards its argument.
 */
using Assets.Scripts.Tools;

public static class ExtraNumber
{
    /// <summary>
    /// 大数字缩写显示（万、亿）
    /// </summary>
    public static string FormatNumber(this int number)
    {
        return NumberFormater.FormatNumber(number);
    }

    /// <summary>
    /// 大数字缩写显示（万、亿）
    /// </summary>
    public static string FormatNumber(this long number)
    {
        return NumberFormater.FormatNumber(number);
    }
}
