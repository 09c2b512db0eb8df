using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The model of the video recording controls window: the local recording of the meeting it
    /// controls.
    /// </summary>
    class VideoRecordControlModel : ModelBase
    {
        public VideoRecordControlModel(ILocalRecordController localRecordController)
        {
            LocalRecordController = localRecordController;
        }

        public ILocalRecordController LocalRecordController { get; private set; }
    }
}
