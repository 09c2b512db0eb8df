/*
 * Reads a typed value from appSettings and converts the string with the given TypeConverter. A
 * missing key, an empty value or a failed conversion returns defaultValue, and each outcome is
 * logged.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;

using log4net;

namespace MelviNor.Utilities
{
	public static class ConfigurationReader
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public static T GetConfigurationValue<T>(TypeConverter converter, string configurationKey, T defaultValue)
		{
			if (ConfigurationManager.AppSettings.AllKeys.Contains(configurationKey) && !string.IsNullOrEmpty(ConfigurationManager.AppSettings[configurationKey]))
			{
				var value = ConfigurationManager.AppSettings[configurationKey];
				try
				{
					// A failed ConvertFrom and a failed cast to T both land in the catch, so a bad
					// setting does not throw.
					var configurationValue = (T)converter.ConvertFrom(value);
					log.InfoFormat("{0} is {1}", configurationKey, configurationValue);

					return configurationValue;
				}
				catch (Exception exception)
				{
					log.WarnFormat("Error parsing {0}[{1}], using default[{2}]", configurationKey, value, defaultValue);
					log.Debug(exception);

					return defaultValue;
				}
			}

			log.InfoFormat("{0} uses default {1}", configurationKey, defaultValue);
			return defaultValue;
		}
	}
}
