/*
 * Wraps AES in AesManaged's default CBC mode with PKCS7 padding for ClientMessage, supplying
 * random 16-byte IVs and encrypting or decrypting whole buffers in memory, with null returned when
 * the key or input is null.
 */
using System.IO;
using System.Security.Cryptography;

namespace MelviNor.Client.MeetingController
{
    static class EncryptionManager
    {
        /// <summary>
        /// A new AesManaged instance creates a random IV when constructed, 16 bytes for AES,
        /// matching the frame's IV field.
        /// </summary>
        public static byte[] GenerateRandomInitialVector()
        {
            var aesManaged = new AesManaged();
            return aesManaged.IV;
        }
        /// <summary>
        /// Padding rounds output up to the next 16-byte block, so a 30-byte plaintext yields 32
        /// bytes and a 32-byte one yields 48; a key that is not 16, 24 or 32 bytes makes the Key
        /// setter throw.
        /// </summary>
        public static byte[] AesEncrypt(byte[] encryptionKey, byte[] iv, byte[] sourceBuffer)
        {
            byte[] encrypttedBuffer = null;

            if (encryptionKey == null || sourceBuffer == null)
                return null;

            var aesManaged = new AesManaged
            {
                Key = encryptionKey,
                IV = iv,
            };

            using (var memory = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memory, aesManaged.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(sourceBuffer, 0, sourceBuffer.Length);
                    // FlushFinalBlock writes the last padded block, so the array read afterwards
                    // holds the full ciphertext.
                    cryptoStream.FlushFinalBlock();

                    encrypttedBuffer = memory.ToArray();
                }
            }

            return encrypttedBuffer;
        }

        public static byte[] AesDecrypt(byte[] key, byte[] iv, byte[] encryptedBuffer)
        {
            byte[] decryptedBuffer = null;

            if (key == null || encryptedBuffer == null)
                return null;

            var aesManaged = new AesManaged
            {
                Key = key,
                IV = iv,
            };

            using (var memory = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memory, aesManaged.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(encryptedBuffer, 0, encryptedBuffer.Length);
                    // Removes the padding and throws CryptographicException when it is invalid,
                    // which a wrong key usually causes; callers receive that exception, not null.
                    cryptoStream.FlushFinalBlock();

                    decryptedBuffer = memory.ToArray();
                }
            }

            return decryptedBuffer;
        }
    }
}
