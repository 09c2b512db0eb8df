/*
 * Four button-layout choices numbered 0–3; Affirmative is both 0 and the default.
 */
namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative,
        AffirmativeAndNegativeAndSingleAuxiliary,
        AffirmativeAndNegativeAndDoubleAuxiliary,
    }
}
