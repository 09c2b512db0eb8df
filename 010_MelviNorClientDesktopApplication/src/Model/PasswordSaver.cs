using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Keeps the login password in the user settings, encrypted: AES with a key made for each
    /// saved password. The key is itself protected for the current Windows user (DPAPI) and kept
    /// beside the encrypted password and the IV, each under the setting name it is given. The
    /// settings are written to disk by their owner. Encrypt and Decrypt give the same three parts
    /// to a store of another kind (the proxy password of LocalConfig).
    /// </summary>
    public class PasswordSaver
    {
        private readonly ApplicationSettingsBase settings;
        private readonly string passwordPropertyName;
        private readonly string baseKeyPropertyName;
        private readonly string ivPropertyName;

        public PasswordSaver(ApplicationSettingsBase settings, string passwordPropertyName, string baseKeyPropertyName, string ivPropertyName)
        {
            this.settings = settings;
            this.passwordPropertyName = passwordPropertyName;
            this.baseKeyPropertyName = baseKeyPropertyName;
            this.ivPropertyName = ivPropertyName;
        }

        public void Save(string password)
        {
            string[] saved = Encrypt(password);
            settings[passwordPropertyName] = saved[0];
            settings[baseKeyPropertyName] = saved[1];
            settings[ivPropertyName] = saved[2];
        }

        /// <summary>
        /// The encrypted password, its protected key and the IV, in that order.
        /// </summary>
        public static string[] Encrypt(string password)
        {
            using (var aes = Aes.Create())
            {
                aes.GenerateKey();
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(password ?? string.Empty);
                byte[] encrypted;
                using (var encryptor = aes.CreateEncryptor())
                {
                    encrypted = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }

                return new[] { Convert.ToBase64String(encrypted), Convert.ToBase64String(ProtectedData.Protect(aes.Key, null, DataProtectionScope.CurrentUser)), Convert.ToBase64String(aes.IV) };
            }
        }

        /// <summary>
        /// The saved password; empty when none is saved or it cannot be read back (for another
        /// Windows user, say).
        /// </summary>
        public string Load()
        {
            return Decrypt(settings[passwordPropertyName] as string, settings[baseKeyPropertyName] as string, settings[ivPropertyName] as string);
        }

        /// <summary>
        /// The password of Encrypt's three parts; empty as Load's.
        /// </summary>
        public static string Decrypt(string encrypted, string baseKey, string iv)
        {
            if (string.IsNullOrEmpty(encrypted) || string.IsNullOrEmpty(baseKey) || string.IsNullOrEmpty(iv))
            {
                return string.Empty;
            }

            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = ProtectedData.Unprotect(Convert.FromBase64String(baseKey), null, DataProtectionScope.CurrentUser);
                    aes.IV = Convert.FromBase64String(iv);
                    byte[] cipher = Convert.FromBase64String(encrypted);
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                    }
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                App.logger.Warn("The saved password cannot be read", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Forgets the password together with its key and IV.
        /// </summary>
        public void Clear()
        {
            ClearPasswordSetting();
            settings[baseKeyPropertyName] = string.Empty;
            settings[ivPropertyName] = string.Empty;
        }

        /// <summary>
        /// Forgets only the encrypted password.
        /// </summary>
        public void ClearPasswordSetting()
        {
            settings[passwordPropertyName] = string.Empty;
        }
    }
}
