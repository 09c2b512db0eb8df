using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// What the floating, docked and screen-share toolbars share: every button, built once, and
    /// the lists of buttons shown (DisplayButtons, and SubButtons for the selection). Each toolbar
    /// fills the lists in UpdateToolbar from the content shown, the selection and the edit rights.
    /// The tool buttons set the ink model's operation mode; the edit buttons ask the ink model to
    /// edit the selection of the page shown.
    /// </summary>
    abstract class AbstractToolbarViewModel : ModelBase
    {
        /// <summary>
        /// The operation mode in which pages are browsed one after another.
        /// </summary>
        protected static class OPERATION_MODE
        {
            /// <summary>
            /// Browsing pages one after another uses the Mouse operation mode.
            /// </summary>
            public const OperationMode CONTINUOUS_PAGES = OperationMode.Mouse;
        }

        /// <summary>
        /// Static fields are initialised in textual order; this brush must come before TOIcons,
        /// whose icons are drawn with it, or the letter icons would get a null brush.
        /// </summary>
        private static readonly Brush IconBrush = CreateIconBrush();

        /// <summary>
        /// The icon of each button, by button name.
        /// </summary>
        public static readonly Dictionary<string, object> TOIcons = CreateIcons();

        /// <summary>
        /// Keyed by button id; Dictionary.Add throws if CreateButtons adds the same id twice.
        /// </summary>
        protected readonly Dictionary<ButtonID, RelayButton> allButtons = new Dictionary<ButtonID, RelayButton>();
        protected readonly IRepository repository;
        protected bool currentIsOpenTextToolSettings;

        private ContentViewModel contentViewModel;
        private bool isLayerMenuOpen;
        private RelayCommand layerChangeCommand;

        public event EventHandler<ToolbarButtonStatusChangeArgs> RequestToolbarButtonStatusChange;

        protected AbstractToolbarViewModel(InkModel inkModel, IRepository repo, bool isFromAppShareNoteLayer)
        {
            this.InkModel = inkModel;
            this.repository = repo;
            this.IsFromAppShareNoteLayer = isFromAppShareNoteLayer;
            this.DisplayButtons = new ObservableCollection<RelayButton>();
            this.SubButtons = new ObservableCollection<RelayButton>();
            this.ImageFromButtons = new List<StatelessButtonViewModel>();
            // Buttons exist before the ink model's changes are handled, since the handlers look
            // them up.
            CreateButtons();
            this.InkModel.PropertyChanged += InkModel_PropertyChanged;
        }

        public InkModel InkModel { get; private set; }

        public bool IsFromAppShareNoteLayer { get; private set; }

        public ObservableCollection<RelayButton> DisplayButtons { get; private set; }

        /// <summary>
        /// The buttons for the selection (delete, cut, copy, layer).
        /// </summary>
        public ObservableCollection<RelayButton> SubButtons { get; private set; }

        /// <summary>
        /// The ways to put an image on the page.
        /// </summary>
        public List<StatelessButtonViewModel> ImageFromButtons { get; private set; }

        public abstract ToolbarMode ToolbarType { get; }

        public virtual bool IsOpenTextToolSettings
        {
            get { return currentIsOpenTextToolSettings; }
            set { SetProperty(ref currentIsOpenTextToolSettings, value); }
        }

        public bool IsLayerMenuOpen
        {
            get { return isLayerMenuOpen; }
            set { SetProperty(ref isLayerMenuOpen, value); }
        }

        /// <summary>
        /// The content shown; the buttons follow it.
        /// </summary>
        public ContentViewModel ContentViewModel
        {
            get { return contentViewModel; }
            set
            {
                if (SetProperty(ref contentViewModel, value))
                {
                    UpdateToolDisplay();
                }
            }
        }

        public bool IsMediaFile
        {
            get { return ContentViewModel is MediaFileViewModel; }
        }

        /// <summary>
        /// True while the frozen pane of the page shown is being moved; only browsing is offered
        /// meanwhile.
        /// </summary>
        public bool IsChangingFreezePane
        {
            get
            {
                var fileViewModel = ContentViewModel as AbstractFileViewModel;
                return fileViewModel != null && fileViewModel.SelectedPage != null && fileViewModel.SelectedPage.SelectedItem != null &&
                       fileViewModel.SelectedPage.SelectedItem.IsChangingFreezePane;
            }
        }

        public bool CanShowActualSizeSettingButton
        {
            get
            {
                return repository.LocalConfig.EnableActualScaleSize && !IsFromAppShareNoteLayer && ContentViewModel is DocumentFileViewModel;
            }
        }

        /// <summary>
        /// Moves the selection in the layer order (parameter: a LayerChangeType).
        /// </summary>
        public ICommand LayerChangeCommand
        {
            get
            {
                return layerChangeCommand ?? (layerChangeCommand = new RelayCommand(p =>
                {
                    IsLayerMenuOpen = false;
                    InkModel.LayerChangeCommand.Execute(p);
                }, p => p is LayerChangeType));
            }
        }

        public abstract void UpdateToolDisplay();

        /// <summary>
        /// Empties the lists; each toolbar then adds what it shows.
        /// </summary>
        protected virtual void UpdateToolbar()
        {
            // The lists are rebuilt from scratch on each update, and the layer menu closes because
            // its selection may be gone.
            DisplayButtons.Clear();
            SubButtons.Clear();
            IsLayerMenuOpen = false;
            // The text tool settings are open exactly when the ink model is in Text mode.
            currentIsOpenTextToolSettings = InkModel.OperationMode == OperationMode.Text;
            IsOpenTextToolSettings = currentIsOpenTextToolSettings;
        }

        protected virtual void ShowActualScaleSettingButton()
        {
        }

        protected virtual void ClosePopupMenuButtons()
        {
        }

        /// <summary>
        /// The split view was closed elsewhere: its button is released.
        /// </summary>
        public void SplitViewTurnedOff()
        {
            (allButtons[ButtonID.SplitView] as RadioButtonViewModel).SetIsChecked(false);
            (allButtons[ButtonID.BookReader] as RadioButtonViewModel).SetIsChecked(false);
            UpdateToolDisplay();
        }

        /// <summary>
        /// Checks the button of the ink model's operation mode, releases the others and tells the
        /// toolbar button which tool is on.
        /// </summary>
        protected void RefreshOperationModeButtons()
        {
            // Every OperationMode value needs a ButtonID of the same name and a radio button in
            // allButtons; otherwise Enum.Parse, the lookup or the cast fails here.
            foreach (OperationMode mode in Enum.GetValues(typeof(OperationMode)))
            {
                (allButtons[ToButtonID(mode)] as RadioButtonViewModel).SetIsChecked(mode == InkModel.OperationMode);
            }

            // Without drawing attributes the toolbar button shows black and a pen size of 0.
            var drawingAttributes = InkModel.DrawingAttributes;
            EventHandlerHelper.RaiseEvent(RequestToolbarButtonStatusChange, this, new ToolbarButtonStatusChangeArgs()
            {
                Icon = TOIcons[ToButtonID(InkModel.OperationMode).ToString()],
                IsPenMode = InkModel.OperationMode == OperationMode.Pen,
                Color = drawingAttributes == null ? Colors.Black : drawingAttributes.Color,
                PenSize = drawingAttributes == null ? 0 : drawingAttributes.Width
            });
        }

        protected void AddBookmarkButton()
        {
            // Shown only while the content shows its add-bookmark icon.
            if (ContentViewModel != null && ContentViewModel.AddBookmarkIconVisibility == Visibility.Visible)
            {
                DisplayButtons.Add(allButtons[ButtonID.Bookmark]);
            }
        }

        /// <summary>
        /// In a meeting the page guide is the meeting menu's list of files and pages.
        /// </summary>
        protected void AddPageGuideButton()
        {
            if (InkModel.IsInMeeting && !IsFromAppShareNoteLayer)
            {
                DisplayButtons.Add(allButtons[ButtonID.PageGuide]);
            }
        }

        protected void AddSplitViewButton()
        {
            // The app-share note layer never offers split view, nor does a configuration with
            // split view turned off.
            if (IsFromAppShareNoteLayer || !repository.ConfigModel.IsEnabledSplitView)
            {
                return;
            }

            // In a meeting the button needs the in-meeting controller; outside one the split-view
            // controller decides.
            if (InkModel.IsInMeeting ? InkModel.SplitViewInMeetingController != null : InkModel.SplitViewController.CanDisplaySplitView)
            {
                DisplayButtons.Add(allButtons[ButtonID.SplitView]);
            }
        }

        /// <summary>
        /// In a meeting, keeps the zoom when the presenter moves to another file.
        /// </summary>
        protected void AddMaintainZoomViewButton()
        {
            if (InkModel.IsInMeeting && !IsFromAppShareNoteLayer)
            {
                (allButtons[ButtonID.MaintainZoomView] as RadioButtonViewModel).SetIsChecked(InkModel.ToMainZoomView);
                // The check mark follows the ink model before the button is shown.
                DisplayButtons.Add(allButtons[ButtonID.MaintainZoomView]);
            }
        }

        /// <summary>
        /// While the split view is on outside a meeting, the two sides can show facing pages.
        /// </summary>
        protected void AddRemovedBookReaderButton()
        {
            // Book reader mode is offered only outside a meeting, outside the app-share note layer
            // and while the split view is on.
            if (!InkModel.IsInMeeting && !IsFromAppShareNoteLayer && InkModel.SplitViewController.IsSplitViewOn)
            {
                (allButtons[ButtonID.BookReader] as RadioButtonViewModel).SetIsChecked(InkModel.SplitViewController.IsBookReaderMode);
                DisplayButtons.Add(allButtons[ButtonID.BookReader]);
            }
        }

        protected void DebugLogger(string message)
        {
            App.logger.DebugFormat("< ========= {0}({1}): {2}", GetType().Name, GetHashCode(), message);
        }

        private static ButtonID ToButtonID(OperationMode mode)
        {
            // Maps by name, so OperationMode.Pen becomes ButtonID.Pen; Enum.Parse throws when no
            // ButtonID has that name.
            return (ButtonID)Enum.Parse(typeof(ButtonID), mode.ToString());
        }

        private void CreateButtons()
        {
            // RefreshOperationModeButtons looks up a button for each OperationMode value, so every
            // value needs its radio button here.
            AddModeButton(ButtonID.Mouse, Strings.ToolTip_Mouse, OperationMode.Mouse);
            AddModeButton(ButtonID.Pen, Strings.ToolTip_Pen, OperationMode.Pen);
            AddModeButton(ButtonID.LaserPointer, Strings.ToolTip_LaserPointer, OperationMode.LaserPointer);
            AddModeButton(ButtonID.Select, Strings.ToolTip_Select, OperationMode.Select);
            AddModeButton(ButtonID.Eraser, Strings.ToolTip_Eraser, OperationMode.Eraser);
            AddModeButton(ButtonID.Text, Strings.ToolTip_Text, OperationMode.Text);
            AddModeButton(ButtonID.Image, Strings.ToolTip_Image, OperationMode.Image);

            AddEditButton(ButtonID.Undo, Strings.ToolTip_Undo, InkCanvasItemEditType.Undo, p => InkModel.CanUndo);
            AddEditButton(ButtonID.Redo, Strings.ToolTip_Redo, InkCanvasItemEditType.Redo, p => InkModel.CanRedo);
            AddEditButton(ButtonID.Delete, Strings.ToolTip_Delete, InkCanvasItemEditType.Delete, p => InkModel.CanUpdateNotePageItems);
            AddEditButton(ButtonID.Cut, Strings.ToolTip_Cut, InkCanvasItemEditType.Cut, p => InkModel.CanUpdateNotePageItems);
            AddEditButton(ButtonID.Copy, Strings.ToolTip_Copy, InkCanvasItemEditType.Copy, null);
            AddEditButton(ButtonID.Paste, Strings.ToolTip_Paste, InkCanvasItemEditType.Paste, p => InkModel.CanPaste);

            // The same button opens and closes the layer menu.
            allButtons.Add(ButtonID.SwitchLayer, new StatelessButtonViewModel(Strings.ToolTip_LayerOrder, TOIcons[ButtonID.SwitchLayer.ToString()],
                p => IsLayerMenuOpen = !IsLayerMenuOpen));

            var fromFile = new StatelessButtonViewModel(Strings.ToolTip_FromUploadImageFile, TOIcons[ButtonID.FromUploadImageFile.ToString()],
                p => PutImageFromFile(), p => InkModel.CanUpdateNotePageItems);
            var fromCapture = new StatelessButtonViewModel(Strings.ToolTip_FromCapture, TOIcons[ButtonID.FromScreenCapture.ToString()],
                p => repository.ScreenCaptureModel.StartScreenCapture(args => InkModel.NotifyImageCreated(args)),
                p => InkModel.CanUpdateNotePageItems && !repository.ScreenCaptureModel.IsStarted);
            allButtons.Add(ButtonID.FromUploadImageFile, fromFile);
            allButtons.Add(ButtonID.FromScreenCapture, fromCapture);
            ImageFromButtons.Add(fromFile);
            ImageFromButtons.Add(fromCapture);

            allButtons.Add(ButtonID.Actual_Size_Settting, new StatelessButtonViewModel(Strings.ToolTip_ActualSizeSetting, TOIcons[ButtonID.Actual_Size_Settting.ToString()],
                async p => await SetActualSize(), p => CanShowActualSizeSettingButton));

            allButtons.Add(ButtonID.Bookmark, new StatelessButtonViewModel(Strings.Bookmark_AddToBookmark, TOIcons[ButtonID.Bookmark.ToString()],
                p => ContentViewModel.AddBookmarkCommand.Execute(p), p => ContentViewModel != null && !InkModel.AddBookmarkIsOpened));
            allButtons.Add(ButtonID.PageGuide, new StatelessButtonViewModel(Strings.ButtonContent_PageGuide, TOIcons[ButtonID.PageGuide.ToString()],
                p => InkModel.ShowMenuCommand.Execute(null)));
            allButtons.Add(ButtonID.SplitView, new RadioButtonViewModel(Strings.ToolTip_SplitView, TOIcons[ButtonID.SplitView.ToString()], p => ToggleSplitView()));
            allButtons.Add(ButtonID.MaintainZoomView, new RadioButtonViewModel(Strings.TooTip_ZoomIn, TOIcons[ButtonID.MaintainZoomView.ToString()], p =>
            {
                // The check mark is set from the model after the toggle rather than from the
                // click.
                InkModel.ToMainZoomView = !InkModel.ToMainZoomView;
                (allButtons[ButtonID.MaintainZoomView] as RadioButtonViewModel).SetIsChecked(InkModel.ToMainZoomView);
            }));
            allButtons.Add(ButtonID.BookReader, new RadioButtonViewModel(Strings.ToolTip_BookReader, TOIcons[ButtonID.BookReader.ToString()], p =>
            {
                InkModel.SplitViewController.IsBookReaderMode = !InkModel.SplitViewController.IsBookReaderMode;
                (allButtons[ButtonID.BookReader] as RadioButtonViewModel).SetIsChecked(InkModel.SplitViewController.IsBookReaderMode);
            }));
        }

        private void AddModeButton(ButtonID id, string name, OperationMode mode)
        {
            allButtons.Add(id, new RadioButtonViewModel(name, TOIcons[id.ToString()], p =>
            {
                // Popups close before the mode changes.
                ClosePopupMenuButtons();
                InkModel.OperationMode = mode;
            }));
        }

        private void AddEditButton(ButtonID id, string name, InkCanvasItemEditType editType, Predicate<object> canExecute)
        {
            allButtons.Add(id, new StatelessButtonViewModel(name, TOIcons[id.ToString()], p =>
            {
                ClosePopupMenuButtons();
                InkModel.EditCommand.Execute(editType);
            }, canExecute));
        }

        private void ToggleSplitView()
        {
            var button = allButtons[ButtonID.SplitView] as RadioButtonViewModel;
            if (InkModel.IsInMeeting)
            {
                var controller = InkModel.SplitViewInMeetingController;
                if (controller.IsSplitViewInMeetingOn)
                {
                    controller.CloseRightSide();
                }
                else
                {
                    controller.RequestInMeetingSplitViewCommand.Execute(new object[] { ContentViewModel, InMeetingSplitViewOpenedFrom.Toolbar });
                }

                // The button shows the controller's state after the request, not the click.
                button.SetIsChecked(controller.IsSplitViewInMeetingOn);
            }
            else
            {
                InkModel.SplitViewController.IsSplitViewOn = !InkModel.SplitViewController.IsSplitViewOn;
                button.SetIsChecked(InkModel.SplitViewController.IsSplitViewOn);
            }

            // The book reader button depends on the split view, so the toolbar is rebuilt.
            UpdateToolDisplay();
        }

        /// <summary>
        /// Copies a picture the user picks to a new image of the ink model and puts it on the page.
        /// </summary>
        private void PutImageFromFile()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "Image|*.png;*.jpg;*.jpeg;*.bmp;*.gif",
                Multiselect = false
            };
            // Cancelling or closing the dialog returns false or null, and nothing is added.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            string path = InkModel.NewImage();
            // Overwrites any file already at the path the ink model gave.
            File.Copy(dialog.FileName, path, true);
            // The copy is loaded only to read its pixel size for the new image.
            var image = new System.Windows.Media.Imaging.BitmapImage(new Uri(path));
            InkModel.NotifyImageCreated(new ImageFileArgs { Width = image.PixelWidth, Height = image.PixelHeight, ImageUri = path });
        }

        /// <summary>
        /// Asks for the scale, in percent, at which the page shown is displayed.
        /// </summary>
        private async System.Threading.Tasks.Task SetActualSize()
        {
            var fileViewModel = ContentViewModel as AbstractFileViewModel;
            if (fileViewModel == null || fileViewModel.SelectedPage == null || fileViewModel.SelectedPage.SelectedItem == null)
            {
                return;
            }

            var page = fileViewModel.SelectedPage.SelectedItem;
            var option = new InputOption()
            {
                InputTitle = Strings.ToolTip_ActualSizeSetting,
                InputText = Math.Round(page.Scale * 100).ToString(CultureInfo.InvariantCulture)
            };
            var window = System.Windows.Application.Current.MainWindow as TOWindow;
            var result = await DialogManager.ShowMessageAsync(window, new ActualScaleSizeInputDialog(window, option));
            double percent;
            // Parsed with the invariant culture: "62.5" sets a scale of 0.625; zero, negative or
            // unreadable input and a cancelled dialog leave the scale unchanged.
            if (result == MessageDialogResult.Affirmative && double.TryParse(option.InputText, NumberStyles.Float, CultureInfo.InvariantCulture, out percent) && percent > 0)
            {
                page.Scale = percent / 100;
            }
        }

        private void InkModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OperationMode":
                    // Queued on the dispatcher, so the buttons are refreshed on the UI thread
                    // after the ink model's change has been handled; the mode buttons are checked
                    // before the lists are rebuilt.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshOperationModeButtons();
                        UpdateToolDisplay();
                    }));
                    break;
                case "InkCanvasSelectedType":
                case "CanUpdateNotePageItems":
                case "IsBookmarkEnabled":
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(UpdateToolDisplay));
                    break;
                // Only the availability of undo, redo and paste changes, so the commands are
                // requeried without rebuilding the lists.
                case "CanUndo":
                case "CanRedo":
                case "CanPaste":
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
                    break;
            }
        }

        protected override void OnDispose()
        {
            // Subscribed in the constructor.
            InkModel.PropertyChanged -= InkModel_PropertyChanged;
            base.OnDispose();
        }

        private static Brush CreateIconBrush()
        {
            var brush = new SolidColorBrush(Color.FromRgb(0x33, 0x33, 0x33));
            // Frozen so one brush can be shared by every icon and by any thread.
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// The drawn icons come from PathStrings; the others show a short letter mark.
        /// </summary>
        private static Dictionary<string, object> CreateIcons()
        {
            var icons = new Dictionary<string, object>();
            icons[ButtonID.Mouse.ToString()] = CreateIcon(PathStrings.Mouse);
            icons[ButtonID.Pen.ToString()] = CreateIcon(PathStrings.Pen);
            icons[ButtonID.PreviousPage.ToString()] = CreateIcon(PathStrings.Backp);
            icons[ButtonID.NextPage.ToString()] = CreateIcon(PathStrings.Sendp);
            icons[ButtonID.ZoomIn.ToString()] = CreateIcon(PathStrings.Pscale);
            icons[ButtonID.ZoomOut.ToString()] = CreateIcon(PathStrings.Mscale);
            icons[ButtonID.icon_freeze_pane.ToString()] = CreateIcon(PathStrings.WFixed);
            icons[ButtonID.PageGuide.ToString()] = CreateIcon(PathStrings.PrivateNote);
            icons[ButtonID.Text.ToString()] = CreateIcon(PathStrings.FontSizeUp);
            // Every ButtonID without a drawn icon gets a letter mark, so TOIcons[id.ToString()]
            // finds an entry for every button id.
            foreach (ButtonID id in Enum.GetValues(typeof(ButtonID)))
            {
                if (!icons.ContainsKey(id.ToString()))
                {
                    // The mark is the first two characters of the name, for example ButtonID.Undo
                    // gives "Un"; a name shorter than two characters would make Substring throw
                    // during static initialisation.
                    icons[id.ToString()] = CreateIcon(CreateLetterGeometry(id.ToString().Substring(0, 2)));
                }
            }

            return icons;
        }

        private static Geometry CreateLetterGeometry(string letters)
        {
            var text = new FormattedText(letters, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 20, IconBrush, 1.0);
            // 20-unit Segoe UI letters placed at (12, 12) inside the 50 x 50 icon frame.
            return text.BuildGeometry(new Point(12, 12));
        }

        private static object CreateIcon(Geometry geometry)
        {
            var drawing = new DrawingGroup();
            // A transparent 50 x 50 frame keeps every icon on the same box as the PathStrings
            // shapes.
            drawing.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 50, 50))));
            drawing.Children.Add(new GeometryDrawing(IconBrush, null, geometry));
            var brush = new DrawingBrush(drawing);
            // Frozen so the static icons can be reused by every toolbar and on any thread.
            brush.Freeze();
            return brush;
        }
    }
}
