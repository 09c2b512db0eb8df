using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The footnotes of one file and the one that is open. In a meeting that syncs footnotes,
    /// opening or closing one asks the meeting to do the same for everyone, and the meeting's
    /// notifications open and close it here.
    /// </summary>
    internal class FootnoteViewModel : ModelBase
    {
        private readonly FileBase file;
        private readonly IRepository repository;
        private readonly IFootnoteController footnoteController;

        private ObservableCollection<Footnote> footnotes = new ObservableCollection<Footnote>();
        private Footnote selectedFootnote;
        private FlowDocument footnoteContent;
        private bool isFootnoteOpen;
        private RelayCommand openFootnoteCommand;
        private RelayCommand closeFootnoteCommand;

        public FootnoteViewModel(FileBase file, IRepository repository, IFootnoteController footnoteController)
        {
            this.file = file;
            this.repository = repository;
            this.footnoteController = footnoteController;
            this.footnoteController.OpenFootnoteNotificationReceived += FootnoteController_OpenFootnoteNotificationReceived;
            this.footnoteController.CloseFootnoteNotificationReceived += FootnoteController_CloseFootnoteNotificationReceived;
        }

        public ObservableCollection<Footnote> Footnotes
        {
            get { return footnotes; }
            private set { SetProperty(ref footnotes, value); }
        }

        public Footnote SelectedFootnote
        {
            get { return selectedFootnote; }
            private set
            {
                if (SetProperty(ref selectedFootnote, value))
                {
                    // The footnote's content is a XAML string parsed into a FlowDocument. Null or
                    // empty content, or XAML that parses to something else, gives null. Malformed
                    // XAML makes XamlReader.Parse throw out of this setter.
                    FootnoteContent = value == null || string.IsNullOrEmpty(value.Content) ? null : XamlReader.Parse(value.Content) as FlowDocument;
                }
            }
        }

        public FlowDocument FootnoteContent
        {
            get { return footnoteContent; }
            private set { SetProperty(ref footnoteContent, value); }
        }

        public bool IsFootnoteOpen
        {
            get { return isFootnoteOpen; }
            set { SetProperty(ref isFootnoteOpen, value); }
        }

        public bool CanViewFootnote
        {
            get { return footnoteController.CanViewFootnote; }
        }

        public bool CanEditFootnote
        {
            get { return footnoteController.CanEditFootnote; }
        }

        public bool HasFootnotes
        {
            get { return Footnotes != null && Footnotes.Count > 0; }
        }

        /// <summary>
        /// Opens the footnote given as parameter; in a synced meeting the meeting is asked to open
        /// it for everyone.
        /// </summary>
        public ICommand OpenFootnoteCommand
        {
            get
            {
                return openFootnoteCommand ?? (openFootnoteCommand = new RelayCommand(async p =>
                {
                    var footnote = p as Footnote;
                    if (footnote == null)
                    {
                        return;
                    }

                    // The footnote opens locally whether or not the sync request is made. Because
                    // the request is awaited first, an exception from it leaves the footnote
                    // unopened here.
                    if (footnoteController.IsInMeeting && footnoteController.CanRequestSyncFootnote)
                    {
                        await footnoteController.RequestOpenFootnoteAsync(footnote.FootnoteId);
                    }

                    Open(footnote);
                }, p => CanViewFootnote));
            }
        }

        public ICommand CloseFootnoteCommand
        {
            get
            {
                return closeFootnoteCommand ?? (closeFootnoteCommand = new RelayCommand(async p =>
                {
                    if (footnoteController.IsInMeeting && footnoteController.CanRequestSyncFootnote)
                    {
                        await footnoteController.RequestCloseFootnoteAsync();
                    }

                    Close();
                }));
            }
        }

        /// <summary>
        /// Receives the file's footnotes as loaded from the server (null when loading failed).
        /// </summary>
        public void LoadFileFootnotes(object fileFootnotes)
        {
            // Anything that is not an ObservableCollection<Footnote>, null included, becomes an
            // empty list, so Footnotes is never null after this.
            Footnotes = fileFootnotes as ObservableCollection<Footnote> ?? new ObservableCollection<Footnote>();
            // The open footnote is closed when it is no longer among the loaded ones. The check
            // uses Footnote's equality.
            if (SelectedFootnote != null && !Footnotes.Contains(SelectedFootnote))
            {
                Close();
            }

            OnPropertyChanged(nameof(HasFootnotes));
        }

        private void Open(Footnote footnote)
        {
            SelectedFootnote = footnote;
            IsFootnoteOpen = true;
        }

        private void Close()
        {
            // The popup is hidden before its content is cleared.
            IsFootnoteOpen = false;
            SelectedFootnote = null;
        }

        private void FootnoteController_OpenFootnoteNotificationReceived(object sender, OpenFootnoteNotificationEventArgs e)
        {
            // This work runs on the UI dispatcher, since Footnotes and these properties are bound
            // to the view.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only footnotes already loaded can be opened by id. For any other id, nothing
                // opens.
                var footnote = Footnotes.FirstOrDefault(f => f.FootnoteId == e.FootnoteId);
                if (footnote == null)
                {
                    App.logger.WarnFormat("FootnoteVM: footnote {0} of file {1} is not loaded", e.FootnoteId, file.FileGuid);
                    return;
                }

                Open(footnote);
            }));
        }

        private void FootnoteController_CloseFootnoteNotificationReceived(object sender, CloseFootnoteNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(Close));
        }

        protected override void OnDispose()
        {
            // The controller's events hold references to this view model until these handlers are
            // removed.
            footnoteController.OpenFootnoteNotificationReceived -= FootnoteController_OpenFootnoteNotificationReceived;
            footnoteController.CloseFootnoteNotificationReceived -= FootnoteController_CloseFootnoteNotificationReceived;
            base.OnDispose();
        }
    }
}
