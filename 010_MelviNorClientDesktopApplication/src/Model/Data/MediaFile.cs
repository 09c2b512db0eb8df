using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A video or sound file, played by streaming. A video on which notes were written in a
    /// meeting has one page: the note page over the video.
    /// </summary>
    internal class MediaFile : FileBase
    {
        private string smoothStreamingUri;
        private string httpLiveStreamingUri;
        private bool isMediaWithNote;

        public MediaFile(Guid currentUserId) : base(currentUserId)
        {
        }

        /// <summary>
        /// Raised when the file gets its note page, so that a view showing it adds the page.
        /// </summary>
        public event EventHandler UpdateVideoNote;

        public override bool CanAccess => true;

        public override bool CanPreview => IsMyOwnFile || !IsConfidential;

        public string SmoothStreamingUri
        {
            get => smoothStreamingUri;
            set => SetProperty(ref smoothStreamingUri, value, "SmoothStreamingUri");
        }

        public string HTTPLiveStreamingUri
        {
            get => httpLiveStreamingUri;
            set => SetProperty(ref httpLiveStreamingUri, value, "HTTPLiveStreamingUri");
        }

        public bool IsMediaWithNote
        {
            get => isMediaWithNote;
            set => SetProperty(ref isMediaWithNote, value, "IsMediaWithNote");
        }

        public static MediaFile FromMeta(FileMeta meta, Guid currentUserId)
        {
            return FileMetaReader.Read(new MediaFile(currentUserId), meta);
        }

        public static MediaFile FromProtoBuf(ProtoBuf.Message.MeetingFile p, bool isFacilitator, IAPIService apiService, IContentEventListener contentEventListener)
        {
            var file = FileMetaReader.Read(new MediaFile(new Guid(apiService.UserID)), p);
            var media = p.MediaFile;
            if (media != null)
            {
                file.ThumbnailUrl = media.FileThumbNailUrl;
                file.SmoothStreamingUri = media.SmoothStreamingUri;
                file.HTTPLiveStreamingUri = media.HttpLiveStreamingUri;
                file.IsMediaWithNote = media.NoteFileId != null && DataConvertHelper.ToGuid(media.NoteFileId) != Guid.Empty;
            }

            var pageGuids = new List<Guid>();
            if (file.IsMediaWithNote)
            {
                var pageGuid = DataConvertHelper.ToGuid(media.PageId);
                pageGuids.Add(pageGuid);
                file.Pages = new ObservableCollection<FilePage>
                {
                    new FilePage { PageGuid = pageGuid, PageOrder = 1, Width = media.ResolutionWidth, Height = media.ResolutionHeight }
                };
            }
            file.UpdateShareNotes(Note.FromProtoBuf(p, file.FileGuid, pageGuids, apiService, contentEventListener));
            file.InitPrivateNotes(apiService, contentEventListener);
            return file;
        }

        /// <summary>
        /// Takes the newer state of the same file. Pages are kept, unless the file has just got
        /// its note page: then the note page is taken and <see cref="UpdateVideoNote"/> raised.
        /// </summary>
        public override void Update(FileBase f2)
        {
            base.Update(f2);
            var media = f2 as MediaFile;
            if (media == null)
            {
                return;
            }
            SmoothStreamingUri = media.SmoothStreamingUri;
            HTTPLiveStreamingUri = media.HTTPLiveStreamingUri;
            if (media.IsMediaWithNote && !IsMediaWithNote)
            {
                Pages = media.Pages;
                UpdateShareNotes(media.CurrentShareNote);
                IsMediaWithNote = true;
                EventHandlerHelper.RaiseEvent(UpdateVideoNote, this);
            }
        }
    }
}
