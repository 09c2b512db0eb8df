using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// The files of the meeting in a window of their own, beside the main window (its DataContext
    /// is the MeetingContentViewModel): choosing one shows it in the meeting.
    /// </summary>
    public class ContentPanelWindow : TOWindow
    {
        public ContentPanelWindow()
        {
            Title = Strings.Content_AllContents;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.CanResizeWithGrip;

            var files = new ListBox() { DisplayMemberPath = "File.FileName" };
            files.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("MeetingFiles"));
            files.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedFile.SelectedItem") { Mode = BindingMode.TwoWay });
            Content = files;
        }
    }
}
