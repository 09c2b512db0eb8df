using System;
using System.IO;
using System.Security.Cryptography;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// AES (CBC, PKCS7) of short strings: UTF-8 text in, Base64 ciphertext out, and back.
    /// </summary>
    public static class AESEncryptor
    {
        /// <summary>
        /// A new random key and IV, both as Base64 text.
        /// </summary>
        public static void GenerateKeys(out string key, out string iv)
        {
            using (Aes aes = Aes.Create())
            {
                // The key has the default size of 256 bits; the IV is one 16-byte block.
                aes.GenerateKey();
                aes.GenerateIV();
                key = Convert.ToBase64String(aes.Key);
                iv = Convert.ToBase64String(aes.IV);
            }
        }

        /// <summary>
        /// Key must be 16, 24 or 32 bytes and iv 16 bytes; CreateEncryptor throws otherwise.
        /// </summary>
        public static string EncryptStringToString_Aes(string plainText, byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            using (var output = new MemoryStream())
            {
                // The writer uses UTF-8 without a BOM. Closing it flushes the final padded block,
                // which must happen before ToArray. Five characters give one 16-byte block, 24
                // Base64 characters.
                using (var cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                using (var writer = new StreamWriter(cryptoStream))
                {
                    writer.Write(plainText);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecryptStringFromString_Aes(string cipherText, byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
            using (var input = new MemoryStream(Convert.FromBase64String(cipherText)))
            using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            using (var reader = new StreamReader(cryptoStream))
            {
                // Text that is not Base64 throws FormatException. A wrong key or IV usually fails
                // the padding check with CryptographicException.
                return reader.ReadToEnd();
            }
        }
    }
}
