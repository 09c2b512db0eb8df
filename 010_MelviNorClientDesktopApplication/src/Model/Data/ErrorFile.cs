using System;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A file whose conversion failed. It can't be shown; its owner (or one given access rights)
    /// may still download or delete it.
    /// </summary>
    internal class ErrorFile : FileBase
    {
        private bool hasAccessRights;

        public ErrorFile(Guid currentUserId) : base(currentUserId)
        {
        }

        public ConversionErrorType ConversionErrorType { get; private set; }

        public bool HasAccessRights => hasAccessRights || IsMyOwnFile;

        public void SetAccessRights()
        {
            hasAccessRights = true;
            OnPropertyChanged("HasAccessRights");
        }

        public static ErrorFile FromMeta(FileMeta meta, Guid currentUserId)
        {
            var file = FileMetaReader.Read(new ErrorFile(currentUserId), meta);
            file.Status = ConversionStatusType.Error;
            file.ConversionErrorType = meta.ConversionError.ToConversionErrorType();
            return file;
        }
    }
}
