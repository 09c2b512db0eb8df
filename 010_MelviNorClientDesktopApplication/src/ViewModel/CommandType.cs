/*
 * Command kinds: None at zero, then Save through BulkCreate at seven.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum CommandType
    {
        None,
        Save,
        Cancel,
        Create,
        Copy,
        Delete,
        Join,
        BulkCreate
    }
}
