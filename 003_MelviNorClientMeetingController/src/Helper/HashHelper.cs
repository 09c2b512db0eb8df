/*
 * Computes and checks HMAC-SHA1 codes over byte arrays: ComputeHmac returns the 20-byte code for a
 * key and packet, and VerifyHash recomputes it for a buffer and compares it with a supplied code.
 */
using System.Security.Cryptography;

namespace MelviNor.Client.MeetingController.Helper
{
    /// <summary>
    /// 哈希加密类
    /// </summary>
    internal static class HashHelper
    {
        /// <summary>
        /// 对数组进行HMAC哈希加密
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="packet">数组</param>
        /// <returns>加密后的数组</returns>
        public static byte[] ComputeHmac(byte[] key, byte[] packet)
        {
            HMACSHA1 hmac = new HMACSHA1(key);
            return hmac.ComputeHash(packet);
        }

        /// <summary>
        /// 验证HMAC哈希验证码
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="unhashBuffer">原始数组</param>
        /// <param name="hmacBuffer">加密后的数组</param>
        /// <returns>验证结果</returns>
        public static bool VerifyHash(byte[] key, byte[] unhashBuffer, byte[] hmacBuffer)
        {
            HMACSHA1 hmac = new HMACSHA1(key);
            var buffer = hmac.ComputeHash(unhashBuffer);
            if (buffer.Length != hmacBuffer.Length)
            {
                return false;
            }
            int diff = 0;
            for (int i = 0; i < hmacBuffer.Length; i++)
            {
                // Each differing byte leaves a set bit in diff, and the loop visits every byte
                // without stopping early, so one mismatch anywhere makes the result false.
                diff |= buffer[i] ^ hmacBuffer[i];
            }
            return diff == 0;
        }
    }
}
