using System;
using System.Linq;
using Microsoft.Win32;

namespace MelviNor.Client.Utilities
{
    public static class GetRegValues
    {
        public static string GetRegValueString(string regdir, string regkey)
        {
            String key1 = regdir;
            String key2 = regkey;

            try
            {
                RegistryKey rk1 = Registry.CurrentUser.OpenSubKey(key1);
                // A missing key makes OpenSubKey return null, and the NullReferenceException here
                // is what produces the empty-string result.
                String key3 = (String)rk1.GetValue(key2);
                rk1.Close();
                return key3;
            }
            catch (NullReferenceException)
            {
                // Callers get an empty string for a missing key, unlike the LocalMachine variant,
                // which returns null.
                return "";
            }
        }

        public static int GetRegValueDWORD(string regdir, string regkey)
        {
            String key1 = regdir;
            try
            {
                RegistryKey rk1 = Registry.CurrentUser.OpenSubKey(key1);
                // A missing value unboxes null and throws NullReferenceException, which yields 0;
                // a value of another type throws InvalidCastException, which is not caught.
                int key3 = (int)rk1.GetValue(regkey);
                rk1.Close();
                return key3;
            }
            catch (NullReferenceException)
            {
                return 0;
            }
        }

        public static void SetRegValueDWORD(string regdir, string regkey, int value)
        {
            String key1 = regdir;
            String key2 = regkey;

            try
            {
                // The key is opened writable, and any resulting exception
                // is swallowed.
                RegistryKey rk1 = Registry.CurrentUser.OpenSubKey(key1, true);
                rk1.SetValue(key2, value);
                rk1.Close();
            }
            catch (Exception)
            {
            }
        }

        public static string GetRegValueStringLM(string regdir, string regkey)
        {
            String key1 = regdir;
            String key2 = regkey;

            try
            {
                RegistryKey rk1 = Registry.LocalMachine.OpenSubKey(key1);
                String key3 = (String)rk1.GetValue(key2);
                rk1.Close();
                return key3;
            }
            catch (NullReferenceException)
            {
                // Missing keys give null here rather than an empty string.
                return null;
            }
        }

        /// <summary>
        /// Returns the name and value of all values (similar to REG file containing only values)
        /// for a given registry key (anything below HKEY_CURRENT_USER)
        /// </summary>
        public static String GetRegValuesCU(string regkey)
        {
            String key = regkey;
            // The result always starts with the bracketed key line, even if the key cannot be
            // read.
            String Result = "[" + key + "]\n"; //make a display line as if read from the registry

            try
            {
                RegistryKey RK = Registry.CurrentUser.OpenSubKey(key);

                foreach (String s in RK.GetValueNames())
                {
                    Result = Result + s + "=";
                    // Register-Wert des aktuellen Registry Keys anhängen
                    Object O = RK.GetValue(s, 2);
                    // Binary and multi-string values print as their type name through ToString.
                    Result = Result + O.ToString() + "\n";

                }
                RK.Close();
            }
            catch (Exception) //Can not read Registry-Key for some reason
            {

            }

            // On failure the lines collected before the exception are kept, so the output may be
            // partial.
            return Result;
        }

        /// <summary>
        /// Returns the name and value of all values (similar to REG file containing only values)
        /// for a given registry key (anything below HKEY_LOCAL_MACHINE)
        /// </summary>
        public static String GetRegValuesLM(string regkey)
        {
            String key = regkey;
            String Result = "[" + key + "]\n"; //make a display line as if read from the registry

            try
            {

                RegistryKey RK = Registry.LocalMachine.OpenSubKey(key);

                foreach (String s in RK.GetValueNames())
                {
                    Result = Result + s + "=";
                    // Register-Wert des aktuellen Registry Keys anhängen
                    Object O = RK.GetValue(s, 2);
                    Result = Result + O.ToString() + "\n";

                }
                RK.Close();
            }
            catch (Exception) //Can not read Registry-Key for some reason
            {

            }

            return Result;
        }
    }
}
