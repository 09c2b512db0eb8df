/*
 * Exposes one read-only flag, IsSubView, for the active side.
 */
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View.Controls.OTTextBox
{
    public interface IOTTextBoxActiveSide
    {
        bool IsSubView { get; }
    }
}
