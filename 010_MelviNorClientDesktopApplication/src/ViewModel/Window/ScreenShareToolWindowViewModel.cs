/*
 * Holds the state of a screen-share toolbar window: its position, the app-sharing toolbar passed
 * in at construction, and an optional ToolbarViewModel. Showing the edit tools goes through
 * IsEditToolsOpened, whose setter drives ToolsPanelVisibility. OpenEditToolsCommand toggles that
 * flag and DeactivatedCommand forces it closed. The button that opens the tools is shown only
 * while ToolbarViewModel is set.
 */
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.ViewModel;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    internal class ScreenShareToolWindowViewModel : ModelBase
    {
        #region Private Members

        private double top;

        private double left;

        private ToolbarViewModel toolbarViewModel;

        private AppSharingToolbarViewModel appSharingToolbarVM;

        /// <summary>
        /// Starts Collapsed to match isEditToolsOpened being false, so the panel stays hidden until
        /// the first open.
        /// </summary>
        private Visibility toolsPanelVisibility = Visibility.Collapsed;

        private bool isEditToolsOpened;

        private RelayCommand deactivatedCommand;
        private RelayCommand openEditToolsCommand;

        #endregion Private Members

        #region Constructors

        public ScreenShareToolWindowViewModel(AppSharingToolbarViewModel appShareToolbar)
        {
            AppSharingToolbarVM = appShareToolbar;
        }

        #endregion Constructors

        #region Public Properties

        public double Top
        {
            get => top;
            set => SetProperty(ref top, value);
        }

        public double Left
        {
            get => left;
            set => SetProperty(ref left, value);
        }

        public ToolbarViewModel ToolbarViewModel
        {
            get => toolbarViewModel;
            set
            {
                // OpenEditToolsButtonVisibility is derived from this property, so its notification
                // is raised only when SetProperty reports that the value changed.
                if (SetProperty(ref toolbarViewModel, value))
                {
                    OnPropertyChanged(nameof(OpenEditToolsButtonVisibility));
                }
            }
        }

        public AppSharingToolbarViewModel AppSharingToolbarVM 
        {
            get => appSharingToolbarVM;
            set
            {
                // Unlike the other setters, this one raises the notification even when the same
                // instance is assigned again.
                appSharingToolbarVM = value;
                OnPropertyChanged(nameof(AppSharingToolbarVM));
            }
        }

        public Visibility ToolsPanelVisibility
        {
            get => toolsPanelVisibility;
            set => SetProperty(ref toolsPanelVisibility, value);
        }

        public bool IsEditToolsOpened
        {
            get => isEditToolsOpened;
            set
            {
                // The panel is updated only when the flag actually changes. For example, setting
                // false while already false leaves ToolsPanelVisibility as it is.
                if (SetProperty(ref isEditToolsOpened, value))
                {
                    if (value)
                    {
                        ToolsPanelVisibility = Visibility.Visible;
                    }
                    else
                    {
                        ToolsPanelVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Computed from ToolbarViewModel; its change notification is raised by the
        /// ToolbarViewModel setter.
        /// </summary>
        public Visibility OpenEditToolsButtonVisibility
        {
            get
            {
                if (this.ToolbarViewModel != null)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public ICommand DeactivatedCommand
        {
            get
            {
                return deactivatedCommand ??
                    (deactivatedCommand = new RelayCommand((p) =>
                    {
                        // Deactivation closes the tools whether or not they were open.
                        IsEditToolsOpened = false;
                    }));
            }
        }

        public ICommand OpenEditToolsCommand
        {
            get
            {
                return openEditToolsCommand ??
                    (openEditToolsCommand = new RelayCommand((p) =>
                    {
                        // Toggles the flag: false becomes true and shows the panel, and true
                        // becomes false and collapses it.
                        IsEditToolsOpened = !IsEditToolsOpened;
                    }));
            }
        }

        #endregion Public Properties
    }
}
