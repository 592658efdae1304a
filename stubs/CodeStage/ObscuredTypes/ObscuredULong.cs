// Stand-in for CodeStage.AntiCheat's ObscuredULong (Anti-Cheat Toolkit): a ulong kept in memory XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredULong
    {
        private static ulong cryptoKey = 444443UL;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private ulong currentCryptoKey;
        /// <summary>
        /// Unlike ACTk's, no fake value is kept, so its cheating detector never fires.
        /// </summary>
        private ulong hiddenValue;

        private ObscuredULong(ulong value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value ^ currentCryptoKey;
        }

        // Key for values made from now on; existing values keep the key they were made with.
        public static void SetNewCryptoKey(ulong newKey) { cryptoKey = newKey; }

        private ulong GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredULong(ulong value) { return new ObscuredULong(value); }
        public static implicit operator ulong(ObscuredULong value) { return value.GetDecrypted(); }

        public override bool Equals(object obj) { return obj is ObscuredULong && GetDecrypted().Equals(((ObscuredULong)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
