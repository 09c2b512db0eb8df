using System;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.RestApiClient;
using ProtoBuf.Message;
using ProtoBufMessages.Serializers;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Reads a note page's items from the web service. The page is stored as the Base64 text of
    /// its item collection, the form NotePage saves it in.
    /// </summary>
    public class NoteController : INoteController
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IAPIService apiService;

        public NoteController(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        /// <summary>
        /// An empty file id reads an independent note. Null when the service reports an error.
        /// </summary>
        public async Task<NoteItemCollection> LoadPageDetails(Guid fileId, Guid noteId, Guid pageGuid)
        {
            var result = await apiService.GetNotePageDetail(fileId == Guid.Empty ? null : fileId.ToString(), noteId.ToString(), pageGuid.ToString());
            if (result.HasError)
            {
                logger.Error(result.Exception);
                return null;
            }

            return NotePageSerializer.ConvertBase64EncodedByteArrayToNotePageProtobuf(result.Result);
        }
    }
}
