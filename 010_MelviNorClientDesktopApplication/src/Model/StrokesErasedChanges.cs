/*
 * Records an erase as ids of removed strokes and added strokes keyed by int, plus z-index maps
 * before and after a change.
 */
using System.Collections.Generic;
using MelviNor.Client.Desktop.Application.Model.Data;
using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class StrokesErasedChanges
    {
        /// <summary>
        /// Both collections exist from construction, so callers can add entries without null
        /// checks.
        /// </summary>
        public StrokesErasedChanges()
        {
            Removed = new List<Guid>();
            Added = new Dictionary<int, ToStroke>();
        }

        public List<Guid> Removed;
        public Dictionary<int, ToStroke> Added;
    }
    public class NotePageItemsZIndexChangedArgs
    {
        public Dictionary<int, Guid> newZIndexes = new Dictionary<int, Guid>();
        public Dictionary<int, Guid> oldZIndexes = new Dictionary<int, Guid>();
    }

}
