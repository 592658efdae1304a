/*
 * Holds combat tuning values. Caps and damage bounds are constants, and PvE and PvP damage-rate
 * pairs are chosen by a combat ratio. PvP formula constants are loaded from AttrConstConfig and
 * GameConfigConfig, and item-quality colours are built from EquipmentQualityConfig.
 * PvPSetting.Init and QualityColor.Init must each run after those configs are available and before
 * their fields are read. Until then, PvPSetting fields are zero and the QualityColor dictionaries
 * are null.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using UnityEngine;


namespace Assets.Scripts.Core.Settings
{
    public static class CombatSetting
    {
        public const float MaxDexOrAgi = 0.8f;
        public const float MaxCrtOrCrtDef = 0.99f;
        public const float ConstRate = 0.01f;

        public const float MinDamageRate = 0.8f;
        public const float MaxDamageRate = 1.2f;
        public const float LevelBonus = 0.05f;
        public const float MinLevelBonus = -0.5f;
        public const float MaxLevelBonus = 0.5f;

        private static readonly Vector2 PvEDamageRate = new Vector2(0.05f, 1);

        /// <summary>
        /// Exclusive upper bounds for each PvP band. The last bound is infinity, so every finite
        /// ratio lands in some band.
        /// </summary>
        private static readonly float[] CombatRatios = { 0.5f, 1, 1.5f, float.PositiveInfinity };

        /// <summary>
        /// Indexed in step with CombatRatios, with one pair per band.
        /// </summary>
        private static readonly Vector2[] PvPDamageRate =
        {
            new Vector2(0.05f, 0.5f),
            new Vector2(0.2f, 0.8f),
            new Vector2(0.33f, 1),
            new Vector2(0.5f, 1)
        };

        public static Vector2 GetPvEDamageRate()
        {
            return PvEDamageRate;
        }

        /// <summary>
        /// Walks the thresholds in order and returns the pair for the first one the ratio is below.
        /// For example, 0.3 gives (0.05, 0.5), 0.7 gives (0.2, 0.8), exactly 1 gives (0.33, 1) and
        /// 5 gives (0.5, 1). Negative ratios fall into the first band.
        /// </summary>
        public static Vector2 GetPvPDamageRate(float combatRatio)
        {
            for (int i = 0; i < CombatRatios.Length; i++)
            {
                if (combatRatio < CombatRatios[i])
                {
                    return PvPDamageRate[i];
                }
            }
            // Reached only when no comparison is true, which with this table means a NaN ratio. In
            // that case it returns the PvE pair (0.05, 1).
            return PvEDamageRate;
        }
    }

    /// <summary>
    /// Static PvP constants filled by Init. Each Rate or Value field without Min or Max in its name
    /// holds the span between its Max and Min.
    /// </summary>
    public static class PvPSetting
    {
        public static float OffsetRateMin;
        public static float OffsetRateMax;
        public static float OffsetRate;
        public static float OffsetConst;

        public static float OffsetValueMin;
        public static float OffsetValueMax;
        public static float OffsetValue;
        public static float OffsetValueConst;

        public static float HoldRateMin;
        public static float HoldRateMax;
        public static float HoldRate;
        public static float HoldConst;
        public static float HoldBaseTime;

        public static float HoldTimeConst;
        public static int HoldAdvantage;

        public static float FireRateMin;
        public static float FireRateMax;
        public static float FireRate;
        public static float FireConst;
        public static float FireValueConst;

        public static float ParryRateMin;
        public static float ParryRateMax;
        public static float ParryRate;
        public static float ParryConst;
        public static float ParryValueConst;

        public static float ShieldConst;
        public static float AttackConst1;
        public static float AttackConst2;
        public static float AttackMax;
        public static float AttackMin;

        public static void Init()
        {
            OffsetRateMin = AttrConstConfig.Get(101).Value;
            OffsetRateMax = AttrConstConfig.Get(102).Value;
            // The span is max minus min, so a min of 0.1 and a max of 0.5 give 0.4. If the config
            // puts max below min, the span is negative.
            OffsetRate = OffsetRateMax - OffsetRateMin;
            OffsetConst = AttrConstConfig.Get(103).Value;

            OffsetValueMin = AttrConstConfig.Get(111).Value;
            OffsetValueMax = AttrConstConfig.Get(112).Value;
            OffsetValue = OffsetValueMax - OffsetValueMin;
            OffsetValueConst = AttrConstConfig.Get(113).Value;

            HoldRateMin = AttrConstConfig.Get(201).Value;
            HoldRateMax = AttrConstConfig.Get(202).Value;
            HoldRate = HoldRateMax - HoldRateMin;
            HoldConst = AttrConstConfig.Get(203).Value;
            HoldBaseTime = AttrConstConfig.Get(211).Value;

            HoldTimeConst = AttrConstConfig.Get(213).Value;
            // HoldAdvantage is the one value read from GameConfigConfig, and it is stored as an
            // int.
            HoldAdvantage = GameConfigConfig.Get(1313).Value;

            FireRateMin = AttrConstConfig.Get(301).Value;
            FireRateMax = AttrConstConfig.Get(302).Value;
            FireRate = FireRateMax - FireRateMin;
            FireConst = AttrConstConfig.Get(303).Value;
            FireValueConst = AttrConstConfig.Get(304).Value;

            ParryRateMin = AttrConstConfig.Get(401).Value;
            ParryRateMax = AttrConstConfig.Get(402).Value;
            ParryRate = ParryRateMax - ParryRateMin;
            ParryConst = AttrConstConfig.Get(403).Value;
            ParryValueConst = AttrConstConfig.Get(404).Value;

            ShieldConst = AttrConstConfig.Get(901).Value;
            AttackConst1 = AttrConstConfig.Get(902).Value;
            AttackConst2 = AttrConstConfig.Get(903).Value;
            AttackMax = AttrConstConfig.Get(904).Value;
            AttackMin = AttrConstConfig.Get(905).Value;
        }
    }

    public static class QualityColor
    {
        public static Dictionary<ItemQuality, Color> QualityColors;
        public static Dictionary<ItemQuality, string> ColorCode;
        public static Dictionary<ItemQuality, string> TextColorCode;

        public static void Init()
        {
            // Creates fresh dictionaries on each call, so calling Init again rebuilds them instead
            // of throwing on duplicate keys.
            QualityColors = new Dictionary<ItemQuality, Color>(8);
            ColorCode = new Dictionary<ItemQuality, string>(8);
            TextColorCode = new Dictionary<ItemQuality, string>(8);
            // Every key in the quality config becomes an ItemQuality entry in all three maps. A
            // quality missing from the config makes the getters below throw KeyNotFoundException.
            var enums = EquipmentQualityConfig.GetKeys();
            for (int i = 0; i < enums.Length; i++)
            {
                var idx = (ItemQuality)enums[i];
                // Removes every "0x" so the stored code is bare hex digits; for example,
                // "0xFF8000FF" becomes "FF8000FF".
                ColorCode.Add(idx, EquipmentQualityConfig.Get(enums[i]).ColorStr.Replace("0x", string.Empty));
                // Builds a rich-text template that starts with a space and uses & as the text
                // placeholder, which TransToColor fills in.
                TextColorCode.Add(idx, " <color=#" + ColorCode[idx] + ">&</color>");
                QualityColors.Add(idx, HexToColor(ColorCode[idx]));
            }
        }

        public static Color GetColor(ItemQuality quality)
        {
            return QualityColors[quality];

        }

        public static string GetColorCode(ItemQuality quality)
        {
            return ColorCode[quality];

        }


        public static string TransToColor(string text, ItemQuality quality)
        {
            // Replace scans only the template, so an & inside text is inserted unchanged. The
            // result keeps the template's leading space.
            return TextColorCode[quality].Replace("&", text);
        }

        /// <summary>
        /// Needs at least eight hex digits in RRGGBBAA order. Fewer digits make Substring throw,
        /// and non-hex digits make byte.Parse throw. Each byte is divided by 255, so "FF800080"
        /// gives r 1, g about 0.502, b 0 and a about 0.502.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
