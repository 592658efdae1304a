// Stand-in for CodeStage.AntiCheat's ObscuredShort (Anti-Cheat Toolkit): a short kept in memory XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredShort
    {
        private static short cryptoKey = 214;

        // A default (never assigned) value has key 0 and hidden 0, which reads back as 0.
        private short currentCryptoKey;
        /// <summary>
        /// No fake value for ACTk's cheating detector, and no SetNewCryptoKey.
        /// </summary>
        private short hiddenValue;

        private ObscuredShort(short value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = (short)(value ^ currentCryptoKey);
        }

        private short GetDecrypted() { return (short)(hiddenValue ^ currentCryptoKey); }

        public static implicit operator ObscuredShort(short value) { return new ObscuredShort(value); }
        public static implicit operator short(ObscuredShort value) { return value.GetDecrypted(); }

        public override bool Equals(object obj) { return obj is ObscuredShort && GetDecrypted().Equals(((ObscuredShort)obj).GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
