/*
 * Encrypts and decrypts data with AES-128 in CBC mode with PKCS7 padding. The file, stream and
 * byte-array overloads write a fresh random IV as the first 16 bytes ahead of the ciphertext, and
 * the Decrypt overloads read that prefix back. Keys for these come from a password padded to 16
 * bytes, a base64 string or a Guid. The string methods instead derive both the key and the IV from
 * strings through PBKDF2 with a salt, require ASCII text, and produce standard base64 or
 * base64url.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace MelviNor.Utilities
{
    /// <summary>
    /// AES暗号化のユーティリティです
    /// </summary>
    public class AesEncryption
    {
        /// <summary>
        /// 指定したファイルを暗号化して別ファイルもしくは元ファイルに出力します。
        /// </summary>
        /// <param name="sourcePath">暗号化するファイルパス</param>
        /// <param name="targetPath">暗号化して出力するファイルパス</param>
        /// <param name="password">暗号化に使用するパスワード（{@link PasswordToBytes} で16バイトにして使用します）</param>
        public static void Encrypt(string sourcePath, string targetPath, string password) {
            // PasswordToBytes always returns 16 bytes, which matches KeySize 128.
            var aesProvider = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = PasswordToBytes(password)
            };
            // A new random IV is made on each call and must travel with the ciphertext for
            // decryption.
            aesProvider.GenerateIV();
            var iv = aesProvider.IV;
            var transform = aesProvider.CreateEncryptor();
            IOHelper.TryCreateDirectory(Path.GetDirectoryName(targetPath), 3);
            using (var output = new FileStream(targetPath, FileMode.Create, FileAccess.Write))
            using (var input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read)) {
                // The IV is written before output is wrapped, so it stays unencrypted and the file
                // layout is IV (16 bytes) followed by the ciphertext.
                output.Write(iv, 0, iv.Length);
                using (var cs = new CryptoStream(output, transform, CryptoStreamMode.Write)) {
                    input.CopyTo(cs);
                    // FlushFinalBlock writes the last padded block. Disposing the CryptoStream
                    // then also closes output.
                    cs.FlushFinalBlock();
                }
            }
            transform.Dispose();
        }

        /// <summary>
        /// 指定したストリームを指定した形式で暗号化して別ファイルに出力します。
        /// </summary>
        /// <param name="encryptor">カーソグラフィー</param>
        /// <param name="iv">暗号初期化ベクトル</param>
        /// <param name="sourceStream">暗号化するソースストリーム</param>
        /// <param name="targetPath">暗号化して出力するファイルパス</param>
        public static void Encrypt(ICryptoTransform encryptor, byte[] iv, Stream sourceStream, string targetPath) {
            IOHelper.TryCreateDirectory(Path.GetDirectoryName(targetPath), 3);
            // The ciphertext goes to a ".tmp" sibling first, so targetPath is only replaced once
            // the whole file has been written.
            string tmpfile = targetPath + ".tmp";
            using (var output = new FileStream(tmpfile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // The caller's iv is stored as the prefix, so it must be the one the encryptor was
                // created with, or decryption from this file fails.
                output.Write(iv, 0, iv.Length);
                using (var cs = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                {
                    // Rewinding makes the whole stream get encrypted regardless of earlier reads;
                    // it requires a seekable stream, and a non-seekable one throws
                    // NotSupportedException.
                    sourceStream.Position = 0;
                    sourceStream.CopyTo(cs);
                    cs.FlushFinalBlock();
                }
            }
            try
            {
                // File.Move throws IOException when the destination already exists, so the handler
                // deletes the old target and moves again.
                File.Move(tmpfile, targetPath);
            }
            catch (System.IO.IOException)
            {
                File.Delete(targetPath);
                File.Move(tmpfile, targetPath);
            }
        }

        /// <summary>
        /// Encrypt a stream.
        /// </summary>
        /// <param name="sourceStream">暗号化するソースストリーム</param>
        /// <param name="encryptionKey">暗号鍵（base64形式）</param>
        /// <returns>暗号化ファイル（先頭16byteにはIVを含む）</returns>
        public static byte[] Encrypt(Stream sourceStream, string encryptionKey)
        {
            var aesProvider = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = Convert.FromBase64String(encryptionKey)
            };
            aesProvider.GenerateIV();

            using (var safeOutput = new MemoryStream())
            {
                safeOutput.Write(aesProvider.IV, 0, aesProvider.IV.Length);
                using (var transform = aesProvider.CreateEncryptor(aesProvider.Key, aesProvider.IV))
                using (var cs = new CryptoStream(safeOutput, transform, CryptoStreamMode.Write))
                {
                    sourceStream.Position = 0;
                    sourceStream.CopyTo(cs);
                    cs.FlushFinalBlock();
                }
                // ToArray still works after the CryptoStream closed the MemoryStream. A 20-byte
                // input pads to 32 bytes, so the result is 16 + 32 = 48 bytes.
                return safeOutput.ToArray();
            }
        }

        /// <summary>
        /// Encrypt a stream.
        /// </summary>
        /// <param name="sourceStream">暗号化するソースストリーム</param>
        /// <param name="encryptionKey">暗号鍵（GUID形式）</param>
        /// <returns>暗号化ファイル（先頭16byteにはIVを含む）</returns>
        public static byte[] Encrypt(Stream sourceStream, Guid encryptionKey)
        {
            var aesProvider = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = encryptionKey.ToByteArray()
            };
            aesProvider.GenerateIV();

            using (var safeOutput = new MemoryStream())
            {
                safeOutput.Write(aesProvider.IV, 0, aesProvider.IV.Length);
                using (var transform = aesProvider.CreateEncryptor(aesProvider.Key, aesProvider.IV))
                using (var cs = new CryptoStream(safeOutput, transform, CryptoStreamMode.Write))
                {
                    sourceStream.Position = 0;
                    sourceStream.CopyTo(cs);
                    cs.FlushFinalBlock();
                }
                return safeOutput.ToArray();
            }
        }

        /// <summary>
        /// Decrypt a byte array.
        /// </summary>
        /// <param name="source">暗号化データ（先頭16byteにはIVを含む）</param>
        /// <param name="encryptionKey">暗号鍵（base64形式）</param>
        /// <returns>暗号化前のデータ</returns>
        public static byte[] Decrypt(byte[] source, string encryptionKey)
        {
            var aesProvider = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = Convert.FromBase64String(encryptionKey)
            };

            var encrypted = new MemoryStream(source);
            var iv = new byte[16];
            // After this read the stream position is 16, so only the remaining bytes are fed to
            // the decryptor as ciphertext.
            encrypted.Read(iv, 0, 16);
            var decrypted = new MemoryStream();

            using (var transform = aesProvider.CreateDecryptor(aesProvider.Key, iv))
            using (var cs = new CryptoStream(decrypted, transform, CryptoStreamMode.Write))
            {
                encrypted.CopyTo(cs);
                // Removing the PKCS7 padding here fails with CryptographicException when the key
                // or data does not match.
                cs.FlushFinalBlock();
            }
            return decrypted.ToArray();
        }

        /// <summary>
        /// Decrypt a byte array.
        /// </summary>
        /// <param name="source">暗号化データ</param>
        /// <param name="encryptionKey">暗号鍵（GUID形式）と初期化ベクトル</param>
        /// <returns>暗号化前のデータ</returns>
        public static byte[] Decrypt(byte[] source, Guid encryptionKey)
        {
            var aesProvider = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = encryptionKey.ToByteArray()
            };

            var encrypted = new MemoryStream(source);
            var iv = new byte[16];
            encrypted.Read(iv, 0, 16);
            var decrypted = new MemoryStream();

            using (var transform = aesProvider.CreateDecryptor(aesProvider.Key, iv))
            using (var cs = new CryptoStream(decrypted, transform, CryptoStreamMode.Write))
            {
                encrypted.CopyTo(cs);
                cs.FlushFinalBlock();
            }
            return decrypted.ToArray();
        }

        /// <summary>
        /// パスワードを16バイト配列に変換する
        /// </summary>
        /// <param name="password">変換するパスワード</param>
        /// <returns>16行に満たない場合詰めて返す</returns>
        public static byte[] PasswordToBytes(string password)
        {
            // Each UTF-8 byte fills one slot, so "abc" gives 61 62 63 followed by thirteen zero
            // bytes. Bytes past the 16th are dropped, and a multibyte character uses several
            // slots.
            var passwordBytes = Encoding.UTF8.GetBytes(password);
            var encryptKey = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                if (passwordBytes.Length <= i)
                {
                    // 文字数が足りない場合は0埋めする
                    encryptKey[i] = 0x0;
                    continue;
                }
                encryptKey[i] = passwordBytes[i];
            }
            return encryptKey;
        }

        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        /// <param name="targetString">暗号化対象文字列</param>
        /// <param name="encriptionKey">暗号鍵</param>
        /// <param name="initialVector">初期化ベクトル</param>
        /// <param name="salt">ソルト</param>
        /// <param name="base64Url"><c>false</c>の場合通常のBase64エンコード<c>true</c>の場合Base64URLEncode</param>
        /// <returns>Base64正規化済文字列</returns>
        public static string EncryptionString(string targetString, string encriptionKey, string initialVector, string salt = "", bool base64Url = false)
        {
            // Non-ASCII input is rejected before any key work, so every character becomes exactly
            // one UTF-8 byte.
            if (!AsciiCharOnly(targetString))
            {
                throw new ArgumentException();
            }

            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
            aes.BlockSize = 128;
            aes.KeySize = 128;
            aes.Mode = CipherMode.CBC;
            // The IV and the key are both derived from the given strings with the same salt, so
            // identical inputs always produce identical ciphertext.
            aes.IV = Convert.FromBase64String(CreateRfcKey(initialVector, salt));
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Convert.FromBase64String(CreateRfcKey(encriptionKey, salt));

            string result;
            var plain = Encoding.UTF8.GetBytes(targetString);
            using (var encryptor = aes.CreateEncryptor())
            {
                // The whole plaintext is encrypted in one padded call. A 5-character string
                // becomes one 16-byte block, which is 24 base64 characters ending in "==".
                result = Convert.ToBase64String(
                encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
            if (base64Url)
            {
                // This turns the output into base64url: "ab+/cw==" becomes "ab-_cw".
                result = result.TrimEnd(new char[] { '=' })
                    .Replace('+', '-').Replace('/', '_');
            }
            return result;
        }

        /// <summary>
        /// 文字列を複合化する
        /// </summary>
        /// <param name="targetString">暗号化対象文字列</param>
        /// <param name="encriptionKey">暗号鍵</param>
        /// <param name="initialVector">初期化ベクトル</param>
        /// <param name="salt">ソルト</param>
        /// <param name="base64Url"><c>false</c>の場合通常のBase64エンコード<c>true</c>の場合Base64URLEncode</param>
        /// <returns>Base64正規化済文字列</returns>
        public static string DecryptionString(string targetString, string encriptionKey, string initialVector, string salt = "", bool base64Url = false)
        {
            string result;
            byte[] plain;

            if (base64Url)
            {
                // The dropped '=' padding is restored: a length of 22 gives 22 % 4 = 2, so two '='
                // are added. A length that is a multiple of 4 gets none.
                int mod4 = targetString.Length % 4;
                if (mod4 != 0)
                {
                    mod4 = 4 - mod4;
                }
                targetString = (targetString + new String('=', mod4))
                    .Replace('-', '+').Replace('_', '/');
            }

            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
            aes.BlockSize = 128;
            aes.KeySize = 128;
            aes.IV = Convert.FromBase64String(CreateRfcKey(initialVector, salt));
            aes.Key = Convert.FromBase64String(CreateRfcKey(encriptionKey, salt));
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // Any space is turned back into '+', the character that URL form decoding changes into
            // a space.
            plain = Convert.FromBase64String(targetString.Replace(" ", "+"));

            using (var decryptor = aes.CreateDecryptor())
            {
                // A wrong key, IV or salt usually shows up here as a padding
                // CryptographicException.
                var encryptData = decryptor.TransformFinalBlock(
                      plain, 0, plain.Length);
                result = Encoding.UTF8.GetString(encryptData);
            }

            // The decrypted text must be ASCII-only as well, which mirrors the check made on
            // encryption.
            if (!AsciiCharOnly(result))
            {
                throw new ArgumentException();
            }

            return result;
        }

        /// <summary>
        /// 基本バイト列、ソルトを指定したRFC2898方式の鍵生成方式
        /// </summary>
        /// <param name="baseKey">元となるキー</param>
        /// <param name="salt">ソルト</param>
        /// <returns>生成されたキー(Base64URLエンコード済)</returns>
        private static string CreateRfcKey(string baseKey, string salt = "")
        {
            if (string.IsNullOrEmpty(salt))
            {
                // A null or empty salt is replaced by a fixed salt, so key derivation always gets
                // salt bytes.
                salt = "DEFAULT_SALT_PLACEHOLDER";
            }
            // PBKDF2 with HMAC-SHA1 runs for 16 iterations. A new instance per call means the same
            // baseKey and salt always give the same 16 bytes.
            var rfc = new Rfc2898DeriveBytes(
                baseKey,
                Encoding.UTF8.GetBytes(salt), 16);
            // The result is standard base64, which the callers decode straight back to 16 bytes.
            return Convert.ToBase64String(
                rfc.GetBytes(16));
        }

        /// <summary>
        /// 文字列にUTF-8英数Ascii 文字以外が含まれているかの判定
        /// </summary>
        /// <param name="inText">判定対象の文字列</param>
        /// <returns>指定した文字列がASCII文字のみの場合は<c>true</c></returns>
        public static bool AsciiCharOnly(string inText)
        {
            // 特殊文字および２バイト文字が含まれるかどうか
            var badRegx = new Regex("[^\x00-\x7F]");

            // The C# escapes put the literal characters U+0000 and U+007F into the class, so any
            // character above U+007F matches. An empty string returns true.
            if (badRegx.IsMatch(inText))
            {
                return false;
            }

            return true;
        }
    }
}
