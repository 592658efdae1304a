/*
 * Extension methods on string that forward to QualityColor.TransToColor and Util.IsMobilePhone, so
 * callers can write text.TransToColor(quality) or phone.IsMobilePhone().
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Tools;

public static class ExtraString
{
    /// <summary>
    /// 按物品品质给文字上色（富文本）
    /// </summary>
    public static string TransToColor(this string text, ItemQuality quality)
    {
        return QualityColor.TransToColor(text, quality);
    }

    /// <summary>
    /// 是否为手机号
    /// </summary>
    public static bool IsMobilePhone(this string phone)
    {
        return Util.IsMobilePhone(phone);
    }
}
