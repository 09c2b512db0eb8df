/*
 * Loads a participant list into the shared CsvDetails object, checks it against the server, and
 * exports participant lists to CSV files. DoReadCSVFile or DoReadEmailList first clears all of
 * CsvDetails' lists, then sets CSVInputType and fills CSVFileUserList with unique entries.
 * GetUserDetails then sends those entries, tagged with that input type, to the API and merges the
 * rejected ones into InvalidUserList. The other members let views query and edit the invalid and
 * user-details lists, pick save paths, build file names and run exports behind a progress dialog.
 * The read methods and list getters hand out the live lists, so a later read clears what earlier
 * callers hold.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class CSVParticipantViewModel : ModelBase
    {

        #region Properties
        private CSVParticipantData _csvDetails;
        public CSVParticipantData CsvDetails
        {
            get
            {
                return _csvDetails;
            }
            set
            {
                _csvDetails = value;
                OnPropertyChanged("CsvDetails");
            }

        }
        private Boolean _canAddGuest;
        public Boolean CanAddGuest
        {
            get { return _canAddGuest; }
            set { _canAddGuest = value; OnPropertyChanged("CanAddGuest"); }
        }

        public Repository Repository { get; set; }
        #endregion
        #region Constructors

        /// <summary>
        /// CsvDetails is created here, so the null guards in the read methods trip only if a caller
        /// later sets it to null.
        /// </summary>
        public CSVParticipantViewModel(Repository repo)
        {
            Repository = repo;
            this.CsvDetails = new CSVParticipantData();
        }

        #endregion


        /// <summary>
        /// Returns the chosen path, or an empty string on cancel. Passing that empty string to
        /// DoReadCSVFile makes the FileStream throw, which ends in its read-error dialog.
        /// </summary>
        public string ShowCSVFileDialog()
        {
            string csvFilter = "CSV (*.csv) | *.csv";
            Microsoft.Win32.OpenFileDialog openFileDiaologParti = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = false,
                Filter = csvFilter
            };

            if (openFileDiaologParti.ShowDialog() == true)
            {
                return openFileDiaologParti.FileName;
            }
            else
            {
                return "";
            }

        }


        /// <summary>
        /// Trims each line. The first line must be "email" or "username" in any case, and it sets
        /// CSVInputType. Later blank lines are skipped, and each other line becomes one entry.
        /// Returns the live CSVFileUserList, or null on a bad header, on a username file when
        /// isAllowedUsername is false, or on a read error. Entries added before a failure stay in
        /// the lists.
        /// </summary>
        public async Task<ObservableCollection<CSVParticipant>> DoReadCSVFile(string csvPath, bool isAllowedUsername = false)
        {
            if (CsvDetails == null) { return null; }
            // Clearing all three lists first keeps an earlier read's results out of this file's.
            CsvDetails.CSVFileUserList.Clear();
            CsvDetails.InvalidUserList.Clear();            
            CsvDetails.CsvUserDetailsList.Clear();
            Exception csvReadError = null;
            try
            {
                using (FileStream csvStream = new FileStream(csvPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(csvStream))
                {
                    string line;
                    int lineCount = 0;

                    while ((line = reader.ReadLine()) != null)
                    {
                        CSVParticipant csvParti;
                        line = line.Trim();

                        // A blank first line returns null with no message, so a file with leading
                        // blank lines is rejected.
                        if (lineCount == 0)
                        {
                            if (String.IsNullOrEmpty(line) || String.IsNullOrWhiteSpace(line))
                            {
                                return null;
                            }
                        }


                        // For example, "Email" or " USERNAME " passes after trimming and
                        // lowercasing, while "email,name" returns null with no message.
                        if (lineCount == 0 && !( line.ToLower() == CSVType.email.ToString().ToLower() || line.ToLower() == CSVType.username.ToString().ToLower()))
                        {
                           return null;
                        }


                        if (lineCount == 0 && (line.ToLower() == CSVType.email.ToString().ToLower() || line.ToLower() == CSVType.username.ToString().ToLower()))
                        {
                            lineCount++;
                            CsvDetails.CSVInputType = line.ToLower() == CSVType.email.ToString().ToLower() ? CSVType.email : CSVType.username;
                            continue;
                        }

                        if (String.IsNullOrEmpty(line) || String.IsNullOrWhiteSpace(line))
                        {
                            lineCount++;
                            continue;
                        }
                        else
                        {

                            csvParti = new CSVParticipant();

                            // The username check runs only when the first non-blank data line
                            // arrives, so a username file with no data rows still returns an empty
                            // list.
                            if (CsvDetails.CSVInputType == CSVType.username && !isAllowedUsername)
                            {
                                await DialogManager.ShowMessageAsync(Strings.CSVParticipant_ErrMsg_NotAllowedUsername, MessageDialogStyle.Affirmative);
                                return null;
                            }

                            try
                            {
                                /// At this point added logic to verify user by email                                
                                if (CsvDetails.CSVInputType == CSVType.email && !RegexValidation.IsValidEmailNoASCII(line))
                                {

                                    // Badly formed emails go to InvalidUserList once each,
                                    // compared case-insensitively, so "bad@" and "BAD@" give one
                                    // entry. Username files skip the format check.
                                    lineCount++;
                                    if (CsvDetails.InvalidUserList.Any(invalidUser => invalidUser.Email.ToLower() == line.ToLower())) { continue; }

                                    CsvDetails.InvalidUserList.Add(new Guest(line));

                                    continue;
                                }
                                csvParti.Participant_User_KeyWord = line;

                                // A repeat, judged by IsIdentical, is dropped silently and is not
                                // reported as invalid.
                                if (CsvDetails.CSVFileUserList.Any(p => p.IsIdentical(csvParti)))
                                {
                                    continue;
                                }

                                CsvDetails.CSVFileUserList.Add(csvParti);
                            }
                            catch (Exception)
                            {
                                // An exception while handling a line lists that line as invalid,
                                // and reading goes on with the next line.
                                CsvDetails.InvalidUserList.Add(new Guest(line));
                            }
                            lineCount++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                csvReadError = e;
            }

            // The error dialog is shown after the using blocks have closed the file.
            if (csvReadError != null)
            {
                await DialogManager.ShowMessageAsync(Strings.CSVParticipant_ErrMsg_CSV_Error, MessageDialogStyle.Affirmative);
                return null;
            }

            return CsvDetails.CSVFileUserList;
        }
        /// <summary>
        /// Returns null when the API gives no result. Otherwise it returns a CSVUserDetailsResult
        /// holding either new CSVParticipantData built from the response or the caught exception.
        /// Rejected inputs are merged into the existing CsvDetails, while the returned data is a
        /// separate object.
        /// </summary>
        public async Task<CSVUserDetailsResult> GetUserDetails(IEnumerable<string> participantList)
        {
            var csvResult = new CSVUserDetailsResult();
            try
            {
                CSVUserDetailMeta meta = await this.Repository.ApiService.GetUserDetailsAsync(CsvDetails.CSVInputType.ToString(), participantList);
                if (meta == null)
                {
                    return null;
                }
                // Invalid inputs are merged into InvalidUserList whenever there is at least one.
                if (meta.InvalidInputs.Count() > 0)
                {
                    UpdateInvalidInputList(meta.InvalidInputs);
                }               
                csvResult.CSVParticipantData = new CSVParticipantData().FromMeta(meta);
            }
            catch (InvalidSessionException e)
            {
                csvResult.Error = e;
                // On the assumption that session expire case is not normal and that login is request , these guests will remain
                // in those lists without any chance for them to be re-checked, so they are also marked as invalid
                UpdateInvalidInputList(participantList.ToList());
            }
            catch (Exception e)
            {
                // Other failures only record the error and leave InvalidUserList as it was.
                csvResult.Error = e;
            }
            return csvResult;
        }

        /// <summary>
        /// Adds each entry not yet present, comparing case-insensitively. Repeats within
        /// invalidList are caught too, because each added entry is checked against the next. For
        /// example, ["a@x", "A@X"] added to an empty list yields only "a@x".
        /// </summary>
        private void UpdateInvalidInputList(List<string> invalidList)
        {

            foreach (var invalid in invalidList)
            {
                if (CsvDetails.InvalidUserList.Count <= 0 || !CsvDetails.InvalidUserList.Any(res => res.Email.ToLower() == invalid.ToLower()))
                {                   
                    CsvDetails.InvalidUserList.Add(new Guest(invalid));
                }
            }
        }
        /// <summary>
        /// For "list.csv", ext is ".csv", so DOWNLOAD_FILE_FILTER is formatted with "csv", ".csv",
        /// ".csv". With no extension, no filter or default extension is set. Returns true with the
        /// chosen path, or false with path null on cancel.
        /// </summary>
        public bool GetDownloadPath(string filename, out string path)
        {
            var saveFileDialog = new SaveFileDialog
            {
                OverwritePrompt = true,
                ValidateNames = true
            };

            var ext = Path.GetExtension(filename);
            if (!string.IsNullOrEmpty(ext))
            {
                saveFileDialog.DefaultExt = ext;
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = string.Format(Strings.DOWNLOAD_FILE_FILTER, ext.Substring(1), ext, ext);
            }

            saveFileDialog.FileName = filename;

            if (saveFileDialog.ShowDialog() == true)
            {
                path = saveFileDialog.FileName;
                return true;
            }
            else
            {
                path = null;
                return false;
            }

        }
        public string GetCSVSuggestedFileName(string meetingTitle, string csvExportType)
        {
            return GetValidCSVFileName(string.Format(Strings.CSVParticipant_CSV_DefaultFileName, meetingTitle, csvExportType));
        }

        /// <summary>
        /// Replaces each character from Path.GetInvalidFileNameChars with an underscore, one
        /// character per Aggregate step. For example, "Q1: plan/review" becomes "Q1_ plan_review".
        /// </summary>
        private static string GetValidCSVFileName(string s)
        {
            string result = s;
            return Path.GetInvalidFileNameChars().Aggregate(result, (current, c) => current.Replace(c, '_'));
        }

        /// <summary>
        /// Starts the process of asynchronously exporting the guestlists of the meeting
        /// </summary>
        /// <param name="meetingID">The id of the current meeting</param>
        /// <param name="filePath">The path to the directory where the csv file will be saved</param>        
        public async void DoExportListFromMeeting(Guid meetingID, string filePath, string csvExportType)
        {
            ProgressDialogController progressController = null;
            // The progress dialog cannot be cancelled, and the export callback is the shown code
            // that closes it.
            progressController = await DialogManager.ShowProgressAsync(Strings.CSVParticipant_Exporting_Message, "", isCancelable: false);
            // Runs the export call off the UI thread. Because this method is async void, callers
            // cannot await it or observe its exceptions.
            await Task.Run(() =>
            {
                // The progress handler passed last maps percentages to the 0 to 1 range of
                // SetProgress, so 45 becomes 0.45.
                Repository.ApiService.ExportCSVParticipantList(
                    async (result) =>
                    {
                        if (result.HasError)
                        {
                            // The lambda is cast to Action, so the awaited dispatcher operation
                            // ends when the lambda first yields, not when the message is
                            // dismissed. The progress dialog may therefore close while the failure
                            // message is still open.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                            {
                                await DialogManager.ShowMessageAsync(Strings.CONNECTION_FAILURE, MessageDialogStyle.Affirmative);
                                return;
                            }));
                        }
                        // Runs on success and on failure alike.
                        if (progressController != null) await progressController.CloseAsync();
                        return;
                    },
                    meetingID, filePath, csvExportType, new DownloadProgressChangedEventHandler((t, a) => { progressController.SetProgress(a.ProgressPercentage / 100.0); return; }));
                return;
            });
        }
        /// <summary>
        /// Starts the process of asynchronously exporting the guestlists of the current Multi-media Room
        /// </summary>
        /// <param name="roomId">The id of the current room</param>
        /// <param name="filePath">The path to the directory where the csv file will be saved</param>
        /// <param name="csvExportType"></param>
        public async void DoExportListFromRoom(Guid roomId, string filePath, string csvExportType)
        {
            // Same flow as DoExportListFromMeeting, but for a meeting room via
            // ExportCSVParticipantListFromMeetingRoom.
            ProgressDialogController progressController = null;
            progressController = await DialogManager.ShowProgressAsync(Strings.CSVParticipant_Exporting_Message, "", isCancelable: false);
            await Task.Run(() =>
            {
                Repository.ApiService.ExportCSVParticipantListFromMeetingRoom(
                    async (result) =>
                    {
                        if (result.HasError)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                            {
                                await DialogManager.ShowMessageAsync(Strings.CONNECTION_FAILURE, MessageDialogStyle.Affirmative);
                                return;
                            }));
                        }
                        if (progressController != null) await progressController.CloseAsync();
                        return;
                    },
                    roomId, filePath, csvExportType, new DownloadProgressChangedEventHandler((t, a) => { progressController.SetProgress(a.ProgressPercentage / 100.0); return; }));
                return;
            });
        }
        /// <summary>
        /// Does no trimming and no format check, unlike DoReadCSVFile. InvalidUserList therefore
        /// stays empty, and blank strings are kept as entries. Each address is added once, judged
        /// by IsIdentical.
        /// </summary>
        public ObservableCollection<CSVParticipant> DoReadEmailList(List<string> emailList)
        {
            if (CsvDetails == null) { return null; }
            CsvDetails.CSVFileUserList.Clear();
            CsvDetails.InvalidUserList.Clear();
            CsvDetails.CsvUserDetailsList.Clear();
            CsvDetails.CSVInputType = CSVType.email;
            foreach (string email in emailList)
            {
                CSVParticipant csvParti = new CSVParticipant();
                csvParti.Participant_User_KeyWord = email;
                if (!CsvDetails.CSVFileUserList.Any(p => p.IsIdentical(csvParti)))
                {
                    CsvDetails.CSVFileUserList.Add(csvParti);
                }
            }
            return CsvDetails.CSVFileUserList;
        }

        public void AddUserInInvalidUserList(Guest invalidUser)
        {
            CsvDetails.InvalidUserList.Add(invalidUser);
        }

        public void AddUserInUserDetailsList(User userToAdd)
        {
            CsvDetails.CsvUserDetailsList.Add(userToAdd);
        }
        /// <summary>
        /// Only the stored email is lowercased, so emailToCheck must already be lower case; "A@x"
        /// never matches.
        /// </summary>
        public bool IsEmailExistInInvalidUserList(String emailToCheck)
        {
            return CsvDetails.InvalidUserList.Any(invalidUser => invalidUser.Email.ToLower() == emailToCheck);
        }
        public void RemoveExistingEmailInInvalidList(String existingGuestEmail)
        {
            // Same rule: existingGuestEmail must be lower case to match.
            CsvDetails.InvalidUserList.Remove(invalidUser => invalidUser.Email.ToLower() == existingGuestEmail);
        }
        public int GetInvalidUserListCount()
        {
            return CsvDetails.InvalidUserList.Count;
        }
        public bool IsAnyEmailInInvalidUserList()
        {
            // True when some invalid entry passes the format check used while reading. Entries
            // added for failing that check do not count.
            return CsvDetails.InvalidUserList.Any(invalidUserList => RegexValidation.IsValidEmailNoASCII(invalidUserList.Email));
        }
        /// <summary>
        /// Returns the live list, so a caller's changes alter CsvDetails directly.
        /// </summary>
        public List<User> GetCsvUserDetailsList()
        {
            return CsvDetails.CsvUserDetailsList;
        }
        public List<Guest> GetInvalidUserList()
        {
            return CsvDetails.InvalidUserList;
        }
        /// <summary>
        /// Writes one line per invalid entry, ending in a lone carriage return; "bad@" gives "\t --
        /// bad@\r".
        /// </summary>
        public StringBuilder GetInvalidUserListStringBuilder()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (Guest guest in CsvDetails.InvalidUserList)
            {
                stringBuilder.Append("\t -- " + guest.Email + "\r");
            }
            return stringBuilder;
        }
        public CSVType GetCSVInputType()
        {
            return CsvDetails.CSVInputType;
        }
    }
    /// <summary>
    /// On success CSVParticipantData is set and Error is null. On a caught exception only Error is
    /// set.
    /// </summary>
    public class CSVUserDetailsResult
    {
        public CSVParticipantData CSVParticipantData { get; set; }
        public Exception Error { get; set; }
    }
}
