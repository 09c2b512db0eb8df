/*
 * Makes a WPF RichTextBox's content bindable. A new Document dependency property hides the base
 * property, and its change callback copies each new value into the base RichTextBox.Document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeetingClientProto.View.Controls
{
    public class BindableRichTextBox : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(FlowDocument), typeof(BindableRichTextBox),
                                        new FrameworkPropertyMetadata(null, OnDocumentChanged));

        public new FlowDocument Document
        {
            get => (FlowDocument)GetValue(DocumentProperty);
            set => SetValue(DocumentProperty, value);
        }

        /// <summary>
        /// A null value is replaced with a fresh empty FlowDocument, so the control always has a
        /// document to show.
        /// </summary>
        public static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as RichTextBox).Document = e.NewValue == null ? new FlowDocument() : (FlowDocument)e.NewValue;
        }
    }
}
