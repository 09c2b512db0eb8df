namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// Button captions and show/hide animation of a dialog shown through DialogManager.
    /// </summary>
    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            AnimateShow = true;
            AnimateHide = true;
        }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public string FirstAuxiliaryButtonText { get; set; }

        public string SecondAuxiliaryButtonText { get; set; }

        /// <summary>
        /// Fades the dialog in when it is shown.
        /// </summary>
        public bool AnimateShow { get; set; }

        /// <summary>
        /// Fades the dialog out before it is closed.
        /// </summary>
        public bool AnimateHide { get; set; }
    }
}
