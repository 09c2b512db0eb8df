/*
 * Encrypts and decrypts byte arrays with AES-256, using a key derived by Rfc2898DeriveBytes from
 * the configured Key setting and a salt built from the machine name. Because the salt comes from
 * Environment.MachineName, data decrypts only where both the machine name and the setting match
 * the encrypting side. Encrypt prepends a random 16-byte IV to the ciphertext, and Decrypt splits
 * it off again. Both directions run through Crypt.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Security.EncryptionTools
{
    static class Encryption
    {
        internal static byte[] Encrypt(byte[] data)
        {
            // Rfc2898DeriveBytes rejects salts shorter than 8 bytes, so short names are padded,
            // e.g. "PC1" becomes "xxxxxPC1".
            string saltString = Environment.MachineName.PadLeft(8, 'x');
            string password = NamedPipes.Properties.Settings.Default.Key;

            var saltBytes = Encoding.UTF8.GetBytes(saltString);
            var rfc2898 = new Rfc2898DeriveBytes(password, saltBytes);
            // A fresh IV for each message travels in front of the ciphertext.
            var iv = new byte[128 / 8];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(iv);
            }
            // Output layout is 16 IV bytes followed by the ciphertext. The 32-byte derived key
            // selects AES-256.
            return iv.Concat(Encrypt(data, rfc2898.GetBytes(256 / 8), iv)).ToArray();
        }


        private static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (AesManaged aesm = new AesManaged())
            {
                aesm.Key = key;
                aesm.IV = iv;
                using (ICryptoTransform crypter = aesm.CreateEncryptor())
                {
                    return Crypt(data, crypter);
                }
            }
        }

        private static byte[] Crypt(byte[] data, ICryptoTransform crypter)
        {
            // The array is read only after cryptStream is disposed, because disposal writes the
            // final padded block.
            var memoryStream = new MemoryStream();
            using (Stream cryptStream = new CryptoStream(memoryStream, crypter, CryptoStreamMode.Write))
            {
                cryptStream.Write(data, 0, data.Length);
            }
            return memoryStream.ToArray();
        }

        internal static byte[] Decrypt(byte[] data)
        {
            // Stays empty if key derivation, IV parsing or decryption throws.
            byte[] retval = new byte[0];
            try
            {
                string saltString = Environment.MachineName.PadLeft(8, 'x');
                string password = NamedPipes.Properties.Settings.Default.Key;

                var saltBytes = Encoding.UTF8.GetBytes(saltString);
                var rfc2898 = new Rfc2898DeriveBytes(password, saltBytes);
                // The first 16 bytes are the IV and the rest is ciphertext. Input shorter than 16
                // bytes yields an invalid IV and an empty result.
                retval = Decrypt(data.Skip(128 / 8).ToArray(), rfc2898.GetBytes(256 / 8), data.Take(128 / 8).ToArray());
            }
            catch { }
            return retval;
        }

        internal static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (AesManaged aesm = new AesManaged())
            {
                aesm.Key = key;
                aesm.IV = iv;
                using (ICryptoTransform crypter = aesm.CreateDecryptor())
                {
                    return Crypt(data, crypter);
                }
            }
        }
    }
}
