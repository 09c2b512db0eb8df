using System;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Note listener outside a meeting: a note is created on the server through the note's own
    /// web service, as a note of its original file (or on its own for an independent note).
    /// </summary>
    public class DefaultNoteEventListener : INoteEventListener
    {
        private readonly INotePageEventListener notePageEventListener = new DefaultNotePageEventListener();

        public INotePageEventListener NotePageEventListener
        {
            get { return notePageEventListener; }
        }

        /// <summary>
        /// A note without a name is named after its type. The callback gets true only after the
        /// server's id has been set on the note; it runs on the UI dispatcher.
        /// </summary>
        public void CreateNote(Note note, Action<bool> callBack)
        {
            if (string.IsNullOrEmpty(note.Name))
            {
                note.Name = note.NoteType == NoteType.Private ? Note.PRIVATE_NOTE_SUB_NAME : Note.SHARE_NOTE_SUB_NAME;
            }

            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                AsyncResult<NoteMeta> result;
                if (note.IsIndependentNote)
                {
                    result = await note.ApiService.CreateNote(note.Name);
                }
                else
                {
                    result = await note.ApiService.CreateNote(note.OrignalFileId.ToString(), note.Name);
                }

                if (result.HasError)
                {
                    App.logger.Error(result.Exception);
                    callBack(false);
                    return;
                }

                note.NoteId = new Guid(result.Result.NoteId);
                callBack(true);
            });
        }
    }
}
