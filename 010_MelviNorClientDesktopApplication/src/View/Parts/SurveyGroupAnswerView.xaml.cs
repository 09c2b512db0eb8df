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
        /// Registered without metadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty SurveyGroupAnswerURLProperty = DependencyProperty.Register("SurveyGroupAnswerURL", typeof(String), typeof(SurveyGroupAnswerView));
        #endregion

        #region Constructors

        public SurveyGroupAnswerView()
        {
            this.InitializeComponent();
            // DialogManager events are static and never unsubscribed here, so each instance stays
            // reachable and keeps reacting after it leaves the tree.
            DialogManager.DialogOpened += DialogManager_DialogOpened;
            DialogManager.DialogClosed += DialogManager_DialogClosed;
        }
        #endregion

        #region Public Properties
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
            // Hidden rather than Collapsed keeps the browser's layout slot, so the panel does not
            // resize while a dialog is shown; the embedded browser draws over WPF content, which
            // would otherwise cover the dialog.
            this.SurveyGroupAnswerWV2.Visibility = Visibility.Hidden;
        }

        private void DialogManager_DialogClosed(object sender, EventArgs e)
        {
            this.SurveyGroupAnswerWV2.Visibility = Visibility.Visible;
        }

        #endregion
    }
}
