// Stand-in for CodeStage.AntiCheat's ObscuredByte (Anti-Cheat Toolkit): a byte kept in memory XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredByte
    {
        private static byte cryptoKey = 244;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private byte currentCryptoKey;
        /// <summary>
        /// No fake value for ACTk's cheating detector, and no SetNewCryptoKey.
        /// </summary>
        private byte hiddenValue;

        private ObscuredByte(byte value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = (byte)(value ^ currentCryptoKey);
        }

        private byte GetDecrypted() { return (byte)(hiddenValue ^ currentCryptoKey); }

        public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }
        public static implicit operator byte(ObscuredByte value) { return value.GetDecrypted(); }

        public override bool Equals(object obj) { return obj is ObscuredByte && GetDecrypted().Equals(((ObscuredByte)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
