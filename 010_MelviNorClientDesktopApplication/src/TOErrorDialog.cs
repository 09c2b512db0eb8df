/*
 * Turns errors into a message dialog with a single affirmative button. The dialog is shown either
 * on a given per-window dialog host or through the shared DialogManager. The public Exception
 * overload checks the runtime type and passes the error to a narrower overload. Those overloads
 * map known connection and server-name failures to localized strings, and anything unrecognised
 * falls back to a generic unknown-error text. Unrecognised errors and some web errors are logged
 * before display, while connection-type failures are not. Every path ends in the string overload,
 * so the wording the user sees is always decided before that single display call.
 */
using log4net;
using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application
{
    class TOErrorDialog
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Public Methods
        public static async Task ShowError(string title, string message, IDialogPerWindow dialogPerWindow = null)
        {
            // The show animation is on and the hide animation is off; the default button result is
            // Affirmative on both display paths.
            MetroDialogSettings s = new MetroDialogSettings() { AnimateShow = true, AnimateHide = false };

            if (dialogPerWindow != null)
            {
                // The per-window host's call takes no title, so the title argument is not passed
                // on this path; only the message reaches the dialog.
                await dialogPerWindow.ShowMessage(message, MessageDialogStyle.Affirmative, s, MessageDialogResult.Affirmative, false);
            }
            else
            {
                await DialogManager.ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, s, MessageDialogResult.Affirmative);

            }
        }

        public static async Task ShowError(string title, Exception exception, IDialogPerWindow dialogPerWindow = null)
        {
            // The first matching type test wins, so an exception that satisfies more than one of
            // these checks is handled by the earliest branch. Anything matching none of them is
            // logged and shown as an unknown error.
            if (exception is UriFormatException)
            {
                await ShowError(title, (UriFormatException)exception, dialogPerWindow);
            }
            else if (exception is ServerErrorException)
            {
                await ShowError(title, (ServerErrorException)exception, dialogPerWindow);
            }
            else if (exception is WebException)
            {
                await ShowError(title, (WebException)exception, dialogPerWindow);
            }
            else if (exception is APIServiceException)
            {
                await ShowError(title, (APIServiceException)exception, dialogPerWindow);
            }
            else
            {
                await ShowException(title, exception, dialogPerWindow);
            }
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Only InvalidServerException gets its own wording here; every other API service error
        /// takes the logged unknown-error path.
        /// </summary>
        private static async Task ShowError(string title, APIServiceException exception, IDialogPerWindow dialogPerWindow = null)
        {
            if (exception is InvalidServerException)
            {
                await ShowError(title, (InvalidServerException)exception, dialogPerWindow);
            }
            else
            {
                await ShowException(title, exception, dialogPerWindow);
            }
        }

        private static async Task ShowError(string title,
            InvalidServerException exception, IDialogPerWindow dialogPerWindow = null)
        {
            // Logged before the user sees the localized invalid-server-name text, which does not
            // include the exception details.
            logger.Error(exception);
            await ShowError(title, Strings.INVALID_SERVER_NAME, dialogPerWindow);
        }

        private static async Task ShowError(string title,
            ServerErrorException exception, IDialogPerWindow dialogPerWindow = null)
        {
            // A server error is classified by its inner exception. A WebException reuses the
            // web-status mapping below, an IOException becomes a connection failure, and anything
            // else is logged and shown as an unknown error.
            if (exception.InnerException is WebException)
            {
                await ShowError(title, (WebException)exception.InnerException, dialogPerWindow);
            }
            else if (exception.InnerException is System.IO.IOException)
            {
                await ShowError(title, Strings.CONNECTION_FAILURE, dialogPerWindow);
            }
            else
            {
                await ShowException(title, exception.InnerException, dialogPerWindow);
            }
        }

        /// <summary>
        /// A malformed server address is reported with the same invalid-server-name text as
        /// InvalidServerException, but without logging.
        /// </summary>
        public static async Task ShowError(string title, UriFormatException exception, IDialogPerWindow dialogPerWindow = null)
        {
            await ShowError(title, Strings.INVALID_SERVER_NAME, dialogPerWindow);
        }

        public static async Task ShowError(string title, WebException exception, IDialogPerWindow dialogPerWindow = null)
        {
            // Name-resolution, connect and cancelled-request statuses all show CONNECTION_FAILURE
            // without logging; Timeout below does the same.
            if (exception.Status == WebExceptionStatus.NameResolutionFailure
                || exception.Status == WebExceptionStatus.ConnectFailure
                || exception.Status == WebExceptionStatus.RequestCanceled)
            {
                await ShowError(title, Strings.CONNECTION_FAILURE, dialogPerWindow);
            }
            else if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                // On a protocol error the response is cast to HttpWebResponse. A 407
                // proxy-authentication response is treated as a connection failure. Any other HTTP
                // status is logged and shows the exception's own message.
                if (((HttpWebResponse)exception.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    await ShowError(title, Strings.CONNECTION_FAILURE, dialogPerWindow);
                }
                else
                {
                    logger.Error(exception);
                    await ShowError(title, exception.Message, dialogPerWindow);
                }
            }
            else if (exception.Status == WebExceptionStatus.Timeout)
            {
                await ShowError(title, Strings.CONNECTION_FAILURE, dialogPerWindow);
            }
            else
            {
                // Statuses not listed above fall through to logging and show the raw exception
                // message rather than a localized string.
                logger.Error(exception);
                await ShowError(title, exception.Message, dialogPerWindow);
            }
        }
        #region EXCEPTION MESSAGE SHOW

        /// <summary>
        /// Generic fallback: logs the full exception and shows only the localized unknown-error
        /// text, so no exception details reach the dialog.
        /// </summary>
        private static async Task ShowException(string title, Exception exception, IDialogPerWindow dialogPerWindow = null)
        {
            logger.Error(exception);
            await ShowError(title, Strings.UNKNOWN_ERROR, dialogPerWindow);
        }

        #endregion EXCEPTION MESSAGE SHOW
        #endregion
    }
}
