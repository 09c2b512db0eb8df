/*
 * Abstract base for message dialogs whose result is a nullable DateTime; the constructor just
 * forwards window and settings.
 */
using System;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    public abstract class BaseDateTimePickerDialog : BaseMessageDialog<DateTime?>
    {
        protected BaseDateTimePickerDialog(TOWindow owningWindow, MetroDialogSettings settings)
            : base(owningWindow, settings)
        { }
    }
}
