/*
 * Builds the REST API service and converts between the server's string metadata and the client's
 * enums in both directions. NewRestApi stores the given LocalConfig in a static field and hands
 * GetProxyCredentials to RESTAPIService as its credential callback. That callback creates one
 * shared ProxyCredentialsViewModel on first use, from whatever config is stored at that moment, so
 * NewRestApi should run before the first proxy challenge. Credential requests are serialized by a
 * lock and run on the UI dispatcher. The extension methods below translate categories, file types,
 * conversion and export states, and meeting or room values. Some throw on unknown input and others
 * fall back to a default.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Net;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.Implementation;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.Model;
using System.Windows.Interop;

namespace MelviNor.Client.Desktop.Application.Helper
{
    static class RestApiHelper
    {
        /// <summary>
        /// Overwritten on every NewRestApi call, even with null. It is read only when the view
        /// model is first created, so later calls don't change an existing view model's config.
        /// </summary>
        static LocalConfig localConfig = null;
        /// <summary>
        /// Used both when the argument is omitted and when null is passed explicitly.
        /// </summary>
        private const string DEFAULT_CLIENT_TYPE = "TOD";

        // ディレクトリ属性: file category
        private const string ORIGINAL_FILE = "original";
        private const string PRESENTER_ANNOTATION_FILE = "presenterannotation";
        private const string PERSONAL_ANNOTATION_FILE = "personalannotation";
        private const string PRESENTER_WHITEBOARD_FILE = "presenterwhiteboard";
        private const string PERSONAL_WHITEBOARD_FILE = "personalwhiteboard";
        private const string MINUTES_FILE = "minutes";
        private const string ORIGINAL_NOTES_FILE = "originalnotes";
        /// <summary>
        /// Maps to Original in ToFileCategory, but ToCategoryMeta never produces it, so this
        /// mapping only works from the server side.
        /// </summary>
        private const string CPIED_FILE = "copiedfile";

        // ディレクトリ属性: file type
        private const string DOCUMENT_FILE = "document";
        private const string MEDIA_FILE = "media";
        private const string REFERENCE_FILE = "reference";

        // ディレクトリ属性: file category
        private const string NOTE_FILE = "notes";
        private const string REFERENCEFILE_FILE = "referencefile";
        /// <summary>
        /// Written for FileCategory.SystemOriginal and read back to the same value, so it
        /// round-trips.
        /// </summary>
        private const string SYSTEM_DOCUMENT_FILE = "systemoriginal";

        // ディレクトリ属性: conversion status
        private const string CONVERSION_UPLOADED = "FileUploaded";
        private const string CONVERSION_XPS_CONVERTING = "XpsConverting";
        private const string CONVERSION_XPS_CONVERTED = "XpsConverted";
        private const string CONVERSION_XPS_CONVERSION_ERROR = "XpsConversionError";
        private const string CONVERSION_TILE_GENERATING = "TileGenerating";
        private const string CONVERSION_CONVERSION_ERROR = "ConversionError";
        private const string CONVERSION_CONVERSION_COMPLETED = "ConversionComplete";
        private const string CONVERSION_TILE_GENERATION_ERROR = "TileGenerationError";
        private const string CONVERSION_MEDIA_CONVERSION_ERROR = "MediaConversionError";
        /// <summary>
        /// Every status comparison lowercases both this constant and the input, so the mixed case
        /// of the other constants doesn't matter.
        /// </summary>
        private const string CONVERSION_TO_BE_MIGRATED = "tobemigrated";

        // ディレクトリ属性: conversion error
        private const string UNKNOWN = "unknown";
        private const string SERVER_ERROR = "servererror";
        private const string PAGE_LIMIT_EXCEEDED = "pagelimitexceeded";
        private const string NO_PAGES = "nopages";
        private const string PASSWORD_PROTECTED = "passwordprotected";
        private const string CORRUPTED = "corrupted";
        private const string UNSUPPORTED = "unsupported";
        private const string NON_EXISTENT_SOURCE_FILE = "nonexistentsourcefile";
        /// <summary>
        /// Despite its name, this value maps to VideoPlayTimeLimitExceeded in
        /// ToConversionErrorType. It is separate from CONVERSION_MEDIA_CONVERSION_ERROR, which is a
        /// status rather than an error code.
        /// </summary>
        private const string MEDIA_CONVERSION_ERROR = "videoplaytimelimitexceeded";

        // ディレクトリ属性: export status
        private const string EXPORT_STATUS_TYPE_NEW = "new";
        private const string EXPORT_STATUS_TYPE_XPSGENERATING = "xpsgenerating";
        private const string EXPORT_STATUS_TYPE_PDFCONVERTING = "pdfconverting";
        private const string EXPORT_STATUS_TYPE_COMPLETED = "completed";
        private const string EXPORT_STATUS_TYPE_ERROR = "error";

        /// <summary>REST APIサービスの生成</summary>
        internal static IAPIService NewRestApi(string clientType = DEFAULT_CLIENT_TYPE, LocalConfig localConf = null)
        {
            localConfig = localConf;
            // The processor address width is passed to the service as given. The null-coalesce
            // keeps an explicit null client type from reaching the service.
            return new RESTAPIService(GetProxyCredentials, clientType ?? DEFAULT_CLIENT_TYPE, GetSystemInfo.GetProcessorAddressWidth());
        }

        /// <summary>
        /// Single instance shared by all services. It keeps the last entered credentials across
        /// calls and is created only inside the lock in GetProxyCredentials.
        /// </summary>
        static ProxyCredentialsViewModel proxyCredentialViewModel;
        /// <summary>
        /// Null until the first credential request has created the view model.
        /// </summary>
        public static System.Net.ICredentials ProxyCredentials => proxyCredentialViewModel?.Credentials;

        static object credentialLockObject = new object();
        /// <summary>
        /// Returns null when the user cancels the dialog. With isNegotiateAuth on the first try
        /// (tryCount 0) it returns the default Windows credentials without prompting.
        /// </summary>
        public static System.Net.ICredentials GetProxyCredentials(System.Net.ICredentials oldCredentials, bool autoDomain, bool isNegotiateAuth = false, int tryCount = 0)
        {
            // Concurrent callers queue here, so at most one credential dialog is open at a time.
            // Callers that wait see refreshed credentials through the reference check below.
            lock (credentialLockObject)
            {
                if (proxyCredentialViewModel == null)
                {
                    proxyCredentialViewModel = new ProxyCredentialsViewModel(Settings.Default, autoDomain, localConfig);
                }

                // if caller thinks its old credentials are outdated, return the current credentials
                if (!ReferenceEquals(oldCredentials, proxyCredentialViewModel.Credentials))
                {
                    // A different reference means another request already changed the credentials.
                    // The caller gets them without a new prompt. Example: two requests fail
                    // holding A; the first prompts and the view model now holds B; the second sees
                    // A ≠ B and gets B.
                    return proxyCredentialViewModel.Credentials;
                }

                System.Net.ICredentials result = null;
                // The window must be created on the UI thread. Invoke is synchronous, so result is
                // assigned before the return below runs.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {

                    // Only the very first negotiate attempt uses the process's default
                    // credentials. Any retry, or a non-negotiate challenge, falls through to the
                    // dialog.
                    if (tryCount == 0 && isNegotiateAuth)
                    {
                        App.logger.InfoFormat("RestApi assigns credentials");
                        proxyCredentialViewModel.IsNegotiateAuth = true;
                        result = CredentialCache.DefaultCredentials;
                    }
                    else
                    {
                        proxyCredentialViewModel.IsNegotiateAuth = false;
                        var window = new ProxyCredentialsWindow
                        {
                            DataContext = proxyCredentialViewModel,
                            Owner = System.Windows.Application.Current.MainWindow,
                        };

                        // The view model asks for closing through CloseMessage. Copying its
                        // DialogResult onto the window is what makes ShowDialog return that value.
                        EventHandler<CloseEventArgs> closeHandler = (target, args) =>
                        {
                            window.DialogResult = args.DialogResult;
                            window.Close();
                        };

                        proxyCredentialViewModel.CloseMessage += closeHandler;
                        // Removes the handler when the window closes, so the shared view model
                        // doesn't keep invoking handlers of earlier, closed dialogs.
                        window.Closed += (target, args) => proxyCredentialViewModel.CloseMessage -= closeHandler;

                        // A null dialog result (window closed without choosing) counts as cancel,
                        // leaving result null.
                        if (window.ShowDialog().GetValueOrDefault())
                        {
                            result = proxyCredentialViewModel.Credentials;
                        }
                    }
                }));

                return result;
            }
        }

        /// <summary>会議種別の変換</summary>
        /// <remarks>
        /// MetaDataが文字列型のEnumをRESTクライアントで解釈できないため相互変換の処理を付け加えました。
        /// </remarks>
        internal static MeetingType ToMeetingType(this string meetingType)
        {
            // Any value other than a case-insensitive "Formal", including null, gives Informal.
            var value = MeetingType.Informal;

            if (meetingType != null)
            {
                if (MeetingType.Formal.ToString().Equals(meetingType, StringComparison.CurrentCultureIgnoreCase))
                {
                    value = MeetingType.Formal;
                }
            }
            return value;
        }

        /// <summary>ファイルカテゴリの変換</summary>
        internal static FileCategory ToFileCategory(this string categoryMeta)
        {
            // Lowercased with the current culture, so "Original" becomes "original" and matches. A
            // null input throws here rather than reaching the final ArgumentException.
            string category = categoryMeta.ToLower();

            if (ORIGINAL_FILE.Equals(category))
            {
                return FileCategory.Original;
            }
            else if (ORIGINAL_NOTES_FILE.Equals(category))
            {
                return FileCategory.OriginalNotes;
            }
            else if (PRESENTER_ANNOTATION_FILE.Equals(category))
            {
                return FileCategory.PresenterAnnotation;
            }
            else if (PERSONAL_ANNOTATION_FILE.Equals(category))
            {
                return FileCategory.PersonalAnnotation;
            }
            else if (PRESENTER_WHITEBOARD_FILE.Equals(category))
            {
                return FileCategory.PresenterWhiteboard;
            }
            else if (PERSONAL_WHITEBOARD_FILE.Equals(category))
            {
                return FileCategory.PersonalWhiteboard;
            }
            else if (MINUTES_FILE.Equals(category))
            {
                return FileCategory.Minutes;
            }
            else if (NOTE_FILE.Equals(category))
            {
                return FileCategory.Notes;
            }
            else if (REFERENCEFILE_FILE.Equals(category))
            {
                return FileCategory.ReferenceFile;
            }
            else if (CPIED_FILE.Equals(category))
            {
                // Copied files are treated as originals on the client.
                return FileCategory.Original;
            }
            else if (SYSTEM_DOCUMENT_FILE.Equals(category))
            {
                return FileCategory.SystemOriginal;
            }
            else
            {
                // The message carries the lowercased value, not the input as received.
                throw new ArgumentException("categoryMeta: " + category);
            }
        }

        /// <summary>ファイルカテゴリのディレクトリ属性への変換</summary>
        internal static string ToCategoryMeta(this FileCategory category)
        {
            switch (category)
            {
                // Local has no category of its own on the server and is sent as "original", so
                // reading it back gives Original, not Local.
                case FileCategory.Local:
                case FileCategory.Original:
                    return ORIGINAL_FILE;
                case FileCategory.Notes:
                    return NOTE_FILE;
                case FileCategory.OriginalNotes:
                    return ORIGINAL_NOTES_FILE;
                case FileCategory.PresenterAnnotation:
                    return PRESENTER_ANNOTATION_FILE;
                case FileCategory.PersonalAnnotation:
                    return PERSONAL_ANNOTATION_FILE;
                case FileCategory.PresenterWhiteboard:
                    return PRESENTER_WHITEBOARD_FILE;
                case FileCategory.PersonalWhiteboard:
                    return PERSONAL_WHITEBOARD_FILE;
                case FileCategory.ReferenceFile:
                    return REFERENCEFILE_FILE;
                case FileCategory.Minutes:
                    return MINUTES_FILE;
                case FileCategory.SystemOriginal:
                    return SYSTEM_DOCUMENT_FILE;
            }
            // Reached for any enum value without a case above.
            throw new ArgumentException("ToCategoryMeta:" + category);
        }

        /// <summary>ファイル種別の変換</summary>
        internal static FileType ToFileType(this string fileTypeMeta)
        {
            // Case-sensitive, unlike the category mapping. A null input passes these three checks
            // as not equal and then throws on the "content" check.
            if (DOCUMENT_FILE.Equals(fileTypeMeta))
            {
                return FileType.Document;
            }
            else if (MEDIA_FILE.Equals(fileTypeMeta))
            {
                return FileType.Media;
            }
            else if (REFERENCE_FILE.Equals(fileTypeMeta))
            {
                return FileType.Reference;
            }
            else if (fileTypeMeta.Equals("content"))
            {
                // "content" has no constant and is read as a document.
                return FileType.Document;
            }
            else
            {
                // The message holds only the parameter name, not the rejected value.
                throw new ArgumentException("fileTypeMeta");
            }
        }

        /// <summary>コンバートステータスの変換</summary>
        /// <remarks>
        /// Nullの場合変換が終わったと判断し Finishedに変更
        /// </remarks>
        internal static ConversionStatusType ToConversionStatusType(this string conversionStatusTypeMeta)
        {
            if (string.IsNullOrEmpty(conversionStatusTypeMeta))
            {
                return ConversionStatusType.Finished;
            }
            string status = conversionStatusTypeMeta.ToLower();
            if (CONVERSION_UPLOADED.ToLower().Equals(status))
            {
                return ConversionStatusType.Uploaded;
            }
            if (CONVERSION_XPS_CONVERTING.ToLower().Equals(status))
            {
                return ConversionStatusType.Converting;
            }
            if (CONVERSION_XPS_CONVERTED.ToLower().Equals(status))
            {
                // XpsConverted, TileGenerating, ConversionError, ConversionComplete and
                // TileGenerationError all count as Finished. Only XpsConversionError and
                // MediaConversionError below give Error.
                return ConversionStatusType.Finished;
            }
            if (CONVERSION_TILE_GENERATING.ToLower().Equals(status))
            {
                return ConversionStatusType.Finished;
            }
            if (CONVERSION_CONVERSION_ERROR.ToLower().Equals(status))
            {
                return ConversionStatusType.Finished;
            }
            if (CONVERSION_CONVERSION_COMPLETED.ToLower().Equals(status))
            {
                return ConversionStatusType.Finished;
            }
            if (CONVERSION_TILE_GENERATION_ERROR.ToLower().Equals(status))
            {
                return ConversionStatusType.Finished;
            }
            if (CONVERSION_XPS_CONVERSION_ERROR.ToLower().Equals(status))
            {
                return ConversionStatusType.Error;
            }
            if (CONVERSION_MEDIA_CONVERSION_ERROR.ToLower().Equals(status))
            {
                return ConversionStatusType.Error;
            }
            if (CONVERSION_TO_BE_MIGRATED.ToLower().Equals(status))
            {
                return ConversionStatusType.ToBeMigrated;
            }
            // Unknown statuses throw, whereas unknown error codes in ToConversionErrorType are
            // only logged.
            throw new NotSupportedException(String.Format("StatusType: {0}", status));
        }

        /// <summary>コンバートエラーの変換</summary>
        internal static ConversionErrorType ToConversionErrorType(this string conversionErrorMeta)
        {
            ConversionErrorType conversionType;
            if (string.IsNullOrEmpty(conversionErrorMeta))
            {
                conversionType = ConversionErrorType.NoError;
            }
            else
            {
                // The case labels are already lowercase, so matching ignores the input's case. For
                // example, "PasswordProtected" becomes "passwordprotected" and maps to
                // PasswordProtected.
                switch (conversionErrorMeta.ToLower())
                {
                    case UNKNOWN:
                        conversionType = ConversionErrorType.Unknown;
                        break;
                    case SERVER_ERROR:
                        conversionType = ConversionErrorType.ServerError;
                        break;
                    case PAGE_LIMIT_EXCEEDED:
                        conversionType = ConversionErrorType.PageLimitExceeded;
                        break;
                    case NO_PAGES:
                        conversionType = ConversionErrorType.NoPages;
                        break;
                    case PASSWORD_PROTECTED:
                        conversionType = ConversionErrorType.PasswordProtected;
                        break;
                    case CORRUPTED:
                        conversionType = ConversionErrorType.Corrupted;
                        break;
                    case UNSUPPORTED:
                        conversionType = ConversionErrorType.Unsupported;
                        break;
                    case NON_EXISTENT_SOURCE_FILE:
                        conversionType = ConversionErrorType.NonExistentSourceFile;
                        break;
                    case MEDIA_CONVERSION_ERROR:
                        conversionType = ConversionErrorType.VideoPlayTimeLimitExceeded;
                        break;
                    default:
                        // Unknown codes don't stop processing: they are logged and reported as
                        // Undefine.
                        App.logger.ErrorFormat("ConversionErrorType is invalid: {0}", conversionErrorMeta);
                        conversionType = ConversionErrorType.Undefine;
                        break;
                }
            }
            return conversionType;
        }

        /// <summary>配信するノートのコンバートステータスの変換</summary>
        public static ConversionStatus ToConversionStatus(this ConversionStatusMeta meta)
        {
            // A null or empty Type gives Finished and a null or empty Error gives NoError, so
            // missing metadata reads as a finished conversion with no error.
            var conversionStatus = ToConversionStatusType(meta.Type);
            var conversionErrorType = ToConversionErrorType(meta.Error);

            return new ConversionStatus(conversionStatus, conversionErrorType);
        }

        /// <summary>配信するノートのエクスポートステータスの変換</summary>
        public static ExportStatusType ToExportStatusType(this NoteExportStatusMeta meta)
        {
            // A null Status throws here. An unknown value throws NotSupportedException with no
            // message at the end.
            string status = meta.Status.ToLower();
            if (status == EXPORT_STATUS_TYPE_NEW.ToLower())
            {
                return ExportStatusType.New;
            }
            if (status == EXPORT_STATUS_TYPE_XPSGENERATING.ToLower())
            {
                return ExportStatusType.XpsGenerating;
            }
            if (status == EXPORT_STATUS_TYPE_PDFCONVERTING.ToLower())
            {
                return ExportStatusType.PdfConverting;
            }
            if (status == EXPORT_STATUS_TYPE_COMPLETED.ToLower())
            {
                return ExportStatusType.ExportCompleted;
            }
            if (status == EXPORT_STATUS_TYPE_ERROR.ToLower())
            {
                return ExportStatusType.Error;
            }
            throw new NotSupportedException();
        }

        /// <summary>会議室種別の変換</summary>
        internal static MeetingRoomType ToMeetingRoomType(this string meetingRoomType)
        {
            // Null or any value other than a case-insensitive "MultipleMeetings" gives
            // SingleMeeting.
            var value = MeetingRoomType.SingleMeeting;

            if (meetingRoomType != null)
            {
                if (MeetingRoomType.MultipleMeetings.ToString().Equals(meetingRoomType, StringComparison.CurrentCultureIgnoreCase))
                {
                    value = MeetingRoomType.MultipleMeetings;
                }
            }
            return value;
        }

        /// <summary>会議室状態の変換</summary>
        internal static MeetingRoomState ToMeetingRoomState(this string meetingRoomState)
        {
            // Null or any value other than a case-insensitive "Closed" gives Open.
            var value = MeetingRoomState.Open;

            if (meetingRoomState != null)
            {
                if (MeetingRoomState.Closed.ToString().Equals(meetingRoomState, StringComparison.CurrentCultureIgnoreCase))
                {
                    value = MeetingRoomState.Closed;
                }
            }
            return value;
        }
    }
}
