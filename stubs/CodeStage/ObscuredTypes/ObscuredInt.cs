// Stand-in for CodeStage.AntiCheat's ObscuredInt (Anti-Cheat Toolkit): an int kept in memory XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private static int cryptoKey = 444444;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private int currentCryptoKey;
        /// <summary>
        /// Unlike ACTk's, no fake value is kept, so its cheating detector never fires.
        /// </summary>
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value ^ currentCryptoKey;
        }

        // Key for values made from now on; existing values keep the key they were made with.
        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

        public int GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
        public static ObscuredInt operator ++(ObscuredInt input) { return input.GetDecrypted() + 1; }
        public static ObscuredInt operator --(ObscuredInt input) { return input.GetDecrypted() - 1; }

        public override bool Equals(object obj) { return obj is ObscuredInt && GetDecrypted().Equals(((ObscuredInt)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
