/*
 * Works out which proxy the client should use for a destination. GetProxy asks the system proxy
 * for the URI and, when a proxy is in play, prefers an HTTPS proxy read from the Internet Settings
 * registry keys. GetSecureProxy picks machine or user settings through the policy key,
 * GetSecureProxy4Key parses ProxyServer, and CheckRegistryValue compares a registry value as text.
 * Errors are logged and become null or false instead of exceptions.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.Win32;
using log4net;
using System.Reflection;

namespace MelviNor.Client.Desktop.Application.Helper
{
    public class ProxyHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //Get secure proxy from windows proxy registry settings
        public static Uri GetSecureProxy()
        {
            Uri secureProxy = null;
            try
            {
                // Without this policy key no lookup is attempted and null is returned.
                using (RegistryKey localMachine = Registry.LocalMachine.OpenSubKey(@"Software\Policies\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                {
                    if (localMachine == null)
                    {
                        logger.Error("File not found exception in @LocalMachine>>Internet Settings");
                        return secureProxy;
                    }
                    logger.Debug("GetSecureProxy check ProxySettingsPerUser");
                    bool proxySettingsPerUser = false;
                    try
                    {
                        // A ProxySettingsPerUser value of exactly 0 selects the machine-wide key
                        // below; a missing value or any other value selects the current user's
                        // key.
                        proxySettingsPerUser = CheckRegistryValue(localMachine, "ProxySettingsPerUser", "0");
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("Failed to get proxy Settings per user. {0}", ex.Message);
                        logger.ErrorFormat(ex.StackTrace);
                    }
                    logger.Debug("proxySettingsPerUser is" + proxySettingsPerUser);

                    if (proxySettingsPerUser)
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                        {
                            secureProxy = GetSecureProxy4Key(key);
                        }
                    }
                    else
                    {
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                        {
                            secureProxy = GetSecureProxy4Key(key);
                        }
                    }
                }
                logger.Debug("secureProxy is" + secureProxy?.ToString());
            }
            catch (Exception ex)
            {
                logger.Error("Exception in GetSecureProxy, Message is" + ex.Message);
            }
            return secureProxy;
        }

        //Get https proxy from proxy Key
        private static Uri GetSecureProxy4Key(RegistryKey key)
        {
            Uri secureProxy = null;
            // A missing key throws here; the outer catch in GetSecureProxy logs it and returns
            // null.
            if (key == null)
            {
                throw new FileNotFoundException("Internet Settings");
            }
            // An automatic configuration script means there is no fixed proxy to read, so null is
            // returned.
            if (!string.IsNullOrEmpty(key.GetValue("AutoConfigURL") as string))
            {
                return secureProxy;
            }
            //proxyEnable means it's not auto
            if (CheckRegistryValue(key, "ProxyEnable", "1"))
            {
                string proxyServer = key.GetValue("ProxyServer") as string;
                if (string.IsNullOrEmpty(proxyServer))
                {
                    return null;
                }
                var pServer = proxyServer.Split(';');
                for (int i = 0; i < pServer.Length; i++)
                {
                    string proxyValue = pServer[i];
                    if (proxyValue.StartsWith("https="))
                    {
                        string httpsProxy = proxyValue.Substring(6);
                        // The https proxy is addressed with the http scheme.
                        secureProxy = new Uri("http://" + httpsProxy);
                        break;
                    }
                    //Remove the https check, if we don't specify the https proxy, we should also try the common proxy.
                    if (secureProxy == null && !proxyValue.Contains("="))
                    {
                        secureProxy = new Uri("http://" + proxyValue);
                    }
                }
            }
            return secureProxy;
        }

        //check whether validValue of property is correct
        private static bool CheckRegistryValue(RegistryKey key, string property, string validValue)
        {
            bool hasProxy = false;
            try
            {
                if (key == null)
                {
                    throw new FileNotFoundException(property);
                }
                // Values are compared as strings, so a DWORD 1 matches '1'; a missing value makes
                // ToString throw, which is logged and gives false.
                hasProxy = key.GetValue(property).ToString() == validValue;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return hasProxy;
        }

        //Pass in application uri and fetch the valid proxy uri 
        public static Uri GetProxy(Uri applicationUri)
        {
            Uri sysProxy = WebRequest.GetSystemWebProxy().GetProxy(applicationUri);
            // When the system proxy host equals the destination host, no proxy applies and the URI
            // is returned unchanged; otherwise a registry HTTPS proxy, if found, replaces the
            // system answer.
            if (sysProxy.Host.ToLower() != applicationUri.Host.ToLower())
            {
                Uri sProxy = GetSecureProxy();
                if (sProxy != null)
                {
                    sysProxy = sProxy;
                }
            }
            return sysProxy;
        }
    }
}
