using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// How a file view follows the meeting: independent or synced navigation.
    /// </summary>
    public interface IFileOperationModelEventListener
    {
        event EventHandler OnIsIndependentModeChanged;

        bool IsIndependentMode { get; }
    }
}
