/*
 * Drives a screen-capture toolbar window: its commands start a region capture or a whole-desktop
 * capture, cancel a capture, close the tool, and pick a display. Both capture commands refresh
 * DesktopList through GetDesktopList. With more than one display they open a popup and stop, and
 * SelectDesktopCommand finishes the job once a display is picked. The private
 * isCapturingPartOfAScreen flag carries which capture opened the popup across that gap, so the
 * pick raises either StartScreenCaptureClicked or DesktopCapture. DisplayUpdate maps a
 * ScreenCaptureAction onto IsScreenCapturing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.ViewModel;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    public class ScreenCaptureToolWindowViewModel : ModelBase
    {
        #region Private Members

        private WindowStateModel _WindowStateModel;

        private RelayCommand startScreenCaptureCommand;

        private RelayCommand closeCommand;

        private RelayCommand cancelScreenCaptureCommand;

        private RelayCommand desktopCaptureCommand;

        private ApplicationViewModel appSelectedItem;

        private bool isScreenCapturing;

        private ObservableCollection<ApplicationViewModel> desktopList;

        private RelayCommand selectDesktopCommand;

        private ApplicationViewModel desktopSelectedItem;

        private bool desktopPopupIsOpen;

        /// <summary>
        /// Set true by StartScreenCaptureCommand and false by DesktopCaptureCommand.
        /// SelectDesktopCommand reads it to decide which event follows a popup pick.
        /// </summary>
        private bool isCapturingPartOfAScreen;

        #endregion Private Members

        /// <summary>
        /// Raised with the chosen display after IsScreenCapturing has been set true.
        /// </summary>
        public event EventHandler<ApplicationViewModel> StartScreenCaptureClicked;

        public event EventHandler CloseScreenCaptureTool;

        public event EventHandler CancelScreenCapture;

        /// <summary>
        /// Raised with the chosen display for a whole-desktop capture, and IsScreenCapturing is
        /// left unchanged.
        /// </summary>
        public event EventHandler<ApplicationViewModel> DesktopCapture;

        #region Constructors

        public ScreenCaptureToolWindowViewModel(WindowStateModel windowStateModel)
        {
            WindowStateModel = windowStateModel;
        }

        #endregion Constructors

        #region Public Properties

        public WindowStateModel WindowStateModel
        {
            get => _WindowStateModel;
            set
            {
                if (_WindowStateModel != value)
                {
                    _WindowStateModel = value;
                    OnPropertyChanged(nameof(WindowStateModel));
                }
            }
        }

        public ApplicationViewModel AppSelectedItem
        {
            get => appSelectedItem;
            set
            {
                // A null from the binding is ignored, so the previous selection stays in place.
                if (value == null) return;
                if (value != appSelectedItem)
                {
                    appSelectedItem = value;
                    OnPropertyChanged(nameof(AppSelectedItem));
                }
            }
        }

        public bool IsScreenCapturing
        {
            get => isScreenCapturing;
            set => SetProperty(ref isScreenCapturing, value);
        }

        public ObservableCollection<ApplicationViewModel> DesktopList
        {
            get => desktopList;
            set => SetProperty(ref desktopList, value);
        }

        public ApplicationViewModel DesktopSelectedItem
        {
            get => desktopSelectedItem;
            set
            {
                // Null is ignored, so when GetDesktopList returns an empty list, FirstOrDefault
                // yields null and the earlier selection is kept.
                if (value == null) return;
                SetProperty(ref desktopSelectedItem, value);
            }
        }

        public bool DesktopPopupIsOpen
        {
            get => desktopPopupIsOpen;
            set => SetProperty(ref desktopPopupIsOpen, value);
        }        

        #endregion Public Properties

        #region Commands

        public ICommand StartScreenCaptureCommand
        {
            get
            {
                // The command is built on first access and the same instance is returned
                // afterwards.
                return startScreenCaptureCommand ??
                    (startScreenCaptureCommand = new RelayCommand((p) =>
                    {
                        // The flag is set before the list is checked, so that if the popup opens,
                        // SelectDesktopCommand knows to continue as a region capture.
                        isCapturingPartOfAScreen = true;
                        GetDesktopList();
                        // With two displays the popup opens, the method returns, and the flag
                        // stays true until a pick. With one or zero displays the capture goes
                        // ahead directly. With zero, the null from FirstOrDefault is ignored and
                        // the event carries whatever item was selected before.
                        if (DesktopList.Count > 1)
                        {
                            DesktopPopupIsOpen = true;
                            return;
                        }

                        DesktopSelectedItem = DesktopList.FirstOrDefault();
                        // IsScreenCapturing becomes true before listeners hear
                        // StartScreenCaptureClicked.
                        DisplayUpdate(ScreenCaptureAction.ScreenCapture);
                        EventHandlerHelper.RaiseEvent(this.StartScreenCaptureClicked, this, DesktopSelectedItem);
                        // The flag is cleared here only on the direct path; on the popup path
                        // SelectDesktopCommand clears it.
                        isCapturingPartOfAScreen = false;
                    }));
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ??
                    (closeCommand = new RelayCommand((p) =>
                    {
                        EventHandlerHelper.RaiseEvent(CloseScreenCaptureTool, this);
                        Dispose();
                    }));
            }
        }

        public ICommand CancelScreenCaptureCommand
        {
            get
            {
                return cancelScreenCaptureCommand ??
                    (cancelScreenCaptureCommand = new RelayCommand((p) =>
                    {
                        // IsScreenCapturing is reset to false before listeners are told. The popup
                        // and the isCapturingPartOfAScreen flag are not touched.
                        DisplayUpdate(ScreenCaptureAction.PreCapture);
                        EventHandlerHelper.RaiseEvent(CancelScreenCapture, this);
                    }));
            }
        }

        public ICommand DesktopCaptureCommand
        {
            get
            {
                return desktopCaptureCommand ??
                    (desktopCaptureCommand = new RelayCommand((p) =>
                    {
                        isCapturingPartOfAScreen = false;
                        GetDesktopList();
                        // Same display check as StartScreenCaptureCommand, but the flag is
                        // cleared, so a later pick raises DesktopCapture.
                        if (DesktopList.Count > 1)
                        {
                            DesktopPopupIsOpen = true;
                            return;
                        }

                        // Unlike the region path, DisplayUpdate is not called, so
                        // IsScreenCapturing keeps its value.
                        DesktopSelectedItem = DesktopList.FirstOrDefault();
                        EventHandlerHelper.RaiseEvent(DesktopCapture, this, DesktopSelectedItem);
                    }));
            }
        }

        public ICommand SelectDesktopCommand
        {
            get
            {
                return selectDesktopCommand ??
                    (selectDesktopCommand = new RelayCommand((p) =>
                    {
                        // The popup closes first. DesktopSelectedItem holds the popup's choice, or
                        // the first display preselected by GetDesktopList if nothing else was
                        // picked.
                        DesktopPopupIsOpen = false;
                        // This is true only when StartScreenCaptureCommand opened the popup.
                        if (isCapturingPartOfAScreen)
                        {
                            DisplayUpdate(ScreenCaptureAction.ScreenCapture);
                            EventHandlerHelper.RaiseEvent(StartScreenCaptureClicked, this, DesktopSelectedItem);
                            isCapturingPartOfAScreen = false;
                            return;
                        }
                        
                        // Any other case counts as a whole-desktop capture, including a pick when
                        // no capture command ran, because the flag starts false.
                        EventHandlerHelper.RaiseEvent(DesktopCapture, this, DesktopSelectedItem);
                    }));
            }
        }

        #endregion Commands

        #region Public Methods

        /// <summary>
        /// Only ScreenCapture sets true. PreCapture and any other value, including an undefined one
        /// caught by default, set false.
        /// </summary>
        public void DisplayUpdate(ScreenCaptureAction action)
        {
            switch (action)
            {
                case ScreenCaptureAction.PreCapture:
                default:
                    {
                        IsScreenCapturing = false;
                        break;
                    }
                case ScreenCaptureAction.ScreenCapture:
                    {
                        IsScreenCapturing = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Assigns the collection returned by AppShareHelper to DesktopList and preselects its
        /// first item. A null result would make FirstOrDefault throw, and callers also read
        /// DesktopList.Count.
        /// </summary>
        public void GetDesktopList()
        {
            DesktopList = AppShareHelper.GetDesktopList();
            DesktopSelectedItem = DesktopList.FirstOrDefault();
        }

        #endregion Public Methods
    }
}
