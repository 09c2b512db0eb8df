/*
 * Creates a note, reporting back through a bool callback, and exposes the page-level listener.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public interface INoteEventListener
    {
        INotePageEventListener NotePageEventListener { get; }

        void CreateNote(Note note, Action<bool> callBack);
    }
}
