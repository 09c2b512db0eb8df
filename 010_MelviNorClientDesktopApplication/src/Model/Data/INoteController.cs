/*
 * Loads a note page's items asynchronously, given the file, note and page ids.
 */
using ProtoBuf.Message;
using System;
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public interface INoteController
    {
        Task<NoteItemCollection> LoadPageDetails(Guid fileId, Guid noteId, Guid pageGuid);
    }
}
