// Stand-in for CodeStage.AntiCheat's ObscuredDouble (Anti-Cheat Toolkit): a double kept in memory through its bit pattern XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDouble
    {
        private static long cryptoKey = 210987L;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private long currentCryptoKey;
        /// <summary>
        /// Unlike ACTk's, no fake value is kept, so its cheating detector never fires.
        /// </summary>
        private long hiddenValue;

        private ObscuredDouble(double value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = BitConverter.DoubleToInt64Bits(value) ^ currentCryptoKey;
        }

        // Key for values made from now on; existing values keep the key they were made with.
        public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; }

        private double GetDecrypted() { return BitConverter.Int64BitsToDouble(hiddenValue ^ currentCryptoKey); }

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.GetDecrypted(); }

        public override bool Equals(object obj) { return obj is ObscuredDouble && GetDecrypted().Equals(((ObscuredDouble)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
