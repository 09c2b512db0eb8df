/*
 * File restrictions: None at zero, then Confidential or ExportForbidden.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum FileProhibition
    {
        None,
        Confidential,
        ExportForbidden
    }
}
