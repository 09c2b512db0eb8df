namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// File categories; values follow order, and the aggregate entries start at All.
    /// </summary>
    public enum FileCategory
    {
        Local, //Local file. Flag for feature/FT10.
        Original, //Uploaded document file, Media file
        PresenterAnnotation, //Presenter’s annotation file
        PersonalAnnotation, //Participant’s annotation file
        PresenterWhiteboard, //Presenter’s Whiteboard (Scratchpad) file
        PersonalWhiteboard, //Participant’s Whiteboard (Scratchpad) file
        Minutes, //Minutes
        OriginalNotes, // Original Document (including within Notes) with annotation. Flag for feature/FT10.
        CopiedFile, //Copied file
        /// <summary>
        /// Notes and the entries after it have no comment.
        /// </summary>
        Notes,
        ReferenceFile,
        /// <summary>
        /// All and the Only entries are filters, not the category of a single file.
        /// </summary>
        All,
        OriginalOnly,
        NoteOnly,
        SystemOriginal,
        SystemOnly
    }
}
