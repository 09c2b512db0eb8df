using MelviNor.Client.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace MelviNor.Client.TOZoomTile.Helper
{
    /// <summary>
    /// 加密Stream的擴充方法(ToDecrypt解密)
    /// </summary>
    static class CryptExtension
    {
        private readonly static AesCryptoServiceProvider aes = new AesCryptoServiceProvider()
        {
            BlockSize = 128,
            KeySize = 128,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7
        };

        public static Stream ToDecrypt( this Stream stream, string password )
        {
            // With no key the stream is returned as is, unread, and treated as plain image data.
            if ( string.IsNullOrEmpty( password ) )
            {
                return stream;
            }

            // The first 16 bytes are the IV and the rest is AES-CBC ciphertext with PKCS7 padding.
            // The key is Base64 and must decode to a valid AES key length.
            var iv = new byte[16];
            stream.Read( iv, 0, 16 );

            var key = Convert.FromBase64String( password );

            var decryptor = aes.CreateDecryptor( key, iv );

            var ms = new MemoryTributary();
            var cs = new CryptoStream( ms, decryptor, CryptoStreamMode.Write );
            stream.CopyTo( cs );
            // FlushFinalBlock removes the padding and mostly throws on a wrong key or damaged data. The
            // callers catch this and produce no image.
            cs.FlushFinalBlock();
            ms.Position = 0;

            return ms;
        }
    }
}
