/*
 * Holds a VideoRecordControlModel, given once to the constructor, and exposes it through a
 * property with a private setter.
 */
using System.Windows;
using System.Windows.Forms;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    class VideoRecordControlWindowViewModel : ModelBase
    {
        public VideoRecordControlModel VideoRecordControlModel { get; private set; }

        public VideoRecordControlWindowViewModel(VideoRecordControlModel videoRecordControlModel)
        {
            this.VideoRecordControlModel = videoRecordControlModel;
        }
    }
}
