/*
 * Encrypts and decrypts strings with an RSA public key that is read once from build settings as
 * XML and then cached. Encrypt splits the UTF-8 bytes into chunks and joins their PKCS#1 v1.5
 * ciphertexts into one Base64 string. Decrypt undoes server blocks made with the private key by
 * raw modular exponentiation with the public exponent, then strips the type-1 padding. The two
 * private helpers convert between RSA's big-endian byte order and BigInteger's little-endian form.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts.Build;

/// <summary>
/// 登录数据的RSA加解密，公钥来自 BuildSetting。
/// Encrypt：公钥加密(PKCS#1 v1.5，分段)，由服务器用私钥解开；
/// Decrypt：解开服务器用私钥加密(PKCS#1 类型1填充，分段)的数据。
/// </summary>
public static class RSAControl
{
    /// <summary>
    /// Empty until PublicKey is first read; from then on every call reuses the same parameters.
    /// </summary>
    private static RSAParameters? _publicKey;

    private static RSAParameters PublicKey
    {
        get
        {
            if (!_publicKey.HasValue)
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(BuildSetting.Instance.RsaPublicKey);
                    // Passing false exports only the modulus and exponent.
                    _publicKey = rsa.ExportParameters(false);
                }
            }
            return _publicKey.Value;
        }
    }

    public static string Encrypt(string content)
    {
        var data = Encoding.UTF8.GetBytes(content);
        var key = PublicKey;
        // PKCS#1 v1.5 padding takes 11 bytes of each block, so a 256-byte modulus carries at most
        // 245 plaintext bytes per block.
        var blockSize = key.Modulus.Length - 11;
        var result = new List<byte>();
        using (var rsa = new RSACryptoServiceProvider())
        {
            rsa.ImportParameters(key);
            for (var offset = 0; offset < data.Length; offset += blockSize)
            {
                // The last chunk may be shorter: 300 bytes with a 245-byte block give chunks of
                // 245 and 55, and so two 256-byte ciphertext blocks.
                var length = Math.Min(blockSize, data.Length - offset);
                var block = new byte[length];
                Buffer.BlockCopy(data, offset, block, 0, length);
                // False selects PKCS#1 v1.5 padding rather than OAEP.
                result.AddRange(rsa.Encrypt(block, false));
            }
        }
        return Convert.ToBase64String(result.ToArray());
    }

    public static string Decrypt(string content)
    {
        var data = Convert.FromBase64String(content);
        var key = PublicKey;
        var keySize = key.Modulus.Length;
        var modulus = ToBigInteger(key.Modulus);
        var exponent = ToBigInteger(key.Exponent);
        var result = new List<byte>();
        for (var offset = 0; offset < data.Length; offset += keySize)
        {
            var block = new byte[keySize];
            // A short trailing block is copied into a zero-filled buffer of full key size.
            Buffer.BlockCopy(data, offset, block, 0, Math.Min(keySize, data.Length - offset));
            // Computes block^exponent mod modulus, which reverses a private-key operation; ToBytes
            // left-pads to keySize so the leading 00 byte is kept for the check.
            var plain = ToBytes(BigInteger.ModPow(ToBigInteger(block), exponent, modulus), keySize);
            // 00 01 FF..FF 00 数据
            if (plain[0] != 0 || plain[1] != 1)
            {
                throw new CryptographicException("RSA block padding error");
            }
            // Skips the FF run up to the 00 separator; if no separator is found, this block adds
            // nothing.
            var index = 2;
            while (index < plain.Length && plain[index] != 0)
            {
                index++;
            }
            for (var i = index + 1; i < plain.Length; i++)
            {
                result.Add(plain[i]);
            }
        }
        return Encoding.UTF8.GetString(result.ToArray());
    }

    /// <summary>
    /// RSA parameters are unsigned big-endian, while BigInteger reads little-endian two's
    /// complement. Reversing the bytes and adding a zero high byte keeps the value positive: {0x80}
    /// becomes {0x80, 0x00}, which is 128 and not -128.
    /// </summary>
    private static BigInteger ToBigInteger(byte[] bigEndian)
    {
        var little = new byte[bigEndian.Length + 1];
        for (var i = 0; i < bigEndian.Length; i++)
        {
            little[i] = bigEndian[bigEndian.Length - 1 - i];
        }
        return new BigInteger(little);
    }

    /// <summary>
    /// ToByteArray may add a sign byte. Copying only size bytes into the right end drops it and
    /// leaves leading zeros: the value 1 with size 4 gives 00 00 00 01.
    /// </summary>
    private static byte[] ToBytes(BigInteger value, int size)
    {
        var little = value.ToByteArray();
        var bigEndian = new byte[size];
        for (var i = 0; i < size && i < little.Length; i++)
        {
            bigEndian[size - 1 - i] = little[i];
        }
        return bigEndian;
    }
}
