/*
 * Configures log4net from an XML file after passing its text through ApplicationConfiguration's
 * ReplacePlaceholders, then feeds the result in as a UTF-8 stream.
 */
using System.IO;
using System.Text;

namespace MelviNor.Utilities
{
	public static class Log4Net
	{
		public static void Configure(string filename)
		{
			var content = File.ReadAllText(filename);
			content = ApplicationConfiguration.Instance.ReplacePlaceholders(content);
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
			{
				log4net.Config.XmlConfigurator.Configure(stream);
			}
		}
	}
}
