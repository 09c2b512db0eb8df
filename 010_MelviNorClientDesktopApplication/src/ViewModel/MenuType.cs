/*
 * Three menu kinds; None is 0, so it is the default value.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum MenuType
    {
        None,
        Content,
        Leave,
    }
}
