/*
 * Plain outcome values 0–4, not flags, unlike DialogButton; None is the default.
 */
namespace MelviNor.Client.UIFramework.ViewModel
{
    public enum DialogResult
    {
        None,
        OK,
        Yes,
        No,
        Cancel,
    }
}
