/*
 * Turns counts into display strings: small values as they are, then whole ten-thousands, then
 * hundred-millions and hundred-billions with up to two decimals, each with its GameConst suffix.
 */
using Assets.Scripts.General;

namespace Assets.Scripts.Tools
{
    /// <summary>
    /// 大数字显示：十万以下原样，以上按万、亿、千亿缩写
    /// </summary>
    public static class NumberFormater
    {
        private const long HundredBillion = 100000000000L;

        public static string FormatNumber(long number)
        {
            // The thresholds use the magnitude, but the divisions below keep the sign, so
            // negatives get a minus sign.
            long abs = number < 0 ? -number : number;
            if (abs < GameConst.IntHundredThousand)
            {
                return number.ToString();
            }
            if (abs < GameConst.IntHundredMillion)
            {
                // Integer division truncates, so any remainder below one ten-thousand is dropped.
                return (number / GameConst.IntTenThousand) + GameConst.StringTenThousand;
            }
            if (abs < HundredBillion)
            {
                return (number / (double)GameConst.IntHundredMillion).ToString("0.##") + GameConst.StringHundredMillion;
            }
            // For example, 250000000000 divided by 100000000000 gives 2.5, shown as "2.5" plus the
            // suffix.
            return (number / (double)HundredBillion).ToString("0.##") + GameConst.StringHundredBillion;
        }

        public static string FormatNumber(ulong number)
        {
            return FormatNumber((long)number);
        }
    }
}
