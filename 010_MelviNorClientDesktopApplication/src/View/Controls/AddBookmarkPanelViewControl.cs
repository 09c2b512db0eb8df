/*
 * Templated control that looks up the memo text box part when its template is applied and,
 * whenever that box gets logical focus, moves keyboard focus into it as well. The GotFocus handler
 * is attached in OnApplyTemplate and detached in the Unloaded handler, which also removes itself,
 * so that cleanup runs at most once per instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class AddBookmarkPanelViewControl : UserControl
    {
        const string PART_MemoTextBox = "PART_MemoTextBox";

        private TextBox _MemoTextBox;

        #region Constructor

        static AddBookmarkPanelViewControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AddBookmarkPanelViewControl), new FrameworkPropertyMetadata(typeof(AddBookmarkPanelViewControl)));
        }

        public AddBookmarkPanelViewControl()
        {
            Unloaded += AddBookmarkPanelViewControl_Unloaded;
        }

        #endregion Constructor

        #region Event Subscriptions

        private void AddBookmarkPanelViewControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= AddBookmarkPanelViewControl_Unloaded;

            if (_MemoTextBox != null)
            {
                _MemoTextBox.GotFocus -= _MemoTextBox_GotFocus;
            }
        }

        #endregion Event Subscriptions


        public override void OnApplyTemplate()
        {

            if (Template.TargetType == typeof(AddBookmarkPanelViewControl))
            {
                _MemoTextBox = Template.FindName(PART_MemoTextBox, this) as TextBox;
                _MemoTextBox.GotFocus += _MemoTextBox_GotFocus;
            }
            base.OnApplyTemplate();
        }

        private void _MemoTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus reports logical focus; this call also gives the box keyboard focus so typed
            // text reaches it.
            Keyboard.Focus(_MemoTextBox);
        }
    }
}
