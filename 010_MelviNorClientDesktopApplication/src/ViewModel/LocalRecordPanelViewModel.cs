using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.UIFramework;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The local recording state of the joined meeting as the conference panel shows it: whether
    /// this user records. The participant panel's record button starts and stops this user's voice
    /// recording; where the file goes (this device's folder or the meeting's documents) is chosen
    /// in the recording settings (AudioRecordType), within what the meeting allows.
    /// </summary>
    class LocalRecordPanelViewModel : ModelBase
    {
        private readonly VoiceControlModel voiceControlModel;
        private readonly ILocalRecordController localRecordController;
        private string recordFilePath;
        private bool isRecordingAsMeetingFile;
        private RelayCommand recordCommand;

        public LocalRecordPanelViewModel(VoiceControlModel voiceControlModel, ILocalRecordController localRecordController, Appointment appointment)
        {
            this.voiceControlModel = voiceControlModel;
            this.localRecordController = localRecordController;

            AudioRecordType = new AudioLocalRecordTypeViewModel(localRecordController)
            {
                LocalRecordType = ToLocalRecordType(localRecordController.LocalRecordSetting),
                IsFormalMeetingType = appointment.IsFormalMeeting,
                FolderPathStr = Settings.Default.LocalRecordFolderPath,
            };
            if (string.IsNullOrEmpty(AudioRecordType.FolderPathStr))
            {
                AudioRecordType.SetFolderPathToDefault();
            }
            // Where the meeting allows one place only, that one; where it allows both, the last choice.
            AudioRecordType.SelectedLocalRecordMode = AudioRecordType.LocalRecordType == LocalRecordType.MeetingFile
                || (AudioRecordType.LocalRecordType == LocalRecordType.Both && Settings.Default.LocalRecordMode == LocalRecordMode.MeetingDocuments.ToString())
                ? LocalRecordMode.MeetingDocuments : LocalRecordMode.Device;
            FileProhibition fileProhibition;
            if (Enum.TryParse(Settings.Default.LocalRecordFileProhibition, out fileProhibition))
            {
                AudioRecordType.FileProhibition = fileProhibition;
            }
            bool isVideoAllowed = ToLocalRecordType(localRecordController.LocalVideoRecordSetting) != LocalRecordType.Disable;
            AudioRecordType.UpdateSectionLineDisplay(AudioRecordType.LocalRecordType == LocalRecordType.Disable
                ? (isVideoAllowed ? LocalRecordingCategory.VideoOnly : LocalRecordingCategory.Disable)
                : (isVideoAllowed ? LocalRecordingCategory.Both : LocalRecordingCategory.AudioOnly));
        }

        /// <summary>
        /// The voice recording's settings: where the file goes, its folder, its prohibition.
        /// </summary>
        public AudioLocalRecordTypeViewModel AudioRecordType { get; private set; }

        /// <summary>
        /// This user records the meeting.
        /// </summary>
        public bool IsUserRecording
        {
            get { return localRecordController.IsUserLocalRecording; }
        }

        /// <summary>
        /// Starts this user's voice recording (the meeting controller allows it, then the engine
        /// records into a file of the temporary recording folder), or stops it.
        /// </summary>
        public ICommand RecordCommand
        {
            get
            {
                return recordCommand ?? (recordCommand = new RelayCommand(async p =>
                {
                    if (IsUserRecording)
                    {
                        voiceControlModel.StoppingLocalRecordingWhenLeavingMeeting();
                        return;
                    }

                    recordFilePath = Path.Combine(TempPathHandler.CreateTempPath(TempPathHandler.TempLocalRecordingFolder), DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".mp4");
                    isRecordingAsMeetingFile = AudioRecordType.IsAddAsMeetingDocuments;
                    var response = await localRecordController.StartLocalRecordRequestAsync(isRecordingAsMeetingFile,
                        new StartLocalRecordingArgs(recordFilePath, MSAVRecMode.MSAVRecModeAudioOnly, IntPtr.Zero, null, 0, 0, 0));
                    if (!response.IsSuccessful)
                    {
                        localRecordController.ShowLocalRecordMessageNotification(errorMessage: Strings.LocalRecord_StartFail);
                    }
                    OnPropertyChanged("IsUserRecording");
                }, p => AudioRecordType.LocalRecordType != LocalRecordType.Disable));
            }
        }

        /// <summary>
        /// This user's recording stopped (the user's stop, a reconnect, the meeting left): the file
        /// is uploaded to the meeting's documents (the user is told once it is there) or moved into
        /// the chosen folder.
        /// </summary>
        public void OnRecordingStopped()
        {
            OnPropertyChanged("IsUserRecording");
            if (isRecordingAsMeetingFile)
            {
                var fileProhibition = AudioRecordType.IsFormalMeetingType ? AudioRecordType.FileProhibition : FileProhibition.None;
                localRecordController.UploadLocalRecordFile(new List<string> { recordFilePath },
                    file => localRecordController.ShowLocalRecordMessageNotification(notifyMessage: Strings.LocalRecord_NormalFile),
                    fileProhibition == FileProhibition.Confidential, fileProhibition != FileProhibition.ExportForbidden);
                return;
            }

            File.Move(recordFilePath, Path.Combine(AudioRecordType.FolderPathStr, Path.GetFileName(recordFilePath)));
        }

        /// <summary>
        /// After a reconnect the meeting's record status was read again: the panel shows it.
        /// </summary>
        public void OnReConnectedToMeeting()
        {
            OnPropertyChanged("IsUserRecording");
        }

        /// <summary>
        /// What the meeting's setting allows the recording: its file on this device, in the
        /// meeting's documents, both, or no recording.
        /// </summary>
        private static LocalRecordType ToLocalRecordType(ProtoBuf.Message.LocalRecordSetting setting)
        {
            switch (setting)
            {
                case ProtoBuf.Message.LocalRecordSetting.LocalFileOnly:
                    return LocalRecordType.LocalFile;
                case ProtoBuf.Message.LocalRecordSetting.MeetingFileOnly:
                case ProtoBuf.Message.LocalRecordSetting.MeetingFileOnlyWithoutAttribute:
                    return LocalRecordType.MeetingFile;
                case ProtoBuf.Message.LocalRecordSetting.Both:
                case ProtoBuf.Message.LocalRecordSetting.BothWithoutAttribute:
                    return LocalRecordType.Both;
                default:
                    return LocalRecordType.Disable;
            }
        }
    }
}
