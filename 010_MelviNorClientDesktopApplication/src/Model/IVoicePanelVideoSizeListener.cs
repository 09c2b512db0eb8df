/*
 * Exposes the current video panel size and a PropertyChanged event for observing changes to it.
 */
using System.ComponentModel;
using MelviNor.Client.Desktop.Application.ViewModel.Button;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface IVoicePanelVideoSizeListener
    {
        VPanelSizeType CurrentVideoPanelSize { get; }

        event PropertyChangedEventHandler PropertyChanged;
    }
}
