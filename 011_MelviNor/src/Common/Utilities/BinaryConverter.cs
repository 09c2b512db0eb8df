/*
 * Converts between byte arrays and hexadecimal text. ToString writes two uppercase hex digits per
 * byte, and ToBytes reverses it by checking the length and each character pair before parsing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MelviNor.Common.Utilities
{
    /// <summary>
    /// バイナリ変換ユーティリティ
    /// </summary>
    public class BinaryConverter
    {
        /// <summary>
        /// バイト配列を文字列に変換する
        /// </summary>
        /// <param name="bytes">変換する対象のバイナリ</param>
        /// <returns>文字列化したバイナリ</returns>
        public static string ToString(byte[] bytes)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                // The "X2" format always gives two uppercase digits, so 0x0A becomes "0A" and the
                // output is exactly twice the array length.
                sb.Append(bytes[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 16進数文字列をバイト配列に変換する
        /// </summary>
        /// <param name="hexString">16進数文字列（2桁ごと） ex. "10" or "102030"</param>
        /// <returns>バイト配列</returns>
        public static byte[] ToBytes(string hexString)
        {
            int len = hexString.Length;
            // Odd lengths are rejected before any parsing, and an empty string yields an empty
            // array.
            if (len % 2 == 1)
            {
                throw new ArgumentException("hexString is odd number.");
            }
            var result = new List<byte>();
            // For "102030" the pairs are "10", "20" and "30", which give bytes 16, 32 and 48.
            for (int i = 0; i < len - 1; i += 2)
            {
                var each = hexString.Substring(i, 2);
                // Bad characters are reported as ArgumentException here rather than reaching
                // Convert.ToByte.
                if (Regex.IsMatch(each, "^[0-9a-fA-F]{2}$"))
                {
                    result.Add(Convert.ToByte(each, 16));
                }
                else
                {
                    throw new ArgumentException("hexString is only allowed [0-9a-fA-F].");
                }
            }
            return result.ToArray();
        }
    }
}
