// Stand-in for CodeStage.AntiCheat's ObscuredString (Anti-Cheat Toolkit): a string kept in memory with each char XOR-ed with a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString
    {
        private static string cryptoKey = "4441";

        private readonly string currentCryptoKey;
        private readonly char[] hiddenValue;

        private ObscuredString(string value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Xor(value.ToCharArray(), currentCryptoKey);
        }

        private static char[] Xor(char[] chars, string key)
        {
            var result = new char[chars.Length];
            for (int i = 0; i < chars.Length; i++) result[i] = (char)(chars[i] ^ key[i % key.Length]);
            return result;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.ToString(); }

        /// <summary>
        /// ACTk's also defines == by content; here == between two compares references.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ObscuredString;
            return other != null && ToString() == other.ToString();
        }

        public override int GetHashCode() { return ToString().GetHashCode(); }
        public override string ToString() { return new string(Xor(hiddenValue, currentCryptoKey)); }
    }
}
