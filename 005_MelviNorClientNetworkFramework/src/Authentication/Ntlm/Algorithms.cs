using System;
using System.Security.Cryptography;
using System.Text;

namespace MelviNor.Client.NetworkFramework.Authentication.Ntlm
{
    /// <summary>
    /// Byte helpers of the NTLM code (also used by the proxy's Digest authentication), and MD4,
    /// which the framework does not provide and the NT password hash needs.
    /// </summary>
    public static class Algorithms
    {
        /// <summary>
        /// One generator is shared by every nonce call, and nonce locks on it so that concurrent
        /// callers never use it at the same time.
        /// </summary>
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        /// <summary>
        /// Lower-case hex of the bytes, e.g. { 0x0A, 0xFF } gives "0aff".
        /// </summary>
        public static string bytesToString(byte[] bytes)
        {
            // Two hex digits per byte, so an empty array gives an empty string.
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The given number of cryptographically random bytes.
        /// </summary>
        public static byte[] nonce(int length)
        {
            // A length of 0 gives an empty array, and a negative length throws.
            byte[] bytes = new byte[length];
            lock (random)
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// The data parts are hashed as one message, so hmacMd5(k, a, b) equals the HMAC of a
        /// followed by b.
        /// </summary>
        internal static byte[] hmacMd5(byte[] key, params byte[][] data)
        {
            using (var hmac = new HMACMD5(key))
            {
                return hmac.ComputeHash(concat(data));
            }
        }

        /// <summary>
        /// Joins the parts in order. No parts give an empty array, and a null part throws.
        /// </summary>
        internal static byte[] concat(params byte[][] parts)
        {
            int length = 0;
            foreach (var part in parts)
            {
                length += part.Length;
            }
            byte[] result = new byte[length];
            int offset = 0;
            foreach (var part in parts)
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

        /// <summary>
        /// MD4 (RFC 1320).
        /// </summary>
        internal static byte[] md4(byte[] input)
        {
            long bitLength = (long)input.Length * 8;
            // Makes room for the input, the 0x80 byte and the 8-byte bit length, rounded up to
            // whole 64-byte blocks: 0 and 55 bytes give 64, 56 bytes give 128.
            int paddedLength = ((input.Length + 8) / 64 + 1) * 64;
            byte[] message = new byte[paddedLength];
            Buffer.BlockCopy(input, 0, message, 0, input.Length);
            message[input.Length] = 0x80;
            for (int i = 0; i < 8; i++)
            {
                // The bit length fills the last 8 bytes, lowest byte first.
                message[paddedLength - 8 + i] = (byte)(bitLength >> (8 * i));
            }

            uint a = 0x67452301, b = 0xefcdab89, c = 0x98badcfe, d = 0x10325476;
            uint[] x = new uint[16];
            for (int block = 0; block < paddedLength; block += 64)
            {
                for (int i = 0; i < 16; i++)
                {
                    x[i] = BitConverter.ToUInt32(message, block + i * 4);
                }
                uint aa = a, bb = b, cc = c, dd = d;

                int[] s1 = { 3, 7, 11, 19 };
                for (int i = 0; i < 16; i++)
                {
                    uint t = a + ((b & c) | (~b & d)) + x[i];
                    // Rotating the names makes each step's result the next step's b. After 16
                    // steps, a multiple of 4, a to d are back in their own roles.
                    a = d; d = c; c = b; b = rotl(t, s1[i % 4]);
                }
                int[] s2 = { 3, 5, 9, 13 };
                for (int i = 0; i < 16; i++)
                {
                    // Round 2 reads the words column by column: i = 0, 1, 2, 3, 4 gives k = 0, 4,
                    // 8, 12, 1.
                    int k = (i % 4) * 4 + i / 4;
                    uint t = a + ((b & c) | (b & d) | (c & d)) + x[k] + 0x5a827999;
                    a = d; d = c; c = b; b = rotl(t, s2[i % 4]);
                }
                int[] s3 = { 3, 9, 11, 15 };
                int[] order3 = { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };
                for (int i = 0; i < 16; i++)
                {
                    uint t = a + (b ^ c ^ d) + x[order3[i]] + 0x6ed9eba1;
                    a = d; d = c; c = b; b = rotl(t, s3[i % 4]);
                }

                // Each block's result is added to the state from before that block.
                a += aa; b += bb; c += cc; d += dd;
            }

            return concat(BitConverter.GetBytes(a), BitConverter.GetBytes(b), BitConverter.GetBytes(c), BitConverter.GetBytes(d));
        }

        private static uint rotl(uint value, int bits)
        {
            // bits is always between 3 and 19 here.
            return (value << bits) | (value >> (32 - bits));
        }
    }
}
