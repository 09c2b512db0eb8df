using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A converted document (its pages are deep-zoom images) with its share and private notes.
    /// </summary>
    internal class DocumentFile : FileBase
    {
        /// <summary>
        /// How often <see cref="Migrate"/> asks the server whether the document is ready.
        /// </summary>
        private static readonly TimeSpan MigrationPollInterval = TimeSpan.FromSeconds(1);

        private bool hasPreviewRights;

        public DocumentFile(Guid currentUserId) : base(currentUserId)
        {
        }

        public override bool CanAccess => true;

        /// <summary>
        /// A confidential document previews only for its owner or for one given preview rights.
        /// </summary>
        public override bool CanPreview => hasPreviewRights || IsMyOwnFile || !IsConfidential;

        public override bool IsAllowFootnoteEdit => true;

        public void SetPreviewRights()
        {
            hasPreviewRights = true;
            OnPropertyChanged("CanPreview");
        }

        public static DocumentFile FromMeta(FileMeta meta, INoteEventListener noteEventListener, IAPIService apiService)
        {
            var file = FileMetaReader.Read(new DocumentFile(new Guid(apiService.UserID)), meta);
            if (meta.Pages != null)
            {
                file.Pages = new ObservableCollection<FilePage>(FilePage.FromMeta(meta.Pages));
            }
            FileMetaReader.ReadNotes(file, meta, noteEventListener, apiService);
            return file;
        }

        public static DocumentFile FromProtoBuf(ProtoBuf.Message.MeetingFile p, bool isFacilitator, IAPIService apiService, IContentEventListener contentEventListener)
        {
            var file = FileMetaReader.Read(new DocumentFile(new Guid(apiService.UserID)), p);
            if (p.OriginalFile != null)
            {
                file.ThumbnailUrl = p.OriginalFile.FileThumbNailUrl;
                file.WebResourceUri = p.OriginalFile.WebResourceUri;
                file.Pages = FileMetaReader.ReadPages(p.OriginalFile.Pages);
            }
            if (isFacilitator)
            {
                file.SetPreviewRights();
            }
            file.UpdateShareNotes(Note.FromProtoBuf(p, file.FileGuid, file.Pages.Select(pg => pg.PageGuid), apiService, contentEventListener));
            file.InitPrivateNotes(apiService, contentEventListener);
            return file;
        }

        /// <summary>
        /// The deepest zoom size of each page, by page ID, as the server lists the pages; null
        /// when the server can't be asked, after telling the user.
        /// </summary>
        public async Task<Dictionary<Guid, Size>> GetPageSizesAsync(IAPIService apiService, IDialogPerWindow dialogPerWindow)
        {
            var result = await apiService.GetPages(FileGuid.ToString());
            if (result.HasError)
            {
                await dialogPerWindow.ShowMessage(result.Exception is InvalidIDException ? Strings.File_Not_Found : result.DisplayErrorMessage);
                return null;
            }
            return result.Result.ToDictionary(p => new Guid(p.ID), p => new Size(p.Width, p.Height));
        }

        /// <summary>
        /// A document kept in an older format is converted again by the server before it can be
        /// shown. This waits, with a progress dialog, until its conversion has finished: true when
        /// the document is ready, false when the conversion failed.
        /// </summary>
        public async Task<bool> Migrate(IRepository repository)
        {
            if (Status != ConversionStatusType.ToBeMigrated)
            {
                return true;
            }

            var progress = await DialogManager.ShowProgressAsync(FileName, Strings.Content_WaitMigrate, false);
            try
            {
                while (true)
                {
                    var status = await FileMetaReader.GetConversionStatusAsync(repository.ApiService, FileGuid);
                    if (status == null || status.Status == ConversionStatusType.Error)
                    {
                        return false;
                    }
                    if (status.Status == ConversionStatusType.Finished)
                    {
                        Status = ConversionStatusType.Finished;
                        return true;
                    }
                    await Task.Delay(MigrationPollInterval);
                }
            }
            finally
            {
                await progress.CloseAsync();
            }
        }

        public override FileBase CreatePreviewFile()
        {
            var preview = (DocumentFile)Clone();
            preview.hasPreviewRights = true;
            return preview;
        }
    }
}
