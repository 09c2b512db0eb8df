/*
 * Saves each choice on the audio recording panel to application settings as soon as it changes.
 * The save mode, file-control label and save folder each go to their own audio setting through
 * App.SaveSettings. The mode and label setters act only when SetProperty reports a real change,
 * and the mode setter also decides whether the file-control section is shown. The folder comes
 * from FileBase.GetDownloadFolder when that succeeds, or from the user's Videos folder through
 * SetFolderPathToDefault.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 音频本地录制模式
    /// </summary>
    class AudioLocalRecordTypeViewModel : AbstractLocalRecordTypeViewModel
    {
        /// <summary>
        /// These fields back the overrides below, so the base class's own backing fields are not
        /// used through them.
        /// </summary>
        LocalRecordMode selectedLocalRecordMode;
        FileProhibition fileProhibition;

        #region 属性
        /// <summary>
        /// 已选本地录制模式
        /// </summary>
        public override LocalRecordMode SelectedLocalRecordMode
        {
            get { return selectedLocalRecordMode; }
            set
            {
                // Assigning the same value again returns here, so settings are not rewritten or
                // saved.
                if (!SetProperty(ref selectedLocalRecordMode, value)) return;

                // Any mode other than Device or MeetingDocuments changes neither the section
                // visibility nor the settings.
                switch (selectedLocalRecordMode)
                {
                    case LocalRecordMode.Device:
                        IsShowFileProhibitionSection = false;
                        Settings.Default.LocalRecordMode = LocalRecordMode.Device.ToString();
                        App.SaveSettings();
                        break;
                    case LocalRecordMode.MeetingDocuments:

                        // The file-control section is offered only in formal meetings, so the same
                        // mode shows it in one meeting type and hides it in another.
                        if (IsFormalMeetingType)
                        {
                            IsShowFileProhibitionSection = true;
                        }
                        else
                        {
                            IsShowFileProhibitionSection = false;
                        }

                        Settings.Default.LocalRecordMode = LocalRecordMode.MeetingDocuments.ToString();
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

                // The label is stored as its enum name; any value not listed falls to the default
                // branch and is saved as None.
                switch (fileProhibition)
                {
                    case FileProhibition.Confidential:
                        Settings.Default.LocalRecordFileProhibition = FileProhibition.Confidential.ToString();
                        App.SaveSettings();
                        break;
                    case FileProhibition.ExportForbidden:
                        Settings.Default.LocalRecordFileProhibition = FileProhibition.ExportForbidden.ToString();
                        App.SaveSettings();
                        break;
                    case FileProhibition.None:
                    default:
                        Settings.Default.LocalRecordFileProhibition = FileProhibition.None.ToString();
                        App.SaveSettings();
                        break;
                }
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public AudioLocalRecordTypeViewModel(ILocalRecordController localRecordController) : base(localRecordController)
        { }
        #endregion

        public override bool GetFolderPath()
        {
            if (FileBase.GetDownloadFolder(out string folder))
            {
                // The chained assignment sets the bound property first, which raises its change
                // notification, and then stores the same string in settings. On failure,
                // FolderPathStr keeps its old value and nothing is saved.
                Settings.Default.LocalRecordFolderPath = FolderPathStr = folder;
                App.SaveSettings();
                return true;
            }

            return false;
        }

        public override void SetFolderPathToDefault()
        {
            //audio选择 videos
            FolderPathStr = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos);
            // Written to the audio folder setting, which is separate from the video panel's folder
            // setting, even though both default to Videos.
            Settings.Default.LocalRecordFolderPath = FolderPathStr;
            App.SaveSettings();
        }
    }
}
