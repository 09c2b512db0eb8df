/*
 * A WPF user control that holds a survey URL as a dependency property and hides its
 * SurveyGroupAnswerWV2 element while DialogManager reports an open dialog. The constructor
 * subscribes to DialogManager's DialogOpened and DialogClosed events, which toggle the element's
 * visibility. Loaded re-subscribes and syncs visibility from DialogManager.IsDialogOpened, and
 * Unloaded unsubscribes.
 */
namespace MelviNor.Client.Desktop.Application.View.Parts
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using MelviNor.Client.UIFramework.View.Controls.Dialogs;

    /// <summary>
    /// Interaction logic for SurveyGroupAnswerView.xaml
    /// </summary>
    public partial class SurveyGroupAnswerView : UserControl
    {
        #region Fields
        /// <summary>
        /// Registered without metadata, so the value is null until something sets it.
        /// </summary>
        public static readonly DependencyProperty SurveyGroupAnswerURLProperty = DependencyProperty.Register("SurveyGroupAnswerURL", typeof(String), typeof(SurveyGroupAnswerView));
        #endregion

        #region Constructors

        public SurveyGroupAnswerView()
        {
            this.InitializeComponent();
            // DialogManager events are static, so they are dropped when this view leaves the tree
            // and taken up again when it is loaded.
            DialogManager.DialogOpened += DialogManager_DialogOpened;
            DialogManager.DialogClosed += DialogManager_DialogClosed;
            this.Loaded += this.SurveyGroupAnswerView_Loaded;
            this.Unloaded += this.SurveyGroupAnswerView_Unloaded;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Bindings and styles write through SetValue directly, so this wrapper's setter is not
        /// guaranteed to run.
        /// </summary>
        public String SurveyGroupAnswerURL
        {
            get
            {
                return (String)this.GetValue(SurveyGroupAnswerURLProperty);
            }

            set
            {
                this.SetValue(SurveyGroupAnswerURLProperty, value);
            }
        }
        #endregion

        #region Event Handlers
        private void DialogManager_DialogOpened(object sender, EventArgs e)
        {
            // Hidden rather than Collapsed keeps the element's layout space, so nearby content
            // does not shift while a dialog is open.
            this.SurveyGroupAnswerWV2.Visibility = Visibility.Hidden;
        }

        private void DialogManager_DialogClosed(object sender, EventArgs e)
        {
            this.SurveyGroupAnswerWV2.Visibility = Visibility.Visible;
        }

        private void SurveyGroupAnswerView_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription, because the constructor has
            // already subscribed and Loaded can fire more than once. Removing a handler that is
            // not attached does nothing.
            DialogManager.DialogOpened -= DialogManager_DialogOpened;
            DialogManager.DialogClosed -= DialogManager_DialogClosed;
            DialogManager.DialogOpened += DialogManager_DialogOpened;
            DialogManager.DialogClosed += DialogManager_DialogClosed;
            // A dialog may have opened or closed while this view was out of the tree.
            this.SurveyGroupAnswerWV2.Visibility = DialogManager.IsDialogOpened ? Visibility.Hidden : Visibility.Visible;
        }

        private void SurveyGroupAnswerView_Unloaded(object sender, RoutedEventArgs e)
        {
            DialogManager.DialogOpened -= DialogManager_DialogOpened;
            DialogManager.DialogClosed -= DialogManager_DialogClosed;
        }

        #endregion
    }
}
