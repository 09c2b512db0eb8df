using System.Collections.Generic;
using System.Web;

namespace MelviNor.Utilities
{
	public interface IFileHandler
	{
		FileOutput ProcessCSVFile(HttpServerUtilityBase server, IEnumerable<HttpPostedFileBase> import, string basicInfo);
	}
}
