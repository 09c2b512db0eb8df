/*
 * Saves each choice on the video recording panel to settings keys ending in Video, so they stay
 * separate from the audio panel's settings. It follows the same change-guarded pattern as the
 * audio panel for the save mode, the file-control label and the folder. It also adds
 * ControlToRecord, which on change is passed to the shared LocalRecordController as well as saved.
 * The mode setter shows the file-control section only for meeting documents in a formal meeting.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 视频本地录制模式
    /// </summary>
    class VideoLocalRecordTypeViewModel : AbstractLocalRecordTypeViewModel
    {
        /// <summary>
        /// Backing field for ControlToRecord, which picks what the video recording captures.
        /// </summary>
        ControlToRecord controlToRecord;
        LocalRecordMode selectedLocalRecordMode;
        FileProhibition fileProhibition;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public VideoLocalRecordTypeViewModel(ILocalRecordController localRecordController) : base(localRecordController) { }
        #endregion

        #region 属性

        /// <summary>
        /// 录制控件
        /// </summary>
        public ControlToRecord ControlToRecord
        {
            get { return controlToRecord; }
            set
            {
                // An unchanged value returns here and reaches neither the controller nor settings.
                if (!SetProperty(ref controlToRecord, value)) return;

                // This is the only property in the class that writes to the controller; the others
                // only write settings.
                LocalRecordController.ControlToRecord = controlToRecord;
                // Stored as the enum name text, like the mode and label settings.
                Settings.Default.LocalRecordVideoControl = controlToRecord.ToString();
                App.SaveSettings();
            }
        }

        /// <summary>
        /// 已选本地录制模式
        /// </summary>
        public override LocalRecordMode SelectedLocalRecordMode
        {
            get { return selectedLocalRecordMode; }
            set
            {
                // A repeated assignment from binding stops here, so no settings are written.
                if (!SetProperty(ref selectedLocalRecordMode, value)) return;

                // Only Device and MeetingDocuments have effects; any other mode leaves the
                // visibility and settings untouched.
                switch (selectedLocalRecordMode)
                {
                    case LocalRecordMode.Device:
                        IsShowFileProhibitionSection = false;
                        Settings.Default.LocalRecordModeVideo = LocalRecordMode.Device.ToString();
                        App.SaveSettings();
                        break;
                    case LocalRecordMode.MeetingDocuments:

                        // Shown only for formal meetings. For example, choosing MeetingDocuments
                        // in a non-formal meeting keeps the section hidden.
                        if (IsFormalMeetingType)
                        {
                            IsShowFileProhibitionSection = true;
                        }
                        else
                        {
                            IsShowFileProhibitionSection = false;
                        }

                        // Saved under the video key, so switching the audio panel's mode does not
                        // change this value.
                        Settings.Default.LocalRecordModeVideo = LocalRecordMode.MeetingDocuments.ToString();
                        App.SaveSettings();
                        break;
                }
            }
        }

        /// <summary>
        /// 文件管控状态
        /// </summary>
        public override FileProhibition FileProhibition
        {
            get { return fileProhibition; }
            set
            {
                if (!SetProperty(ref fileProhibition, value)) return;

                // Each case writes the enum name to the video label setting; unknown values are
                // saved as None.
                switch (fileProhibition)
                {
                    case FileProhibition.Confidential:
                        Settings.Default.LocalRecordFileProhibitionVideo = FileProhibition.Confidential.ToString();
                        App.SaveSettings();
                        break;
                    case FileProhibition.ExportForbidden:
                        Settings.Default.LocalRecordFileProhibitionVideo = FileProhibition.ExportForbidden.ToString();
                        App.SaveSettings();
                        break;
                    case FileProhibition.None:
                    default:
                        Settings.Default.LocalRecordFileProhibitionVideo = FileProhibition.None.ToString();
                        App.SaveSettings();
                        break;
                }
            }
        }

        #endregion

        public override bool GetFolderPath()
        {
            if (FileBase.GetDownloadFolder(out string folder))
            {
                // Sets the bound path and then the video folder setting, and saves only on
                // success. If GetDownloadFolder fails, the old path stays and false is returned.
                Settings.Default.LocalRecordFolderPathVideo = FolderPathStr = folder;
                App.SaveSettings();
                return true;
            }

            return false;
        }

        public override void SetFolderPathToDefault()
        {
            //video选择 video
            FolderPathStr = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos);
            // Writes the Videos folder to the video-specific setting, separate from the audio
            // panel's folder setting.
            Settings.Default.LocalRecordFolderPathVideo = FolderPathStr;
            App.SaveSettings();
        }
    }
}
