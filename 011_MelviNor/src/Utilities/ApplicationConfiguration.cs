using System.Configuration;
using System.Text.RegularExpressions;

namespace MelviNor.Utilities
{
	/// <summary>
	/// The application's settings (appSettings of its .config file).
	/// </summary>
	public sealed class ApplicationConfiguration
	{
		public static readonly ApplicationConfiguration Instance = new ApplicationConfiguration();

		private ApplicationConfiguration()
		{
		}

		/// <summary>
		/// Replaces each ${key} in the text by the appSettings value of that key; a placeholder
		/// with no such setting stays as it is.
		/// </summary>
		public string ReplacePlaceholders(string text)
		{
			return Regex.Replace(text, @"\$\{([^}]+)\}", m => ConfigurationManager.AppSettings[m.Groups[1].Value] ?? m.Value);
		}
	}
}
