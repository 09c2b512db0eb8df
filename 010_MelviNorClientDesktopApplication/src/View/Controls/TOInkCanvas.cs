/*
 * Extends the WPF InkCanvas to edit one note page: it mirrors an ObservableCollection of NoteItem
 * objects as ContentControl children, turns mouse, touch, stylus and keyboard input into inking,
 * erasing, selecting, image dragging, link navigation, clipboard and laser-pointer actions, and
 * passes each result to the InkViewModel held in DataContext. Loaded and DataContextChanged attach
 * the view model through DoLoaded, which subscribes to InkModel events and, on the canvas whose
 * IsShared fits the current note type, installs DoEdit and DoSelect on the view model; Unloaded
 * and a DataContext swap undo this through DoUnloaded. The down, move and up handlers share state
 * fields such as inputDeviceId, IsDraging, isDragOrSwip and the erasing snapshot, setting them on
 * press and clearing them on release or leave. Selection changes flow from the base InkCanvas into
 * OnSelectionChanged, which copies the selection to the view model and reports its screen
 * rectangle relative to the page viewport.
 */
using MelviNor.Client.UIFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using System.Windows.Threading;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel;
using static MelviNor.Client.UIFramework.Utilities.VisualExtensions;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	using Window = System.Windows.Window;
	/// <summary>
	/// IsShared is checked against the InkModel's CurrentEditingNoteType throughout: a Share type
	/// needs IsShared true, a Private type needs it false, and a canvas that does not fit ignores
	/// page operations and link clicks. Every child is expected to be a ContentControl whose
	/// Content is a NoteItem, as AddItemToContent builds them, and many loops cast children on that
	/// basis.
	/// </summary>
	internal class TOInkCanvas : InkCanvas
	{
		/// <summary>
		/// One logger for the class, created in the static constructor from that constructor's
		/// declaring type, which is TOInkCanvas.
		/// </summary>
		private static readonly ILog logger;
		/// <summary>
		/// Registers the dependency properties and the routed event in one place, so the public
		/// static readonly fields declared further down are set before any instance exists.
		/// Defaults: IsShared false, ItemsSource null with OnItemsSourceChanged as callback,
		/// IsSelectedView true with OnIsSelectedViewChanged as callback.
		/// </summary>
		static TOInkCanvas()
		{
			logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			IsSharedProperty = DependencyProperty.Register("IsShared", typeof(bool), typeof(TOInkCanvas),
			   new FrameworkPropertyMetadata(false, null));

			ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<NoteItem>), typeof(TOInkCanvas),
			   new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

			// Bubbling event raised once ForwardedPreviewMouseDown decides that a click made while
			// a toolbar popup held the mouse landed on this canvas.
			ReceivedForwardedPreviewMouseDownEvent = EventManager.RegisterRoutedEvent(
				"ReceivedForwardedPreviewMouseDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TOInkCanvas));

			IsSelectedViewProperty = DependencyProperty.Register("IsSelectedView", typeof(bool), typeof(TOInkCanvas),
			   new FrameworkPropertyMetadata(true, OnIsSelectedViewChanged));

			// Points the default style key at this type, so a theme style keyed by TOInkCanvas
			// applies instead of the InkCanvas one.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TOInkCanvas),
				new FrameworkPropertyMetadata(typeof(TOInkCanvas)));
		}

		/// <summary>
		/// Only lifecycle events are hooked here; model subscriptions wait for DoLoaded because
		/// they need an InkViewModel in DataContext.
		/// </summary>
		public TOInkCanvas()
		{
			DataContextChanged += TOInkCanvas_DataContextChanged;
			Loaded += TOInkCanvas_Loaded;
			Unloaded += TOInkCanvas_Unloaded;
		}

		/// <summary>
		/// Element names GetViewPortRectToScreen searches for: a UserControl ancestor, and inside
		/// it the ContentControl whose bounds form the viewport.
		/// </summary>
		private const string ContentViewXaml = "ContentViewXaml";
		private const string ContentViewContentControl = "ContentViewMain";

		/// <summary>
		/// Window whose LocationChanged is hooked while anything is selected, so moving the window
		/// refreshes the selection's screen position; cleared when the selection empties.
		/// </summary>
		private Window currentWindow;
		/// <summary>
		/// Id of the stylus that went down first and still owns input, or null while none does.
		/// Stylus move handlers compare other devices with it, and it is released by stylus button
		/// up or stylus leave from that same device.
		/// </summary>
		private int? inputDeviceId;
		/// <summary>
		/// Strokes as they were when the current erase pass began, plus clones of strokes touched
		/// later; CollectStrokesErasedChanges compares it with what is left and then empties it.
		/// </summary>
		private StrokeCollection beforeErasingStrokes = new StrokeCollection();
		/// <summary>
		/// Note items selected before the latest Control-click; merged back in so a Control-click
		/// adds to the selection instead of replacing it.
		/// </summary>
		private List<NoteItem> previousSelectedElements = new List<NoteItem>();

		/// <summary>
		/// Window whose PreviewMouseDown feeds ForwardedPreviewMouseDown between Loaded and
		/// Unloaded.
		/// </summary>
		private Window parentWindow;
		/// <summary>
		/// True after DoLoaded and false after DoUnloaded; Loaded checks it so a view model already
		/// attached through DataContextChanged is not attached a second time.
		/// </summary>
		private bool isModelAttached = false;
		/// <summary>
		/// Undoes what Loaded and DoLoaded set up. With DataContextChanged removed, a DataContext
		/// swap while unloaded attaches nothing until Loaded adds the handler back. The focus
		/// handlers are removed too because OnSelectionChanged may have added them.
		/// </summary>
		private void TOInkCanvas_Unloaded(object sender, RoutedEventArgs e)
		{
			if (parentWindow != null)
			{
				parentWindow.PreviewMouseDown -= ParentWindow_PreviewMouseDown;
				parentWindow = null;
			}

			if (vm != null)
				DoUnloaded(vm);
			DataContextChanged -= TOInkCanvas_DataContextChanged;
			GotFocus -= TOInkCanvas_GotFocus;
			LostFocus -= TOInkCanvas_LostFocus;
		}

		/// <summary>
		/// While a page loads in the Pen tool the canvas stops hit testing, so ink cannot start on
		/// a page that is not ready; other tools keep hit testing. When loading ends, hit testing
		/// is restored in any tool.
		/// </summary>
		private void inkModel_OnPageLoadStatusChanged(object sender, PageLoadStatus e)
		{
			switch (e)
			{
				case PageLoadStatus.Loading:
					if (inkModel.OperationMode != OperationMode.Pen)
					{
						return;
					}
					IsHitTestVisible = false;
					break;
				case PageLoadStatus.Loaded:
					if (!IsHitTestVisible)
					{
						IsHitTestVisible = true;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Scale and Viewbox come from the parent page view model: the eraser shape is rebuilt
		/// because its size is divided by Scale, and the selection position is refreshed because
		/// its screen rectangle moves.
		/// </summary>
		private void Parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Scale":
				case "Viewbox":
					UpdateEraserShape();
					ScreenPositionChanged();
					break;
			}
		}

		/// <summary>
		/// Window-wide preview mouse down, forwarded so clicks reaching the window while a toolbar
		/// popup holds mouse capture can still be handled by this canvas.
		/// </summary>
		private void ParentWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			ForwardedPreviewMouseDown(e);
		}

		/// <summary>
		/// Toolbar popup that is taking keyboard focus from this canvas, or null;
		/// TOInkCanvas_LostFocus reads it so focus moving into the toolbar does not count as
		/// leaving the document.
		/// </summary>
		private Popup PopupNewFocusedElement = null;
		/// <summary>
		/// Runs before focus leaves. When the new focus sits inside a DockToolbarToolPopup, or a
		/// popup whose name equals DockToolbarSubMenuPopupName ignoring case, that popup is
		/// remembered; a null new focus or no popup ancestor clears the field.
		/// </summary>
		protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			if (e.NewFocus == null)
			{
				PopupNewFocusedElement = null;
				return;
			}

			Popup parentPopup = ViewHelper.GetParent<Popup>(e.NewFocus as UIElement).FirstOrDefault();

			if (parentPopup != null)
			{
				if (parentPopup is DockToolbarToolPopup)
				{
					PopupNewFocusedElement = parentPopup;
					return;
				}

				if (parentPopup.Name.ToLower() == DockToolbarSubMenuPopupName.ToLower())
				{
					PopupNewFocusedElement = parentPopup;
					return;
				}
			}
			else
			{
				PopupNewFocusedElement = null;
			}
		}

		/// <summary>
		/// Reports document focus loss, unless focus moved into a toolbar popup recorded by
		/// OnPreviewLostKeyboardFocus.
		/// </summary>
		private void TOInkCanvas_LostFocus(object sender, RoutedEventArgs e)
		{
			if (inkModel.DocumentFocusChanged != null && PopupNewFocusedElement == null)
			{
				inkModel.DocumentFocusChanged(false);
			}
		}

		/// <summary>
		/// Async void: the focus event returns at once, and 500 ms later the continuation runs on
		/// the UI thread, recomputing the selection's screen rectangle before reporting that the
		/// document has focus.
		/// </summary>
		private async void TOInkCanvas_GotFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			if (inkModel.DocumentFocusChanged != null)
			{
				await Task.Delay(500);
				UpdateSelectionLocation();
				inkModel.DocumentFocusChanged(true);
			}
		}

		/// <summary>
		/// Maps a point in the scrolled area onto the frozen pane; viewBox and freezePane hold
		/// fractions of the content size. Example: content 1000 by 800, viewBox at (0.3, 0.2),
		/// freeze pane at (0.1, 0.1) sized 0.2 by 0.25, so visibleAreaRight is 500 and
		/// visibleAreaBottom is 360. Point (450, 500) has X below 500, so X becomes 200 - (500 -
		/// 450) + 100 = 250, while Y, past 360, stays; the result is (250, 500).
		/// </summary>
		private static Point ShiftFreezePanePosition(double contentWidth, double contentHeight,
			Rect viewBox, Rect freezePane, Point position)
		{
			// RECT_EMPTY marks a page without a freeze pane; points pass through unchanged.
			if (freezePane == DocumentPageViewModel.RECT_EMPTY)
			{
				return position;
			}
			double freezePaneHeight = contentHeight * freezePane.Height;
			double freezePaneWidth = contentWidth * freezePane.Width;

			double visibleAreaRight = (viewBox.X + freezePane.Width) * contentWidth;
			double visibleAreaBottom = (viewBox.Y + freezePane.Height) * contentHeight;

			// A point right of and below the frozen strips already lies in the scrolled part of
			// the page.
			if (position.X >= visibleAreaRight && position.Y >= visibleAreaBottom)
			{
				return position;
			}
			else
			{
				double newPositionX = position.X;
				double newPositionY = position.Y;

				if (position.Y < visibleAreaBottom)
				{
					newPositionY = freezePaneHeight - (visibleAreaBottom - position.Y) + freezePane.Y * contentHeight;
				}
				if (position.X < visibleAreaRight)
				{
					newPositionX = freezePaneWidth - (visibleAreaRight - position.X) + freezePane.X * contentWidth;
				}
				return new Point(newPositionX, newPositionY);
			}
		}

		/// <summary>
		/// Reads content size, viewbox and freeze pane from the parent page view model, so vm must
		/// be attached.
		/// </summary>
		private Point ShiftFreezePanePosition(Point position)
		{
			return ShiftFreezePanePosition(
							vm.Parent.Background.ContentWidth,
							vm.Parent.Background.ContentHeight,
							vm.Parent.Viewbox,
							vm.Parent.FreezePane,
							position);
		}

		/// <summary>
		/// Decides whether a point falls inside a frozen strip that needs shifting. With no freeze
		/// pane, or a viewbox starting at the freeze pane's corner, nothing is shifted. When both
		/// axes are scrolled, a point left of visibleAreaRight or above visibleAreaBottom needs it;
		/// when one axis is scrolled only that axis's limit counts. With the numbers in
		/// ShiftFreezePanePosition, (450, 500) needs a shift and (600, 500) does not.
		/// </summary>
		private static bool IsNeedShiftPosition(double contentWidth, double contentHeight,
			Rect viewBox, Rect freezePane, Point position)
		{
			if (freezePane == DocumentPageViewModel.RECT_EMPTY)
			{
				return false;
			}

			double visibleAreaRight = (viewBox.X + freezePane.Width) * contentWidth;
			double visibleAreaBottom = (viewBox.Y + freezePane.Height) * contentHeight;

			if ((viewBox.X == freezePane.X) && (viewBox.Y == freezePane.Y))
			{
				return false;
			}
			else if ((viewBox.X != freezePane.X) && (viewBox.Y != freezePane.Y))
			{
				if (position.X < visibleAreaRight || position.Y < visibleAreaBottom)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if ((viewBox.X != freezePane.X))
			{
				if (position.X < visibleAreaRight)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if ((viewBox.Y != freezePane.Y))
			{
				if (position.Y < visibleAreaBottom)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		private bool IsNeedShiftPosition(Point position)
		{
			return IsNeedShiftPosition(
							vm.Parent.Background.ContentWidth,
							vm.Parent.Background.ContentHeight,
							vm.Parent.Viewbox,
							vm.Parent.FreezePane,
							position);
		}

		/// <summary>
		/// DataContextChanged is removed before being added so repeated Loaded events leave one
		/// subscription. The view model is attached here only if DataContextChanged has not already
		/// done it. The cursor follows the current tool, text boxes lose hit testing until
		/// selected, and the stroke and window handlers are re-hooked the same remove-then-add way.
		/// </summary>
		private void TOInkCanvas_Loaded(object sender, RoutedEventArgs e)
		{
			DataContextChanged -= TOInkCanvas_DataContextChanged;
			DataContextChanged += TOInkCanvas_DataContextChanged;
			if (!isModelAttached && vm != null)
			{
				DoLoaded(vm);
			}
			switch (inkModel?.OperationMode)
			{
				case OperationMode.Pen:
					SetInkCursor();
					break;
				case OperationMode.Eraser:
					SetEraserCursor();
					break;
				default:
					SetInkCanvasDefaultCursor();
					break;
			}
			ResetIsHitTestVisibleForTextBox();
			if (Strokes == null)
			{
				return;
			}
			Strokes.StrokesChanged -= Strokes_StrokesChanged;
			Strokes.StrokesChanged += Strokes_StrokesChanged;

			// Window.GetWindow returns null when the canvas is not inside a window; then no
			// forwarding is set up.
			parentWindow = Window.GetWindow(this);
			if (parentWindow != null)
			{
				parentWindow.PreviewMouseDown -= ParentWindow_PreviewMouseDown;
				parentWindow.PreviewMouseDown += ParentWindow_PreviewMouseDown;
			}
		}

		/// <summary>
		/// Detaches the given view model: deactivates it, drops every subscription DoLoaded made
		/// and calls EraseAllModifications on the LocalPageItemsManager of both the shared and the
		/// private note page.
		/// </summary>
		private void DoUnloaded(InkViewModel inkViewModel)
		{
			inkViewModel.InActive();
			isModelAttached = false;
			inkViewModel.Parent.PropertyChanged -= Parent_PropertyChanged;
			inkViewModel.Parent.Page.ShareNotePage.LocalPageItemsManager.EraseAllModifications();
			inkViewModel.Parent.Page.PrivateNotePage.LocalPageItemsManager.EraseAllModifications();
			inkViewModel.InkModel.OnPageOperationRequested -= inkModel_OnPageOperationRequested;
			inkViewModel.InkModel.OnPageLoadStatusChanged -= inkModel_OnPageLoadStatusChanged;
			inkViewModel.InkModel.OnLinkButtonClicked -= InkModel_OnLinkButtonClicked;
			inkViewModel.InkModel.PropertyChanged -= InkModel_PropertyChanged;
			Strokes.StrokesChanged -= Strokes_StrokesChanged;
		}

		/// <summary>
		/// A link button click closes the page viewer's current operation, but only on the canvas
		/// whose IsShared fits the current note type.
		/// </summary>
		private void InkModel_OnLinkButtonClicked(object sender, EventArgs e)
		{
			if (inkModel.CurrentEditingNoteType == NoteType.Share && !IsShared)
				return;
			if (inkModel.CurrentEditingNoteType == NoteType.Private && IsShared)
				return;

			ToPageViewer.CloseCurrentOperation();
		}

		/// <summary>
		/// Attaches the view model: activates it, subscribes to the parent page and InkModel
		/// events, re-hooks StrokesChanged, lets the fitting canvas install its edit callbacks,
		/// sizes the eraser and hands the page viewer delegates for multi-touch and panning.
		/// Subscriptions go through vm, the current DataContext, so this must run after DataContext
		/// is set.
		/// </summary>
		private void DoLoaded(InkViewModel inkViewModel)
		{
			inkViewModel.Active();
			isModelAttached = true;
			vm.Parent.PropertyChanged += Parent_PropertyChanged;
			inkModel.OnPageOperationRequested += inkModel_OnPageOperationRequested;
			inkModel.OnPageLoadStatusChanged += inkModel_OnPageLoadStatusChanged;
			inkModel.OnLinkButtonClicked += InkModel_OnLinkButtonClicked;
			inkModel.PropertyChanged += InkModel_PropertyChanged;

			Strokes.StrokesChanged -= Strokes_StrokesChanged;
			Strokes.StrokesChanged += Strokes_StrokesChanged;

			OnCurrentEditingNoteTypeChanged();
			UpdateEraserShape();

			ToPageViewer.IsMultiTouch = MultiTouchOperation;
			ToPageViewer.IsPanning = ScreenPositionChanged;
		}

		private void TOInkCanvas_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The replaced view model's handlers are removed before the new model's handlers are
			// added.
			InkViewModel newVM = e.NewValue as InkViewModel;
			InkViewModel oldVM = e.OldValue as InkViewModel;
			if (oldVM != null)
			{
				DoUnloaded(oldVM);
			}
			if (newVM != null)
			{
				DoLoaded(newVM);
				// Queued on the dispatcher at Render priority, so the text box reset runs after
				// this handler returns rather than during the DataContext change.
				this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
				{
					SamePageViewedResetTextBox();
				}));
			}
		}

		/// <summary>
		/// Handles zoom and page-turn requests. In split view, or split view in a meeting, only the
		/// selected view acts and the others log and return; the note-type check then limits the
		/// request to the canvas whose IsShared fits.
		/// </summary>
		private void inkModel_OnPageOperationRequested(object sender, PageOperationType e)
		{
			if (inkModel.SplitViewController.IsSplitViewOn && !vm.PageActiveViewEventListener.IsSelectedView)
			{
				//Not SelectedView
				App.logger.InfoFormat("TOInkCanvas inkModel_OnPageOperationRequested Not SelectedView");
				return;
			}

			if (inkModel.SplitViewController.IsSplitViewOn)
			{
				App.logger.InfoFormat(string.Format("TOInkCanvas inkModel_OnPageOperationRequested SelectedView IsRightSideView: {0}", vm.PageActiveViewEventListener.IsRightSideView));
			}

			if (inkModel.SplitViewInMeetingController != null && inkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn && !vm.PageActiveViewEventListener.IsSelectedView)
			{
				//IsSplitViewInMeetingOn and Not SelectedView
				App.logger.InfoFormat("TOInkCanvas inkModel_OnPageOperationRequested IsSplitViewInMeetingOn and Not SelectedView");
				return;
			}

			if (inkModel.SplitViewInMeetingController != null && inkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn)
			{
				App.logger.InfoFormat(string.Format("TOInkCanvas inkModel_OnPageOperationRequested IsSplitViewInMeetingOn SelectedView IsRightSideView: {0}", vm.PageActiveViewEventListener.IsRightSideView));
			}

			App.logger.InfoFormat(string.Format("TOInkCanvas, inkModel_OnPageOperationRequested CurrentEditingNoteType: {0}, IsShared: {1}", inkModel.CurrentEditingNoteType, IsShared));
			if (inkModel.CurrentEditingNoteType == NoteType.Share && !IsShared)
				return;
			if (inkModel.CurrentEditingNoteType == NoteType.Private && IsShared)
				return;

			switch (e)
			{
				// The zoom factors are reciprocals: 1.25 × 0.8 = 1.
				case PageOperationType.ZoomIn:
					ToPageViewer.ChangeScale(1.25);
					break;
				case PageOperationType.ZoomOut:
					ToPageViewer.ChangeScale(0.8);
					break;
				case PageOperationType.NextPage:
					ToPageViewer.TryNavigateForward();
					break;
				case PageOperationType.PreviousePage:
					ToPageViewer.TryNavigateBackward();
					break;
				// Any other PageOperationType throws ArgumentException back to whoever raised
				// OnPageOperationRequested.
				default:
					throw new ArgumentException("inkModel_OnPageOperationRequested: " + e.ToString());
			}
		}

		private void InkModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "CurrentEditingNoteType":
					OnCurrentEditingNoteTypeChanged();

					// In the Select tool an empty Select clears whatever was selected when the
					// note type changed.
					if (inkModel.OperationMode == OperationMode.Select)
					{
						Select(new StrokeCollection(), new List<UIElement>());
					}
					break;
				case "EraserSize":
					// The InkCanvas eraser cursor picks up a new EraserShape only at the next
					// EditingMode change, so the mode is switched to Ink and back to EraseByPoint
					// after UpdateEraserShape rebuilt the shape.
					if (inkModel.OperationMode == OperationMode.Eraser)
					{
						UpdateEraserShape();
						EditingMode = InkCanvasEditingMode.Ink;
						EditingMode = InkCanvasEditingMode.EraseByPoint;
					}
					break;
				case "IsShowPrivateNote":
					// InkCanvas.Select switches EditingMode to Select, so the mode is saved and
					// restored around clearing the selection.
					if (GetSelectedElements().Count != 0 || GetSelectedStrokes().Count != 0)
					{
						var editingMode = EditingMode;
						Select(new StrokeCollection(), new List<UIElement>());
						EditingMode = editingMode;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Installs DoEdit and DoSelect on the view model only from the canvas that fits the
		/// current type: IsShared false for Private, IsShared true for any other type. The other
		/// canvas leaves the callbacks as they were.
		/// </summary>
		private void OnCurrentEditingNoteTypeChanged()
		{
			if (inkModel.CurrentEditingNoteType == NoteType.Private)
			{
				if (!IsShared)
				{
					SetFunctionsCallFromViewModel();
				}
			}
			else
			{
				if (IsShared)
				{
					SetFunctionsCallFromViewModel();
				}
			}
		}

		private void SetFunctionsCallFromViewModel()
		{
			vm.DoEdit = DoEdit;
			vm.DoSelect = DoSelect;
		}

		private TOPageViewer toPageViewer;
		/// <summary>
		/// Finds the TOPageViewer ancestor on first use and caches it; a null result is not cached,
		/// so the search repeats until one is found.
		/// </summary>
		private TOPageViewer ToPageViewer
		{
			get
			{
				if (this.toPageViewer == null)
				{
					this.toPageViewer = ViewHelper.GetParent<TOPageViewer>(this).FirstOrDefault();
				}
				return this.toPageViewer;
			}
		}

		/// <summary>
		/// Reached through vm.DoEdit. Cut copies before deleting so the clipboard holds the items;
		/// the method returns true whatever editType is.
		/// </summary>
		protected bool DoEdit(InkCanvasItemEditType editType)
		{
			switch (editType)
			{
				case InkCanvasItemEditType.Cut:
					DoCopySelection();
					vm.DoDeleteSelectedItems();
					break;
				case InkCanvasItemEditType.Copy:
					DoCopySelection();
					break;
				case InkCanvasItemEditType.Paste:
					DoPaste();
					break;
			}
			return true;
		}

		private bool _IsDraging;
		/// <summary>
		/// Only a change of value does anything, so several up and leave handlers setting false one
		/// after another end a laser-pointer drag once through vm.OnDragEnd.
		/// </summary>
		public bool IsDraging
		{
			get { return _IsDraging; }
			set
			{
				if (_IsDraging != value)
				{
					_IsDraging = value;
					if (!value)
					{
						if (vm.InkModel.OperationMode == OperationMode.LaserPointer)
						{
							vm.OnDragEnd();
						}
					}
				}
			}
		}

		/// <summary>
		/// Screen position, DPI applied, of the last press in the Mouse tool; the move handlers
		/// compare against it to tell a click from a drag.
		/// </summary>
		private Point clickScreenPosition;
		/// <summary>
		/// A squared distance under 25 means closer than 5 units. Example: (0,0) and (3,3) give 18,
		/// close; (0,0) and (3,4) give 25, not close, so the move counts as a drag.
		/// </summary>
		private static bool AreCloseInDistance(Point position1, Point position2)
		{
			return (Math.Pow(position1.X - position2.X, 2) + Math.Pow(position1.Y - position2.Y, 2) < 25);
		}

		/// <summary>
		/// Called on each press. In the Mouse tool the press position is recorded first, even while
		/// a drag is running. A press that starts a drag in the LaserPointer tool starts the laser
		/// at the point shifted for the freeze pane.
		/// </summary>
		private void SetIsDraging(Point position)
		{
			if (vm.InkModel.OperationMode == OperationMode.Mouse)
			{
				clickScreenPosition = PointToScreenWithDpi(this, position);
			}

			if (IsDraging)
			{
				return;
			}
			IsDraging = true;
			if (vm.InkModel.OperationMode == OperationMode.LaserPointer)
			{
				Point newposition = ShiftFreezePanePosition(position);
				vm.OnDragStart(newposition);
			}
		}

		/// <summary>
		/// Moves the always-on laser adorner in the Pen, Mouse, Text and Eraser tools; other tools,
		/// LaserPointer included, leave it where it is.
		/// </summary>
		private void AlwaysShowLaserPointer(Point position)
		{
			Point newposition;
			switch (vm.InkModel.OperationMode)
			{
				case OperationMode.Pen:
				case OperationMode.Mouse:
				case OperationMode.Text:
				case OperationMode.Eraser:
					newposition = ShiftFreezePanePosition(position);
					vm.UpdateAdornerPosition(newposition);
					break;
			}
		}

		#region Eraser Shape

		/// <summary>
		/// Acts only in the Eraser tool. Dividing by Scale gives a smaller shape in canvas units as
		/// the page scale grows: EraserSize 40 by 40 at Scale 2 becomes 20 by 20. A zero or NaN
		/// scale returns early instead of producing an infinite or NaN size. A new shape is built
		/// only when the size or the shape type differs.
		/// </summary>
		private void UpdateEraserShape()
		{
			if (inkModel.OperationMode != OperationMode.Eraser)
			{
				return;
			}
			double scale = vm.Parent.Scale;
			if (scale == 0 || double.IsNaN(scale))
			{
				return;
			}
			double width = inkModel.EraserSize.Width / scale;
			double height = inkModel.EraserSize.Height / scale;
			if ((EraserShape.Height == height && EraserShape.Width == width) == false || !(EraserShape is RectangleStylusShape))
			{
				EraserShape = new RectangleStylusShape(width, height);
			}
		}

		#endregion

		#region OnPreviewMouseLeftButtonDown

		private void OutputLog(string message)
		{
		}

		/// <summary>
		/// Handles a click or tap in the Mouse or Text tool and tells whether it hit a note item.
		/// It returns false at once on a locked page, another tool, non-operable content or a drag.
		/// Then, in order: an unlinked stroke under the point is selected; a Control-click with an
		/// existing selection adds the item beneath the selection adorner; otherwise a clicked item
		/// control is selected and its text box focused. isTextItemClicked lets the caller skip
		/// creating a new text item.
		/// </summary>
		private bool IsNoteItemClickedOrTappedObject(object sourceObject, Point position, out bool isTextItemClicked, bool isMouseButtonUp = true)
		{
			bool isNoteItemClicked = false;
			isTextItemClicked = false;

			// check if page is locked state
			if (!inkModel.CanUpdateNotePageItems)
			{
				return false;
			}

			OutputLog("TOInkCanvas > CheckClickedOrTappedObject");
			if (inkModel.OperationMode != OperationMode.Mouse && inkModel.OperationMode != OperationMode.Text)
			{
				OutputLog("TOInkCanvas > CheckClickedOrTappedObject, not Mouse Tool selected");
				return isNoteItemClicked;
			}
			if (!inkModel.IsContentOperable)
			{
				OutputLog("TOInkCanvas > CheckClickedOrTappedObject, note is not IsContentOperable");
				return isNoteItemClicked;
			}
			if (isDragOrSwip)
			{
				OutputLog("TOInkCanvas > CheckClickedOrTappedObject, isDragOrSwipe");
				return isNoteItemClicked;
			}

			bool isStrokeClicked = false;
			// Strokes are skipped in the Text tool. Hit testing uses a 10-unit circle, and the
			// first unlinked stroke found is selected alone.
			if (Strokes.Count > 0 && inkModel.OperationMode != OperationMode.Text)
			{
				OutputLog("TOInkCanvas > CheckClickedOrTappedObject, check for strokes");
				foreach (Stroke item in Strokes)
				{
					// Strokes on this canvas are expected to be ToStroke; linked strokes are left
					// to link navigation in MouseOrStylusButtonUp.
					ToStroke toStroke = item as ToStroke;
					if (!toStroke.Action.HasLink && item.HitTest(position, 10))
					{
						StrokeCollection clickedStroke = new StrokeCollection();
						clickedStroke.Add(item);
						Select(clickedStroke);
						isStrokeClicked = true;
						isNoteItemClicked = true;
						break;
					}
				}
			}

			// The Control-click merge runs only on button up, since the preview down handler
			// passes false. This branch returns false, as no stroke was clicked on this path.
			if (isMouseButtonUp &&
				!isStrokeClicked &&
				(Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
				(vm.SelectedElements.Count > 0 || vm.SelectedStrokes.Count > 0))
			{
				//For Multiple Note Item selection with Control+Click
				var inputHitTest = InputHitTest(position);
				// When the selection adorner covers the point, its hit testing is switched off for
				// a second InputHitTest that finds the item underneath, and switched back on
				// afterwards even if the selection throws.
				if (inputHitTest is Adorner)
				{
					(inputHitTest as UIElement).IsHitTestVisible = false;
					try
					{
						var userContentControl = InputHitTest(position) as FrameworkElement;
						var clickedUserNodeItems = userContentControl.DataContext as NoteItem;

						if (userContentControl != null &&
								!vm.SelectedElements.Contains(clickedUserNodeItems)
								&& userContentControl.DataContext is NoteItem)
						{
							// Keeps items from the previous selection and adds the clicked one,
							// matched by Id; linked items are left out.
							var userItemControlsToSelect = new List<ContentControl>();
							foreach (var item in Children)
							{
								ContentControl ContentControlItem = item as ContentControl;

								var itemObj = (ContentControlItem.Content as NoteItem);
								if (!itemObj.Action.HasLink)
								{
									if (itemObj is NoteTextItem)
									{
										var p = (itemObj as NoteTextItem).Text;
									}

									//Check the selection is previously selected elements
									if (this.previousSelectedElements.Contains(itemObj))
									{
										userItemControlsToSelect.Add(ContentControlItem);
									}
									//Check this element user clicked is not null and 
									//the current content is the user clicked element's and 
									//The clicked element is not previously selected
									else if (itemObj.Id == clickedUserNodeItems.Id)
									{
										userItemControlsToSelect.Add(ContentControlItem);
									}
								}
							}
							// Strokes already selected stay selected alongside the new elements.
							Select(GetSelectedStrokes(), userItemControlsToSelect);
						}
					}
					catch (Exception ex)
					{
						App.logger.ErrorFormat("Multiple note item selection failed");
						App.logger.ErrorFormat(ex.Message);
						App.logger.ErrorFormat(ex.StackTrace);
					}
					(inputHitTest as UIElement).IsHitTestVisible = true;
				}
				return isNoteItemClicked;
			}

			// Plain click on an item control, reached only when no stroke was hit.
			if (sourceObject is ContentControl && !isStrokeClicked)
			{
				OutputLog("TOInkCanvas > CheckClickedOrTappedObject, image or text note item");

				List<ContentControl> list = new List<ContentControl>();

				var el = sourceObject as ContentControl;
				if (el != null)
				{
					if (el.Content is NoteTextItem)
					{
						isTextItemClicked = true;
						isNoteItemClicked = true;
					}

					var notItem = el.Content as NoteItem;
					// With the Text tool, clicking a selectable, unlinked text item switches to
					// the Mouse tool and selects it; the Mouse tool selects any selectable,
					// unlinked item. An item that is not selectable or has a link leaves the list
					// empty.
					if (inkModel.OperationMode == OperationMode.Text &&
						 isTextItemClicked && notItem.IsSelectable && !notItem.Action.HasLink)
					{
						// Text tool & click text
						inkModel.OperationMode = OperationMode.Mouse;
						list.Add(el);
					}
					else if (inkModel.OperationMode != OperationMode.Text && notItem.IsSelectable && !notItem.Action.HasLink)
					{
						// Mouse tool & click text or not text
						isNoteItemClicked = true;
						list.Add(el);
					}

					// Keyboard focus moves to the text box later through the dispatcher, after
					// this selection has been applied.
					Select(list);

					// Focus on text box
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var ni = el.Content as NoteItem;
						var te = el.Content as NoteTextItem;
						if (!ni.Action.HasLink && te != null)
						{
							TextBox text = GetTextBox(te);
							if (text != null)
								if (text.Focusable == true)
									Keyboard.Focus(text);
						}
					}));
				}
			}
			return isNoteItemClicked;
		}

		/// <summary>
		/// Press handling order: stop the always-on laser, refresh the selection when the press
		/// lands on the selection adorner over an item, note mouse versus stylus for the Pen tool,
		/// start drag state, let InkCanvas process the press, then report a stroke or erase start.
		/// Exceptions are logged rather than passed back to the input system.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			try
			{
				OutputLog("TOInkCanvas > OnPreviewMouseLeftButtonDown");
				StopLaserPointerDisplay();
				Point eventPosition = e.GetPosition(this);
				bool _;
				if (e.OriginalSource != null && e.OriginalSource is Adorner &&
					IsNoteItemClickedOrTappedObject(e.Source, eventPosition, out _, false))
				{
					OutputLog("TOInkCanvas > OnPreviewMouseLeftButtonDown, SelectionAdornerWasClicked");
					UpdateSelectionLocation();
				}

				bool isInputFromTouch = (e.StylusDevice is StylusDevice stylusDevice && stylusDevice.TabletDevice.Type == TabletDeviceType.Touch);

				switch (inkModel.OperationMode)
				{
					case OperationMode.Pen:
						// StylusDevice is null for real mouse input, so this records whether the
						// pen stroke comes from a mouse.
						inkModel.IsInputFromMouse = e.StylusDevice == null;
						break;
					case OperationMode.Select:
						UpdateSelectionLocation();
						break;
					case OperationMode.Mouse:

						break;
					case OperationMode.Eraser:

						break;
				}

				SetIsDraging(eventPosition);

				base.OnPreviewMouseLeftButtonDown(e);

				MouseOrTouchDown();
			}
			catch (Exception exception)
			{
				logger.Error(exception);
			}
		}

		#endregion

		/// <summary>
		/// Smallest move, in screen pixels on either axis, between stylus points that the eraser
		/// lets through in OnPreviewStylusMove.
		/// </summary>
		private int eraserTouchMoveThresholdSize = 20;
		/// <summary>
		/// Name of the toolbar sub-menu popup checked by OnPreviewLostKeyboardFocus and
		/// ForwardedPreviewMouseDown.
		/// </summary>
		private string DockToolbarSubMenuPopupName = "dockToolbarSubMenuButtonPopup";
		/// <summary>
		/// Touch press: the Pen tool records non-mouse input. Unlike the mouse path, the base
		/// handler runs before drag state is set.
		/// </summary>
		protected override void OnPreviewTouchDown(TouchEventArgs e)
		{
			try
			{
				OutputLog("TOInkCanvas > OnPreviewTouchDown");
				StopLaserPointerDisplay();
				base.OnPreviewTouchDown(e);
				Point eventPosition = e.GetTouchPoint(this).Position;

				switch (inkModel.OperationMode)
				{
					case OperationMode.Pen:
						inkModel.IsInputFromMouse = false;
						break;
					case OperationMode.Mouse:
						break;
					case OperationMode.LaserPointer:
						break;
					case OperationMode.Select:
						break;
					case OperationMode.Eraser:
						break;
				}

				SetIsDraging(eventPosition);

				MouseOrTouchDown();
			}
			catch (Exception exception)
			{
				logger.Error(exception);
			}
		}

		/// <summary>
		/// Rect.Empty resets the model's eraser size; any other rectangle sets it to the
		/// rectangle's width and height.
		/// </summary>
		private void SetEraserSize(Rect rect)
		{
			if (rect == Rect.Empty)
			{
				inkModel.ResetEraserSize();
			}
			else
			{
				inkModel.EraserSize = new Size(rect.Width, rect.Height);
			}
		}

		/// <summary>
		/// Switching EditingMode to None and back interrupts the stroke or edit in progress while
		/// leaving the tool unchanged.
		/// </summary>
		private void CancelCurrentEdit()
		{
			var editingMode = EditingMode;
			EditingMode = InkCanvasEditingMode.None;
			EditingMode = editingMode;
		}

		protected override void OnPreviewTouchMove(TouchEventArgs e)
		{
			OutputLog("TOInkCanvas > OnPreviewTouchMove touchid =" + e.TouchDevice.Id);
			base.OnPreviewTouchMove(e);
		}

		protected override void OnPreviewTouchUp(TouchEventArgs e)
		{
			OutputLog("TOInkCanvas > OnPreviewTouchUp ");
			base.OnPreviewTouchUp(e);
		}

		protected override void OnTouchUp(TouchEventArgs e)
		{
			OutputLog("TOInkCanvas > OnTouchUp ");
			base.OnTouchUp(e);
		}
		#region OnMouseLeftButtonDown
		/// <summary>
		/// Presses arriving before Loaded are ignored, when the view model may not be attached;
		/// otherwise drag state starts as in the preview handler.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			OutputLog("TOInkCanvas > OnMouseLeftButtonDown");
			base.OnMouseLeftButtonDown(e);
			if (IsLoaded == false)
			{
				logger.Warn("TOInkCanvas OnMouseLeftButtonDown before loaded.");
				return;
			}
			Point eventPosition = e.GetPosition(this);
			SetIsDraging(eventPosition);
		}
		#endregion

		/// <summary>
		/// The click is classified first, so a Text tool click on empty space creates a text item
		/// only when no text item was hit; erasing is then closed and recorded before
		/// MouseOrStylusButtonUp clears drag state and follows links. During a pinch zoom the click
		/// is not classified.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			OutputLog("TOInkCanvas > OnMouseLeftButtonUp");
			base.OnMouseLeftButtonUp(e);
			bool isTextItemClicked = false;

			Point eventPosition = e.GetPosition(this);
			if (!ToPageViewer.IsPinchZoom)
				IsNoteItemClickedOrTappedObject(e.Source, eventPosition, out isTextItemClicked);

			// create new text tool when text tool is selected & clicked in an empty space
			if (vm.InkModel.OperationMode == OperationMode.Text && !(isTextItemClicked))
				AddTextItem(eventPosition);

			EndErasing();

			MouseOrStylusButtonUp(eventPosition);

			if (vm.InkModel.IsAlwaysShowLaser && !IsDraging && vm.InkModel.CanLaserPointer)
			{
				AlwaysShowLaserPointer(eventPosition);
			}
		}

		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			OutputLog("TOInkCanvas > OnPreviewMouseLeftButtonUp ");
			base.OnPreviewMouseLeftButtonUp(e);
		}

		/// <summary>
		/// Detects drags in the Mouse tool, shows the hand cursor over linked strokes unless
		/// cursors are hidden, then moves the laser adorner when laser pointing is allowed.
		/// </summary>
		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			OutputLog("TOInkCanvas > OnPreviewMouseMove");
			base.OnPreviewMouseMove(e);
			Point eventPosition = e.GetPosition(this);
			if (vm.InkModel.OperationMode == OperationMode.Mouse)
			{
				if (IsDraging && !AreCloseInDistance(PointToScreenWithDpi(this, eventPosition), clickScreenPosition))
				{
					// It's not clicked, it's dragged or swiped
					isDragOrSwip = true;
				}
			}

			if (!inkModel.Repository.LocalConfig.IsHideCursor &&
				vm.InkModel.OperationMode == OperationMode.Mouse)
			{
				if (HitTestObject(eventPosition))
				{
					SetLinkCursor();
				}
				else
				{
					SetInkCanvasDefaultCursor();
				}
			}

			if (!vm.InkModel.CanLaserPointer)
			{
				return;
			}

			// The always-on laser follows the pointer only between drags; in the LaserPointer tool
			// it follows while the point is on the page, and leaving the page ends the drag
			// through IsOutOfInCanvas.
			if (vm.InkModel.IsAlwaysShowLaser && !IsDraging)
			{
				AlwaysShowLaserPointer(eventPosition);
			}
			else if (vm.InkModel.OperationMode == OperationMode.LaserPointer &&
				IsOutOfInCanvas(eventPosition) == false)
			{
				Point newposition = ShiftFreezePanePosition(eventPosition);
				vm.UpdateAdornerPosition(newposition);
			}
		}

		/// <summary>
		/// True once a second stylus has cancelled the current pen stroke, so a stroke is cancelled
		/// once; reset on stylus button up and stylus leave.
		/// </summary>
		private bool isCancledStrokeDone = false;
		/// <summary>
		/// Screen point of the last stylus move let through in the Eraser tool, or null at the
		/// start of each contact.
		/// </summary>
		private Point? lastEraserHandledStylusMovePoint = null;
		/// <summary>
		/// In the Pen tool, movement from a device other than inputDeviceId cancels the stroke
		/// being drawn. In the Eraser tool, other devices are swallowed and the owning device's
		/// moves are thinned out.
		/// </summary>
		protected override void OnPreviewStylusMove(StylusEventArgs e)
		{
			try
			{
				OutputLog("TOInkCanvas > OnPreviewStylusMove DeviceId =" + e.StylusDevice.Id);
				base.OnPreviewStylusMove(e);
				Point eventPosition = e.GetPosition(this);

				if (vm.InkModel.OperationMode == OperationMode.Mouse)
				{
					if (IsDraging && !AreCloseInDistance(PointToScreenWithDpi(this, eventPosition), clickScreenPosition))
					{
						// It's not clicked, it's dragged or swiped
						isDragOrSwip = true;
					}
				}

				switch (inkModel.OperationMode)
				{
					case OperationMode.Pen:
						if (inputDeviceId.HasValue)
						{
							if (e.StylusDevice.Id != inputDeviceId && !isCancledStrokeDone)
							{
								OutputLog("TOInkCanvas > OnPreviewStylusMove CancledStrokeDone");
								isCancledStrokeDone = true;
								CancelCurrentEdit();
							}
						}
						break;
					case OperationMode.Eraser:
						if (inputDeviceId.HasValue)
						{
							if (e.StylusDevice.Id != inputDeviceId)
							{
								e.Handled = true;
								//Pointを返さない
								OutputLog("TOInkCanvas > OnPreviewStylusMove e.Handled = true");
								return;
							}
						}
						// A move passes only when it is 20 or more screen pixels from the last
						// passed point on either axis. Example: after (100, 100), a move to (115,
						// 110) is marked handled and dropped, while (125, 100) passes and becomes
						// the new reference.
						Point pointToScreen = PointToScreenWithoutDpi(this, eventPosition);
						if (lastEraserHandledStylusMovePoint == null ||
							Math.Abs(lastEraserHandledStylusMovePoint.Value.X - pointToScreen.X) >= eraserTouchMoveThresholdSize ||
							Math.Abs(lastEraserHandledStylusMovePoint.Value.Y - pointToScreen.Y) >= eraserTouchMoveThresholdSize)
						{
							lastEraserHandledStylusMovePoint = pointToScreen;
							OutputLog("TOInkCanvas > OnPreviewStylusMove pointToScreen = " + pointToScreen.ToString());
						}
						else
						{
							e.Handled = true;
							OutputLog("TOInkCanvas > OnPreviewStylusMove mabiki pointToScreen = " + pointToScreen.ToString());
						}

						break;
					case OperationMode.Mouse:

						break;
				}
			}
			catch (System.Exception exception)
			{
				logger.Error(exception);
			}
		}

		/// <summary>
		/// Clears per-contact state; the owning device also releases inputDeviceId and the area
		/// eraser size before the shared release logic runs.
		/// </summary>
		protected override void OnPreviewStylusButtonUp(StylusButtonEventArgs e)
		{
			OutputLog("TOInkCanvas > OnPreviewStylusButtonUp deviceId = " + e.StylusDevice.Id);
			base.OnPreviewStylusButtonUp(e);
			isCancledStrokeDone = false;
			lastEraserHandledStylusMovePoint = null;
			if (e.StylusDevice.Id == inputDeviceId)
			{
				OutputLog("TOInkCanvas > OnPreviewStylusButtonUp e.StylusDevice.Id == inputDeviceId ");
				inputDeviceId = null;
				inkModel.AreaEraserSize = null;
			}
			Point eventPosition = e.GetPosition(this);
			MouseOrStylusButtonUp(eventPosition);
		}

		/// <summary>
		/// Leaving the canvas ends erasing and drag state like a release, but with isMoseLeave set
		/// so no link is followed; the always-on laser is stopped.
		/// </summary>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			OutputLog("TOInkCanvas > OnMouseLeave ");
			base.OnMouseLeave(e);
			EndErasing();
			Point eventPosition = e.GetPosition(this);
			MouseOrStylusButtonUp(eventPosition, true);

			if (inkModel.IsAlwaysShowLaser)
			{
				vm.StopLaserPointer();
			}
		}

		/// <summary>
		/// True when the point lies outside the page content; as a side effect it ends any drag,
		/// which in the LaserPointer tool also ends the laser drag.
		/// </summary>
		private bool IsOutOfInCanvas(Point position)
		{
			bool bOut = position.X < 0 ||
				position.X > vm.Parent.Background.ContentWidth ||
				position.Y < 0 ||
				position.Y > vm.Parent.Background.ContentHeight;
			if (bOut)
			{
				IsDraging = false;
			}
			return bOut;
		}

		#region Erase strokes
		/// <summary>
		/// True from the first OnStrokeErasing of an erase pass until EndErasing.
		/// </summary>
		private bool isStrokeErasing = false;
		/// <summary>
		/// The first erase callback of a pass snapshots all strokes. Each erased stroke is marked
		/// IsUpdatedByEraser, and one not marked before and not in the snapshot is cloned into it,
		/// keeping its earlier form.
		/// </summary>
		protected override void OnStrokeErasing(InkCanvasStrokeErasingEventArgs e)
		{
			if (!isStrokeErasing)
			{
				isStrokeErasing = true;
				beforeErasingStrokes = Strokes.Clone();
			}
			if (!(e.Stroke as ToStroke).IsUpdatedByEraser && !beforeErasingStrokes.Contains(e.Stroke as ToStroke))
			{
				beforeErasingStrokes.Add(e.Stroke.Clone());
			}
			(e.Stroke as ToStroke).IsUpdatedByEraser = true;
			base.OnStrokeErasing(e);
		}

		/// <summary>
		/// Closes an erase pass once, building the added and removed stroke changes and handing
		/// them to the view model; with no pass in progress it does nothing.
		/// </summary>
		private void EndErasing()
		{
			if (isStrokeErasing == false)
				return;

			isStrokeErasing = false;
			StrokesErasedChanges strokesErasedChanges = CollectStrokesErasedChanges();
			vm.OnEraseEnded(strokesErasedChanges);
		}

		/// <summary>
		/// Each stroke marked by the eraser is unmarked and listed as added under its index in the
		/// page's note items; each snapshot stroke whose Id no longer appears among the current
		/// strokes is listed as removed. Ids are compared because the snapshot holds clones.
		/// </summary>
		private StrokesErasedChanges CollectStrokesErasedChanges()
		{
			var changes = new StrokesErasedChanges();
			foreach (var s in Strokes.Where(s => (s as ToStroke).IsUpdatedByEraser))
			{
				(s as ToStroke).IsUpdatedByEraser = false;
				changes.Added.Add(vm.NotePage.NoteItems.IndexOf(s), s as ToStroke);
			}
			var removedStrokes = beforeErasingStrokes.Where(s => Strokes.All(a => (a as ToStroke).Id != (s as ToStroke).Id));
			if (removedStrokes != null)
				foreach (var rs in removedStrokes)
				{
					changes.Removed.Add((rs as ToStroke).Id);
				}
			beforeErasingStrokes.Clear();
			return changes;
		}
		#endregion Erase strokes

		/// <summary>
		/// Focus handlers are removed here and re-added by OnSelectionChanged only when something
		/// ends up selected. Elements whose NoteItem is not selectable are filtered out of the
		/// pending selection; an empty pending selection turns off hit testing on all text boxes.
		/// </summary>
		protected override void OnSelectionChanging(InkCanvasSelectionChangingEventArgs e)
		{
			GotFocus -= TOInkCanvas_GotFocus;
			LostFocus -= TOInkCanvas_LostFocus;
			base.OnSelectionChanging(e);
			ReadOnlyCollection<UIElement> itemsToSelect = e.GetSelectedElements();
			if (itemsToSelect.Count > 0)
			{
				var filteredItems = itemsToSelect.Where(item => ((item as ContentControl).Content as NoteItem).IsSelectable).ToList();
				e.SetSelectedElements(filteredItems);
			}
			else
			{
				ResetIsHitTestVisibleForTextBox();
			}
		}

		/// <summary>
		/// Screen rectangle of the page viewport without DPI scaling, or Rect.Empty when it cannot
		/// be found. It climbs at most three UserControl ancestors looking for one named
		/// ContentViewXaml; if the third does not match it is used anyway, and a missing ancestor
		/// at any step gives Rect.Empty. Inside it the ContentControl named ContentViewMain
		/// supplies the corners.
		/// </summary>
		private Rect GetViewPortRectToScreen()
		{
			UserControl TOImageNotePage = null;
			Rect rectViewPort = Rect.Empty;
			int tryCount = 0;
			while (true)
			{
				tryCount++;
				if (TOImageNotePage == null)
				{
					TOImageNotePage = ViewHelper.GetParent<UserControl>(this).FirstOrDefault();
				}
				else
				{
					TOImageNotePage = ViewHelper.GetParent<UserControl>(TOImageNotePage).FirstOrDefault();
				}
				if (TOImageNotePage != null && TOImageNotePage.Name.Equals(ContentViewXaml))
				{
					break;
				}
				if (TOImageNotePage != null && tryCount < 3)
				{
					continue;
				}
				break;
			}
			if (TOImageNotePage != null)
			{
				List<ContentControl> list = ViewHelper.FindVisualChildren<ContentControl>(TOImageNotePage).ToList();
				if (list == null)
				{
					return rectViewPort;
				}
				if (list.Count == 0)
				{
					return rectViewPort;
				}
				ContentControl ContentControl = list.FirstOrDefault(child => child.Name.Equals(ContentViewContentControl));

				if (ContentControl != null)
				{
					Point positionOrigin = ContentControl.TranslatePoint(new Point(0, 0), TOImageNotePage);
					Point positionBottomRight = ContentControl.TranslatePoint(new Point(ContentControl.ActualWidth, ContentControl.ActualHeight), TOImageNotePage);
					Point screenPosition = ContentControl.PointToScreenWithoutDpi(positionOrigin);
					Point screenPositionBottomRight = ContentControl.PointToScreenWithoutDpi(positionBottomRight);
					rectViewPort = new Rect(screenPosition, screenPositionBottomRight);
				}
			}
			return rectViewPort;
		}

		/// <summary>
		/// Marks whether this canvas's view is the selected one in a split view; defaults to true.
		/// </summary>
		public static readonly DependencyProperty IsSelectedViewProperty;
		public bool IsSelectedView
		{
			get { return (bool)GetValue(IsSelectedViewProperty); }
			set { SetValue(IsSelectedViewProperty, value); }
		}
		private static void OnIsSelectedViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var inkCanvasItem = d as TOInkCanvas;
			bool isSelectedView = (bool)e.NewValue;

			inkCanvasItem.OnIsSelectedViewChanged(isSelectedView);
		}
		/// <summary>
		/// Becoming the selected view resets text boxes of unselected text items when both sides
		/// show the same page; losing selection does nothing.
		/// </summary>
		private async void OnIsSelectedViewChanged(bool isSelectedView)
		{
			if (!isSelectedView)
				return;

			SamePageViewedResetTextBox();
		}

		/// <summary>
		/// Runs after InkCanvas changes the selection. It copies the selection to the view model,
		/// reports the selection and viewport screen rectangles with the DPI factor, focuses a lone
		/// selected text box, hooks window moves and focus events while something is selected, and
		/// on Control-click merges the earlier selection back in.
		/// </summary>
		protected override void OnSelectionChanged(EventArgs e)
		{
			StrokeCollection selectedStrokes = new StrokeCollection();

			// The earlier selection is captured before base.OnSelectionChanged so the
			// Control-click merge below can restore it.
			if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				selectedStrokes = vm.SelectedStrokes;
				previousSelectedElements = new List<NoteItem>(vm.SelectedElements);
			}

			base.OnSelectionChanged(e);
			vm.SelectedStrokes = GetSelectedStrokes();

			vm.SelectedElements.Clear();

			// Rebuilt from the selected controls each time; any selected element clears IsTyping.
			foreach (var item in GetSelectedElements().Select(item => (item as ContentControl).Content as NoteItem).ToList())
			{
				vm.SelectedElements.Add(item);
				inkModel.IsTyping = false;
			}
			Rect rectViewPortToScreen = GetViewPortRectToScreen();

			Rect selectionBound = GetSelectionBounds();
			Point screenPosition = PointToScreenWithoutDpi(this, selectionBound.Location);
			Point screenPositionBottomRight = PointToScreenWithoutDpi(this, selectionBound.BottomRight);

			Rect rectSelectionToScreen = new Rect(screenPosition, screenPositionBottomRight);

			PresentationSource source = PresentationSource.FromVisual(this);
			if (source != null)
			{
				// M11 of TransformToDevice is the horizontal DPI factor: 1.0 at 96 DPI, 1.5 at 144
				// DPI.
				double dpiX = source.CompositionTarget.TransformToDevice.M11;
				vm.UpdateInkCanvasSelectedType(false, rectSelectionToScreen, rectViewPortToScreen, dpiX);
			}

			// A text-only selection takes tool properties from its first text item; a single text
			// item also gets keyboard focus and a TextChanged handler that keeps the selection
			// rectangle current while typing.
			if (vm.InkModel.InkCanvasSelectedType == InkCanvasSelectedType.TextOnly)
			{
				NoteTextItem noteTextItem = vm.SelectedElements[0] as NoteTextItem;
				vm.InkModel.SetPropertiesFromSeletedText(noteTextItem);
				if (vm.SelectedElements.Count == 1)
				{
					TextBox textBox = GetTextBox(noteTextItem);
					if (textBox != null)
					{
						if (textBox.Focusable == true)
						{
							textBox.IsHitTestVisible = true;
							Keyboard.Focus(textBox);
							textBox.TextChanged += NoteTextBox_TextChanged;
						}
					}
				}
			}

			if (vm.SelectedElements.Count > 0 || vm.SelectedStrokes.Count > 0)
			{
				// add window event
				if (currentWindow == null)
				{
					currentWindow = ViewHelper.GetParent<Window>(this).FirstOrDefault();
				}
				// Removed before adding so repeated selection changes keep one LocationChanged
				// subscription.
				currentWindow.LocationChanged -= CurrentWindow_LocationChanged;
				currentWindow.LocationChanged += CurrentWindow_LocationChanged;
				GotFocus += TOInkCanvas_GotFocus;
				LostFocus += TOInkCanvas_LostFocus;

				// Selected strokes need the canvas itself focused, because OnPreviewKeyDown acts
				// on copy, cut and delete keys only when IsFocused.
				if (vm.SelectedStrokes.Count > 0 && !IsFocused)
				{
					Focus();
				}
			}
			else if (currentWindow != null)
			{
				// remove window event
				currentWindow.LocationChanged -= CurrentWindow_LocationChanged;
				currentWindow = null;
			}

			// Unselected text boxes scroll back to the top, and an empty selection in the Mouse
			// tool returns EditingMode to None.
			AdjustUnSelectedTexBox();
			ResetEditingModeInMouseTool();

			try
			{
				// Control-click merge: unlinked strokes selected before the change are added to
				// the current ones, and controls of unlinked items that were selected before or
				// are selected now are selected together. previousSelectedElements then holds the
				// merged result for the next Control-click.
				if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
					(vm.SelectedElements.Count > 0 || vm.SelectedStrokes.Count > 0))
				{
					//For Multiple Note Item selection with Control+Click
					var currentsSelectedStrokes = GetSelectedStrokes();
					var currentSelectedElements = GetSelectedElements();

					foreach (var selectedStroke in selectedStrokes)
					{
						if (!(selectedStroke as ToStroke).Action.HasLink && !currentsSelectedStrokes.Contains(selectedStroke))
						{
							currentsSelectedStrokes.Add(selectedStroke);
						}
					}

					var userItemControlsToSelect = new List<ContentControl>();
					foreach (var item in Children)
					{
						ContentControl ContentControlItem = item as ContentControl;

						var itemObj = (ContentControlItem.Content as NoteItem);
						if (!itemObj.Action.HasLink)
						{
							//Check the selection is previously selected elements
							if (this.previousSelectedElements.Contains(itemObj))
							{
								userItemControlsToSelect.Add(ContentControlItem);
							}
							//Check the current selection by ink canvas select container
							else if (currentSelectedElements.Contains(item as UIElement))
							{
								userItemControlsToSelect.Add(ContentControlItem);
							}
						}
					}
					Select(currentsSelectedStrokes, userItemControlsToSelect);
					//Whatever the selection it is less than previous or greater, reflect the current selection to this private context property
					this.previousSelectedElements = new List<NoteItem>(vm.SelectedElements);
				}
			}
			catch (Exception ex)
			{
				App.logger.ErrorFormat("Failed to select multiple note items");
				App.logger.ErrorFormat(ex.Message);
				App.logger.ErrorFormat(ex.StackTrace);
			}
		}
		private void CurrentWindow_LocationChanged(object sender, EventArgs e)
		{
			ScreenPositionChanged();
		}

		/// <summary>
		/// Reports the selection's screen rectangle, the viewport and the DPI factor to the view
		/// model. Nothing is reported when the selection lies outside the viewport or the canvas
		/// has no presentation source; failures are logged.
		/// </summary>
		private void UpdateSelectionLocation()
		{
			Rect rectViewPortToScreen = GetViewPortRectToScreen();
			Rect selectionBound = GetSelectionBounds();

			Point screenPosition = PointToScreenWithoutDpi(this, selectionBound.Location);
			Point screenPositionBottomRight = PointToScreenWithoutDpi(this, selectionBound.BottomRight);
			Rect rectSelectionToScreen = new Rect(screenPosition, screenPositionBottomRight);

			if (!rectViewPortToScreen.IntersectsWith(rectSelectionToScreen))
			{
				App.logger.Debug("TOInkCanvas, UpdateSelectionLocation not within the viewport");
				return;
			}

			try
			{
				PresentationSource source = PresentationSource.FromVisual(this);
				if (source == null)
				{
					logger.WarnFormat("UpdateSelectionLocation Failed to get DPI of the visual not rendered");
					return;
				}

				double dpiX = source.CompositionTarget.TransformToDevice.M11;
				vm.UpdateInkCanvasSelectedType(false, rectSelectionToScreen, rectViewPortToScreen, dpiX);
			}
			catch (Exception ex)
			{
				logger.WarnFormat("UpdateSelectionLocation Failed to get DPI of the visual not rendered \r\n {0}", ex.Message);
				logger.ErrorFormat(ex.StackTrace);
			}
		}

		/// <summary>
		/// Each moving frame is clamped so a dragged selection stays 5 units inside the page.
		/// </summary>
		protected override void OnSelectionMoving(InkCanvasSelectionEditingEventArgs e)
		{
			base.OnSelectionMoving(e);
			e.NewRectangle = GetCheckedSelectionMovingRectangle(e.NewRectangle);
		}
		protected override void OnSelectionMoved(EventArgs e)
		{
			base.OnSelectionMoved(e);
			vm.OnSelectionMoved();
			UpdateSelectionLocation();
		}

		/// <summary>
		/// Sets per tool the inverted mode used by the stylus's eraser end, the cursor and the
		/// eraser shape. Tools without a case get the default cursor, take focus, and any image
		/// drag in progress is ended.
		/// </summary>
		protected override void OnEditingModeChanged(RoutedEventArgs e)
		{
			OutputLog("TOInkCanvas > OnEditingModeChanged");
			base.OnEditingModeChanged(e);

			ResetIsHitTestVisibleForTextBox();
			switch (inkModel.OperationMode)
			{
				case OperationMode.Eraser:
					// In the Eraser and Pen tools the inverted end erases by point; Select and
					// other tools turn it off.
					EditingModeInverted = InkCanvasEditingMode.EraseByPoint;
					UpdateEraserShape();
					SetEraserCursor();
					break;
				case OperationMode.Pen:
					SetInkCursor();
					EditingModeInverted = InkCanvasEditingMode.EraseByPoint;
					EraserShape = new EllipseStylusShape(30, 30); // dummy size
					break;
				case OperationMode.Select:
					SetSelectionCursor();
					EditingModeInverted = InkCanvasEditingMode.None;
					break;
				default:
					SetInkCanvasDefaultCursor();
					Focus();
					EditingModeInverted = InkCanvasEditingMode.None;
					ForceReleaseMouseCapture();
					break;
			}
		}

		/// <summary>
		/// UseCustomCursor true makes InkCanvas show Cursor instead of its own editing-mode cursor,
		/// which hiding needs; otherwise the default arrow is left to InkCanvas.
		/// </summary>
		private void SetInkCanvasDefaultCursor()
		{
			if (inkModel.Repository.LocalConfig.IsHideCursor)
			{
				UseCustomCursor = true;
				Cursor = Cursors.None;
			}
			else
			{
				UseCustomCursor = false;
				Cursor = Cursors.Arrow;
			}
		}
		private void SetLinkCursor()
		{
			UseCustomCursor = true;
			Cursor = inkModel.Repository.LocalConfig.IsHideCursor ? Cursors.None : Cursors.Hand;
		}
		private void SetEraserCursor()
		{
			UseCustomCursor = true;
			Cursor = inkModel.Repository.LocalConfig.IsHideCursor ? Cursors.None : Cursors.Arrow;
		}
		private void SetInkCursor()
		{
			UseCustomCursor = true;
			Cursor = inkModel.Repository.LocalConfig.IsHideCursor ? Cursors.None : Cursors.Arrow;
		}
		private void SetSelectionCursor()
		{
			UseCustomCursor = false;
			Cursor = inkModel.Repository.LocalConfig.IsHideCursor ? Cursors.None : Cursors.Arrow;
		}

		/// <summary>
		/// Keeps a moved rectangle 5 units inside the page, changing position only. Example: page
		/// 1000 wide, rectangle 100 wide, so maxLeft is 995 - 100 = 895; X 950 becomes 895 and X 2
		/// becomes 5. A rectangle wider than the page gets maxLeft below 5; then X under 5 goes to
		/// 5 and larger X goes to maxLeft.
		/// </summary>
		private Rect GetCheckedSelectionMovingRectangle(Rect newRectangle)
		{
			const double spacing = 5;

			double contentsWidth = vm.Parent.Background.ContentWidth - spacing;
			double contentsHeight = vm.Parent.Background.ContentHeight - spacing;
			double minLeft = spacing;
			double minTop = spacing;
			double maxLeft = contentsWidth - newRectangle.Width;
			double maxTop = contentsHeight - newRectangle.Height;

			double checkedLeft = newRectangle.X;
			if (newRectangle.X < minLeft)
			{
				checkedLeft = minLeft;
			}
			else if (newRectangle.X > maxLeft)
			{
				checkedLeft = maxLeft;
			}

			double checkedTop = newRectangle.Y;
			if (newRectangle.Y < minTop)
			{
				checkedTop = minTop;
			}
			else if (newRectangle.Y > maxTop)
			{
				checkedTop = maxTop;
			}

			return new Rect(checkedLeft, checkedTop, newRectangle.Width, newRectangle.Height);
		}

		#region OnSelectionResizing

		protected override void OnSelectionResizing(InkCanvasSelectionEditingEventArgs e)
		{
			base.OnSelectionResizing(e);
			e.NewRectangle = GetCheckedSelectionResizingRectangle(e.NewRectangle);
		}
		#endregion

		/// <summary>
		/// Text controls return to automatic height and images regain their aspect ratio before the
		/// view model is told, so it sees the corrected sizes.
		/// </summary>
		protected override void OnSelectionResized(EventArgs e)
		{
			base.OnSelectionResized(e);
			ResetTexBoxHeightAutoSize();
			RestImageSize();
			vm.OnSelectionResized();

			UpdateSelectionLocation();
		}

		/// <summary>
		/// A stroke lying wholly inside the page, HitTest at 100 percent, is passed on as drawn;
		/// otherwise it is replaced by its pieces clipped to the page and those are passed on.
		/// Editing is reported as ended either way.
		/// </summary>
		protected override void OnStrokeCollected(InkCanvasStrokeCollectedEventArgs e)
		{
			OutputLog("TOInkCanvas > OnStrokeCollected");
			base.OnStrokeCollected(e);
			Rect viewPortArea = new Rect(0, 0, vm.Width, vm.Height);
			if (e.Stroke.HitTest(viewPortArea, 100))
			{
				vm.OnStrokeCollected(e.Stroke);
			}
			else
			{
				StrokeCollection newStorke = e.Stroke.GetClipResult(viewPortArea);
				Strokes.Replace(e.Stroke, newStorke);
				vm.OnStrokeCollected(newStorke);
			}
			OnDrawStrokeEnded();
		}
		/// <summary>
		/// Restores each selected image's aspect ratio by shrinking one side. Example with Aspect
		/// 1.5: 300 by 100 has ratio 3, too wide, so Width becomes 150; 100 by 100 has ratio 1, so
		/// Height becomes about 66.7.
		/// </summary>
		private void RestImageSize()
		{
			foreach (UIElement item in GetSelectedElements().Where(item => (item as ContentControl).Content is NoteImageItem).ToList())
			{
				NoteImageItem noteImageItem = (item as ContentControl).Content as NoteImageItem;
				if (noteImageItem.Width / noteImageItem.Height > noteImageItem.Aspect)
				{
					noteImageItem.Width = noteImageItem.Height * noteImageItem.Aspect;
				}
				else
				{
					noteImageItem.Height = noteImageItem.Width / noteImageItem.Aspect;
				}
			}
		}

		/// <summary>
		/// A NaN height lets a resized text control size to its content again.
		/// </summary>
		private void ResetTexBoxHeightAutoSize()
		{
			foreach (UIElement item in GetSelectedElements().Where(item => (item as ContentControl).Content is NoteTextItem).ToList())
			{
				(item as ContentControl).Height = double.NaN;
			}
		}

		/// <summary>
		/// Scrolls every unselected text item's text box back to the top.
		/// </summary>
		private void AdjustUnSelectedTexBox()
		{
			List<ContentControl> list = new List<ContentControl>();

			foreach (var item in Children)
			{
				if ((item as ContentControl).Content is NoteTextItem)
				{
					list.Add(item as ContentControl);
				}
			}

			foreach (var item in GetSelectedElements().Where(i => (i as ContentControl).Content is NoteTextItem))
			{
				list.Remove(item as ContentControl);
			}

			foreach (var item in list)
			{
				TextBox tb = item.FindVisualChildren<TextBox>().FirstOrDefault();
				if (tb != null)
				{
					tb.ScrollToVerticalOffset(0);
				}
			}
		}

		/// <summary>
		/// Finds a text item's text box by matching Id among the children; null when none matches.
		/// </summary>
		private TextBox GetTextBox(NoteTextItem noteTextItem)
		{
			foreach (var item in Children)
			{
				if ((item as ContentControl).Content is NoteTextItem
					 && ((item as ContentControl).Content as NoteTextItem).Id == noteTextItem.Id)
				{
					return (item as ContentControl).FindVisualChildren<TextBox>().FirstOrDefault();
				}
			}
			return null;
		}

		/// <summary>
		/// Clamps a resize rectangle inside the page with a 5-unit margin and a 5-unit minimum
		/// size. Example: page 1000 by 800, rectangle at (-10, 20) sized 300 by 100. X is first
		/// raised to 0, then to 5 with the width cut by 5 to 295; 295 fits in 995 - 5 = 990, so the
		/// result is (5, 20, 295, 100).
		/// </summary>
		private Rect GetCheckedSelectionResizingRectangle(Rect newRectangle)
		{
			double contentsWidth = vm.Parent.Background.ContentWidth - 5;
			double contentsHeight = vm.Parent.Background.ContentHeight - 5;
			double minLeft = 5;
			double minTop = 5;

			double checkedLeft = newRectangle.X;
			double checkedTop = newRectangle.Y;

			// Adjust x and y
			if (checkedLeft < 0)
				checkedLeft = 0;
			if (checkedTop < 0)
				checkedTop = 0;

			double checkedWidth = newRectangle.Width;
			double checkedHeight = newRectangle.Height;

			// Adjust min x or max x
			if (checkedLeft < minLeft)      // drag left & expanding
			{
				checkedWidth = checkedWidth - (minLeft - checkedLeft);
				checkedLeft = minLeft;
			}

			// Adjust min y or max y
			if (checkedTop < minTop)        // drag top & expanding
			{
				checkedHeight = checkedHeight - (minTop - checkedTop);
				checkedTop = minTop;
			}

			if (checkedLeft > contentsWidth - 5)
			{
				checkedLeft = contentsWidth - 5;
			}
			if (checkedTop > contentsHeight - 5)
			{
				checkedTop = contentsHeight - 5;
			}

			// Adjust width
			double bottomRightColumn = contentsWidth - checkedLeft;
			double bottomRightRow = contentsHeight - checkedTop;

			if (checkedWidth > bottomRightColumn)
			{
				checkedWidth = bottomRightColumn;
			}

			if (checkedHeight > bottomRightRow)
			{
				checkedHeight = bottomRightRow;
			}

			if (checkedWidth < 5)
			{
				checkedWidth = 5;
			}
			if (checkedHeight < 5)
			{
				checkedHeight = 5;
			}

			return new Rect(checkedLeft, checkedTop, checkedWidth, checkedHeight);
		}

		/// <summary>
		/// Every text box stops hit testing so clicks reach the canvas; OnSelectionChanged turns it
		/// back on for a lone selected text item.
		/// </summary>
		private void ResetIsHitTestVisibleForTextBox()
		{
			foreach (var item in Children)
			{
				ContentControl contentControl = item as ContentControl;
				if (contentControl.Content is NoteTextItem)
				{
					TextBox textBox = contentControl.FindVisualChildren<TextBox>().FirstOrDefault();
					if (textBox != null)
					{
						textBox.IsHitTestVisible = false;
					}
				}
			}
		}

		/// <summary>
		/// GestureHelper turns the recognised gesture into a shape stroke; with no shape the
		/// gesture is cancelled, otherwise the view model adds the shape.
		/// </summary>
		protected override void OnGesture(InkCanvasGestureEventArgs e)
		{
			OutputLog("TOInkCanvas > OnGesture");
			base.OnGesture(e);
			ReadOnlyCollection<GestureRecognitionResult> gestureRecognitionResult = e.GetGestureRecognitionResults();
			foreach (var item in gestureRecognitionResult)
			{
			}
			Stroke stroke = GestureHelper.CreateShapeStroke(GestureHelper.SelectGesture(gestureRecognitionResult), e.Strokes);

			if (stroke == null)
			{
				e.Cancel = true;
				return;
			}
			vm.OnAddShape(stroke);
		}

		#region OnPreviewKeyDown
		/// <summary>
		/// Shortcuts act only on an unlocked page and only while the canvas itself, not a child
		/// text box, has focus. Ctrl+C and Ctrl+X need a selection, Ctrl+V needs CanPaste, Ctrl+A
		/// needs Select mode, Delete needs a selection, and each key acted on is marked handled.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			// check if page is locked state
			if (!inkModel.CanUpdateNotePageItems)
			{
				return;
			}

			if (IsFocused)
			{
				if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
				{
					switch (e.Key)
					{
						case Key.C:
							if (IsSelecting)
							{
								DoCopySelection();
								e.Handled = true;
							}
							break;
						case Key.V:
							if (inkModel.CanPaste)
							{
								DoPaste();
								e.Handled = true;
							}
							break;
						case Key.X:
							if (IsSelecting)
							{
								DoCopySelection();
								vm.DoDeleteSelectedItems();
								e.Handled = true;
							}
							break;
						case Key.A:
							// Select All Note Items
							if (EditingMode == InkCanvasEditingMode.Select)
							{
								SelectAll();
								e.Handled = true;
							}
							// Passing ctrl+a cause a highlighting error
							break;
						default:
							break;
					}
				}
				else
				{
					switch (e.Key)
					{
						case Key.Delete:
							if (IsSelecting)
							{
								vm.DoDeleteSelectedItems();
								e.Handled = true;
							}
							break;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Selects all strokes and every selectable item control; nothing happens when both are
		/// empty.
		/// </summary>
		private void SelectAll()
		{
			var itemControls = new List<UIElement>();
			foreach (var item in Children)
			{
				var itemControl = (item as ContentControl);
				if ((itemControl.Content as NoteItem).IsSelectable)
				{
					itemControls.Add(itemControl);
				}
			}
			if (Strokes.Any() || itemControls.Any())
			{
				Select(Strokes, itemControls);
			}
		}

		/// <summary>
		/// Tries clipboard formats in this order: InkCanvas XAML, an image, plain text, then this
		/// application's serialized note items. In either split view mode only the selected view
		/// pastes.
		/// </summary>
		private async void DoPaste()
		{
			//In spliview, if current page view is not selected, do not paste;
			if (inkModel.SplitViewController.IsSplitViewOn && !vm.PageActiveViewEventListener.IsSelectedView)
			{
				App.logger.InfoFormat("TOInkCanvas, DoPaste, !Parent.IsSelectedView");
				return;
			}

			if (inkModel.SplitViewInMeetingController != null && inkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn && !vm.PageActiveViewEventListener.IsSelectedView)
			{
				App.logger.InfoFormat("TOInkCanvas, DoPaste, IsSplitViewInMeetingOn and Not SelectedView");
				return;
			}

			if (Clipboard.ContainsText(TextDataFormat.Xaml))
			{
				// Pasted objects are selected and copied again, so the clipboard then holds the
				// pasted items with fresh copy arguments.
				var items = await vm.DoPaste(GetInkCanvasFromClipboard());
				if (items.Count() > 0)
				{
					DoSelect(items);
					DoCopySelection();
				}
			}
			else if (Clipboard.ContainsImage())
			{
				try
				{
					BitmapSource image = Clipboard.GetImage();
					// Converting to Rgb24 drops any alpha channel before the image is written as
					// an interlaced PNG to the path from InkModel.NewImage; the pixel size goes
					// with the notification.
					FormatConvertedBitmap converter = new FormatConvertedBitmap(
							image,
							PixelFormats.Rgb24,
							null,
							0);
					int width = image.PixelWidth;
					int height = image.PixelHeight;
					string path = InkModel.NewImage();

					using (FileStream stream = new FileStream(path, FileMode.Create))
					{
						PngBitmapEncoder encoder = new PngBitmapEncoder();
						encoder.Interlace = PngInterlaceOption.On;
						encoder.Frames.Add(BitmapFrame.Create(converter));
						encoder.Save(stream);
					}
					inkModel.NotifyImageCreated(new ImageFileArgs { Width = width, Height = height, ImageUri = path });
				}
				catch (Exception exception)
				{
					logger.Error(exception);
					return;
				}
			}
			else if (Clipboard.ContainsText())
			{
				// text only insertion
				if (vm.InkModel.InkCanvasSelectedType == InkCanvasSelectedType.TextOnly && GetSelectedElements().Count == 1)
				{
					// Text goes into the lone selected text item when the selection is text only;
					// otherwise it becomes a new text item at (0, 0).
					vm.InsertCopiedTextInSelectedTextItem(Clipboard.GetText());
				}
				else
				{
					AddTextItem(new Point(), Clipboard.GetText());
				}
			}
			else if (Clipboard.ContainsData(ClipboardHelper.NoteItemsClipboardDataFormat.Name))
			{
				try
				{
					// The custom format holds a DataContractSerializer payload; its copy arguments
					// are set on the model before the XAML inside it is pasted and, when anything
					// results, selected.
					byte[] byteData = Clipboard.GetData(ClipboardHelper.NoteItemsClipboardDataFormat.Name) as byte[];
					using (MemoryStream noteItemStream = new MemoryStream(byteData))
					{
						ClipboardNoteDataHolder item = (ClipboardNoteDataHolder)(new DataContractSerializer(typeof(ClipboardNoteDataHolder))).ReadObject(noteItemStream);
						if (item != null && item.InkCanvasCopyArgs != null)
						{
							inkModel.CopyArgs = item.InkCanvasCopyArgs;
							var items = await vm.DoPaste(GetInkCanvasFromClipboard(item.ClipboardCopiedData));
							// If something is actually pasted, select it so the user can move them.
							if (items.Count() > 0)
							{
								DoSelect(items);
							}
						}
						else
						{
							App.logger.WarnFormat("Failed deserialize Note item to Paste in InkCanvas");
						}
						return;
					}
				}
				catch (Exception exception)
				{
					logger.ErrorFormat("Failed to Paste Note Items:\r\n{0}\r\n->{1}\r\n->{2}", exception.Message, exception.InnerException, exception.StackTrace);
				}
			}
		}

		/// <summary>
		/// A StrokeCollection becomes the stroke selection, a later one replacing an earlier one,
		/// and each NoteItem is mapped to its control; items without a control are logged and
		/// skipped. The canvas takes focus first so keyboard shortcuts reach it.
		/// </summary>
		private void DoSelect(IEnumerable<Object> obs)
		{
			if (!IsFocused)
				Focus();

			StrokeCollection strokes = new StrokeCollection();
			List<UIElement> elements = new List<UIElement>();
			foreach (var ob in obs)
			{
				if (ob is StrokeCollection)
				{
					strokes = ob as StrokeCollection;
				}
				else if (ob is NoteItem)
				{
					ContentControl control = FindControl(ob);
					if (control == null)
					{
						logger.Error("Can not find item id=" + (ob as NoteItem).Id);
					}
					else
					{
						elements.Add(control);
					}
				}
			}
			Select(strokes, elements);
		}

		/// <summary>
		/// Copies with InkCanvas.CopySelection, then records copy arguments, adds a bitmap for a
		/// lone selected image, and wraps clipboard XAML in this application's format. A
		/// XamlParseException gets one retry with text items encoded; a failed retry, or any other
		/// exception, stops here without copy arguments.
		/// </summary>
		private void DoCopySelection()
		{
			try
			{
				CopySelection();
			}
			catch (XamlParseException exception)
			{
				App.logger.ErrorFormat("TOInkCanvas: DoCopySelection XamlParseException: \r\n -->{0} \r\n -->{1} \r\n -->{2}", exception.Message, exception.InnerException, exception.StackTrace);
				if (!RetryCopySelectionWithNoteTextItem())
				{
					//if return false, NoteText Item exist, but failed to copy.
					//if return true, all NoteText Item succeeded to copy and reflected copying of copy selection.
					return;
				}
			}
			catch (Exception exception)
			{
				App.logger.ErrorFormat("Failed to Copy Note Item: {0} \r\n -->{1} \r\n -->{2}", exception.Message, exception.InnerException, exception.StackTrace);
				return;
			}
			// Bounds, page canvas size and source note id are what paste later reads from
			// CopyArgs.
			inkModel.CopyArgs = new InkCanvasCopyArgs()
			{
				CopyItemsBounds = GetSelectionBounds(),
				PageCanvasSize = new Size(vm.Width, vm.Height),
				SourceNoteId = vm.NotePage.Parent.NoteId
			};
			if (vm.SelectedStrokes.Count == 0 && vm.SelectedElements.Count == 1
				 && vm.SelectedElements[0] is NoteImageItem)
			{
				ContentControl cc = GetSelectedElements().FirstOrDefault() as ContentControl;
				double width = cc.Width;
				double height = cc.Height;
				// Renders the image control at 96 DPI into a bitmap sized by the control's Width
				// and Height, rounded.
				var renderTargetBitmap = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height),
						96d, 96d, PixelFormats.Default);
				var drawingVisual = new DrawingVisual();
				using (var drawingContext = drawingVisual.RenderOpen())
				{
					var visualBrush = new VisualBrush(cc);
					drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(), new Size(width, height)));
				}
				renderTargetBitmap.Render(drawingVisual);

				App.logger.Info("Copy Note Image to Clipboard");
				ClipboardHelper.CopyImageToClipboard(renderTargetBitmap);
			}
			try
			{
				if (Clipboard.ContainsText(TextDataFormat.Xaml))
				{
					string copiedData = Clipboard.GetText(TextDataFormat.Xaml);
					ClipboardHelper.CopyNoteItemsToClipboard(new ClipboardNoteDataHolder()
					{
						ClipboardCopiedData = copiedData,
						InkCanvasCopyArgs = inkModel.CopyArgs
					});
				}
			}
			catch (Exception exception)
			{
				App.logger.ErrorFormat("Failed to copy note items in Clipboard. \r\n\t\t\t -->{0} \r\n\t\t\t -->{1} \r\n\t\t\t -->{2}", exception.Message, exception.StackTrace, exception.InnerException);
			}
		}

		/// <summary>
		/// Reads InkCanvas XAML from the clipboard through ParseClipboardXaml; a parse failure or
		/// rejected type is logged and yields null.
		/// </summary>
		private InkCanvas GetInkCanvasFromClipboard()
		{
			InkCanvas ic = null;
			try
			{
				if (Clipboard.ContainsText(TextDataFormat.Xaml))
				{
					ic = ParseClipboardXaml(Clipboard.GetText(TextDataFormat.Xaml)) as InkCanvas;
				}
			}
			catch (Exception exception)
			{
				logger.Error(exception);
			}
			return ic;
		}

		/// <summary>
		/// Same as the overload above, for XAML carried inside this application's clipboard format.
		/// </summary>
		private InkCanvas GetInkCanvasFromClipboard(string content)
		{
			InkCanvas ic = null;
			try
			{
				ic = ParseClipboardXaml(content) as InkCanvas;
			}
			catch (Exception exception)
			{
				logger.Error(exception);
			}
			return ic;
		}

		// The types that CopySelection writes for this canvas's items (AddItemToContent's
		// ContentControl, its note item and that item's members); clipboard XAML is read back
		// only when it names no other type and calls no factory method.
		private static readonly HashSet<Type> clipboardXamlTypes = new HashSet<Type>
		{
			typeof(InkCanvas), typeof(ContentControl), typeof(TextBox), typeof(TOOTTextBox), typeof(BitmapImage), typeof(NullExtension),
			typeof(NoteTextItem), typeof(NoteImageItem), typeof(NoteItemAction), typeof(NavigateArgs)
		};

		/// <summary>
		/// Reads the XAML node stream once before parsing it. An object of a type outside
		/// clipboardXamlTypes, an x:FactoryMethod member, or an attached member declared on a type
		/// outside the set throws XamlParseException, so XamlReader.Parse never receives such
		/// content.
		/// </summary>
		private static object ParseClipboardXaml(string xaml)
		{
			using (var reader = new System.Xaml.XamlXmlReader(System.Xml.XmlReader.Create(new StringReader(xaml)), XamlReader.GetWpfSchemaContext()))
			{
				while (reader.Read())
				{
					if ((reader.NodeType == System.Xaml.XamlNodeType.StartObject && !clipboardXamlTypes.Contains(reader.Type.UnderlyingType))
						|| (reader.NodeType == System.Xaml.XamlNodeType.StartMember && (reader.Member == System.Xaml.XamlLanguage.FactoryMethod
							|| (reader.Member.IsAttachable && !clipboardXamlTypes.Contains(reader.Member.DeclaringType.UnderlyingType)))))
					{
						throw new XamlParseException("Clipboard XAML holds a type that this canvas does not copy: " + (reader.Type ?? reader.Member.DeclaringType));
					}
				}
			}
			return XamlReader.Parse(xaml);
		}

		/// <summary>
		/// Encodes selected text items, copies again, then decodes them; any exception returns
		/// false, which makes DoCopySelection stop.
		/// </summary>
		private bool RetryCopySelectionWithNoteTextItem()
		{
			try
			{
				var noteItems = vm.SelectedElements.Where((NoteItem noteItem) =>
				{
					return noteItem is NoteTextItem;
				}).ToList();

				foreach (var noteItem in noteItems)
				{
					(noteItem as NoteTextItem).XamlEncode();
				}
				CopySelection();

				foreach (var noteItem in noteItems)
				{
					(noteItem as NoteTextItem).XamlDecode(true);
				}
			}
			catch (Exception ex)
			{
				App.logger.InfoFormat("Failed Xaml Encode Note Text Item: {0} \r\n -->{1} \r\n -->{2}", ex.Message, ex.InnerException, ex.StackTrace);
				return false;
			}
			return true;
		}

		/// <summary>
		/// vm is null when DataContext is not an InkViewModel; inkModel reads through it, so
		/// callers need the view model attached.
		/// </summary>
		private InkViewModel vm { get { return DataContext as InkViewModel; } }
		private InkModel inkModel { get { return vm.InkModel; } }

		private bool IsSelecting
		{
			get
			{
				return GetSelectedElements().Count > 0 || GetSelectedStrokes().Count > 0;
			}
		}

		/// <summary>
		/// The view model creates the text item and calls back with it; the callback switches to
		/// the Mouse tool, selects the new control and, after pending dispatcher work, focuses its
		/// text box and hooks TextChanged. Nothing happens if no control shows the new item.
		/// </summary>
		private void AddTextItem(Point position, string copiedStr = null)
		{
			vm.AddTextItem(position, new Action<Object>((Object o) =>
			{
				ContentControl cc = FindControl(o);
				if (cc != null)
				{
					inkModel.OperationMode = OperationMode.Mouse;
					Select(new List<UIElement>() { cc });
					Dispatcher.BeginInvoke(new Action(() =>
					 {
						 if (cc.Content is NoteTextItem)
						 {
							 cc.FindVisualChildren<TextBox>().FirstOrDefault().Focus();
							 cc.FindVisualChildren<TextBox>().FirstOrDefault().TextChanged += NoteTextBox_TextChanged;
						 }
					 }));
				}
			}), copiedStr);
		}

		/// <summary>
		/// Marks typing and refreshes the selection rectangle as the text changes; skipped while
		/// the item's text is XAML-encoded.
		/// </summary>
		private void NoteTextBox_TextChanged(object sender, EventArgs e)
		{
			inkModel.IsTyping = true;
			TextBox textBox = sender as TextBox;
			if (textBox != null)
			{
				if (textBox.DataContext is NoteTextItem && (textBox.DataContext as NoteTextItem).TextIsXamlEncoded)
				{
					return;
				}
			}
			UpdateSelectionLocation();
		}

		/// <summary>
		/// Returns the child whose Content is the same object by reference, or null.
		/// </summary>
		private ContentControl FindControl(Object content)
		{
			foreach (var item in Children)
			{
				ContentControl control = item as ContentControl;
				if (control.Content == content)
				{
					return control;
				}
			}
			return null;
		}

		public static readonly DependencyProperty IsSharedProperty;
		//IsShared => True means it's for AppNote
		public bool IsShared
		{
			get { return (bool)GetValue(IsSharedProperty); }
			set { SetValue(IsSharedProperty, value); }
		}

		public static readonly DependencyProperty ItemsSourceProperty;
		public ObservableCollection<NoteItem> ItemsSource
		{
			get { return (ObservableCollection<NoteItem>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// Moves the CollectionChanged subscription from the old collection to the new one and
		/// rebuilds the children from it. A null new value leaves the existing children in place.
		/// </summary>
		private static void OnItemsSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			TOInkCanvas obj = sender as TOInkCanvas;

			ObservableCollection<NoteItem> oldCollection = e.OldValue as ObservableCollection<NoteItem>;
			if (oldCollection != null)
			{
				oldCollection.CollectionChanged -= obj.OnItemsCollectionChanged;
			}

			ObservableCollection<NoteItem> newCollection = e.NewValue as ObservableCollection<NoteItem>;
			if (newCollection != null)
			{
				newCollection.CollectionChanged += obj.OnItemsCollectionChanged;
				obj.Children.Clear();
				foreach (var item in obj.ItemsSource)
				{
					obj.AddItemToContent(item);
				}
			}
		}

		/// <summary>
		/// Keeps children in step with the item collection. Add appends controls; Remove unhooks
		/// and removes each control and updates the selection; Reset removes all controls and
		/// updates the selection for the selected elements; Replace and Move change nothing.
		/// </summary>
		private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var newItem in e.NewItems)
					{
						var itemVM = newItem as NoteItem;
						AddItemToContent(itemVM);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					break;
				case NotifyCollectionChangedAction.Remove:
					var userNodeControlsToUpdate = new List<ContentControl>();
					foreach (var oldItem in e.OldItems)
					{
						var userControl = FindControl(oldItem);
						if (userControl != null)
							userNodeControlsToUpdate.Add(userControl);
						RemoveEventHanders(userControl);
						Children.Remove(userControl);
						//To deselect the memo items when deleting the translation
						UpdateSelection(new StrokeCollection(), new List<NoteItem>() { oldItem as NoteItem });
						ResetEditingModeInMouseTool();
					}

					break;
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Reset:
					foreach (var item in Children)
					{
						RemoveEventHanders(item as ContentControl);
					}
					Children.Clear();
					UpdateSelection(new StrokeCollection(), vm.SelectedElements);
					ResetEditingModeInMouseTool();
					break;
			}
		}

		/// <summary>
		/// Only image controls carry drag handlers; an image drag in progress on the control is
		/// ended with isDeleted set, so no move is reported.
		/// </summary>
		private void RemoveEventHanders(ContentControl contentControl)
		{
			if (contentControl.Content is NoteImageItem)
			{
				ForceReleaseMouseCapture(contentControl, true);
				contentControl.MouseLeftButtonDown -= contentControl_MouseLeftButtonDown;
				contentControl.MouseMove -= contentControl_MouseMove;
				contentControl.MouseLeftButtonUp -= contentControl_MouseLeftButtonUp;
				contentControl.MouseEnter -= contentControl_MouseEnter;
				contentControl.MouseLeave -= contentControl_MouseLeave;
			}
		}
		/// <summary>
		/// Ends an image drag when this control is the one being dragged, matched by item Id; the
		/// move is reported unless the item is being deleted.
		/// </summary>
		private void ForceReleaseMouseCapture(ContentControl contentControl, bool isDeleted = false)
		{
			if (_isDrag && dragingImageId == (contentControl.Content as NoteItem).Id)
			{
				_isDrag = false;
				contentControl.ReleaseMouseCapture();
				if (!isDeleted)
				{
					vm.OnImageMoved(contentControl.Content as NoteImageItem);
				}
			}
		}
		private void ForceReleaseMouseCapture()
		{
			foreach (var item in Children)
			{
				ForceReleaseMouseCapture(item as ContentControl);
			}
		}

		private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
		{
			UpdateSelection(e.Removed, new List<NoteItem>());
		}

		/// <summary>
		/// Acts only in Select mode with something selected. Removed strokes and items leave the
		/// view model's selection, except items flagged IsDeletingFromLocalOperation, and what
		/// remains is selected again. The selected type is then reset with empty rectangles and a
		/// DPI factor of 1.
		/// </summary>
		private void UpdateSelection(StrokeCollection removedStrokes, List<NoteItem> removedElements)
		{
			if (EditingMode != InkCanvasEditingMode.Select || (vm.SelectedStrokes.Count == 0 && vm.SelectedElements.Count == 0))
				return;

			var deleted = vm.SelectedStrokes.Where(item => removedStrokes.Contains(item)).ToList();
			var deletedElements = vm.SelectedElements.Where(item => removedElements
				.Where(i => !i.IsDeletingFromLocalOperation)
				.Contains(item)).ToList();
			if (deleted.Count == 0 && deletedElements.Count == 0)
				return;
			foreach (Stroke s in deleted)
			{
				vm.SelectedStrokes.Remove(s);
			}
			foreach (NoteItem e in deletedElements)
			{
				vm.SelectedElements.Remove(e);
			}
			List<Object> list = new List<Object>();
			if (vm.SelectedStrokes.Count > 0)
				list.Add(vm.SelectedStrokes);
			if (vm.SelectedElements.Count > 0)
				list.AddRange(vm.SelectedElements);
			DoSelect(list);
			vm.UpdateInkCanvasSelectedType(false, new Rect(), new Rect(), 1);
			ResetEditingModeInMouseTool();
		}

		/// <summary>
		/// Wraps an item in a ContentControl whose Content and DataContext are the item. Text items
		/// refresh their maximum size whenever Left or Top changes; image items get the drag
		/// handlers.
		/// </summary>
		private void AddItemToContent(NoteItem itemVM)
		{
			if (itemVM is NoteTextItem)
			{
				UpdateNoteTextItemMaxSize(itemVM as NoteTextItem);
				itemVM.PropertyChanged += (s, e) =>
				{
					if (e.PropertyName == "Left" || e.PropertyName == "Top")
					{
						UpdateNoteTextItemMaxSize(s as NoteTextItem);
					}
				};
			}

			ContentControl userControl = new ContentControl()
			{
				Content = itemVM,
				DataContext = itemVM
			};

			Children.Add(userControl);

			if (itemVM is NoteImageItem)
			{
				userControl.MouseLeftButtonDown += contentControl_MouseLeftButtonDown;
				userControl.MouseMove += contentControl_MouseMove;
				userControl.MouseLeftButtonUp += contentControl_MouseLeftButtonUp;
				userControl.MouseEnter += contentControl_MouseEnter;
				userControl.MouseLeave += contentControl_MouseLeave;
			}
		}

		private void contentControl_MouseLeave(object sender, MouseEventArgs e)
		{
			OutputLog("TOInkCanvas > contentControl_MouseLeave");
			(sender as ContentControl).Cursor = Cursors.None;
		}

		/// <summary>
		/// SizeAll over a selected image shows it can be dragged; an unselected one shows an arrow.
		/// </summary>
		private void contentControl_MouseEnter(object sender, MouseEventArgs e)
		{
			OutputLog("TOInkCanvas > contentControl_MouseEnter");
			ContentControl contentControl = sender as ContentControl;
			NoteItem noteItem = contentControl.Content as NoteItem;
			if (vm.SelectedElements.Contains(noteItem))
			{
				contentControl.Cursor = Cursors.SizeAll;
			}
			else
			{
				contentControl.Cursor = Cursors.Arrow;
			}
		}

		private void contentControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OutputLog("TOInkCanvas > contentControl_MouseLeftButtonUp");
			if (_isDrag)
			{
				ContentControl contentControl = sender as ContentControl;
				_isDrag = false;
				vm.OnImageMoved(contentControl.Content as NoteImageItem);
				contentControl.ReleaseMouseCapture();
				UpdateSelectionLocation();
			}
		}

		/// <summary>
		/// A press on a selected image starts a drag: it stores the press offset within the
		/// control, captures the mouse so moves keep arriving outside it, and remembers the item Id
		/// for ForceReleaseMouseCapture. Unselected images are ignored.
		/// </summary>
		private void contentControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			OutputLog("TOInkCanvas > contentControl_MouseLeftButtonDown");
			ContentControl contentControl = (ContentControl)sender;
			NoteItem noteItem = contentControl.Content as NoteItem;
			if (!vm.SelectedElements.Contains(noteItem))
				return;

			_isDrag = true;
			_dragOffset = e.GetPosition(contentControl);
			contentControl.CaptureMouse();
			this.dragingImageId = (contentControl.Content as NoteItem).Id;
		}

		/// <summary>
		/// Image drag state shared by the three mouse handlers and ForceReleaseMouseCapture.
		/// </summary>
		private bool _isDrag = false;
		private Point _dragOffset;
		private Guid dragingImageId;
		/// <summary>
		/// New top-left is the pointer minus the press offset, then clamped into the page. Example:
		/// offset (10, 20) and pointer (300, 200) give (290, 180) before clamping.
		/// </summary>
		private void contentControl_MouseMove(object sender, MouseEventArgs e)
		{
			OutputLog("TOInkCanvas > contentControl_MouseMove");
			if (_isDrag)
			{
				Point p = Mouse.GetPosition(this);
				var contentControl = sender as ContentControl;
				Rect rect = GetCheckedSelectionMovingRectangle(
					new Rect(p.X - _dragOffset.X, p.Y - _dragOffset.Y, contentControl.Width, contentControl.Height));
				InkCanvas.SetLeft(contentControl, rect.TopLeft.X);
				InkCanvas.SetTop(contentControl, rect.TopLeft.Y);
			}
		}

		private void UpdateNoteTextItemMaxSize(NoteTextItem noteTextItem)
		{
			noteTextItem.UpdateMaxSize();
		}

		/// <summary>
		/// True from an erase press until its release, so each OnEraseStrokeStated is paired with
		/// one OnEraseStrokeEnded.
		/// </summary>
		private bool isEraseStrokeStarted = false;
		/// <summary>
		/// Reports an edit start from EditingMode at the press: ink and gesture modes start
		/// drawing, erase modes start erasing.
		/// </summary>
		private void MouseOrTouchDown()
		{
			switch (EditingMode)
			{
				case InkCanvasEditingMode.Ink:
				case InkCanvasEditingMode.InkAndGesture:
				case InkCanvasEditingMode.GestureOnly:
					OnDrawStrokeStarted();
					OutputLog("TOInkCanvas > MouseOrTouchDown, OnDrawStrokeStarted");
					break;
				case InkCanvasEditingMode.EraseByStroke:
				case InkCanvasEditingMode.EraseByPoint:
					OnEraseStrokeStated();
					isEraseStrokeStarted = true;
					OutputLog("TOInkCanvas > MouseOrTouchDown, OnEraseStrokeStated");
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Set by the move handlers when the pointer goes 5 or more units from the press in the
		/// Mouse tool; click classification and link navigation skip while it is set, and each
		/// release clears it.
		/// </summary>
		private bool isDragOrSwip = false;

		/// <summary>
		/// Release logic shared by mouse, stylus and leave events; drag state ends first. In erase
		/// modes it closes an erase begun in MouseOrTouchDown. In None mode a click that was not a
		/// drag or leave over linked strokes navigates to the last one hit.
		/// </summary>
		private void MouseOrStylusButtonUp(Point position, bool isMoseLeave = false)
		{
			IsDraging = false;
			switch (EditingMode)
			{
				case InkCanvasEditingMode.Ink:
				case InkCanvasEditingMode.InkAndGesture:
				case InkCanvasEditingMode.GestureOnly:
					OutputLog("TOInkCanvas > MouseOrTouchDown, MouseOrStylusButtonUp, Ink & Gestures");
					break;
				case InkCanvasEditingMode.EraseByPoint:
				case InkCanvasEditingMode.EraseByStroke:
					OutputLog("TOInkCanvas > MouseOrTouchDown, MouseOrStylusButtonUp, erase");
					if (isEraseStrokeStarted)
					{
						OnEraseStrokeEnded();
						isEraseStrokeStarted = false;
					}
					break;
				case InkCanvasEditingMode.None:
					OutputLog("TOInkCanvas > MouseOrTouchDown, MouseOrStylusButtonUp, None");
					if (!isMoseLeave && !isDragOrSwip)
					{
						ToStroke linkedStroke = null;
						foreach (var item in vm.Strokes.Where(i => (i as ToStroke).Action.HasLink).ToList())
						{
							if (item.HitTest(position))
								linkedStroke = item as ToStroke;
						}
						if (linkedStroke != null)
							inkModel.RaiseOnNavigateRequested(linkedStroke.Action.NavigateArgs);
					}
					break;
			}
			isDragOrSwip = false;
		}

		/// <summary>
		/// True when any linked stroke lies under the point; drives the hand cursor.
		/// </summary>
		private bool HitTestObject(Point position)
		{
			foreach (var item in vm.Strokes.Where(s => (s as ToStroke).Action.HasLink).ToList())
			{
				if (item.HitTest(position))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Edit start and end reach the listener only from a canvas whose IsShared is false.
		/// </summary>
		private void OnDrawStrokeStarted()
		{
			if (IsShared)
			{
				return;
			}
			inkModel.NotePageItemsEditListener.StartEditing();
		}

		private void OnDrawStrokeEnded()
		{
			if (IsShared)
			{
				return;
			}
			inkModel.NotePageItemsEditListener.EndEditing();
		}

		private void OnEraseStrokeStated()
		{
			if (IsShared)
			{
				return;
			}
			inkModel.NotePageItemsEditListener.StartEditing();
		}

		private void OnEraseStrokeEnded()
		{
			if (IsShared)
			{
				return;
			}
			inkModel.NotePageItemsEditListener.EndEditing();
		}

		private void OnChildrenChanged()
		{
			if (IsShared)
			{
				return;
			}
			inkModel.NotePageItemsEditListener.IsEditing = true;
		}

		/// <summary>
		/// Hides the always-on laser on a press, except during a drag or when laser pointing is not
		/// allowed.
		/// </summary>
		private void StopLaserPointerDisplay()
		{
			if (inkModel.IsAlwaysShowLaser && !IsDraging && vm.InkModel.CanLaserPointer)
			{
				vm.StopLaserPointer();
			}
		}

		/// <summary>
		/// InkCanvas.Select puts the canvas in Select mode; in the Mouse tool an empty selection
		/// returns it to None through the dispatcher, after the current selection work finishes.
		/// </summary>
		private void ResetEditingModeInMouseTool()
		{
			if (inkModel.OperationMode != OperationMode.Mouse)
			{
				return;
			}
			if (EditingMode != InkCanvasEditingMode.Select)
			{
				return;
			}
			if (GetSelectedElements().Count == 0 && GetSelectedStrokes().Count == 0)
			{
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					EditingMode = InkCanvasEditingMode.None;
				}));
			}
		}

		/// <summary>
		/// A pinch in the Eraser tool hides the eraser pointer and its end shows it again; in the
		/// LaserPointer tool a pinch stops the laser.
		/// </summary>
		private void MultiTouchOperation(bool isPinch = true)
		{
			OutputLog("TOInkCanvas > IsPinchingZoom ");
			if (inkModel.OperationMode == OperationMode.Eraser)
			{
				inkModel.EraserPointerDisplay(!isPinch);
				return;
			}
			if (inkModel.OperationMode == OperationMode.LaserPointer && isPinch)
			{
				vm.StopLaserPointer();
			}
		}

		/// <summary>
		/// Called on pan, zoom and window move. It notifies the model, then, when something is
		/// selected and focus is on the canvas or a child, waits 500 ms and recomputes the
		/// selection rectangle.
		/// </summary>
		private async void ScreenPositionChanged()
		{
			OutputLog("TOInkCanvas > ScreenPositionChanged");
			if (inkModel.ScreenPositionChanged != null)
			{
				inkModel.ScreenPositionChanged();
			}
			if (vm.SelectedElements.Count == 0 && vm.SelectedStrokes.Count == 0)
			{
				return;
			}
			bool isChildFocused = false;
			foreach (var item in Children)
			{
				if ((item as UIElement).IsKeyboardFocusWithin)
				{
					isChildFocused = true;
					break;
				}
			}
			if (!IsFocused && !isChildFocused)
			{
				return;
			}
			if (GetSelectionBounds() == Rect.Empty)
			{
				return;
			}
			await Task.Delay(500);
			UpdateSelectionLocation();
		}

		#region areaEraserSize
		/// <summary>
		/// Read from App.BigPadAccessor on each access; when null, both lifted comparisons in
		/// OnTouchEnter are false and no area size is set.
		/// </summary>
		private double? areaEraserThreshold
		{
			get
			{
				return App.BigPadAccessor.AreaEraserThreshold;
			}
		}
		private bool IsBigPad2
		{
			get { return App.BigPadAccessor.IsBigPad2; }
		}
		private bool IsTouchPanelWithAreaEraser
		{
			get { return App.BigPadAccessor.IsTouchPanelWithAreaEraser; }
		}
		/// <summary>
		/// True only when a toolbar window exists and is active.
		/// </summary>
		private bool IsToolWindowActive
		{
			get
			{
				bool isActive = false;
				if (SubViewModel.ExistingToolbarWindow != null)
				{
					isActive = SubViewModel.ExistingToolbarWindow.IsActive;
				}
				return isActive;
			}
		}
		#endregion

		/// <summary>
		/// Acts only where IsBigPad2 or IsTouchPanelWithAreaEraser holds, with IsBigPad2 also
		/// requiring GetInputMode to return 0, and only for the touch whose id equals
		/// inputDeviceId.
		/// </summary>
		protected override void OnTouchEnter(TouchEventArgs e)
		{
			OutputLog("TOInkCanvas > OnTouchEnter, e.TouchDevice.Id = " + e.TouchDevice.Id);
			OutputLog("TOInkCanvas > OnTouchEnter, inputDeviceId = " + inputDeviceId);
			base.OnTouchEnter(e);
			if (!IsBigPad2 && !IsTouchPanelWithAreaEraser)
			{
				return;
			}
			if (IsBigPad2)
			{
				if (App.BigPadAccessor.GetInputMode() != 0)
				{
					return;
				}
			}

			if (inputDeviceId == e.TouchDevice.Id)
			{
				OutputLog("TOInkCanvas > OnTouchEnter, inputDeviceId == e.TouchDevice.Id");
				TouchPoint touchPoint = e.GetTouchPoint(this);
				// In the Eraser tool, a pen-down report while no tool window is active switches to
				// the Pen tool on an unlocked page and stops here.
				if (inkModel.OperationMode == OperationMode.Eraser)
				{
					OutputLog("TOInkCanvas > OnTouchEnter, OperationMode == OperationMode.Eraser");
					Point pointToScreen = PointToScreenWithDpi(this, touchPoint.Position);
					if (App.BigPadAccessor.IsPenDown((uint)e.TouchDevice.Id, pointToScreen)
						  && IsToolWindowActive == false)
					{
						OutputLog("TOInkCanvas > OnTouchEnter, IsPenDown && !IsToolWindowActive");
						if (inkModel.CanUpdateNotePageItems)
						{
							OutputLog("TOInkCanvas > OnTouchEnter, CanUpdateNotePageItems");
							inkModel.OperationMode = OperationMode.Pen;
							return;
						}
					}
				}
				// Contact size times page scale is compared with the threshold; when either side
				// reaches it, 70 percent of each side, at least 10, becomes the area eraser size.
				// Example: bounds 30 by 20, scale 2, threshold 50: 60 reaches 50, so the size is
				// 42 by 28.
				Rect touchPointBounds = touchPoint.Bounds;
				double scale = vm.Parent.Scale;
				if (scale == 0 || double.IsNaN(scale))
				{
					return;
				}
				#region For touch event from bigpad
				logger.DebugFormat("TOInkCanvas: TP.Bounds.Width: {0}, TP.Bounds.Height: {1}, ", touchPointBounds.Width, touchPointBounds.Height);
				double areaEraserWidth = touchPointBounds.Width * scale;
				double areaEraserHeight = touchPointBounds.Height * scale;
				logger.DebugFormat("TOInkCanvas: computed areaEraserWidth: {0}, areaEraserHeight: {1}, areaEraserThreshold: {2}", areaEraserWidth, areaEraserHeight, areaEraserThreshold);
				if (areaEraserHeight >= areaEraserThreshold ||
					areaEraserWidth >= areaEraserThreshold)
				{
					double width = Math.Max(areaEraserWidth * 0.7, 10);
					double height = Math.Max(areaEraserHeight * 0.7, 10);
					logger.DebugFormat("TOInkCanvas: computed areaEraserWidth/Height > areaEraserThreshold:  width: {0}, height: {1}, ", width, height);
					inkModel.AreaEraserSize = new Size(width, height);
				}
				#endregion For touch event from bigpad
			}
		}

		protected override void OnTouchLeave(TouchEventArgs e)
		{
			OutputLog("TOInkCanvas > OnTouchLeave e.TouchDevice.Id = " + e.TouchDevice.Id);
			base.OnTouchLeave(e);
		}

		/// <summary>
		/// The first stylus down claims inputDeviceId. With IsBigPad2, a pen-down from that device
		/// switches the Eraser tool to Pen; on a locked page the method returns before the base
		/// handler, so InkCanvas does not see the press.
		/// </summary>
		protected override void OnPreviewStylusDown(StylusDownEventArgs e)
		{
			OutputLog("TOInkCanvas > OnPreviewStylusDown, e.StylusDevice.Id = " + e.StylusDevice.Id);
			StopLaserPointerDisplay();
			if (inputDeviceId == null)
			{
				OutputLog("TOInkCanvas > OnPreviewStylusDown, prev val inputDeviceId: " + inputDeviceId);
				inputDeviceId = e.StylusDevice.Id;
				OutputLog("TOInkCanvas > OnPreviewStylusDown, after val inputDeviceId: " + inputDeviceId);
			}

			if (IsBigPad2)
			{
				if (inputDeviceId == e.StylusDevice.Id)
				{
					OutputLog("TOInkCanvas > OnPreviewStylusDown, IsBigPad2 && inputDeviceId == e.StylusDevice.Id");
					if (!inkModel.CanUpdateNotePageItems)
					{
						return;
					}
					Point pointToScreen = PointToScreenWithoutDpi(this, e.GetPosition(this));
					if (App.BigPadAccessor.IsPenDown((uint)e.StylusDevice.Id, pointToScreen)
						&& IsToolWindowActive == false)
					{
						OutputLog("TOInkCanvas > OnPreviewStylusDown, IsPenDown && !IsToolWindowActive");
						if (inkModel.OperationMode == OperationMode.Eraser)
						{
							OutputLog("TOInkCanvas > OnPreviewStylusDown, OperationMode == OperationMode.Eraser");
							inkModel.OperationMode = OperationMode.Pen;
						}
					}

				}
			}
			base.OnPreviewStylusDown(e);
		}

		/// <summary>
		/// Leaving with the stylus clears per-contact state like a button up and runs the shared
		/// release logic.
		/// </summary>
		protected override void OnStylusLeave(StylusEventArgs e)
		{
			OutputLog("TOInkCanvas > OnStylusLeave, e.StylusDevice.Id = " + e.StylusDevice.Id);
			base.OnStylusLeave(e);
			isCancledStrokeDone = false;
			lastEraserHandledStylusMovePoint = null;
			if (e.StylusDevice.Id == inputDeviceId)
			{
				OutputLog("TOInkCanvas > OnStylusLeave e.StylusDevice.Id == inputDeviceId ");
				inputDeviceId = null;
				inkModel.AreaEraserSize = null;
			}
			Point eventPosition = e.GetPosition(this);
			MouseOrStylusButtonUp(eventPosition);
		}

		/// <summary>
		/// Acts only when the mouse is captured by an element whose logical parent is a
		/// DockToolbarToolPopup or the popup named DockToolbarSubMenuPopupName, and the click
		/// position hits something in this canvas; then the menu is hidden and
		/// ReceivedForwardedPreviewMouseDown is raised.
		/// </summary>
		public void ForwardedPreviewMouseDown(MouseButtonEventArgs args)
		{
			try
			{
				if (Mouse.Captured == null)
					return;
				var capturedElement = Mouse.Captured as FrameworkElement;
				if (capturedElement == null)
					return;
				if (capturedElement.Parent == null)
					return;
				if (capturedElement.Parent.GetType() != typeof(DockToolbarToolPopup) &&
					(capturedElement.Parent.GetType() != typeof(Popup) ||
					!((Popup)capturedElement.Parent).Name.Equals(DockToolbarSubMenuPopupName)))
				{
					return;
				}
				// InputHitTest returns null when nothing in this canvas lies under the click.
				if (InputHitTest(args.GetPosition(this)) == null)
					return;

				inkModel.HideMenuCommand.Execute(null);
				RaiseReceivedForwardedPreviewMouseDownEvent();
			}
			catch (Exception exception)
			{
				App.logger.ErrorFormat(string.Format("Failed to get Mouse Captured Element: {0} \r\n --> {1} \r\n --> {2}", exception.Message, exception.InnerException, exception.StackTrace));
			}
		}

		public static readonly RoutedEvent ReceivedForwardedPreviewMouseDownEvent;
		public event RoutedEventHandler ReceivedForwardedPreviewMouseDown
		{
			add { AddHandler(ReceivedForwardedPreviewMouseDownEvent, value); }
			remove { RemoveHandler(ReceivedForwardedPreviewMouseDownEvent, value); }
		}

		private void RaiseReceivedForwardedPreviewMouseDownEvent()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(ReceivedForwardedPreviewMouseDownEvent);
			RaiseEvent(newEventArgs);
		}

		/// <summary>
		/// Acts only for the selected view, during split view in a meeting with the same page on
		/// both sides: text items that are not selected reset their text box hit testing.
		/// </summary>
		private void SamePageViewedResetTextBox()
		{
			if (IsSelectedView == false)
				return;

			if (inkModel?.SplitViewInMeetingController?.IsSplitViewInMeetingOn == true && inkModel.SplitViewInMeetingController.IsSamePageViewedOnBothSides)
			{
				var selectedElements = GetSelectedElements().Cast<ContentControl>();

				Children.Cast<ContentControl>().Except(selectedElements)
					.Select(c => c.Content as NoteTextItem)
					.Where(item => item != null)
					.ToList().ForEach(item =>
					{
						item.ResetTextBoxIsHitTestVisible();
					});
			}
		}
	}
}
