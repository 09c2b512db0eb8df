/*
 * Holds the shared state of a local recording options panel: the save folder, the selected save
 * mode, the file-control label, and whether the file-control section and a divider line are shown,
 * each raised through SetProperty for binding. Two commands drive the panel: one asks the subclass
 * for a folder through GetFolderPath, and the other toggles the file-control section and forces
 * the meeting-documents mode. Subclasses override the mode, the label, GetFolderPath and
 * SetFolderPathToDefault. UpdateSectionLineDisplay reads LocalRecordType and IsFormalMeetingType,
 * so set those before calling it.
 */
using System.Windows;
using System.Windows.Input;

using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 抽像本地录制模式视图模型基类
    /// </summary>
    class AbstractLocalRecordTypeViewModel : ModelBase
    {
        private string folderPathStr;
        /// <summary>
        /// Backing field for the base property only; the audio and video subclasses override the
        /// property and keep their own field.
        /// </summary>
        private LocalRecordMode selectedLocalRecordMode;
        private bool isShowFileProhibitionSection;
        private FileProhibition fileProhibition;

        /// <summary>
        /// Starts collapsed, so no divider shows until UpdateSectionLineDisplay chooses otherwise.
        /// </summary>
        private Visibility sectionLineVisibility = Visibility.Collapsed;

        private RelayCommand selectFolderPathCommand;
        private RelayCommand showFileProhibitionCommand;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractLocalRecordTypeViewModel(ILocalRecordController localRecordController)
        {
            LocalRecordController = localRecordController;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 本地录制管理控制器
        /// </summary>
        public ILocalRecordController LocalRecordController { get; set; }

        /// <summary>
        /// 当文件保存方式为“保存到会议材料”时，自动将录制文件添加为会议材料。
        /// </summary>
        public virtual bool IsAddAsMeetingDocuments
        {
            // Recomputed on each read and raises no change notification of its own when the
            // selected mode changes.
            get { return SelectedLocalRecordMode.Equals(LocalRecordMode.MeetingDocuments); }
        }

        /// <summary>
        /// 录制类型
        /// </summary>
        public LocalRecordType LocalRecordType { get; set; }

        /// <summary>
        /// 是否正式会议类型
        /// 作用：控制正式会议分隔线显示或隐藏
        /// </summary>
        public bool IsFormalMeetingType { get; set; }

        /// <summary>
        /// 录制文件保存路径
        /// </summary>
        public string FolderPathStr
        {
            get { return folderPathStr; }
            set { SetProperty(ref folderPathStr, value); }
        }
        /// <summary>
        /// The base does nothing; subclasses write a default folder and save it to settings.
        /// </summary>
        public virtual void SetFolderPathToDefault() { }

        /// <summary>
        /// 已选本地录制模式
        /// </summary>
        public virtual LocalRecordMode SelectedLocalRecordMode
        {
            get { return selectedLocalRecordMode; }
            set { SetProperty(ref selectedLocalRecordMode, value); }
        }

        /// <summary>
        /// 是否显示文件管控选项
        /// </summary>
        public bool IsShowFileProhibitionSection
        {
            get { return isShowFileProhibitionSection; }
            set { SetProperty(ref isShowFileProhibitionSection, value); }
        }

        /// <summary>
        /// 文件管控标签
        /// </summary>
        public virtual FileProhibition FileProhibition
        {
            get { return fileProhibition; }
            set { SetProperty(ref fileProhibition, value); }
        }

        /// <summary>
        /// 本地录制方式可用/禁用分隔线显示
        /// </summary>
        public Visibility SectionLineVisibility
        {
            get { return sectionLineVisibility; }
            set { SetProperty(ref sectionLineVisibility, value); }
        }

        /// <summary>
        /// 选择路径命令
        /// </summary>
        public ICommand SelectFolderPathCommand
        {
            get
            {
                // Created on first access and cached, so every read returns the same command
                // instance.
                return selectFolderPathCommand ?? (selectFolderPathCommand = new RelayCommand(p =>
                {
                    // A string parameter skips the folder request when a path is already set. For
                    // example, "x" with a non-empty FolderPathStr does nothing, while null, a
                    // non-string or an empty path falls through to GetFolderPath.
                    if ((p != null) && (p is string) && (!string.IsNullOrEmpty(FolderPathStr)))
                    {
                        return;
                    }

                    GetFolderPath();
                }));
            }
        }
        /// <summary>
        /// 文件管控命令
        /// </summary>
        public ICommand ShowFileProhibitionCommand
        {
            get
            {
                return showFileProhibitionCommand ?? (showFileProhibitionCommand = new RelayCommand(p =>
                {
                    // Each call flips the section, so a second call hides it again.
                    IsShowFileProhibitionSection = !IsShowFileProhibitionSection;

                    // If the mode was Device, this runs the subclass setter, which resets the
                    // section to IsFormalMeetingType and can undo the toggle above. If the mode
                    // was already MeetingDocuments, SetProperty reports no change and the toggle
                    // stands.
                    SelectedLocalRecordMode = LocalRecordMode.MeetingDocuments;
                }));
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// The base reports false, meaning no folder was obtained; subclasses return true only
        /// after storing one.
        /// </summary>
        public virtual bool GetFolderPath()
        {
            return false;
        }

        /// <summary>
        /// 根据录制类型判断是否显示分隔线
        /// </summary>
        /// <param name="localRecordingCategory">录制类型</param>
        internal void UpdateSectionLineDisplay(LocalRecordingCategory localRecordingCategory)
        {
            // For the audio panel in the audio-only category, the divider is always hidden,
            // whatever LocalRecordType is.
            if (this is AudioLocalRecordTypeViewModel && localRecordingCategory.Equals(LocalRecordingCategory.AudioOnly))
            {
                SectionLineVisibility = Visibility.Collapsed;
                return;
            }

            switch (LocalRecordType)
            {
                case LocalRecordType.LocalFile:
                case LocalRecordType.Both:
                    SectionLineVisibility = Visibility.Visible;
                    break;

                case LocalRecordType.MeetingFile:
                    // For a non-formal meeting, the visibility is left as it was, which is
                    // Collapsed unless an earlier call set it.
                    if (IsFormalMeetingType)
                    {
                        SectionLineVisibility = Visibility.Visible;
                    }
                    break;

                case LocalRecordType.Disable:
                default:
                    SectionLineVisibility = Visibility.Collapsed;
                    break;
            }


        }
        #endregion
    }
}
