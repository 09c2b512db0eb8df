using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.View.Parts;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// The properties of a file (download prohibitions) in a dialog: the panel's own Update and
    /// Cancel buttons end it, by hiding the panel. The result is always OK; the panel has done
    /// the update, if any.
    /// </summary>
    internal class FilePropertyDialog : BaseMessageDialog
    {
        private readonly FilePropertyPanelViewModel panelViewModel;
        private readonly TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();

        public FilePropertyDialog(TOWindow owningWindow, FilePropertyPanelViewModel panelViewModel)
            : base(owningWindow, new MetroDialogSettings())
        {
            this.panelViewModel = panelViewModel;
            Content = new FilePropertyPanelView() { DataContext = panelViewModel };
            panelViewModel.PropertyChanged += PanelViewModel_PropertyChanged;
            OnRequestForceClosed += (s, result) => Complete(result);
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            return tcs.Task;
        }

        private void PanelViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FilePropertyPanelViewModel.PanelVisibility) && panelViewModel.PanelVisibility != Visibility.Visible)
            {
                Complete(MessageDialogResult.Affirmative);
            }
        }

        private void Complete(MessageDialogResult result)
        {
            panelViewModel.PropertyChanged -= PanelViewModel_PropertyChanged;
            tcs.TrySetResult(result);
        }
    }
}
