/*
 * Holds two helpers: one destroys every child of a transform, the other tests a string for 11
 * digits that start with 1 and a second digit from 3 to 9.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Assets.Scripts.Tools
{
    /// <summary>
    /// 杂项工具
    /// </summary>
    public static class Util
    {
        private static readonly Regex MobilePhoneRegex = new Regex(@"^1[3-9]\d{9}$");

        /// <summary>
        /// 销毁所有子物体
        /// </summary>
        public static void ClearChild(Transform parent)
        {
            // Object.Destroy takes effect at the end of the frame, so the children stay counted
            // while the loop runs.
            for (int i = parent.childCount - 1; i > -1; i--)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// 是否为手机号（11位，1开头）
        /// </summary>
        public static bool IsMobilePhone(string phone)
        {
            // Null or empty input gives false; surrounding whitespace is trimmed before matching.
            return !string.IsNullOrEmpty(phone) && MobilePhoneRegex.IsMatch(phone.Trim());
        }
    }
}
