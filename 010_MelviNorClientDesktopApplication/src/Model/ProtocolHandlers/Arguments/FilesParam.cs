/*
 * Parses a file path argument into a FileSub kept in Targets and records INVALID_PATH when no file
 * exists at that path.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class FilesParam : Argument
    {
        public FilesParam(string arg, string value) : base(arg)
        {
            FileSub file = new FileSub(value);
            Targets.Add(file);
            if (!file.IsValid)
                Error.Add(new ArgumentError(ArgumentError.ErrorType.INVALID_PATH, string.Format("Invalid path: {0}", file.ID)));
        }
    }

    public class FileSub : ISubArgument
    {
        public string ID { get; private set; }
        /// <summary>
        /// Checked against the file system on every read, so the answer can change after parsing.
        /// </summary>
        public bool IsValid { get { return File.Exists(ID); } }

        public FileSub(string path)
        {
            // Quotes are removed only when the whole value is wrapped in one pair with no quote
            // inside, e.g. "C:\a b.txt" becomes C:\a b.txt.
            Regex test = new Regex("^\"(?:[^\\\"]|\\.)*\"$");
            if (test.IsMatch(path))
            {
                ID = path.Substring(1, path.Length - 2);
            }
            else
                ID = path;
        }
    }
}
