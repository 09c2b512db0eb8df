/*
 * Export steps: New at zero, XpsGenerating, PdfConverting, ExportCompleted, then Error.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum ExportStatusType
    {
        New,
        XpsGenerating,
        PdfConverting,
        ExportCompleted,
        Error
    }
}
