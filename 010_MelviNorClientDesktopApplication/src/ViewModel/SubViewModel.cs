/*
 * Base view model for sub-views that share one toolbar, shown either as a docked view model or as
 * a floating ToolWindow, depending on repository.ToolbarMode. InitOrUpdateToolbarViewModel queues,
 * on the UI dispatcher, the rebuild of the floating ToolbarViewModel and the
 * ToolbarDockedViewModel, and routes their events to virtual hooks for subclasses.
 * ShowToolbarWindow and GetOpenedToolbarWindowSelectedTool then either make the docked toolbar
 * visible or create or reuse the ToolWindow found among the application's windows. Reusing that
 * window means rebinding its DataContext and Owner to this instance, so sub-view models hand one
 * window between them. Close detaches and disposes everything this instance built.
 */
using System;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model;
using System.Windows;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.Model.Repository;
using System.Windows.Threading;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.UIFramework.Utilities;
using static MelviNor.Client.Desktop.Application.Helper.WindowHelper;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    abstract class SubViewModel : MelviNor.Client.UIFramework.ModelBase
    {
        /// <summary>
        /// Logger for the error paths; each catch block below writes the exception message and/or
        /// stack trace here and then swallows the exception.
        /// </summary>
        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string title;
        /// <summary>
        /// The setter raises TitleChanged with the new value on every assignment, whatever
        /// SetProperty reports, so listeners may see repeated values.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                SetProperty(ref title, value);
                MelviNor.Client.Utilities.EventHandlerHelper.RaiseEvent(TitleChanged, this, value);
            }
        }
        public event EventHandler<string> TitleChanged;

        private ToolbarDockedViewModel toolbarDockVM;
        /// <summary>
        /// InitOrUpdateToolbarViewModel replaces this with a new instance on each call, disposing
        /// the previous one first.
        /// </summary>
        public ToolbarDockedViewModel ToolbarDockVM
        {
            get { return toolbarDockVM; }
            set { SetProperty(ref toolbarDockVM, value); }
        }

        /// <summary>
        /// Floating toolbar state, also handed to toolbarWindowViewModel.ToolbarViewModel, so both
        /// refer to the same object while this instance owns the window.
        /// </summary>
        protected ToolbarViewModel toolbarViewModel = null;

        /// <summary>
        /// Wraps toolbarViewModel as the ToolWindow's DataContext; built lazily by
        /// ShowToolbarWindow or GetOpenedToolbarWindowSelectedTool, and rebuilt by
        /// InitOrUpdateToolbarViewModel while a window is held.
        /// </summary>
        private ToolbarWindowViewModel toolbarWindowViewModel = null;
        /// <summary>
        /// The ToolWindow this instance last created or took over; another SubViewModel may hold
        /// the same window after taking it over.
        /// </summary>
        private View.Window.ToolWindow toolbarWindow = null;
        /// <summary>
        /// Set in OnRequestToolbarModeChange when this instance's InkModel asked to go floating;
        /// the positioning methods read it to place the toolbar beside the control according to the
        /// previous dock side, and ShowToolbarWindow clears it after showing.
        /// </summary>
        private bool ToolbarChangingToFloating;

        public event EventHandler Closed;

        /// <summary>
        /// Raises Closed first, then detaches handlers before disposing each view model so disposed
        /// objects no longer call back into this instance; the window is closed before the OnClosed
        /// hook runs.
        /// </summary>
        public void Close()
        {
            MelviNor.Client.Utilities.EventHandlerHelper.RaiseEvent(this.Closed, this);

            if (toolbarViewModel != null)
            {
                // Removal with a new delegate works because delegates compare by target and
                // method.
                toolbarViewModel.FloatingToolbarActiveState -= new EventHandler<bool>(ToolbarViewModel_FloatingToolbarActiveState);
                toolbarViewModel.RequestToolbarButtonStatusChange -= new EventHandler<ToolbarButtonStatusChangeArgs>(toolbarViewModel_RequestToolbarButtonStatusChange);
                toolbarViewModel.Dispose();
            }

            if (ToolbarDockVM != null)
            {
                ToolbarDockVM.RequestToolbarButtonStatusChange -= new EventHandler<ToolbarButtonStatusChangeArgs>(toolbarViewModel_RequestToolbarButtonStatusChange);
                ToolbarDockVM.Dispose();
            }

            if (toolbarWindowViewModel != null)
            {
                toolbarWindowViewModel.Dispose();
                toolbarWindowViewModel = null;
            }

            if (toolbarWindow != null)
            {
                LogDebug("<= SubVM, Close, to close toolbarWindows");
                toolbarWindow.Close();
            }

            OnClosed();
        }
        public virtual void OnClosed() { }

        /// <summary>
        /// Builds a rect of the element's actual size whose origin is shifted by (-x, -y), then
        /// maps it into root coordinates; for x=10, y=5 on a 100x50 element the result starts 10
        /// left and 5 above the element's origin. Returns null if either argument is null;
        /// TransformToAncestor throws when root is not an ancestor.
        /// </summary>
        protected System.Windows.Rect? GetOrigin(FrameworkElement visual, Visual root, double x = 0, double y = 0)
        {
            if (visual != null && root != null)
            {
                Rect origin = new Rect(-x, -y, visual.ActualWidth, visual.ActualHeight);
                return visual.TransformToAncestor(root).TransformBounds(origin);
            }
            return null;
        }

        protected void InitOrUpdateToolbarViewModel(InkModel inkModel, IRepository repository, bool isFromAppShareNoteLayer = false)
        {
            // Queued with BeginInvoke, so the toolbar view models do not exist yet when this
            // method returns; callers that need them must also run on the dispatcher after this
            // work item.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LogDebug("<== SubVM, InitOrUpdateToolbarViewModel,");
                // Detaches the old floating view model so its events no longer reach this instance
                // before it is replaced.
                if (toolbarViewModel != null)
                {
                    toolbarViewModel.RequestToolbarButtonStatusChange -= new EventHandler<ToolbarButtonStatusChangeArgs>(toolbarViewModel_RequestToolbarButtonStatusChange);
                    toolbarViewModel.FloatingToolbarActiveState -= new EventHandler<bool>(ToolbarViewModel_FloatingToolbarActiveState);
                    toolbarViewModel = null;
                }

                if (ToolbarDockVM != null)
                {
                    ToolbarDockVM.RequestToolbarButtonStatusChange -= new EventHandler<ToolbarButtonStatusChangeArgs>(toolbarViewModel_RequestToolbarButtonStatusChange);
                    ToolbarDockVM.Dispose();
                    ToolbarDockVM = null;
                }

                // Always true here, because toolbarViewModel was null or was cleared above, so
                // both toolbar view models are rebuilt with the given inkModel on every call.
                if (toolbarViewModel == null)
                {
                    toolbarViewModel = new ToolbarViewModel(inkModel, repository, isFromAppShareNoteLayer);
                    toolbarViewModel.RequestToolbarButtonStatusChange += new EventHandler<ToolbarButtonStatusChangeArgs>(toolbarViewModel_RequestToolbarButtonStatusChange);
                    toolbarViewModel.FloatingToolbarActiveState += new EventHandler<bool>(ToolbarViewModel_FloatingToolbarActiveState);

                    ToolbarDockVM = new ToolbarDockedViewModel(inkModel, repository, isFromAppShareNoteLayer);
                    ToolbarDockVM.RequestToolbarButtonStatusChange += new EventHandler<ToolbarButtonStatusChangeArgs>(toolbarViewModel_RequestToolbarButtonStatusChange);
                }

                // While a window is held, the window view model is rebuilt around the new
                // toolbarViewModel and rebound, so the open window shows the new InkModel.
                if (toolbarWindow != null && toolbarWindowViewModel != null)
                {
                    toolbarWindowViewModel.Dispose();
                    toolbarWindowViewModel = new ToolbarWindowViewModel(repository.WindowStateModel, toolbarViewModel.InkModel)
                    {
                        ToolbarViewModel = this.toolbarViewModel,
                    };
                    toolbarWindow.DataContext = toolbarWindowViewModel;
                }

                UpdateToolbarContentViewModel();
            }));
        }

        /// <summary>
        /// Subclass hook; returning null leaves the content of both toolbars unchanged.
        /// </summary>
        protected virtual ContentViewModel GetToolbarContentViewModel()
        {
            return null;
        }
        /// <summary>
        /// Sends the same content view model to the floating and docked toolbars, skipping
        /// whichever one does not exist.
        /// </summary>
        internal void UpdateToolbarContentViewModel()
        {
            ContentViewModel contentViewModel = GetToolbarContentViewModel();
            if (contentViewModel == null)
                return;
            if (toolbarViewModel != null)
                toolbarViewModel.ContentViewModel = contentViewModel;
            if (ToolbarDockVM != null)
                ToolbarDockVM.ContentViewModel = contentViewModel;
        }

        /// <summary>
        /// Only the floating toolbar is told; the docked view model is not touched.
        /// </summary>
        internal void UpdateSplitViewStateInFloatingToolbar()
        {
            if (toolbarViewModel == null)
                return;

            toolbarViewModel.SplitViewTurnedOff();
        }

        /// <summary>
        /// The first active window of the four host types; null when the app is inactive or another
        /// window, including the ToolWindow itself, is active.
        /// </summary>
        private static System.Windows.Window CurrentActiveWindow =>
          System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(w => w.IsActive && ((w is MelviNor.Client.Desktop.Application.View.Window.ExternalFileViewWindow)
            || w is MainWindow || w is AppShareNoteLayerView || w is VideoConferenceView));

        /// <summary>
        /// SingleOrDefault returns null when no ToolWindow is open and throws
        /// InvalidOperationException when more than one is open.
        /// </summary>
        public static ToolWindow ExistingToolbarWindow => System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().SingleOrDefault(w => w is ToolWindow) as ToolWindow;

        /// <summary>
        /// Queued on the dispatcher and does nothing in Dock mode. With no active host window, it
        /// reparents an existing window to MainWindow and adopts it, or creates one. With an active
        /// host, it ensures a window view model exists and then creates, shows or takes over the
        /// window depending on which host owns it.
        /// </summary>
        protected void GetOpenedToolbarWindowSelectedTool(IRepository repository, ContentViewModel contentViewModel = null)
        {
            LogDebug(string.Format("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, contentViewModel == null: {0}", contentViewModel == null));
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (repository.ToolbarMode == ToolbarMode.Dock)
                    {
                        LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, ToolbarMode.Dock");
                        return;
                    }
                    LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool");
                    ToolWindow existingToolbarWindow = SubViewModel.ExistingToolbarWindow;
                    System.Windows.Window currentActiveWindow = CurrentActiveWindow;
                    if (currentActiveWindow == null)
                    {
                        LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, currentActiveWindow == null");
                        if (existingToolbarWindow != null)
                        {
                            LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, currentActiveWindow == null, existingToolbarWindow");
                            // Parks the window under MainWindow while no host window is active.
                            existingToolbarWindow.Owner = System.Windows.Application.Current.MainWindow;
                            // Adopting is skipped without a content view model, so the window
                            // keeps its current binding.
                            if (contentViewModel != null)
                                AssignExistingToolbarWindow(contentViewModel);
                        }
                        else
                        {
                            LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, currentActiveWindow == null, existingToolbarWindow == null");
                            CreateToolbarWindow();
                        }
                    }
                    else
                    {
                        if (this.toolbarWindowViewModel == null)
                        {
                            LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, toolbarWindowViewModel == null");
                            // Needs toolbarViewModel from InitOrUpdateToolbarViewModel; a
                            // NullReferenceException here is caught and logged below.
                            this.toolbarWindowViewModel = new ToolbarWindowViewModel(repository.WindowStateModel, this.toolbarViewModel.InkModel)
                            {
                                ToolbarViewModel = this.toolbarViewModel
                            };
                        }
                        if (existingToolbarWindow == null)
                        {
                            LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, existingToolbarWindow == null");
                            CreateToolbarWindow();
                        }
                        else if (currentActiveWindow == existingToolbarWindow.Owner)
                        {
                            LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, currentActiveWindow == existingToolbarWindow.Owner");
                            if (this.toolbarViewModel.InkModel.IsShowToolbar)
                            {
                                LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, IsShowToolbar");
                                AssignExistingToolbarWindow(contentViewModel);
                                existingToolbarWindow.Topmost = true;
                                existingToolbarWindow.Show();
                            }
                        }
                        else
                        {
                            // A different host takes the window over, then its visibility is
                            // synced to IsShowToolbar.
                            AssignExistingToolbarWindow(contentViewModel);
                            ResetToolbarDisplay();
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("GetOpenedToolbarWindowSelectedTool: {0}", ex.Message);
                    logger.ErrorFormat("GetOpenedToolbarWindowSelectedTool: {0}", ex.StackTrace);
                }
            }));
        }

        /// <summary>
        /// Runs synchronously, unlike the dispatcher-queued methods. Media content without notes is
        /// skipped entirely unless bookmarks are enabled.
        /// </summary>
        protected void ShowToolbarWindow(InkModel inkModel, IRepository repository, ContentViewModel contentViewModel = null)
        {
            //only process for media content with mediaFile contains bookmark and annotations
            if (contentViewModel != null && contentViewModel.File != null && contentViewModel.File is MediaFile)
            {
                if (!((MediaFile)contentViewModel.File).IsMediaWithNote)
                {
                    if (!inkModel.IsBookmarkEnabled)
                    {
                        LogDebug("SubVM, ShowToolbarWindow, MediaFile no notes");
                        return;
                    }
                }
            }

            try
            {
                // Content is set on the floating view model even when Dock mode is active.
                if (toolbarViewModel != null)
                {
                    LogDebug("SubVM, ShowToolbarWindow, set toolbarViewModel.ContentViewModel");
                    toolbarViewModel.ContentViewModel = contentViewModel;
                }

                if (this.toolbarWindowViewModel == null)
                {
                    LogDebug("ShowToolbarWindow, toolbarWindowViewModel == null");
                    this.toolbarWindowViewModel = new ToolbarWindowViewModel(repository.WindowStateModel, inkModel)
                    {
                        ToolbarViewModel = this.toolbarViewModel
                    };
                }
                // In Dock mode only the docked view model's content and visibility change; the
                // floating window is left untouched.
                if (repository.ToolbarMode == ToolbarMode.Dock)
                {
                    LogDebug("SubVM, ShowToolbarWindow, Dock Toolbar");
                    if (this.ToolbarDockVM != null)
                    {
                        LogDebug("SubVM, ShowToolbarWindow, Dock Toolbar set ContentViewModel");
                        this.ToolbarDockVM.ContentViewModel = contentViewModel;
                        this.ToolbarDockVM.DockedModeVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    Rect controlRectRequestingView = inkModel.ControlRectRequestingView;
                    // The toolbar has a fixed 220x218 size and sits at the control's right edge,
                    // aligned with its top: for a control rect (100, 50, 400, 300) this gives
                    // (500, 50, 220, 218).
                    Size toolbarSize = new Size(220, 218);
                    Rect toolbarRect = new Rect(controlRectRequestingView.Right, controlRectRequestingView.Top, toolbarSize.Width, toolbarSize.Height);
                    if (ExistingToolbarWindow == null)
                    {
                        LogDebug("SubVM, ShowToolbarWindow, ExistingToolbarWindow == null");
                        this.toolbarWindow = new View.Window.ToolWindow()
                        {
                            Owner = CurrentActiveWindow,
                            DataContext = this.toolbarWindowViewModel
                        };
                        // A new window is placed before its first Show, so it appears at the
                        // computed place.
                        InitialPositionFloatingToolbarInScreen(controlRectRequestingView, toolbarRect, repository.ToolbarDockPosition);
                    }
                    else
                    {
                        LogDebug("SubVM, ShowToolbarWindow, ExistingToolbarWindow != null");
                        // An existing window is taken over first, so the repositioning below acts
                        // on it via toolbarWindow.
                        AssignExistingToolbarWindow(contentViewModel);
                        RepositionFloatingToolbarInScreen(controlRectRequestingView, toolbarRect, repository.ToolbarDockPosition);
                    }
                    LogDebug(string.Format("Subvm-ShowToolbarWindow: Toolbar Left: {0}, Top: {1}", this.toolbarWindow.Left, this.toolbarWindow.Top));
                    this.toolbarWindow.Show();
                    this.toolbarWindow.Topmost = true;
                    // Cleared after use so later shows keep the window's own placement instead of
                    // the dock-side offset.
                    ToolbarChangingToFloating = false;

                    this.toolbarWindowViewModel.ToolbarWindowShown();
                    LogDebug(string.Format("Subvm, ShowToolbarWindow, shown: WindowLeft: {0}, WindowTop: {1}", this.toolbarWindow.Left, this.toolbarWindow.Top));
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("ShowToolbarWindow: {0}", ex.Message);
                logger.ErrorFormat("ShowToolbarWindow: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes over the existing ToolWindow for this instance. If the window's current view model
        /// already shows the same content view model (compared with ==), nothing changes. Otherwise
        /// the previous InkModel's left/top is copied into ours so the position survives the
        /// handover. Then DataContext and Owner (the active host, possibly null) are set. Any
        /// exception, such as no window existing, is logged and swallowed.
        /// </summary>
        private void AssignExistingToolbarWindow(ContentViewModel contentViewModel = null)
        {
            try
            {
                LogDebug("< ========= SubVM, AssignExistingToolbarWindow");
                ToolWindow existingToolbarWindow = SubViewModel.ExistingToolbarWindow;
                System.Windows.Window currentActiveWindow = CurrentActiveWindow;
                var existingToolbarDataContext = (existingToolbarWindow.DataContext as ToolbarWindowViewModel);
                if (existingToolbarDataContext != null)
                {
                    if (existingToolbarDataContext.ToolbarViewModel.ContentViewModel == contentViewModel)
                    {
                        LogDebug("< ========= SubVM, GetOpenedToolbarWindowSelectedTool, same contentVM");
                        return;
                    }
                    //keep last asigned toolbar position
                    this.toolbarWindowViewModel.ToolbarViewModel.InkModel.ToolbarWindowLeft = existingToolbarDataContext.ToolbarViewModel.InkModel.ToolbarWindowLeft;
                    this.toolbarWindowViewModel.ToolbarViewModel.InkModel.ToolbarWindowTop = existingToolbarDataContext.ToolbarViewModel.InkModel.ToolbarWindowTop;
                }
                // This overwrites the content even when the caller passes null.
                this.toolbarWindowViewModel.ToolbarViewModel.ContentViewModel = contentViewModel;
                existingToolbarWindow.DataContext = this.toolbarWindowViewModel;
                existingToolbarWindow.Owner = currentActiveWindow;
                this.toolbarWindow = existingToolbarWindow;
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("AssignExistingToolbarWindow: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Both the floating and docked view models are subscribed to this handler, so either one
        /// reaches the same virtual hook.
        /// </summary>
        private void toolbarViewModel_RequestToolbarButtonStatusChange(object sender, ToolbarButtonStatusChangeArgs e)
        {
            OnRequestToolbarButtonStatusChange(e);
        }
        protected virtual void OnRequestToolbarButtonStatusChange(ToolbarButtonStatusChangeArgs e)
        {

        }

        /// <summary>
        /// Ignored without a docked view model. Dock hides the floating window, applies the dock
        /// position and moves the content across; the docked toolbar is shown only if IsShowToolbar
        /// is set. Floating collapses the docked toolbar and moves the content back, but does not
        /// show the floating window itself.
        /// </summary>
        protected virtual void OnRequestToolbarModeChange(ToolbarModeChangeArgs e)
        {
            if (ToolbarDockVM == null)
                return;
            if (e.ToolbarMode == ToolbarMode.Dock)
            {
                LogDebug("< ========= SubVM, OnRequestToolbarModeChange, Dock");
                this.HideToolbarWindow();
                if (e.DockPosition != null)
                {
                    // The position is applied only when the request carries one; otherwise the
                    // previous dock side is kept.
                    this.ToolbarDockVM.ToolbarDockPosition = (Dock)e.DockPosition;
                }
                if (toolbarViewModel.InkModel.IsShowToolbar)
                {
                    this.ToolbarDockVM.DockedModeVisibility = Visibility.Visible;
                }
                this.ToolbarDockVM.ContentViewModel = this.toolbarViewModel.ContentViewModel;
            }
            else
            {
                // The requester is identified by its InkModel hash code, so only the instance that
                // asked for floating mode offsets the toolbar from its old dock side.
                if (this.toolbarViewModel.InkModel.GetHashCode() == e.RequesterHashCode)
                    ToolbarChangingToFloating = true;
                LogDebug("< ========= SubVM, OnRequestToolbarModeChange, Floating");
                this.ToolbarDockVM.DockedModeVisibility = Visibility.Collapsed;
                this.toolbarViewModel.ContentViewModel = this.ToolbarDockVM.ContentViewModel;
            }
        }

        /// <summary>
        /// A visible docked toolbar is collapsed and nothing else happens. Otherwise the shared
        /// window is left alone if it is bound to a different InkModel, compared by hash code. It
        /// is hidden directly when IsShowToolbar is off. Otherwise this instance's own window is
        /// detached from its owner and hidden.
        /// </summary>
        protected void HideToolbarWindow()
        {
            try
            {
                if (this.ToolbarDockVM != null && ToolbarDockVM.DockedModeVisibility == Visibility.Visible)
                {
                    LogDebug("< ========= SubVM, HideToolbarWindow, ToolbarMode.Dock");
                    ToolbarDockVM.DockedModeVisibility = Visibility.Collapsed;
                    return;
                }

                ToolWindow existingToolbarWindow = SubViewModel.ExistingToolbarWindow;
                if (existingToolbarWindow != null)
                {
                    if (existingToolbarWindow.DataContext is ToolbarWindowViewModel foundToolbarVM)
                    {
                        if (!(foundToolbarVM.InkModel.GetHashCode().Equals(this.toolbarViewModel.InkModel.GetHashCode())))
                        {
                            LogDebug("SubVM, HideToolbarWindow, Floating Toolbar not the same InkModel requesting to close.");
                            return;
                        }
                    }
                    if (!this.toolbarViewModel.InkModel.IsShowToolbar)
                    {
                        LogDebug("< ========= SubVM, HideToolbarWindow, ExistingToolbarWindow.Hide");
                        existingToolbarWindow.Hide();
                        return;
                    }
                }

                if (toolbarWindow != null)
                {
                    LogDebug(string.Format("< ========= SubVM, HideToolbarWindow, toolbarWindow.Hide, toolWindow.Owner: {0}", toolbarWindow.Owner));
                    toolbarWindow.Owner = null;
                    toolbarWindow.Hide();
                    return;
                }

                LogDebug("< ========= SubVM, HideToolbarWindow, toolbarWindow == null");
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("HideToolbarWindow: {0}", ex.Message);
                logger.ErrorFormat("HideToolbarWindow: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Static, so it hides whatever window exists regardless of which instance owns it; with no
        /// window, the null dereference is caught and logged.
        /// </summary>
        public static void ToHideToolbarWindow()
        {
            try
            {
                LogDebug("< ========= SubVM, ToHideToolbarWindow");
                if (SubViewModel.ExistingToolbarWindow.DataContext is ToolbarWindowViewModel)
                    SubViewModel.ExistingToolbarWindow.Hide();
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("ToHideToolbarWindow: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Syncs window visibility to IsShowToolbar, calling Show only when the window is not
        /// already visible.
        /// </summary>
        private void ResetToolbarDisplay()
        {
            try
            {
                if (this.toolbarViewModel.InkModel.IsShowToolbar)
                {
                    if (!this.toolbarWindow.IsVisible)
                    {
                        LogDebug("< ========= SubVM, ResetToolbarDisplay, IsShowToolbar, !this.toolbarWindow.IsVisible");
                        this.toolbarWindow.Show();
                    }
                }
                else
                {
                    LogDebug("< ========= SubVM, ResetToolbarDisplay, hide");
                    this.toolbarWindow.Hide();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("ResetToolbarDisplay: {0}", ex.StackTrace);
            }
        }
        /// <summary>
        /// Static; reparents an open, bound ToolWindow to MainWindow and does nothing when none is
        /// open.
        /// </summary>
        public static void ResetToolbarWindowOwner()
        {
            try
            {
                if (SubViewModel.ExistingToolbarWindow == null)
                {
                    return;
                }
                if (SubViewModel.ExistingToolbarWindow.DataContext is ToolbarWindowViewModel)
                {
                    SubViewModel.ExistingToolbarWindow.Owner = System.Windows.Application.Current.MainWindow;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("ResetToolbarWindowOwner: {0}", ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows or hides the shared window directly, without checking IsShowToolbar; unlike its
        /// neighbours, this method has no try block.
        /// </summary>
        public static void HideToolbarInDesktopShare(bool hideToolbar)
        {
            if (SubViewModel.ExistingToolbarWindow == null)
            {
                return;
            }
            if (hideToolbar)
            {
                SubViewModel.ExistingToolbarWindow.Hide();
            }
            else
            {
                SubViewModel.ExistingToolbarWindow.Show();
            }
        }

        /// <summary>
        /// Creates nothing when IsShowToolbar is off. When reached from the no-active-host path,
        /// Owner is null and DataContext is whatever window view model this instance already holds,
        /// possibly null; the window is not positioned here.
        /// </summary>
        private void CreateToolbarWindow()
        {
            LogDebug("< ========= SubVM, CreateToolbarWindow");
            if (!this.toolbarViewModel.InkModel.IsShowToolbar)
                return;
            LogDebug("< ========= SubVM, CreateToolbarWindow, 2");

            this.toolbarWindow = new View.Window.ToolWindow()
            {
                Owner = CurrentActiveWindow,
                DataContext = this.toolbarWindowViewModel
            };
            this.toolbarWindow.Topmost = true;
            this.toolbarWindow.Show();
        }

        /// <summary>
        /// Forwards the floating toolbar's active state to the subclass hook.
        /// </summary>
        private void ToolbarViewModel_FloatingToolbarActiveState(object sender, bool isActive)
        {
            FloatingToolbarActivatStateChange(isActive);
        }
        protected virtual void FloatingToolbarActivatStateChange(bool isActive)
        { }

        /// <summary>
        /// A zero-size control rect means no requesting control, so the position saved in InkModel
        /// is used. Otherwise the window is placed relative to the control and its resulting
        /// Left/Top are stored back. When switching from dock, only the stored Left takes the
        /// dock-side X; the window's own Left is not moved.
        /// </summary>
        private void InitialPositionFloatingToolbarInScreen(Rect controlRect, Rect toolbarRect, Dock dockToolbarPosition)
        {
            if (controlRect.Width == 0 && controlRect.Height == 0)
            {
                this.toolbarWindow.Left = this.toolbarWindowViewModel.InkModel.ToolbarWindowLeft;
                this.toolbarWindow.Top = this.toolbarWindowViewModel.InkModel.ToolbarWindowTop;
                return;
            }
            toolbarWindow.PositionWithinCurrentScreen(toolbarRect, controlRect);
            if (ToolbarChangingToFloating)
            {
                LogDebug("SubVM, InitialPositionFloatingToolbarInScreen, ToolbarChangingToFloating");
                this.toolbarWindowViewModel.InkModel.ToolbarWindowLeft = SetFloatingToolbarPositionSwitchingFromDock(dockToolbarPosition, this.toolbarWindow.Left, controlRect, toolbarRect.Width);
            }
            else
                this.toolbarWindowViewModel.InkModel.ToolbarWindowLeft = this.toolbarWindow.Left;
            this.toolbarWindowViewModel.InkModel.ToolbarWindowTop = this.toolbarWindow.Top;
        }

        /// <summary>
        /// Leaves the window where it is for a zero-size control rect. It uses the NoDPI placement
        /// and scales the dock-side X by the factor returned for the control's top-left: an X of
        /// 300 with a factor of 1.5 stores 450. MoveThisWindow runs after InkModel is updated.
        /// </summary>
        private void RepositionFloatingToolbarInScreen(Rect controlRect, Rect toolbarRect, Dock dockToolbarPosition)
        {
            if (controlRect.Width == 0 && controlRect.Height == 0)
            {
                return;
            }

            double controlDpiFactor = PerMonitorDPI.DpiFromPoint(controlRect.Location);

            toolbarWindow.PositionWithinCurrentScreenNoDPI(toolbarRect, controlRect);

            if (ToolbarChangingToFloating)
            {
                LogDebug("SubVM, RepositionFloatingToolbarInScreen, ToolbarChangingToFloating");
                this.toolbarWindowViewModel.ToolbarViewModel.InkModel.ToolbarWindowLeft = SetFloatingToolbarPositionSwitchingFromDock(dockToolbarPosition, this.toolbarWindow.Left, controlRect, toolbarRect.Width) * controlDpiFactor;
            }
            else
                this.toolbarWindowViewModel.ToolbarViewModel.InkModel.ToolbarWindowLeft = this.toolbarWindow.Left;
            this.toolbarWindowViewModel.ToolbarViewModel.InkModel.ToolbarWindowTop = this.toolbarWindow.Top;
            toolbarWindow.MoveThisWindow();
        }

        /// <summary>
        /// A Left dock puts the toolbar to the right of the control; Top, Right and Bottom put it
        /// to the left by the toolbar width. With a control spanning Left 100 to Right 500 and
        /// width 220, a Left dock gives 500 and the others give -120; any other value keeps
        /// initXPosition.
        /// </summary>
        private double SetFloatingToolbarPositionSwitchingFromDock(Dock toolbarDockPosition, double initXPosition, Rect controlRectRequestingView, double toolbarWidth)
        {
            switch (toolbarDockPosition)
            {
                case Dock.Left:
                    initXPosition = controlRectRequestingView.Right;
                    break;
                case Dock.Top:
                case Dock.Right:
                case Dock.Bottom:
                    initXPosition = controlRectRequestingView.Left - toolbarWidth;
                    break;
                default:
                    break;
            }
            LogDebug(string.Format("subvm-setFloatingToolbarPositionSwitchingFromDock: X: {0}", initXPosition));
            return initXPosition;
        }

        public static void LogDebug(string msg)
        {
        }
    }
}
