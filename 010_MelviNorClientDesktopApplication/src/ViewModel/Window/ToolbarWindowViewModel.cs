/*
 * Holds the state of a floating toolbar window and shows or hides its tools panel. Mouse enter and
 * leave commands drive this, and so do changes to the InkModel's canvas selection. Dock commands
 * set ToolbarDockPosition and hand a mode change to ToolbarViewModel. The close command hides the
 * toolbar and stores that choice in the settings. The constructor subscribes to
 * InkModel.PropertyChanged and OnDispose removes that handler. ToolbarViewModel is not set by the
 * constructor, so it must be assigned before any dock or deactivation command runs, or a
 * mouse-enter command with a bool argument.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Common.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    class ToolbarWindowViewModel : ModelBase
    {
        /// <summary>
        /// Assigned from outside after construction; several commands call into it without a null
        /// check.
        /// </summary>
        private ToolbarViewModel toolbarViewModel;
        public ToolbarViewModel ToolbarViewModel 
        {
            get { return toolbarViewModel; }
            set
            {
                if(toolbarViewModel !=value)
                {
                    toolbarViewModel = value;
                    OnPropertyChanged("ToolbarViewModel");
                }
            }
        }

        private InkModel inkModel;
        public InkModel InkModel
        {
            get { return inkModel; }
            // Private setter: the constructor sets the model once, and the event subscription
            // depends on it staying the same object.
            private set
            {
                if (inkModel != value)
                {
                    inkModel = value;
                    OnPropertyChanged("InkModel");
                }
            }
        }

        private ToolbarMode toolbarMode;
        public ToolbarMode ToolbarMode
        {
            get { return toolbarMode; }
            set
            {
                if (toolbarMode != value)
                {
                    toolbarMode = value;
                    OnPropertyChanged("ToolbarMode");                    
                }
            }
        }

        /// <summary>
        /// Starts as Visible, because that is the Visibility enum's default value.
        /// </summary>
        private Visibility toolsPanelVisibility;
        public Visibility ToolsPanelVisibility
        {
            get { return toolsPanelVisibility; }
            set
            {
                if (toolsPanelVisibility != value)
                {
                    toolsPanelVisibility = value;
                    OnPropertyChanged("ToolsPanelVisibility");                    
                }
            }
        }


        /// <summary>
        /// Top is used until a dock command picks another side.
        /// </summary>
        private Dock toolbarDockPosition = Dock.Top;
        public Dock ToolbarDockPosition
        {
            get { return toolbarDockPosition; }
            set { SetProperty(ref toolbarDockPosition, value); }
        }

        private ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (closeCommand == null)
                    closeCommand = new RelayCommand(p =>
                    {
                        App.logger.WarnFormat("ToolbarWindowVM, CloseCommand, set IsShowToolbar = false");
                        // Hides the toolbar first, then stores that state in the settings and
                        // saves them, then clears the repository's flag too.
                        InkModel.IsShowToolbar = false;
                        Settings.Default.ToolbarOnState = InkModel.IsShowToolbar;
                        App.SaveSettings();
                        InkModel.Repository.IsShowToolbar = false;
                    }, p => true);

                return closeCommand;
            }
        }

        private ICommand pinButtonCommand;
        public ICommand PinButtonCommand
        {
            get
            {
                if (pinButtonCommand == null)
                    pinButtonCommand = new RelayCommand(p =>
                    {
                    });

                return pinButtonCommand;
            }    
        }

        private ICommand mouseEnterCommand;
        public ICommand MouseEnterCommand
        {
            get
            {
                if (mouseEnterCommand == null)
                    mouseEnterCommand = new RelayCommand(p =>
                    {
                        // A bool argument passes the active state on to ToolbarViewModel; the null
                        // that InkModel_PropertyChanged passes skips this step.
                        if (p != null && p is bool)
                        {
                            this.ToolbarViewModel.RaiseFloatingToolbarActiveState((bool)p);
                        }

                        // A pinned panel that is already visible needs no change.
                        if (InkModel.ToPinToolPanel && ToolsPanelVisibility == Visibility.Visible)
                            return;

                        if(ToolsPanelVisibility !=Visibility.Visible)
                        ToolsPanelVisibility = Visibility.Visible;
                    });

                return mouseEnterCommand;
            }
        }

        private ICommand mouseLeaveCommand;
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (mouseLeaveCommand == null)
                    mouseLeaveCommand = new RelayCommand(p =>
                    {
                        // A pinned tools panel is never hidden by mouse leave.
                        if (InkModel.ToPinToolPanel)
                            return;

                        // The panel also stays open while anything on the ink canvas is selected.
                        if (InkModel.InkCanvasSelectedType != MelviNor.Client.Desktop.Application.Model.InkCanvasSelectedType.None)
                            return;

                        if (ToolsPanelVisibility == Visibility.Visible)
                            ToolsPanelVisibility = Visibility.Collapsed;
                    });

                return mouseLeaveCommand;
            }
        }

        private RelayCommand dockPositionCommand;
        public ICommand DockPositionCommand
        {
            get
            {
                if (dockPositionCommand == null)
                    dockPositionCommand = new RelayCommand(p =>
                    {
                        // Arguments that are not a Dock value are ignored.
                        if (p is Dock)
                        {
                            Dock dock = p as Dock? ?? Dock.Top;
                            ToolbarDockPosition = dock;
                            // Unlike DockCommand, this request carries the InkModel's hash code as
                            // RequesterHashCode.
                            var modeChangeArgs = new ToolbarModeChangeArgs { DockPosition = ToolbarDockPosition, ToolbarMode = ToolbarMode.Dock, RequesterHashCode = this.InkModel.GetHashCode() };

                            this.ToolbarViewModel.DoChangeToolbarMode(modeChangeArgs);
                        }
                    });

                return dockPositionCommand;
            }
        }

        private RelayCommand dockCommand;
        public ICommand DockCommand
        {
            get
            {
                if (dockCommand == null)
                    dockCommand = new RelayCommand(p =>
                    {                        
                        // Takes no side from its argument; it restores the dock position stored in
                        // the repository.
                        ToolbarDockPosition = this.InkModel.Repository.ToolbarDockPosition;

                        var modeChangeArgs = new ToolbarModeChangeArgs { DockPosition = ToolbarDockPosition, ToolbarMode = ToolbarMode.Dock };
                        
                        this.ToolbarViewModel.DoChangeToolbarMode(modeChangeArgs);
                    });

                return dockCommand;
            }
        }

        private RelayCommand windowDeactivatedCommand;
        public ICommand WindowDeactivatedCommand
        {
            get
            {
                if(windowDeactivatedCommand==null)
                windowDeactivatedCommand = new RelayCommand(p =>
                {
                    // Losing window activation always reports the floating toolbar as inactive.
                    this.ToolbarViewModel.RaiseFloatingToolbarActiveState(false);                    
                });

                return windowDeactivatedCommand;
            }
        }

        private WindowStateModel _WindowStateModel;

        public WindowStateModel WindowStateModel
        {
            get
            {
                return this._WindowStateModel;
            }
            set
            {
                if (this._WindowStateModel != value)
                {
                    this._WindowStateModel = value;
                    this.OnPropertyChanged("WindowStateModel");
                }
            }
        }

        protected override void OnDispose()
        {
            var x = System.Windows.Application.Current.MainWindow.DataContext;
            // Detaches the handler added in the constructor, so it stops running after this view
            // model is disposed.
            InkModel.PropertyChanged -= InkModel_PropertyChanged;
            base.OnDispose();            
        }

        public ToolbarWindowViewModel(WindowStateModel windowStateMode, InkModel inkModel) 
        {
            this.WindowStateModel = windowStateMode;
            this.InkModel = inkModel;                                                        
            // The handler is attached here and removed in OnDispose.
            InkModel.PropertyChanged += new PropertyChangedEventHandler(InkModel_PropertyChanged);

            var mainVM = System.Windows.Application.Current.MainWindow.DataContext;                
        }        


        /// <summary>
        /// Any selection (strokes, text, elements or both) opens the tools panel as if the mouse entered; None
        /// or any other value runs the mouse-leave rules, which may then hide it.
        /// </summary>
        void InkModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes matter here; every other InkModel property change is ignored.
            if (e.PropertyName.Equals("InkCanvasSelectedType"))
            {
                switch (InkModel.InkCanvasSelectedType)
                {
                    case MelviNor.Client.Desktop.Application.Model.InkCanvasSelectedType.Stroke:
                    case MelviNor.Client.Desktop.Application.Model.InkCanvasSelectedType.TextOnly:
                    case MelviNor.Client.Desktop.Application.Model.InkCanvasSelectedType.Children:
                    case MelviNor.Client.Desktop.Application.Model.InkCanvasSelectedType.StrokeAndChildren:                    
                        this.MouseEnterCommand.Execute(null);
                        break;

                    case MelviNor.Client.Desktop.Application.Model.InkCanvasSelectedType.None:
                    default:
                        this.MouseLeaveCommand.Execute(null);                        
                        break;
                }
            }
        }

        /// <summary>
        /// logic when toolbar window displayed
        /// </summary>
        public void ToolbarWindowShown()
        {
            // All of the work is delegated to InkModel.
            this.InkModel.FloatingToolbarDisplayed();
        }       
    }
}
