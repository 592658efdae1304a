// Stand-in for CodeStage.AntiCheat's ObscuredBool (Anti-Cheat Toolkit): a bool kept in memory as a number XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        private const int TrueValue = 213;
        private static byte cryptoKey = 215;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as false.
        private byte currentCryptoKey;
        /// <summary>
        /// No fake value for ACTk's cheating detector, and no SetNewCryptoKey.
        /// </summary>
        private int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = (value ? TrueValue : 181) ^ currentCryptoKey;
        }

        private bool GetDecrypted() { return (hiddenValue ^ currentCryptoKey) == TrueValue; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

        public override bool Equals(object obj) { return obj is ObscuredBool && GetDecrypted() == ((ObscuredBool)obj).GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
