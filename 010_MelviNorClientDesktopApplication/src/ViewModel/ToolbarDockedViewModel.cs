/*
 * Runs the docked form of the annotation toolbar: it builds the button lists, picks the dock side,
 * sizes the buttons and pops up tool-setting menus. UpdateToolbar fills DisplayButtons (shown on
 * the dock) and SubMenuButtons (the overflow menu), then calls UpdateToolbarIconDisplay.
 * UpdateToolbarIconDisplay moves buttons between the two lists to fit the slot count worked out by
 * ToolbarDockSizeChangedCommand. Selection, typing and focus changes from InkModel go through
 * inkModel_PropertyChanged and DisplaySelectedNoteToolSettingPopup, which decide which popup or
 * edit-text button to show. Many popup state changes are queued on the WPF dispatcher, so they
 * take effect after the current work item finishes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.Desktop.Application.Resources;
using System.Windows.Controls;
using System.ComponentModel;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using System.Linq;
using System.Drawing;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Windows.Threading;
using System.Windows.Interop;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Docked toolbar view model. The size, placement and visibility properties here are bound by
    /// the view, and each setter raises change notification through SetProperty.
    /// </summary>
    class ToolbarDockedViewModel : AbstractToolbarViewModel
    {
        /// <summary>
        /// Slots on the dock that are taken by controls outside DisplayButtons. They are added to
        /// DisplayButtons.Count when it is compared with the available slot count.
        /// </summary>
        private int permanentIcons = 3; //above icons
        /// <summary>
        /// Slot count from the most recent ToolbarDockSizeChangedCommand. It stays 0 until the
        /// first size report, so any earlier UpdateToolbarIconDisplay call that reaches the size
        /// check collapses the dock.
        /// </summary>
        private int NumIconsCanBeDisplayed;
        /// <summary>
        /// Upper limit on DisplayButtons.Count when buttons are pulled back out of the overflow
        /// menu. The constructor replaces the default according to share mode, split view and
        /// meeting state.
        /// </summary>
        private int iconsToDisplay = DefaultIconsNumber;
        private const int DefaultIconsNumber = 12;
        private const int IconsInDesktopShare = 9;
        private const int IconsCountWithSplitView = 14;
        private const int IconsCountWithSplitViewAndMaintainZoom = 15;
        private const int IconsCountWithMaintainZoom = 13;
        private const int IconsCountWithSplitViewAndMaintainZoomAndPrivateNote = 18;

        private Dock toolbarDockPosition;
        private Orientation toolbarDockOrientation;

        private PlacementMode toolSettingMenuPlacement = PlacementMode.Top;
        private Visibility dockedModeVisibility=Visibility.Collapsed;

        private bool isToolSettingSubMenuPopupOpen;
        private int buttonWidth = 35;
        private int buttonHeight = 35;
        private int buttonIconWidth = 25;
        private int buttonIconHeight = 25;

        // Sub Menus
        private bool isMainSubMenuPopupOpen;
        private PlacementMode mainSubMenuPlacement = PlacementMode.Top;

        private bool isOpenTextToolSettings;

        private bool isTextEditButtonVisible;
        private bool toolSettingsPopupStaysOpen;
        /// <summary>
        /// Divisor used by ToolbarDockSizeChangedCommand to decide between large and small buttons.
        /// It drops to IconsInDesktopShare in screen-share mode.
        /// </summary>
        private int totalIconsInDockMode = ToolbarDockedViewModel.IconsCountWithMaintainZoom;
        private int IconsInScreenShare=ToolbarDockedViewModel.IconsInDesktopShare;

        /// <summary>
        /// Last reported element size. A size report equal to it is ignored, so buttons are not
        /// resized or reshuffled again.
        /// </summary>
        private double elementCurrentWidth;
        private double elementCurrentHeight;

        private RelayCommand toolbarDockSizeChangedCommand;
        private RelayCommand dockIconClickCommand;
        private RelayCommand dockChangePositionCommand;
        private RelayCommand dockPositionCommand;
        private RelayCommand floatingModeCommand;
        private RelayCommand showMainSubMenuCommand;
        private RelayCommand hideMainSubMenuCommand;
        private RelayCommand editTextCommand;

        /// <summary>
        /// CreateButtonsForDockIcons must run before UpdateToolbar, because UpdateToolbar reads the
        /// PreviousPage, NextPage, ZoomIn, ZoomOut and icon_freeze_pane entries it puts into
        /// allButtons.
        /// </summary>
        public ToolbarDockedViewModel(InkModel inkModel, IRepository repo, bool isFromAppShareNoteLayer = false) : base(inkModel, repo, isFromAppShareNoteLayer)
        {
            SubMenuButtons = new ObservableCollection<RelayButton>();

            CreateButtonsForDockIcons();

            // Goes through the property setter. Orientation and popup placement are applied even
            // when the stored position equals the field's default value, because the setter calls
            // ToolbarIconOrientationAndSettingPlacement without a condition.
            ToolbarDockPosition = repo.ToolbarDockPosition;

            // Picks the cap on docked buttons: 9 in screen share, 15 with split view outside a
            // meeting, 13 without split view outside a meeting, and 18 in a meeting. The last
            // branch covers every case left over.
            if (isFromAppShareNoteLayer)
            {
                totalIconsInDockMode = ToolbarDockedViewModel.IconsInDesktopShare;
                iconsToDisplay = ToolbarDockedViewModel.IconsInDesktopShare;
                
            }

            else if (repo.ConfigModel.IsEnabledSplitView && !inkModel.IsInMeeting)
            {
                iconsToDisplay = ToolbarDockedViewModel.IconsCountWithSplitViewAndMaintainZoom;
            }
            else if (!repo.ConfigModel.IsEnabledSplitView && !inkModel.IsInMeeting)
            {
                iconsToDisplay = ToolbarDockedViewModel.IconsCountWithMaintainZoom;
            }
            else if (inkModel.IsInMeeting) //private note setting 
            {
                iconsToDisplay = ToolbarDockedViewModel.IconsCountWithSplitViewAndMaintainZoomAndPrivateNote;
            }

            UpdateToolbar();
            RefreshOperationModeButtons();


            // Unsubscribed in OnDispose. The handler ignores every change while the repository
            // toolbar mode is not Dock.
            InkModel.PropertyChanged += inkModel_PropertyChanged;



            // Hands InkModel two callbacks: one closes every popup, the other records document
            // focus and re-evaluates the selected-note popup.
            InkModel.ScreenPositionChanged = ScreenPositionChanged;
            InkModel.DocumentFocusChanged = DocumentFocusChanged;
        }

        protected override void OnDispose()
        {
            InkModel.PropertyChanged -= inkModel_PropertyChanged;
            base.OnDispose();
        }
        /// <summary>
        /// Overflow buttons shown in the main sub-menu popup. Items are inserted at index 0 when
        /// they leave the dock and taken from index 0 when they return, so the list keeps dock
        /// order.
        /// </summary>
        public ObservableCollection<RelayButton> SubMenuButtons { get; set; }

        public Dock ToolbarDockPosition
        {
            get { return this.toolbarDockPosition; }
            set
            {

                // The position is written back to the repository only when it actually changed.
                // Orientation and placement are refreshed on every assignment.
                if (SetProperty(ref this.toolbarDockPosition, value, "ToolbarDockPosition"))
                {
                    this.repository.ToolbarDockPosition = value;
                }
                ToolbarIconOrientationAndSettingPlacement(this.toolbarDockPosition);
            }
        }

        public Orientation ToolbarDockOrientation
        {
            get { return this.toolbarDockOrientation; }
            set
            {
                SetProperty(ref this.toolbarDockOrientation, value, "ToolbarDockOrientation");
            }
        }

        public PlacementMode ToolSettingMenuPlacement
        {
            get { return this.toolSettingMenuPlacement; }
            set
            {
                SetProperty(ref this.toolSettingMenuPlacement, value, "ToolSettingMenuPlacement");
            }
        }

        public Visibility DockedModeVisibility
        {
            get { return this.dockedModeVisibility; }
            set
            {
                // A file with no pages forces the toolbar collapsed whatever value is requested.
                // For media files this applies only when bookmarks are disabled. Notification is
                // raised even if the value did not change, and ResetPopup is not called on these
                // paths.
                if (this.ContentViewModel!=null && this.ContentViewModel.File.Pages.Count <1 && !IsMediaFile)
                {
                    dockedModeVisibility = Visibility.Collapsed;
                    OnPropertyChanged("DockedModeVisibility");
                    return;
                }
                else if (IsMediaFile && this.ContentViewModel !=null && this.ContentViewModel.File.Pages.Count < 1 && !InkModel.IsBookmarkEnabled)
                {
                    dockedModeVisibility = Visibility.Collapsed;
                    OnPropertyChanged("DockedModeVisibility");
                    return;
                }
                if (SetProperty(ref this.dockedModeVisibility, value, "DockedModeVisibility"))
                {
                    // Hiding the toolbar through the normal path closes all popups and the
                    // edit-text button, so none of them is left floating without a dock.
                    if(dockedModeVisibility != Visibility.Visible)
                    {
                        ResetPopup();
                    }
                }
            }
        }

        public int ButtonWidth
        {
            get { return this.buttonWidth; }
            set
            {
                SetProperty(ref this.buttonWidth, value, "ButtonWidth");
            }
        }


        public int ButtonHeight
        {
            get { return this.buttonHeight; }
            set
            {
                SetProperty(ref this.buttonHeight, value, "ButtonHeight");
            }
        }

        public int ButtonIconWidth
        {
            get { return this.buttonIconWidth; }
            set
            {
                SetProperty(ref this.buttonIconWidth, value, "ButtonIconWidth");
            }
        }

        public int ButtonIconHeight
        {
            get { return this.buttonIconHeight; }
            set
            {
                SetProperty(ref this.buttonIconHeight, value, "ButtonIconHeight");
            }
        }

        public bool IsToolSettingSubMenuPopupOpen
        {
            get { return this.isToolSettingSubMenuPopupOpen; }
            set
            {
                if (SetProperty(ref this.isToolSettingSubMenuPopupOpen, value, "IsToolSettingSubMenuPopupOpen"))
                {
                    // When the tool-settings popup closes while the document has focus, the
                    // edit-text button is re-evaluated. This runs on the dispatcher inside
                    // DisplayEditTextButton.
                    if (this.isToolSettingSubMenuPopupOpen == false && documentIsFocused)
                    {
                        DisplayEditTextButton();
                    }
                }
            }
        }


        public bool IsMainSubMenuPopupOpen
        {
            get { return this.isMainSubMenuPopupOpen; }
            set
            {

                // Closing the main sub-menu replays a SelectedObjectScreenLocation change, so the
                // selected-note popup can reappear if an object is still selected.
                if (SetProperty(ref this.isMainSubMenuPopupOpen, value, "IsMainSubMenuPopupOpen") &&
                    this.isMainSubMenuPopupOpen == false)
                {
                    inkModel_PropertyChanged(null, new PropertyChangedEventArgs("SelectedObjectScreenLocation"));
                }
            }
        }

        public PlacementMode MainSubMenuPlacement
        {
            get { return this.mainSubMenuPlacement; }
            set
            {
                SetProperty(ref this.mainSubMenuPlacement, value, "MainSubMenuPlacement");
            }
        }

        public override bool IsOpenTextToolSettings
        {
            get { return this.isOpenTextToolSettings; }
            set
            {
                SetProperty(ref this.isOpenTextToolSettings, value, "IsOpenTextToolSettings");
            }
        }

        public bool IsTextEditButtonVisible
        {
            get { return this.isTextEditButtonVisible; }
            set
            {
                SetProperty(ref this.isTextEditButtonVisible, value, "IsTextEditButtonVisible");
            }
        }

        public bool ToolSettingsPopupStaysOpen
        {
            get { return this.toolSettingsPopupStaysOpen; }
            set
            {
                SetProperty(ref this.toolSettingsPopupStaysOpen, value, "ToolSettingsPopupStaysOpen");
            }
        }

        public override ToolbarMode ToolbarType
        {
            get { return ToolbarMode.Dock; }
        }


        public ICommand ToolbarDockSizeChangedCommand
        {
            get
            {
                // Parameter is an object array holding width then height, both boxed doubles. The
                // length along the dock edge is divided by the icon total: at 50 or more per icon
                // the buttons are 50 px with 25 px icons, otherwise 35 px with 15 px icons.
                // Example, bottom dock 700 px wide with 13 icons: 700/13 ≈ 53.8, so buttons are 50
                // and 700/50 = 14 slots. At 500 px: 500/13 ≈ 38.5, so buttons are 35 and 500/35 ≈
                // 14.28, truncated to 14 slots.
                return this.toolbarDockSizeChangedCommand ??
                    (this.toolbarDockSizeChangedCommand = new RelayCommand(p =>
                    {
                        object[] param = (object[])p;
                        if ((double)param[0] == elementCurrentWidth && (double)param[1] == elementCurrentHeight) return;
                        elementCurrentWidth = (double)param[0];
                        elementCurrentHeight = (double)param[1];
                        // Top and bottom docks lay out horizontally, so width is the usable
                        // length. Left and right docks use height.
                        double unmovedSpace = (ToolbarDockPosition == Dock.Bottom || ToolbarDockPosition == Dock.Top) ? Convert.ToDouble(elementCurrentWidth) : Convert.ToDouble(elementCurrentHeight);

                        int totalIcons = IsFromAppShareNoteLayer ? IconsInScreenShare : totalIconsInDockMode;
                        if ((unmovedSpace / totalIcons) >= 50)
                        {
                            this.ButtonWidth = 50;
                            this.ButtonIconWidth = 25;
                            this.ButtonHeight = 50;
                            this.ButtonIconHeight = 25;
                        }
                        else
                        {
                            this.ButtonWidth = 35;
                            this.ButtonIconWidth = 15;
                            this.ButtonHeight = 35;
                            this.ButtonIconHeight = 15;
                        }

                        // The slot count uses the button width just chosen, and the cast truncates
                        // toward zero.
                        double iconNum = unmovedSpace / this.ButtonWidth;
                        NumIconsCanBeDisplayed = (int)iconNum;
                        UpdateToolbarIconDisplay((int)iconNum);
                    }))
                  ;
            }
        }


        public ICommand DockIconClickCommand
        {
            get
            {
                // Undo and Redo clicks return before ResetPopup, so any open popup stays as it is.
                // Pen, laser pointer, eraser and text open their tool-settings popup. Select hands
                // off to the selected-note logic. Any other RelayButton requests the popup closed.
                // A parameter that is not a RelayButton, including null, closes the popup and
                // re-evaluates the edit-text button.
                return this.dockIconClickCommand ??
                    (this.dockIconClickCommand = new RelayCommand(p =>
                    {
                        StatelessButtonViewModel statelessDockIconButton = p as StatelessButtonViewModel;
                        if (statelessDockIconButton != null)
                        {
                            if (statelessDockIconButton.Equals(this.allButtons[ButtonID.Redo]) || statelessDockIconButton.Equals(this.allButtons[ButtonID.Undo]))
                            {
                                return;
                            }
                        }

                        ResetPopup();

                        RelayButton dockIconButton = p as RelayButton;
                        if (dockIconButton != null)
                        {
                            var radioDockIconButton = dockIconButton as RadioButtonViewModel;
                            if (radioDockIconButton != null &&
                                (radioDockIconButton.Equals(this.allButtons[ButtonID.Pen]) ||
                                 radioDockIconButton.Equals(this.allButtons[ButtonID.LaserPointer]) ||
                                 radioDockIconButton.Equals(this.allButtons[ButtonID.Eraser]) ||
                                 radioDockIconButton.Equals(this.allButtons[ButtonID.Text])))
                            {
                                this.DisplayToolSettingSubMenuPopup(true);
                            }
                            else if (radioDockIconButton != null &&
                                radioDockIconButton.Equals(this.allButtons[ButtonID.Select]))
                            {
                                this.DisplaySelectedNoteToolSettingPopup();
                            }
                            else
                            {
                                this.DisplayToolSettingSubMenuPopup(false);
                            }

                        }
                        else
                        {
                            DisplayToolSettingSubMenuPopup(false);
                            DisplayEditTextButton();
                        }
                    }))
                  ;
            }
        }

        public ICommand DockChangePositionCommand
        {
            get
            {
                // Each invocation moves the dock one step through the cycle Bottom, Right, Top,
                // Left, then back to Bottom. Any other Dock value, such as Fill, is left
                // unchanged.
                return this.dockChangePositionCommand ??
                    (this.dockChangePositionCommand = new RelayCommand(p =>
                    {
                        switch (this.ToolbarDockPosition)
                        {
                            case Dock.Bottom:
                                this.ToolbarDockPosition = Dock.Right;
                                break;
                            case Dock.Right:
                                this.ToolbarDockPosition = Dock.Top;
                                break;
                            case Dock.Top:
                                this.ToolbarDockPosition = Dock.Left;
                                break;
                            case Dock.Left:
                                this.ToolbarDockPosition = Dock.Bottom;
                                break;
                            default:
                                break;
                        }
                    }))
                  ;
            }
        }

        public ICommand DockPositionCommand
        {
            get
            {
                return this.dockPositionCommand ??
                    (this.dockPositionCommand = new RelayCommand(p =>
                    {
                        // A parameter that is not a boxed Dock becomes null through the as-cast
                        // and is ignored.
                        Dock? dock = p as Dock?;
                        if (dock != null)
                        {
                            this.ToolbarDockPosition = (Dock)dock;
                        }
                    }))
                  ;
            }
        }



        public ICommand FloatingModeCommand
        {
            get
            {
                return this.floatingModeCommand ??
                    (this.floatingModeCommand = new RelayCommand(p =>
                    {
                        // The requesting control's rectangle is stored on InkModel before the
                        // mode-change notification is sent. The docked toolbar and its edit-text
                        // button are hidden first. The InkModel hash code tells the repository
                        // which note layer asked for floating mode.
                        this.InkModel.ControlRectRequestingView = ViewHelper.GetControlRect(p);

                        this.DockedModeVisibility = Visibility.Collapsed;
                        this.IsTextEditButtonVisible = false;

                        ToolbarModeChangeArgs arg = new ToolbarModeChangeArgs()
                        {
                            ToolbarMode = ToolbarMode.Floating,
                            RequesterHashCode = this.InkModel.GetHashCode()
                        };

                        repository.NotifyToolbarModeNotification(arg);

                    }))
                  ;
            }
        }


        public ICommand ShowMainSubMenuCommand
        {
            get
            {
                return this.showMainSubMenuCommand ??
                    (this.showMainSubMenuCommand = new RelayCommand(p =>
                    {
                        // ResetPopup first closes the tool-settings popup and edit-text button. If
                        // the sub-menu was already open, this also closes it before it is
                        // reopened.
                        this.ResetPopup();
                        this.IsMainSubMenuPopupOpen = true;
                    }))
                  ;
            }
        }

        public ICommand HideMainSubMenuCommand
        {
            get
            {
                return this.hideMainSubMenuCommand ??
                    (this.hideMainSubMenuCommand = new RelayCommand(p =>
                    {
                        this.IsMainSubMenuPopupOpen = false;
                    }))
                  ;
            }
        }

        public ICommand EditTextCommand
        {
            get
            {
                return this.editTextCommand ??
                    (this.editTextCommand = new RelayCommand(p =>
                    {
                        // Hides the edit-text button and reopens tool settings in Absolute
                        // placement, which is the selected-note position, instead of next to the
                        // dock.
                        IsTextEditButtonVisible = false;
                        this.IsOpenTextToolSettings = true;
                        this.DisplayToolSettingSubMenuPopup(true, true);
                    }))
                  ;
            }
        }


        protected override void ClosePopupMenuButtons()
        {
            this.IsMainSubMenuPopupOpen = false;
        }

        /// <summary>
        /// Sets orientation from the dock side and opens popups toward the screen interior. Bottom
        /// gives Horizontal with popups above, Right gives Vertical with popups to the left, Top
        /// gives Horizontal with popups below, and Left gives Vertical with popups to the right.
        /// </summary>
        private void ToolbarIconOrientationAndSettingPlacement(Dock position)
        {
            switch (position)
            {
                case Dock.Bottom:
                    this.ToolbarDockOrientation = Orientation.Horizontal;
                    this.ToolSettingMenuPlacement = PlacementMode.Top;
                    this.MainSubMenuPlacement = PlacementMode.Top;
                    break;
                case Dock.Right:
                    this.ToolbarDockOrientation = Orientation.Vertical;
                    this.ToolSettingMenuPlacement = PlacementMode.Left;
                    this.MainSubMenuPlacement = PlacementMode.Left;
                    break;
                case Dock.Top:
                    this.ToolbarDockOrientation = Orientation.Horizontal;
                    this.ToolSettingMenuPlacement = PlacementMode.Bottom;
                    this.MainSubMenuPlacement = PlacementMode.Bottom;
                    break;
                case Dock.Left:
                    this.ToolbarDockOrientation = Orientation.Vertical;
                    this.ToolSettingMenuPlacement = PlacementMode.Right;
                    this.MainSubMenuPlacement = PlacementMode.Right;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns early in four cases: a media file with notes while note items can't be updated,
        /// a media file without notes while they can, a hidden toolbar, or a toolbar mode other
        /// than Dock. Fewer than 4 slots collapses the dock. In screen-share mode the dock is shown
        /// but no buttons are moved.
        /// </summary>
        private void UpdateToolbarIconDisplay(int numIconsCanBeDisplayed)
        {
            DebugLogger("UpdateToolbarIconDisplay");
            if(!this.InkModel.CanUpdateNotePageItems && this.ContentViewModel !=null && this.ContentViewModel.File is MediaFile && ((MediaFile)this.ContentViewModel.File).IsMediaWithNote)
            {
                DebugLogger("UpdateToolbarIconDisplay, !CanUpdateNotePageItems, IsMediaWithNote");
                return;
            }
            else if (this.InkModel.CanUpdateNotePageItems && this.ContentViewModel != null && this.ContentViewModel.File is MediaFile && !((MediaFile)this.ContentViewModel.File).IsMediaWithNote)
            {
                DebugLogger("UpdateToolbarIconDisplay, CanUpdateNotePageItems, !IsMediaWithNote");
                return;
            }

            if (this.InkModel != null && !this.InkModel.IsShowToolbar)
            {
                DebugLogger("UpdateToolbarIconDisplay, !IsShowToolbar");
                return;
            }


            if (repository.ToolbarMode != ToolbarMode.Dock)
            {
                DebugLogger("UpdateToolbarIconDisplay, !Dock");
                return;
            }
            DebugLogger("UpdateToolbarIconDisplay, 1");

            if (numIconsCanBeDisplayed < 4)
            {
                DockedModeVisibility = Visibility.Collapsed;
                return;
            }

            DebugLogger("UpdateToolbarIconDisplay, 2");

            DockedModeVisibility = Visibility.Visible;

            if (IsFromAppShareNoteLayer)
            {
                DebugLogger("UpdateToolbarIconDisplay, IsFromAppShareNoteLayer");
                return;
            }

            // Example: 10 docked buttons plus 3 permanent icons is 13. With 11 slots, the last 2
            // docked buttons are moved, one at a time, to the front of SubMenuButtons.
            int currentIconNum = DisplayButtons.Count + permanentIcons;

            if (currentIconNum > numIconsCanBeDisplayed)
            {
                // Each pass takes the current last docked button, so buttons at the end of
                // DisplayButtons overflow first. The loop stops if DisplayButtons runs empty.
                for (int i = currentIconNum - numIconsCanBeDisplayed; i > 0; i--)
                {
                    int tmpIndexToMove = DisplayButtons.Count - 1;
                    if (tmpIndexToMove < 0)
                    {
                        break;
                    }
                    SubMenuButtons.Insert(0, DisplayButtons[tmpIndexToMove]);
                    DisplayButtons.RemoveAt(tmpIndexToMove);
                }
            }
            else if (numIconsCanBeDisplayed > currentIconNum)
            {
                // Example: 16 slots with 13 in use lets up to 3 buttons come back from the front
                // of SubMenuButtons. The loop stops early when DisplayButtons.Count reaches
                // iconsToDisplay, when the overflow is empty, or when the front item is one of the
                // menu-only icons checked below.
                for (int i = numIconsCanBeDisplayed - currentIconNum; i > 0; i--)
                {
                    if (DisplayButtons.Count == iconsToDisplay || this.SubMenuButtons.Count == 0)
                    {
                        break;
                    }
                    // Screen capture, Undo and Redo identify menu-only buttons by their icon
                    // brush. Any of them at the front of the overflow blocks every button behind
                    // it from returning to the dock.
                    var statelessDockIconButton = this.SubMenuButtons[0] as StatelessButtonViewModel;
                    //no need to add to dock any more
                    if (statelessDockIconButton != null)
                    {
                        if (statelessDockIconButton.DrawingBrushIcon.Equals(TOIcons[ButtonID.FromScreenCapture.ToString()]))
                        {
                            break;
                        }
                        else if (statelessDockIconButton.DrawingBrushIcon.Equals(TOIcons[ButtonID.Undo.ToString()]))
                        {
                            break;
                        }
                        else if (statelessDockIconButton.DrawingBrushIcon.Equals(TOIcons[ButtonID.Redo.ToString()]))
                        {
                            break;
                        }
                    }
                    // Freeze pane and actual-size radio buttons are also menu-only and stop the
                    // loop in the same way.
                    var radioDockIconButton = this.SubMenuButtons[0] as RadioButtonViewModel;
                    if (radioDockIconButton != null)
                    {
                        if (radioDockIconButton.DrawingBrushIcon.Equals(TOIcons[ButtonID.icon_freeze_pane.ToString()]))
                        {
                            break;
                        }
                        else if (radioDockIconButton.DrawingBrushIcon.Equals(TOIcons[ButtonID.Actual_Size_Settting.ToString()]))
                        {
                            break;
                        }
                    }
                    DisplayButtons.Add(SubMenuButtons[0]);
                    SubMenuButtons.RemoveAt(0);
                }
            }

        }

        /// <summary>
        /// Also called directly with a null sender to replay a SelectedObjectScreenLocation change.
        /// It does nothing unless the repository toolbar mode is Dock.
        /// </summary>
        private void inkModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (repository.ToolbarMode != ToolbarMode.Dock)
            {
                return;
            }
            switch (e.PropertyName)
            {
                case "IsTyping":
                    // Typing closes the tool-settings popup. The edit-text button is then
                    // re-evaluated on the dispatcher.
                    if (this.InkModel.IsTyping)
                    {
                        this.IsToolSettingSubMenuPopupOpen = false;
                        DisplayEditTextButton();
                    }
                    break;
                case "IsContentOperable":
                    // When content stops being operable, closing is requested. It is still skipped
                    // while a selected object has a nonzero screen location.
                    if (!this.InkModel.IsContentOperable)
                    {
                        DisplayToolSettingSubMenuPopup(false);
                    }
                    break;
                case "SelectedObjectScreenLocation":
                    DisplaySelectedNoteToolSettingPopup();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the page and zoom buttons plus the freeze-pane radio button and registers them
        /// in allButtons. Each can-execute predicate returns false when there is no content view
        /// model, when the content is a MediaFileViewModel, or while the add-bookmark panel is
        /// open. The page buttons are also disabled while a page is loading.
        /// </summary>
        private void CreateButtonsForDockIcons()
        {
            StatelessButtonViewModel previousPageButton = new StatelessButtonViewModel(Strings.ToolTip_PreviousPage, TOIcons[ButtonID.PreviousPage.ToString()],
                p =>
                {
                    this.InkModel.PreviousPageCommand.Execute(null);
                },
                p =>
                {
                    if (this.ContentViewModel == null)
                    {
                        return false;
                    }
                    if (this.ContentViewModel is MediaFileViewModel)
                    {
                        return false;
                    }
                    if (InkModel.AddBookmarkIsOpened)
                    {
                        return false;
                    }

                    if (this.InkModel.PageLoadStatusHolder.Equals(PageLoadStatus.Loading))
                    {
                        return false;
                    }

                    // The remaining check needs a selected page item and the file view model's own
                    // clickable flag.
                    var fileVM = this.ContentViewModel as AbstractFileViewModel;
                    return fileVM.SelectedPage.SelectedItem != null && fileVM.IsPreviousPageButtonClickable;
                });

            this.allButtons.Add(ButtonID.PreviousPage, previousPageButton);

            StatelessButtonViewModel nextPageButton = new StatelessButtonViewModel(Strings.ToolTip_NextPage, TOIcons[ButtonID.NextPage.ToString()],
                p =>
                {
                    this.InkModel.NextPageCommand.Execute(null);
                },
                p =>
                {
                    if (this.ContentViewModel == null)
                    {
                        return false;
                    }
                    if (this.ContentViewModel is MediaFileViewModel)
                    {
                        return false;
                    }
                    if (InkModel.AddBookmarkIsOpened)
                    {
                        return false;
                    }

                    if (this.InkModel.PageLoadStatusHolder.Equals(PageLoadStatus.Loading))
                    {
                        return false;
                    }

                    var fileVM = this.ContentViewModel as AbstractFileViewModel;
                    return fileVM.SelectedPage.SelectedItem != null && fileVM.IsNextPageButtonClickable;
                });

            this.allButtons.Add(ButtonID.NextPage, nextPageButton);

            StatelessButtonViewModel zoomInButton = new StatelessButtonViewModel(Strings.TooTip_ZoomIn, TOIcons[ButtonID.ZoomIn.ToString()],
                p =>
                {
                    this.InkModel.ZoomInCommand.Execute(null);
                },
                p =>
                {
                    if (this.ContentViewModel == null)
                    {
                        return false;
                    }
                    if (this.ContentViewModel is MediaFileViewModel)
                    {
                        return false;
                    }
                    if (InkModel.AddBookmarkIsOpened)
                    {
                        return false;
                    }
                    var fileVM = this.ContentViewModel as AbstractFileViewModel;
                    return fileVM.SelectedPage.SelectedItem != null && fileVM.SelectedPage.SelectedItem.IsZoomInButtonClickable;
                });

            this.allButtons.Add(ButtonID.ZoomIn, zoomInButton);

            StatelessButtonViewModel zoomOutButton = new StatelessButtonViewModel(Strings.ToolTip_ZoomOut, TOIcons[ButtonID.ZoomOut.ToString()],
                p =>
                {
                    this.InkModel.ZoomOutCommand.Execute(null);
                },
                p =>
                {
                    if (this.ContentViewModel == null)
                    {
                        return false;
                    }
                    if (this.ContentViewModel is MediaFileViewModel)
                    {
                        return false;
                    }
                    if (InkModel.AddBookmarkIsOpened)
                    {
                        return false;
                    }
                    var fileVM = this.ContentViewModel as AbstractFileViewModel;
                    return fileVM.SelectedPage.SelectedItem != null && fileVM.SelectedPage.SelectedItem.IsZoomOutButtonClickable;
                });

            this.allButtons.Add(ButtonID.ZoomOut, zoomOutButton);

            RadioButtonViewModel freeze_pane = null;
            freeze_pane = new RadioButtonViewModel(Strings.ButtonContent_FreezePane, TOIcons[ButtonID.icon_freeze_pane.ToString()], p =>
            {

            }, null)
            {

            };
            allButtons.Add(ButtonID.icon_freeze_pane, freeze_pane);
        }

        /// <summary>
        /// Keeps the actual-size button in the overflow menu only while
        /// CanShowActualSizeSettingButton is true. The Contains checks make repeated calls add or
        /// remove it at most once.
        /// </summary>
        protected override void ShowActualScaleSettingButton()
        {
            if (CanShowActualSizeSettingButton)
            {
                if (!SubMenuButtons.Contains(this.allButtons[ButtonID.Actual_Size_Settting]))
                {
                    SubMenuButtons.Add(this.allButtons[ButtonID.Actual_Size_Settting]);
                }
            }
            else
            {
                if (SubMenuButtons.Contains(this.allButtons[ButtonID.Actual_Size_Settting]))
                {
                    SubMenuButtons.Remove(this.allButtons[ButtonID.Actual_Size_Settting]);
                }
            }
        }

        protected override void UpdateToolbar()
        {
            DebugLogger("UpdateToolbar 1");
            base.UpdateToolbar();
            // The overflow list is cleared here, so every call rebuilds SubMenuButtons from
            // scratch before the overflow pass runs again.
            this.SubMenuButtons.Clear();
            DebugLogger("UpdateToolbar 2");
            // isMedia is true only for a media file with notes. The IsMediaFile check comes first,
            // so the cast to MediaFile is reached only for media files.
            bool isMedia = IsMediaFile && this.ContentViewModel != null && ((MediaFile)this.ContentViewModel.File).IsMediaWithNote;
            if (IsMediaFile && InkModel.IsBookmarkEnabled)
            {
                // A media file with bookmarks gets only bookmark and page-guide buttons, unless it
                // has notes that can currently be edited. In that case the full note tool set
                // below is built.
                if (!isMedia || (isMedia && !InkModel.CanUpdateNotePageItems))
                {
                    DebugLogger("UpdateToolbar 3");
                    AddBookmarkButton();
                    if (isMedia)
                    {
                        UpdateToolbarIconDisplay(NumIconsCanBeDisplayed);
                    }
                    AddPageGuideButton();
                    return;
                }
            }

            // Selection-dependent actions go into SubButtons. Stroke selections get delete, cut
            // and copy, while child or text-only selections also get a layer switch.
            switch (this.InkModel.InkCanvasSelectedType)
            {
                case InkCanvasSelectedType.Stroke:
                case InkCanvasSelectedType.StrokeAndChildren:
                    SubButtons.Add(this.allButtons[ButtonID.Delete]);
                    SubButtons.Add(this.allButtons[ButtonID.Cut]);
                    SubButtons.Add(this.allButtons[ButtonID.Copy]);
                    break;
                case InkCanvasSelectedType.Children:
                case InkCanvasSelectedType.TextOnly:
                    SubButtons.Add(this.allButtons[ButtonID.Delete]);
                    SubButtons.Add(this.allButtons[ButtonID.Cut]);
                    SubButtons.Add(this.allButtons[ButtonID.Copy]);

                    SubButtons.Add(this.allButtons[ButtonID.SwitchLayer]);

                    break;
                case InkCanvasSelectedType.None:
                    break;
                default:
                    break;
            }


            // Editable media with notes gets a fixed tool list, with Undo and Redo placed directly
            // on the dock, and skips the document-specific buttons below.
            if (this.InkModel.CanUpdateNotePageItems && this.ContentViewModel != null && this.ContentViewModel.File is MediaFile && ((MediaFile)this.ContentViewModel.File).IsMediaWithNote)
            {
                DebugLogger("UpdateToolbar, CanUpdateNotePageItems && IsMediaFile");
                DisplayButtons.Add(this.allButtons[ButtonID.Mouse]);
                DisplayButtons.Add(this.allButtons[ButtonID.Pen]);
                if (this.InkModel.CanUpdateNotePageItems && this.InkModel.CanLaserPointer)
                {
                    DisplayButtons.Add(this.allButtons[ButtonID.LaserPointer]);
                }
                DisplayButtons.Add(this.allButtons[ButtonID.Select]);
                DisplayButtons.Add(this.allButtons[ButtonID.Eraser]);
                DisplayButtons.Add(this.allButtons[ButtonID.Undo]);
                DisplayButtons.Add(this.allButtons[ButtonID.Redo]);
                AddBookmarkButton();
                AddSplitViewButton();
                AddPageGuideButton();
                UpdateToolbarIconDisplay(NumIconsCanBeDisplayed);
                return;
            }

            AddMaintainZoomViewButton();
            DisplayButtons.Add(this.allButtons[ButtonID.Mouse]);
            // Drawing tools are added only when note items are editable and no freeze-pane change
            // is in progress. Otherwise only Mouse stays on the dock.
            if (this.InkModel.CanUpdateNotePageItems && !IsChangingFreezePane)
            {
                DisplayButtons.Add(this.allButtons[ButtonID.Pen]);
            }

            if (this.InkModel.CanUpdateNotePageItems && this.InkModel.CanLaserPointer && !IsChangingFreezePane)
            {
                DisplayButtons.Add(this.allButtons[ButtonID.LaserPointer]);
            }

            if (this.InkModel.CanUpdateNotePageItems && !IsChangingFreezePane)
            {
                DisplayButtons.Add(this.allButtons[ButtonID.Select]);
                DisplayButtons.Add(this.allButtons[ButtonID.Eraser]);
                // Outside screen share, Undo, Redo and the image-from buttons start in the
                // overflow menu. In screen share, Undo and Redo go on the dock, because
                // screen-share mode never moves buttons between the lists.
                if (!IsFromAppShareNoteLayer)
                {
                    DebugLogger("UpdateToolbar, !IsFromAppShareNoteLayer");

                    DisplayButtons.Add(this.allButtons[ButtonID.Text]);

                    foreach (StatelessButtonViewModel button in this.ImageFromButtons)
                    {
                        this.SubMenuButtons.Add(button);
                    }

                    this.SubMenuButtons.Add(this.allButtons[ButtonID.Undo]);
                    this.SubMenuButtons.Add(this.allButtons[ButtonID.Redo]);
                }
                else
                {
                    this.DisplayButtons.Add(this.allButtons[ButtonID.Undo]);
                    this.DisplayButtons.Add(this.allButtons[ButtonID.Redo]);
                }
            }

            // Page navigation, zoom and freeze pane apply only to normal documents. Screen share
            // keeps just zoom in and zoom out.
            if (!IsFromAppShareNoteLayer)
            {
                DisplayButtons.Add(this.allButtons[ButtonID.PreviousPage]);
                DisplayButtons.Add(this.allButtons[ButtonID.NextPage]);
                DisplayButtons.Add(this.allButtons[ButtonID.ZoomIn]);
                DisplayButtons.Add(this.allButtons[ButtonID.ZoomOut]);
                this.SubMenuButtons.Add(this.allButtons[ButtonID.icon_freeze_pane]);

            }

            if (IsFromAppShareNoteLayer)
            {
                this.DisplayButtons.Add(this.allButtons[ButtonID.ZoomIn]);
                this.DisplayButtons.Add(this.allButtons[ButtonID.ZoomOut]);

            }

            DebugLogger($"UpdateToolbar, NumIconsCanBeDisplayed: {NumIconsCanBeDisplayed}");

            // Raised on every rebuild so bindings on IsChangingFreezePane refresh, and the main
            // sub-menu closes while a freeze-pane change is in progress.
            OnPropertyChanged("IsChangingFreezePane");
            if (IsChangingFreezePane)
            {
                this.IsMainSubMenuPopupOpen = false;
            }
            if (InkModel.CanUpdateNotePageItems && !IsChangingFreezePane && !IsFromAppShareNoteLayer && !IsMediaFile)
            {
                DisplayButtons.Add(this.allButtons[ButtonID.Paste]);
            }
            if(this.SubMenuButtons.Count < 3)
            {
                DebugLogger("< ========= SubMenuButtons.Count < 3  this.SubMenuButtons = " + this.SubMenuButtons.Count.ToString());
            }
            AddBookmarkButton();
            AddSplitViewButton();
            AddRemovedBookReaderButton();
            AddPageGuideButton();
            // Runs after every DisplayButtons addition so the overflow pass sees the complete
            // list. The actual-size button is added after this pass, so the pass does not consider
            // it.
            UpdateToolbarIconDisplay(NumIconsCanBeDisplayed);
            if (this.InkModel.OperationMode == OperationMode.Mouse)
            {
                if (CanShowActualSizeSettingButton)
                {
                    this.SubMenuButtons.Add(this.allButtons[ButtonID.Actual_Size_Settting]);
                }
            }
        }

        /// <summary>
        /// A close request is ignored while the selected object has nonzero X and Y, so the
        /// selected-note popup is not closed from here. The open state is set through the
        /// dispatcher, so it, and any edit-text update it triggers, happens after the current call
        /// returns.
        /// </summary>
        private void DisplayToolSettingSubMenuPopup(bool toOpen, bool isForSelectedNote = false)
        {
            // For Selected Note, the popup's placement does not need to move.
            if (!toOpen)
            {
                if (this.InkModel.SelectedObjectScreenLocation.X != 0 && this.InkModel.SelectedObjectScreenLocation.Y != 0)
                {
                    return;
                }
            }

            // Selected-note popups use Absolute placement. Any other request restores the
            // dock-relative placement, which undoes an earlier Absolute setting.
            if(isForSelectedNote)
            {
                this.ToolSettingMenuPlacement = PlacementMode.Absolute;
            }
            else
            {
                ToolbarIconOrientationAndSettingPlacement(this.toolbarDockPosition);
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsToolSettingSubMenuPopupOpen = toOpen;

            }));
        }

        public override void UpdateToolDisplay()
        {
            DebugLogger("UpdateToolDisplay");
            UpdateToolbar();
        }

        /// <summary>
        /// Queued on the dispatcher and evaluated in this order: an open dialog hides the button;
        /// the Mouse tool without a text-only selection hides it; a text-only selection on a
        /// visible dock in Select, Mouse or Text mode shows it. Any other case hides it and
        /// restores IsOpenTextToolSettings from currentIsOpenTextToolSettings.
        /// </summary>
        private void DisplayEditTextButton()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (DialogManager.IsDialogOpened)
                {
                    DebugLogger("DisplayingEditTextButton, DialogManager.IsDialogOpened");
                    this.IsTextEditButtonVisible = false;
                    return;
                }
                if (this.InkModel.OperationMode == OperationMode.Mouse && this.InkModel.InkCanvasSelectedType != InkCanvasSelectedType.TextOnly)
                {
                    DebugLogger("DisplayingEditTextButton, Mouse Tool, text not selected");
                    this.IsTextEditButtonVisible = false;
                    return;
                }

                if (this.InkModel.InkCanvasSelectedType == InkCanvasSelectedType.TextOnly && this.DockedModeVisibility == Visibility.Visible)
                {
                    if ((this.InkModel.OperationMode == OperationMode.Select ||
                    this.InkModel.OperationMode == OperationMode.Mouse ||
                    this.InkModel.OperationMode == OperationMode.Text))
                    {
                        DebugLogger("DisplayingEditTextButton, text is selected");
                        this.IsTextEditButtonVisible = true;
                        return;
                    }
                }

                DebugLogger("DisplayingEditTextButton, not text selected");
                IsOpenTextToolSettings = currentIsOpenTextToolSettings;
                this.IsTextEditButtonVisible = false;
                return;
            }));
        }

        /// <summary>
        /// Closes the edit-text button and both popups. If the main sub-menu was open, closing it
        /// replays the selected-note logic, which can call ResetPopup again. That nested call
        /// changes nothing, so the recursion ends.
        /// </summary>
        private void ResetPopup()
        {
            DebugLogger("ResetPopup");
            IsTextEditButtonVisible = false;
            this.IsToolSettingSubMenuPopupOpen = false;
            this.IsMainSubMenuPopupOpen = false;
        }

        private void DialogManager_DialogOpened(object sender, EventArgs e)
        {
            DebugLogger("DialogManager_DialogOpened");
            ResetPopup();
        }

        private void DialogManager_DialogClosed(object sender, EventArgs e)
        {
            DebugLogger("DialogManager_DialogClosed");    
            inkModel_PropertyChanged(null, new PropertyChangedEventArgs("SelectedObjectScreenLocation"));
        }

        public void ScreenPositionChanged()
        {
            DebugLogger("ScreenPositionChanged");    
            ResetPopup();
        }

        /// <summary>
        /// Keeps the tool-settings popup open on outside clicks while the selected object has a
        /// nonzero location. It returns without further action when the dock is hidden or the tool
        /// is neither Mouse nor Select.
        /// </summary>
        private void DisplaySelectedNoteToolSettingPopup()
        {
            DebugLogger("DisplaySelectedNoteToolSettingPopup");   
            if (this.InkModel.SelectedObjectScreenLocation.X != 0 && this.InkModel.SelectedObjectScreenLocation.Y != 0)
            {
                ToolSettingsPopupStaysOpen = true;
            }
            else
            {
                ToolSettingsPopupStaysOpen = false;
            }
            if (DockedModeVisibility != Visibility.Visible)
            {
                return;
            }

            if(this.InkModel.OperationMode != OperationMode.Mouse && this.InkModel.OperationMode != OperationMode.Select)
            {
                //Only display for note content
                return;
            }

            // Zero coordinates with the dock-placed tool popup still open means the selection
            // popup has gone. Only the edit-text button is re-evaluated.
            if(this.ToolSettingMenuPlacement != PlacementMode.Absolute && this.IsToolSettingSubMenuPopupOpen && this.InkModel.SelectedObjectScreenLocation.X == 0 && this.InkModel.SelectedObjectScreenLocation.Y == 0)
            {
                //Selected Note Popup is disapplered, but it's still for the Selected Note. Do nothing.
                DisplayEditTextButton();
                return;
            }

            // Nothing is selected and the main sub-menu is open, so it is left alone instead of
            // being closed by ResetPopup.
            if(this.InkModel.SelectedObjectScreenLocation.X == 0 && this.InkModel.SelectedObjectScreenLocation.Y == 0 && this.InkModel.InkCanvasSelectedType == InkCanvasSelectedType.None && IsMainSubMenuPopupOpen)
            {
                //When Select Tool Popup disapplared and the toolbar is expanded.
                return;
            }

            ResetPopup();
            // The decision is queued after ResetPopup. A located non-text selection opens tool
            // settings at the object. Anything else requests close, and the edit-text button is
            // then re-evaluated.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.InkModel.SelectedObjectScreenLocation.X != 0 && this.InkModel.SelectedObjectScreenLocation.Y != 0 && this.InkModel.InkCanvasSelectedType != InkCanvasSelectedType.TextOnly)
                {
                    DisplayToolSettingSubMenuPopup(true, true);
                }
                else
                {
                    DisplayToolSettingSubMenuPopup(false);
                }
                DisplayEditTextButton();
            }));
        }

        /// <summary>
        /// Read by the IsToolSettingSubMenuPopupOpen setter. The edit-text button is re-evaluated
        /// on popup close only while the document has focus.
        /// </summary>
        private bool documentIsFocused;
        public void DocumentFocusChanged(bool isFocused)
        {
            documentIsFocused = isFocused;
            // Gaining focus replays the selected-note logic. Losing focus closes every popup and
            // the edit-text button.
            if (isFocused)
            {
                inkModel_PropertyChanged(null, new PropertyChangedEventArgs("SelectedObjectScreenLocation"));
            }
            else
            {
                ResetPopup();
            }
        }

    }
}
