using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A reference file: kept unconverted beside a meeting and opened by downloading it.
    /// </summary>
    internal class ReferenceFile : FileBase
    {
        public ReferenceFile(Guid currentUserId) : base(currentUserId)
        {
        }

        public override bool CanPreview => IsMyOwnFile || !IsConfidential;

        public static ReferenceFile FromMeta(FileMeta meta, Guid currentUserId)
        {
            return FileMetaReader.Read(new ReferenceFile(currentUserId), meta);
        }
    }
}
