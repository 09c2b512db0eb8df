using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Copies what the REST file meta and the meeting's protobuf file message say of a file onto
    /// a <see cref="FileBase"/>, for every kind of file.
    /// </summary>
    internal static class FileMetaReader
    {
        /// <summary>
        /// FileID must be a GUID string, since new Guid throws otherwise. The other IDs go through
        /// ToNullableGuid and become null instead. The Original* values keep what the server said
        /// beside the editable ones.
        /// </summary>
        public static T Read<T>(T file, FileMeta meta) where T : FileBase
        {
            file.FileGuid = new Guid(meta.FileID);
            file.FileName = meta.FileName;
            file.IsConfidential = meta.IsConfidential;
            file.OriginalIsConfidential = meta.IsConfidential;
            file.ShareEnabled = meta.ShareEnabled;
            file.OriginalShareEnabled = meta.ShareEnabled;
            file.IsPersonal = meta.IsPersonal;
            file.FileCategory = meta.Category.ToFileCategory();
            file.FileType = meta.Type.ToFileType();
            file.SourceMeeting = ToNullableGuid(meta.SourceMeeting);
            file.SourceMeetingRoom = ToNullableGuid(meta.SourceMeetingRoom);
            file.Uri = meta.Uri;
            // Export is possible only when the server gave a URI.
            file.CanExport = meta.Uri != null;
            file.AllowExport = meta.AllowExport;
            file.ThumbnailUrl = meta.SmallThumbnailUri?.ToString();
            file.MeetingTitle = meta.MeetingTitle;
            file.OwnerId = ToNullableGuid(meta.OwnerId);
            file.OwnerFirstName = meta.OwnerFirstName;
            file.OwnerLastName = meta.OwnerLastName;
            file.WebResourceUri = meta.SourceCollectionUri;
            file.FileSize = meta.FileSize;
            file.ConversionError = meta.ConversionError;
            file.Status = meta.ConversionStatus.ToConversionStatusType();
            // Without a date, UploadAt keeps the value the file already had.
            if (meta.Date.HasValue)
            {
                file.UploadAt = meta.Date.Value.ToLocalTime();
            }
            return file;
        }

        /// <summary>
        /// Fewer fields than the REST overload, so category, share and source values stay as they
        /// were. A file from the meeting message always counts as converted.
        /// </summary>
        public static T Read<T>(T file, ProtoBuf.Message.MeetingFile p) where T : FileBase
        {
            file.FileGuid = DataConvertHelper.ToGuid(p.FileGuid);
            file.FileName = p.FileTitle;
            file.IsConfidential = p.IsSensitive;
            file.OriginalIsConfidential = p.IsSensitive;
            file.FileType = p.FileType.ToFileType();
            // A missing owner ID gives a null owner rather than a converted one.
            file.OwnerId = p.OwnerUserId == null ? (Guid?)null : DataConvertHelper.ToGuid(p.OwnerUserId);
            file.OwnerFirstName = p.OwnerFirstName;
            file.OwnerLastName = p.OwnerLastName;
            file.FileSize = p.FileSize;
            file.Status = ConversionStatusType.Finished;
            return file;
        }

        /// <summary>
        /// The share and private notes the meta lists replace the file's current ones.
        /// </summary>
        public static void ReadNotes(FileBase file, FileMeta meta, INoteEventListener noteEventListener, IAPIService apiService)
        {
            // Null notes leave the file's notes untouched.
            if (meta.Notes == null)
            {
                return;
            }
            foreach (var noteMeta in meta.Notes)
            {
                var note = Note.FromMeta(noteMeta, noteEventListener, apiService);
                // Every type other than Private goes to the share notes.
                if (note.NoteType == NoteType.Private)
                {
                    file.UpdatePrivateNotes(note);
                }
                else
                {
                    file.UpdateShareNotes(note);
                }
            }
        }

        public static ObservableCollection<FilePage> ReadPages(IEnumerable<ProtoBuf.Message.PageSplitPoint> pages)
        {
            // Pages are sorted by the order the message carries, not by arrival.
            return new ObservableCollection<FilePage>(pages.Select(FilePage.FromProtoBuf).OrderBy(p => p.PageOrder));
        }

        /// <summary>
        /// The conversion state the server reports for a file, or null when it can't be asked.
        /// </summary>
        public static Task<ConversionStatus> GetConversionStatusAsync(IAPIService apiService, Guid fileGuid)
        {
            var task = new TaskCompletionSource<ConversionStatus>();
            // The task never faults: an error result completes it with null. TrySetResult ignores
            // any second callback.
            apiService.GetFileConversionStatus(r => task.TrySetResult(r.HasError ? null : r.Result.ToConversionStatus()), fileGuid.ToString());
            return task.Task;
        }

        public static Guid? ToNullableGuid(string value)
        {
            Guid result;
            // Null, empty or malformed input gives null instead of throwing.
            return Guid.TryParse(value, out result) ? result : (Guid?)null;
        }
    }
}
