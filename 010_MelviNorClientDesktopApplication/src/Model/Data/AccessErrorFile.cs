using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A file the server refused to attach, with the cause it gave.
    /// </summary>
    internal class AccessErrorFile : FileBase
    {
        public AccessErrorFile(Guid fileGuid, string fileName, string cause = null) : base(Guid.Empty)
        {
            FileGuid = fileGuid;
            FileName = fileName;
            Cause = cause;
            ErrorMessage = string.IsNullOrEmpty(cause) ? string.Empty : string.Format("({0})", cause);
        }

        public string Cause { get; private set; }

        /// <summary>
        /// One entry per file the server names; the server gives no file names.
        /// </summary>
        public static IEnumerable<AccessErrorFile> Parse(AccessFilesFailedResponseMeta meta)
        {
            if (meta == null || meta.Causes == null)
            {
                return Enumerable.Empty<AccessErrorFile>();
            }
            return meta.Causes.Select(c => new AccessErrorFile(FileMetaReader.ToNullableGuid(c.Id) ?? Guid.Empty, null, c.Cause)).ToList();
        }
    }
}
