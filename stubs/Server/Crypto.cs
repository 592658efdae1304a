// Stand-in for the game servers' side of the client's RSAControl and HmacSha1Sign: the private key of server-key.xml beside it.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public class Crypto
    {
        private readonly RSA _rsa = RSA.Create();
        private readonly RSAParameters _key;

        public Crypto(string privateKeyXml)
        {
            _rsa.FromXmlString(privateKeyXml);
            _key = _rsa.ExportParameters(true);
        }

        // Opens what the client's RSAControl.Encrypt made: PKCS#1 v1.5 blocks under the public key, base64.
        public string Decrypt(string base64)
        {
            var data = Convert.FromBase64String(base64);
            var size = _key.Modulus.Length;
            var plain = new List<byte>();
            for (var offset = 0; offset < data.Length; offset += size)
            {
                plain.AddRange(_rsa.Decrypt(data.AsSpan(offset, Math.Min(size, data.Length - offset)).ToArray(), RSAEncryptionPadding.Pkcs1));
            }
            return Encoding.UTF8.GetString(plain.ToArray());
        }

        // What the client's RSAControl.Decrypt opens with the public key: blocks 00 01 FF..FF 00 data, raised to the private exponent.
        public string Encrypt(string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            var size = _key.Modulus.Length;
            var modulus = ToNumber(_key.Modulus);
            var exponent = ToNumber(_key.D);
            var result = new List<byte>();
            for (var offset = 0; offset < data.Length; offset += size - 11)
            {
                var length = Math.Min(size - 11, data.Length - offset);
                var block = new byte[size];
                block[1] = 1;
                for (var i = 2; i < size - length - 1; i++) block[i] = 0xFF;
                Buffer.BlockCopy(data, offset, block, size - length, length);
                result.AddRange(BigInteger.ModPow(ToNumber(block), exponent, modulus).ToByteArray(true, true).PadLeft(size));
            }
            return Convert.ToBase64String(result.ToArray());
        }

        // As the client's UseJsonData.HmacSha1Sign: lower-case hex of HMAC-SHA1 keyed with the secret.
        public static string Sign(string secret, string text)
        {
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret)))
            {
                return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
            }
        }

        private static BigInteger ToNumber(byte[] bigEndian)
        {
            return new BigInteger(bigEndian, true, true);
        }
    }

    internal static class ByteArrayExtensions
    {
        public static byte[] PadLeft(this byte[] bytes, int size)
        {
            var padded = new byte[size];
            Buffer.BlockCopy(bytes, 0, padded, size - bytes.Length, bytes.Length);
            return padded;
        }
    }
}
