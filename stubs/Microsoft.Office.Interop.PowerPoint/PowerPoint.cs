// Plain stand-in for the PowerPoint interop (not served; PowerPoint is a host program): the types
// that a PPT-to-PDF conversion names. They are plain interfaces, not COM ones, so a PowerPoint
// object never casts to them and the caller falls back to its "no PowerPoint" path.
using System.Collections;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Office's three-state flag.
    /// </summary>
    public enum MsoTriState
    {
        msoTriStateMixed = -2,
        msoTrue = -1,
        msoFalse = 0,
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    /// <summary>
    /// The file formats a presentation saves as.
    /// </summary>
    public enum PpSaveAsFileType
    {
        ppSaveAsPDF = 32,
    }

    /// <summary>
    /// The PowerPoint program.
    /// </summary>
    public interface Application
    {
        Presentations Presentations { get; }
    }

    /// <summary>
    /// The presentations open in the program; enumerates Presentation.
    /// </summary>
    public interface Presentations : IEnumerable
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    /// <summary>
    /// One open presentation.
    /// </summary>
    public interface Presentation
    {
        string FullName { get; }

        void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts);

        void Close();
    }
}
