using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.RestApiClient;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The export of notes as a PDF: the server makes the file, then it is downloaded like any
    /// other. Until the server has made it, the entry counts as not done.
    /// </summary>
    public class ExportEntry : DownloadEntry
    {
        /// <summary>
        /// How often the server is asked how far the export has come.
        /// </summary>
        private static readonly TimeSpan ExportPollInterval = TimeSpan.FromSeconds(2);

        private ExportStatusType exportStatus = ExportStatusType.New;
        private bool isCancelled;

        public ExportEntry(IEnumerable<Note> notes, string destination) : base(destination)
        {
            Notes = notes.ToList();
        }

        public List<Note> Notes { get; private set; }

        public Guid FileGuid { get; set; }

        public ExportStatusType ExportStatus
        {
            get => exportStatus;
            private set
            {
                if (SetProperty(ref exportStatus, value, "ExportStatus"))
                {
                    OnPropertyChanged("HasError");
                    OnPropertyChanged("IsDone");
                }
            }
        }

        public override bool HasError => ExportStatus == ExportStatusType.Error || base.HasError;

        public override bool IsDone => ExportStatus == ExportStatusType.Error || isCancelled || base.IsDone;

        /// <summary>
        /// Asks the server to make the PDF, waits until it is made, and downloads it. exportingDone
        /// is called once the server has finished (or failed) making it.
        /// </summary>
        public async void RequestExport(IAPIService apiService, string meetingId, string roomId, Action exportingDone)
        {
            try
            {
                var request = await apiService.RequestExportFile(Notes.Select(n => n.NoteId), meetingId, roomId);
                if (request.HasError)
                {
                    ExportStatus = ExportStatusType.Error;
                    Fail(request.DisplayErrorMessage);
                    return;
                }

                while (!isCancelled)
                {
                    var status = await apiService.GetExportStatus(request.Result);
                    if (status.HasError)
                    {
                        ExportStatus = ExportStatusType.Error;
                        Fail(status.DisplayErrorMessage);
                        return;
                    }
                    ExportStatus = status.Result.ToExportStatusType();
                    if (ExportStatus == ExportStatusType.Error)
                    {
                        Fail(null);
                        return;
                    }
                    if (ExportStatus == ExportStatusType.ExportCompleted)
                    {
                        Download(apiService, new Uri(status.Result.DownloadUrl));
                        return;
                    }
                    await Task.Delay(ExportPollInterval);
                }
            }
            finally
            {
                exportingDone?.Invoke();
            }
        }

        public override void Cancel()
        {
            isCancelled = true;
            base.Cancel();
        }
    }
}
