using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The choices of ExportOptionDialog: one row per file to export, where the notes to include
    /// are ticked. The export may go on while at least one of the files may be exported.
    /// </summary>
    internal class ExportOptionDialogViewModel : ModelBase
    {
        private IEnumerable<ExportOption> options = new List<ExportOption>();
        private RelayCommand okCommand;

        public IEnumerable<ExportOption> Options
        {
            get { return options; }
            set { SetProperty(ref options, value ?? new List<ExportOption>()); }
        }

        /// <summary>
        /// The dialog's OK button; the dialog itself reports the choice.
        /// </summary>
        public ICommand OKCommand
        {
            get { return okCommand ?? (okCommand = new RelayCommand(p => { }, p => Options.Any(o => o.AllowExport))); }
        }
    }
}
