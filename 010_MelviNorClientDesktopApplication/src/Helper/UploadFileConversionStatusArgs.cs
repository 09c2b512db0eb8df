using System;
using System.Threading;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Helper
{
    public class UploadFileConversionStatusArgs
    {
        public string FileId { get; set; }

        /// <summary>
        /// check whether it's first start(None) or continue polling
        /// </summary>
        public ConversionStatusType ConversionStatusType { get; set; }

        public Action<ConversionStatusType> ConversionStatusUpdateAction { get; set; }

        public Action<IAPIService> ConversionDoneAction { get; set; }

        public Action<ConversionStatus> ErrorAction { get; set; }

        /// <summary>
        /// to cancel the polling request
        /// </summary>
        public CancellationToken CancellationToken { get; set; }
    }
}
