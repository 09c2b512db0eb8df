/*
 * Shows a survey page in a dialog. The URL is fetched asynchronously once the dialog is shown, and
 * the script object from the view model is exposed as a bindable property. One task completion
 * source is shared by the close button handler and the view model's close notification. Whichever
 * fires first sets the OK result returned by WaitForButtonPressAsync, and later attempts are
 * ignored because TrySetResult is used.
 */
namespace MelviNor.Client.Desktop.Application.View.Controls
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using MelviNor.Client.Desktop.Application.ViewModel;
    using MelviNor.Client.UIFramework.View.Controls;
    using MelviNor.Client.UIFramework.View.Controls.Dialogs;

    /// <summary>
    /// Dialog that shows a survey group page in a web view
    /// </summary>
    internal partial class SurveyGroupDialog : BaseMessageDialog
    {
        public static readonly DependencyProperty SurveyGroupUrlProperty = DependencyProperty.RegisterAttached("SurveyGroupUrl", typeof(string), typeof(SurveyGroupDialog));
        public string SurveyGroupUrl
        {
            get { return (string)GetValue(SurveyGroupUrlProperty); }
            set { SetValue(SurveyGroupUrlProperty, value); }
        }

        public static readonly DependencyProperty JsScriptProperty = DependencyProperty.RegisterAttached("JsScript", typeof(object), typeof(SurveyGroupDialog));
        public object JsScript
        {
            get { return GetValue(JsScriptProperty); }
            set { SetValue(JsScriptProperty, value); }
        }

        /// <summary>
        /// Created once per dialog, so after the first completion every later
        /// WaitForButtonPressAsync call returns an already finished task.
        /// </summary>
        private TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();

        private RoutedEventHandler closeHandler;
        private KeyEventHandler closeKeyHandler;
        private readonly Func<Task<string>> GetSurveyGroupURL;

        /// <summary>
        /// Constructor
        /// </summary>
        public SurveyGroupDialog(TOWindow owningWindow, SurveyGroupViewModel surveyGroupVM) : base(owningWindow, new MetroDialogSettings())
        {
            InitializeComponent();
            JsScript = surveyGroupVM.JsScript;
            GetSurveyGroupURL = surveyGroupVM.GetSurveyGroupURL;

            // Lets the view model end the dialog without the button; the reason argument is
            // ignored and the result is always OkButton.
            surveyGroupVM.OnCloseNotification += (reason) =>
            {
                tcs.TrySetResult(MessageDialogResult.OkButton);
            };
        }

        /// <summary>
        /// Pause till a button is pressed
        /// </summary>
        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Queued on the dispatcher so focusing runs after the current work instead of
            // synchronously inside this call.
            _ = Dispatcher.BeginInvoke((Action)(() =>
            {
                Focus();
                PART_CloseButton.Focus();
            }));

            // Detaches the handlers once the dialog completes, so further clicks no longer run
            // them.
            Action cleanUpHandlers = () =>
            {
                PART_CloseButton.Click -= closeHandler;
                PART_CloseButton.KeyDown -= closeKeyHandler;
            };

            closeKeyHandler = (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.OkButton);
                }
            };
            closeHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.OkButton);
                // Marks the click handled so it does not bubble to parent elements.
                e.Handled = true;
            };
            PART_CloseButton.Click += closeHandler;
            return tcs.Task;
        }

        protected override async void OnShown()
        {
            base.OnShown();
            // The await resumes on the captured UI context, which is where the dependency property
            // has to be set.
            SurveyGroupUrl = await GetSurveyGroupURL();
        }
    }
}
