/*
 * Toolbar state for application sharing. Toolbar buttons become events for listeners, and the list
 * of shareable applications is kept in step with AppShareHelper.GetAppList. A shared instance is
 * created once through the static Instance field. A selection made in code sets an entry's
 * SelectedInCode flag first, so the selection event is held back; RefreshApplicationList clears
 * that flag on every listed entry. UpdateDesktopItemInList changes the size, location and DPI of
 * the listed entry for a monitor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework;
using MelviNor.Client.ViewModel;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AppSharingToolbarViewModel : ModelBase
    {
        private RelayCommand stopSharingCommand;
        private RelayCommand screenCaptureCommand;
        private RelayCommand applicationListClickCommand;
        private RelayCommand showAppShareNoteClickCommand;
        private RelayCommand desktopScreenCaptureCommand;

        /// <summary>
        /// Built once when the type is first used. The constructor is public, so other instances
        /// can still be created next to this one.
        /// </summary>
        static AppSharingToolbarViewModel instance = new AppSharingToolbarViewModel();

        public event EventHandler<bool> StopSharingEvent;
        public event EventHandler<bool> ScreenCaptureEvent;
        public event EventHandler<ApplicationViewModel> ApplicationSelectedItemEvent;
        public event EventHandler<bool> ShowAppShareNoteEvent;
        public event EventHandler<bool> DesktopScreenCaptureEvent;

        public AppSharingToolbarViewModel()
        {
            ApplicationList = new ObservableCollection<ApplicationViewModel>();
        }

        /// <summary>
        /// The share note starts as shown, so the first click on the note toggle hides it.
        /// </summary>
        private bool showAppShareNote = true;
        private Visibility desktopScreenShotButtonVisibility = Visibility.Collapsed;
        public ICommand StopSharingCommand
        {
            get
            {
                // The command is created on first read and then reused. Each time it runs, it
                // raises StopSharingEvent with true.
                return this.stopSharingCommand ?? (this.stopSharingCommand = new RelayCommand(p => { EventHandlerHelper.RaiseEvent(StopSharingEvent, this, true); }));
            }
        }

        public ICommand ScreenCaptureCommand
        {
            get
            {
                return this.screenCaptureCommand ?? (this.screenCaptureCommand = new RelayCommand(p => { EventHandlerHelper.RaiseEvent(ScreenCaptureEvent, this, true); }));
            }
        }

        public ICommand ApplicationListClickCommand
        {
            get
            {
                return this.applicationListClickCommand ?? (this.applicationListClickCommand = new RelayCommand(p =>
                {
                    RefreshApplicationList();
                }));
            }
        }

        public ICommand ShowAppShareNoteClickCommand
        {
            get
            {
                return this.showAppShareNoteClickCommand ?? (this.showAppShareNoteClickCommand = new RelayCommand(p =>
                {
                    // Flips the flag, then raises the event with the new value. For example, true
                    // becomes false and listeners receive false.
                    ShowAppShareNote = !ShowAppShareNote;
                    EventHandlerHelper.RaiseEvent(ShowAppShareNoteEvent, this, ShowAppShareNote);
                }));
            }
        }

        public ICommand DesktopScreenCaptureCommand
        {
            get
            {
                return this.desktopScreenCaptureCommand ?? (this.desktopScreenCaptureCommand = new RelayCommand(p => { EventHandlerHelper.RaiseEvent(DesktopScreenCaptureEvent, this, true); }));
            }
        }

        public static AppSharingToolbarViewModel Instance
        {
            get
            {
                return instance;
            }
        }

        private ObservableCollection<ApplicationViewModel> applicationList;
        public ObservableCollection<ApplicationViewModel> ApplicationList
        {
            get
            {
                return applicationList;
            }
            set
            {
                applicationList = value;
                OnPropertyChanged("ApplicationList");
            }
        }

        private ApplicationViewModel appSelectedItem;
        public ApplicationViewModel AppSelectedItem
        {
            get
            {
                return appSelectedItem;
            }
            set
            {
                // A null value is ignored, so the binding can never clear the selection. Setting
                // the same item again raises nothing.
                if (value == null)
                {
                    return;
                }
                if (value != appSelectedItem)
                {
                    appSelectedItem = value;
                    OnPropertyChanged("AppSelectedItem");

                    // Items picked through SelectAppInList have SelectedInCode set, so only
                    // selections that did not come from code reach ApplicationSelectedItemEvent.
                    if (!appSelectedItem.SelectedInCode)
                        EventHandlerHelper.RaiseEvent(ApplicationSelectedItemEvent, this, appSelectedItem);
                }
            }
        }

        public bool ShowAppShareNote
        {
            get
            {
                return showAppShareNote;
            }
            set
            {
                showAppShareNote = value;
                OnPropertyChanged("ShowAppShareNote");
            }
        }

        private Visibility appShareNoteVisibility;
        public Visibility AppShareNoteVisibility
        {
            get
            {
                return appShareNoteVisibility;
            }
            set
            {
                appShareNoteVisibility = value;
                OnPropertyChanged("AppShareNoteVisibility");
            }
        }

        private ToolbarMode? previousToolbarMode;
        public ToolbarMode? PreviousToolbarMode
        {
            get
            {
                return previousToolbarMode;
            }
            set
            {
                SetProperty<ToolbarMode?>(ref previousToolbarMode, value);
            }
        }

        private bool isSharingOn = false; // when remote user is sharing, it is used to intimate the local if it is ON or OFF
        public bool IsSharingOn
        {
            get
            {
                return isSharingOn;
            }
            set
            {
                SetProperty(ref isSharingOn, value);
            }
        }

        public Visibility DesktopScreenShotButtonVisibility
        {
            get
            {
                return  desktopScreenShotButtonVisibility;
            }
            set
            {
                SetProperty(ref desktopScreenShotButtonVisibility, value);
            }
        }

        public void SelectAppInList(int intPtr)
        {
            // A value of -1 means no window and stops the lookup. Any other value is compared with
            // each entry's handle cast to int. If nothing matches, the selection stays as it is.
            if (intPtr == -1)
                return;
            var appHandleViewModel = ApplicationList.FirstOrDefault(a => (int)a.ApplicationHandle == intPtr);

            if (appHandleViewModel != null)
            {
                // The flag must be set before AppSelectedItem is assigned, or the setter would
                // raise the selection event.
                appHandleViewModel.SelectedInCode = true;
                AppSelectedItem = appHandleViewModel;
            }
        }

        public void RefreshApplicationList()
        {
            // A snapshot taken before ApplicationList changes. Its handles decide which fetched
            // entries are already known. For example, if the current list is {A,B} and the fetched
            // list is {B,C}, A is removed, the fetched B is dropped and C is added. The result is
            // {B,C}, and B keeps its existing view model object.
            var currentList = ApplicationList.ToList();
            var updatedList = AppShareHelper.GetAppList();

            // Remove any application whose nonexistent from  updated list
            ApplicationList.Remove(a => !updatedList.Select(u => u.ApplicationHandle).Contains(a.ApplicationHandle));

            //Remove any application who ApplicationHandle already exist
            updatedList.Remove(u => currentList.Select(c => c.ApplicationHandle).Contains(u.ApplicationHandle));

            //Add UpdatedList entries
            foreach (ApplicationViewModel viewModel in updatedList)
            {
                ApplicationList.Add(viewModel);
            }

            // Clears the code-selection flag on each listed entry, so later selections of these
            // entries raise ApplicationSelectedItemEvent again.
            ApplicationList.ToList().ForEach(a => a.SelectedInCode = false);
        }

        public void UpdateDesktopItemInList(Screen desktopItem)
        {
            // Only desktop-screen entries whose DeviceName matches the monitor are updated. If
            // there is no match, nothing changes.
            var appHandleViewModel = ApplicationList.FirstOrDefault(item => item.IsDesktopScreen && item.DeviceName == desktopItem.DeviceName);

            if (appHandleViewModel == null)
            {
                return;
            }

            // Starts with the general DPI ratio. The per-monitor lookup then overwrites it, and a
            // result of 0 restores this fallback.
            double dPI = GraphicsWrapper.DpiXRatio;
            PerMonitorDPI.DpiPerMonitorRatio(desktopItem).TryGetValue(DPIKey.DpiX, out dPI);
            if (dPI == 0)
                dPI = GraphicsWrapper.DpiXRatio;

            // Size and location come straight from the monitor's bounds, so a second monitor to
            // the right gets a nonzero X.
            appHandleViewModel.Size = new Size(desktopItem.Bounds.Size.Width, desktopItem.Bounds.Size.Height);
            appHandleViewModel.Location = new Point(desktopItem.Bounds.Location.X, desktopItem.Bounds.Location.Y);
            appHandleViewModel.ScreenDpiX = dPI;
        }
    }
}
