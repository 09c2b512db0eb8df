/*
 * Bundles a note page with the operations for it, plus one callback to revert and one for success.
 */
using ProtoBuf.Message;
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using NotePage = MelviNor.Client.Desktop.Application.Model.Data.NotePage;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class UpdateNotePageItemsArgs
    {
        public NotePage NotePage;

        public System.Collections.Generic.List<NoteOperation> NoteOperations;

        public Action RevertAction;
        public Action OnSuccess;
    }
}
