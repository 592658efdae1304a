// Stand-in for CodeStage.AntiCheat's ObscuredFloat (Anti-Cheat Toolkit): a float kept in memory through its bit pattern XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        private static int cryptoKey = 230887;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private int currentCryptoKey;
        /// <summary>
        /// Unlike ACTk's, no fake value is kept, so its cheating detector never fires.
        /// </summary>
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        // Key for values made from now on; existing values keep the key they were made with.
        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

        private float GetDecrypted() { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return input.GetDecrypted() - 1; }

        public override bool Equals(object obj) { return obj is ObscuredFloat && GetDecrypted().Equals(((ObscuredFloat)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
