/*
 * Carries one snapshot of video settings (connection mode, selected camera and three toggle
 * states) as an event argument when those settings change; the class sets its properties only in
 * the constructor.
 */
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    //VDT 설정 변경시 Event 사용을 위한 전달 Argument
    public class VDTSettingArgs
    {
        public ConnectMode VideoConnectMode { get; private set; }
        public VideoDevice CurrentCam { get;  private set; }
        public bool ProfilePictureOnChecked { get;  private set; }
        public bool CamOffChecked { get;  private set; }
        public bool BGMaskChecked { get; private set; }

        /// <summary>
        /// Stores each argument as given, without validation, so currentCam may be null.
        /// </summary>
        public VDTSettingArgs(ConnectMode videoConnectMode, VideoDevice currentCam, bool profilePictureOnChecked, bool camOffChecked, bool bGMaskChecked) 
        {
            VideoConnectMode = videoConnectMode;
            CurrentCam = currentCam;
            ProfilePictureOnChecked = profilePictureOnChecked;
            CamOffChecked = camOffChecked;
            BGMaskChecked = bGMaskChecked;
        }
    }
}
