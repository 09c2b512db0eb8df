using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MelviNor.Client.Desktop.Application.Converter;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel;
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

            // Files dropped on the window are uploaded to the meeting (the view model's
            // PanelWindowFileDropCommand takes the dropped paths).
            AllowDrop = true;
            Drop += (sender, e) =>
            {
                var viewModel = DataContext as MeetingContentViewModel;
                var paths = new DropFilePathsConverter().Convert(e, typeof(string[]), null, null);
                if (viewModel != null && viewModel.PanelWindowFileDropCommand.CanExecute(paths))
                {
                    viewModel.PanelWindowFileDropCommand.Execute(paths);
                }
            };
        }
    }
}
