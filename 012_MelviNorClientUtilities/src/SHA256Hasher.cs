using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MelviNor.Client.Utilities
{
    public static class SHA256Hasher
    {
        public static byte[] Hash(byte[] original)
        {
            // A new hasher is created on every call and not disposed.
            SHA256Managed sha256 = new SHA256Managed();
            return sha256.ComputeHash(original);
        }

        public static string HashToString(string text, string salt = null, int maxLength = 0)
        {
            // Zero means no truncation; negative lengths are rejected.
            if (maxLength < 0) throw new ArgumentException();

            // A null salt is the same as no salt, so "ab" with salt "c" hashes the same as "abc"
            // with none.
            var textToTransform = string.Concat(text, salt != null ? salt : "");
            var encoded = Convert.ToBase64String(Hash(Encoding.UTF8.GetBytes(textToTransform)));

            return maxLength > 0
                   ? encoded.Substring(0, maxLength)
                   : encoded;
        }
    }
}
