using System;
using System.Threading.Tasks;
using ProtoBuf.Message;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Controller of a note that is not kept on the web service (meeting and screen share
    /// notes): there are no stored page items to load.
    /// </summary>
    public class DefaultNoteController : INoteController
    {
        public Task<NoteItemCollection> LoadPageDetails(Guid fileId, Guid noteId, Guid pageGuid)
        {
            return Task.FromResult<NoteItemCollection>(null);
        }
    }
}
