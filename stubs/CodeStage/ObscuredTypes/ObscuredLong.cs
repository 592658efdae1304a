// Stand-in for CodeStage.AntiCheat's ObscuredLong (Anti-Cheat Toolkit): a long kept in memory XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong
    {
        private static long cryptoKey = 444442L;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private long currentCryptoKey;
        /// <summary>
        /// ACTk's keeps a fake value for its cheating detector; this stub has none.
        /// </summary>
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value ^ currentCryptoKey;
        }

        // Key for values made from now on; existing values keep the key they were made with.
        public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; }

        private long GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.GetDecrypted(); }
        // PvPAttribute stores a float product straight into an ObscuredLong: the fraction is dropped.
        public static implicit operator ObscuredLong(float value) { return new ObscuredLong((long)value); }

        public override bool Equals(object obj) { return obj is ObscuredLong && GetDecrypted().Equals(((ObscuredLong)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
