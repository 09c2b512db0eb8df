/*
 * Saves the first uploaded file under App_Data with a unique name, reads it back line by line into
 * a FileOutput, and then deletes it. Any failure is reported through Message, and Result stays
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace MelviNor.Utilities
{
	public class FileOutput
	{
		public bool Result { get; set; }
		public string Message { get; set; }
		public IList<string> Lines { get; set; }

		public FileOutput()
		{
			this.Result = false;
			this.Message = string.Empty;
			this.Lines = new List<string>();
		}
	}

	public class FileHandler : IFileHandler
	{
		public FileOutput ProcessCSVFile(HttpServerUtilityBase server, IEnumerable<HttpPostedFileBase> import, string basicInfo)
		{
			FileOutput output = new FileOutput();

			try
			{
				// import.csv -> import_USERGUID.csv -> ~/App_Data

				var filePath = "{0}import-{1}.csv";
				// An empty upload list makes First throw, and that exception ends up as the error
				// message.
				var userFile = import.First();
				// The name is basicInfo followed by "import-" and a new Guid, so parallel uploads
				// get distinct paths.
				var serverPath = Path.Combine(server.MapPath("~/App_Data"), string.Format(filePath, basicInfo, Guid.NewGuid().ToString()));
				FileInfo fileInfo = new FileInfo(serverPath);

				// The check is case-sensitive, so a name ending in ".CSV" is rejected.
				if (!userFile.FileName.Trim().EndsWith(".csv"))
				{
					throw new System.Exception("File type is not supported");
				}

				if (fileInfo.Exists)
				{
					fileInfo.Delete();
				}
				else
				{
					if (!fileInfo.Directory.Exists)
					{
						fileInfo.Directory.Create();
					}
				}

				userFile.SaveAs(serverPath);

				// parsing section
				using (StreamReader streamReader = new StreamReader(serverPath, Encoding.Default))
				{
					string line = string.Empty;

					while ((line = streamReader.ReadLine()) != null)
					{
						output.Lines.Add(line);
					}
				}

				fileInfo.Delete();

				output.Result = true;
			}
			catch (System.Exception ex)
			{
				output.Message = ex.Message;
			}

			return output;
		}
	}
}
