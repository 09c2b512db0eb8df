/*
 * Turns text dropped onto the box into a bare email address. After the base drop handling, the
 * dropped plain text is parsed, and only a successful parse replaces the box's Text.
 */
using System.Net.Mail;
using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Email textbox which supports drag drop from
    /// email clients like Outlook.
    /// </summary>
    public class TOEmailTextBox : TOTextBox
    {
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            string textToScrape = e.Data.GetData(DataFormats.Text, false) as string;

            if (string.IsNullOrEmpty(textToScrape))
            {
                return;
            }

            string email = ExtractEmail(textToScrape);

            if (string.IsNullOrEmpty(email))
            {
                return;
            }

            Text = email;
        }

        /// <summary>
        /// MailAddress also accepts a display-name form and yields just the address part. The UTF-8
        /// byte count equals the character count only when every character is single-byte ASCII, so
        /// other addresses give an empty string, as does any parse exception.
        /// </summary>
        public static string ExtractEmail(string textToScrape)
        {
            try
            {
                MailAddress mailAddress = new MailAddress(textToScrape);

                if (System.Text.Encoding.UTF8.GetByteCount(mailAddress.Address) ==
                    (mailAddress.Address).Length)
                {
                    return mailAddress.Address;
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
