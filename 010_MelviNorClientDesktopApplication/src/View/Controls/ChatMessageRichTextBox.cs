using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Custom Control to support URL in ChatMessages.
    /// </summary>
    public class ChatMessageRichTextBox : RichTextBox
    {
        /// <summary>
        /// Chat Message.
        /// </summary>
        private ChatMessage chatMessage;

        /// <summary>
        /// Initialize ChatMessageRichTextBox.
        /// </summary>
        public ChatMessageRichTextBox()
        {
            DataContextChanged += ChatMessageRichTextBox_DataContextChanged;
        }

        /// <summary>
        /// Event handler when DataContext is changed.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">event argument.</param>
        private void ChatMessageRichTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The document is rebuilt from scratch on every data-context change; a null message or
            // null text leaves it empty.
            this.chatMessage = e.NewValue as ChatMessage;

            // Clear Document
            this.Document.Blocks.Clear();

            if (this.chatMessage == null || this.chatMessage.Message == null)
            {
                return;
            }

            // Add Paragraph to TextBox
            Paragraph paragraph = new Paragraph();

            // The split accepts CRLF, CR and LF endings, and each line becomes a Span followed by
            // a newline, so the result always ends with an extra line break.
            foreach (string messageSnippet in this.chatMessage.Message.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None).ToList())
            {
                Span span = this.FindURLInMessage(messageSnippet);

                paragraph.Inlines.Add(span);
                paragraph.Inlines.Add(Environment.NewLine);
            }

            this.Document.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Method to find and generate Url Result.
        /// </summary>
        /// <param name="lineMessage">Line Message to analyze.</param>
        /// <returns>Url Result.</returns>
        private Span FindURLInMessage(string lineMessage)
        {
            Span span = new Span();
            int last_return = 0;
            int search_from = 0;

            // Splitting on null separators breaks on any whitespace, and each word is then checked
            // on its own.
            foreach (string word in lineMessage.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).ToList())
            {
                int first_index = lineMessage.IndexOf(word, search_from);
                search_from = first_index + word.Length;

                Uri uri = StringHyperlinkConverter(word);
                if (uri != null)
                {
                    // Plain text between the previous link and this one is emitted as a single
                    // Run, which preserves its original spacing.
                    if (first_index > last_return)
                    {
                        // If we have words before an uri
                        Run runBeforeUri = new Run(lineMessage.Substring(last_return, first_index - last_return));
                        span.Inlines.Add(runBeforeUri);
                        last_return = first_index;
                    }

                    try
                    {
                        Hyperlink hyperlink = new Hyperlink(new Run(word))
                        {
                            NavigateUri = uri
                        };

                        hyperlink.Click += new RoutedEventHandler(Hyperlink_Click);
                        // White is used on the sender's own messages and blue on others, so links
                        // stay readable against each bubble colour.
                        hyperlink.Foreground = this.chatMessage.IsMessageSendByMe ? Brushes.White : Brushes.Blue;

                        last_return = first_index + word.Length;

                        span.Inlines.Add(hyperlink);
                    }
                    catch (Exception ex)
                    {
                        App.logger.ErrorFormat("Failed converting links in Chat.");
                        App.logger.ErrorFormat(ex.Message);
                        App.logger.ErrorFormat(ex.StackTrace);

                        last_return = 0;
                    }
                }
            }

            // Add not URL remaining string
            if (last_return < lineMessage.Length)
            {
                Run runAfterUri = new Run(lineMessage.Substring(last_return));
                span.Inlines.Add(runAfterUri);
            }

            return span;
        }

        /// <summary>
        /// Event handler when the link is clicked.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
        public static void Hyperlink_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the address with the shell's default handler; failures are written only to
                // the console.
                Process.Start((sender as Hyperlink).NavigateUri.AbsoluteUri);
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Method to check and return Uri if it is URL.
        /// </summary>
        /// <param name="word">String to check.</param>
        /// <returns>Uri if works.</returns>
        public static Uri StringHyperlinkConverter(string word)
        {
            try
            {
                // A quick filter that rejects words without any of these characters before running
                // the more costly well-formedness check.
                if (word.IndexOfAny(":.\\/".ToCharArray()) == -1)
                {
                    return null;
                }

                if (Uri.IsWellFormedUriString(word, UriKind.Absolute) == true)
                {
                    Uri link = new Uri((word), UriKind.RelativeOrAbsolute);

                    // Only http and https are linked, so other absolute URIs such as file or
                    // mailto stay as plain text.
                    if (IsWebURIScheme(link) == true)
                    {
                        return link;
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Method to check and see if it matches with Http or Https Uri scheme.
        /// </summary>
        /// <param name="link">Uri.</param>
        /// <returns>Does it match with Http or Https Uri scheme.</returns>
        public static bool IsWebURIScheme(Uri link)
        {
            return link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps;
        }
    }
}
