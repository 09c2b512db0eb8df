/*
 * Backs the ink canvas of one document page: it holds the editing mode, the scaled pen, the
 * current selection and the local laser pointer, and turns canvas and toolbar events (collected
 * strokes, moves, deletes, erases, layer changes, link setting, font steps, captured images,
 * pastes) into InkModel Invoke calls that carry the change on. Active must run before toolbar
 * events reach it; it calls InActive first so no handler is attached twice, and InActive detaches
 * them, resets the selection type and clears LaserPointers. ItemsSource, Strokes and every Invoke
 * call go through NotePage, which picks the share or private note page from
 * InkModel.CurrentEditingNoteType at each access. Parent.Scale, Width, Height and the freeze pane
 * drive how new images, text items, pasted content and the selection popups are sized and placed.
 * Toolbar handlers return early when a split view is on and this view is not the selected one.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Ink;
    using log4net;
    using Microsoft.DwayneNeed.Media;

    using MelviNor.Client.Desktop.Application.Model;
    using MelviNor.Client.Desktop.Application.Model.Data;
    using MelviNor.Client.Desktop.Application.Resources;
    using MelviNor.Client.Desktop.Application.View.Controls;
    using MelviNor.Client.Desktop.Application.ViewModel.InkCanvas;
    using MelviNor.Client.UIFramework;
    using MelviNor.Client.UIFramework.Utilities;
    using MelviNor.Client.UIFramework.View.Controls.Dialogs;
    using MelviNor.Common.Utilities;

    /// <summary>
    /// Class InkViewModel.
    /// </summary>
    /// <seealso cref="MelviNor.Client.UIFramework.ModelBase" />
    internal class InkViewModel : ModelBase
    {
        #region Properties

        /// <summary>
        /// The default font size.
        /// </summary>
        private const int DEFAULT_FONT_SIZE = 20;

        #region Variables

        /// <summary>
        /// do edit in canvas like copy, cut, paste.
        /// </summary>
        public Func<InkCanvasItemEditType, bool> DoEdit;
        public Action<IEnumerable<Object>> DoSelect;

        /// <summary>
        /// ink model manager.
        /// </summary>
        public InkModel InkModel { get; private set; }

        /// <summary>
        /// laser pointers.
        /// </summary>
        public ObservableCollection<AdornerItemViewModel> LaserPointers { get; set; }

        /// <summary>
        /// local laser pointer.
        /// </summary>
        private LaserPointerViewModel localLaserPointerViewModel;

        /// <summary>
        /// event lisener of collection changed.
        /// </summary>
        private INotePageEventListener eventListener;

        /// <summary>
        /// The desktop capture event listener for desktop capture event changes.
        /// </summary>
        private IDesktopCaptureEventListener DesktopCaptureListener;

        /// <summary>
        /// The page active view event listener for Ink changes.
        /// </summary>
        public IPageActiveViewEventListener PageActiveViewEventListener;

        /// <summary>
        /// is hiding share note.
        /// </summary>
        private bool canHideSharedNode;

        /// <summary>
        /// share pane note parameters of private notes
        /// </summary>
        private const double PRIVATE_NOTE_GRIP_SIZE = 100;
        /// <summary>
        /// is the copyargs item bounds fit into the viewport.
        /// </summary>
        bool copyArgsItemBoundFitInViewport = false;
        /// <summary>
        /// is the copyargs item location stays in the viewport.
        /// </summary>
        bool copyArgsItemLocationInViewport = true;

        /// <summary>
        /// Share note page of the current file page, read from Page on each access; NotePage
        /// returns it when InkModel.CurrentEditingNoteType is Share.
        /// </summary>
        private NotePage shareNotePage
        {
            get
            {
                return this.Page.ShareNotePage;
            }
        }

        /// <summary>
        /// Private note page of the current file page, read from Page on each access; NotePage
        /// returns it for every editing note type other than Share.
        /// </summary>
        private NotePage privateNotePage
        {
            get
            {
                return this.Page.PrivateNotePage;
            }
        }

        /// <summary>
        /// File identifier sent with laser pointer place and stop calls; it is read from Parent on
        /// each access, so it follows whatever file Parent holds at that moment.
        /// </summary>
        private Guid fileId
        {
            get
            {
                return this.Parent.File.FileGuid;
            }
        }

        /// <summary>
        /// Page identifier sent with laser pointer place and stop calls, read from Parent.Page on
        /// each access like fileId.
        /// </summary>
        private Guid pageId
        {
            get
            {
                return this.Parent.Page.PageGuid;
            }
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public DocumentPageViewModel Parent { get; private set; }

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public FilePage Page
        {
            get
            {
                return this.Parent.Page;
            }
        }

        /// <summary>
        /// Gets or sets the drawing attributes.
        /// </summary>
        /// <value>The drawing attributes.</value>
        public DrawingAttributes DrawingAttributes
        {
            get
            {
                return this.drawingAttributes;
            }

            // Raises the change on every set, even when the same instance is assigned again;
            // UpdateDrawingAttributes always assigns a fresh clone, so bindings receive a new
            // object each time.
            private set
            {
                this.drawingAttributes = value;
                this.OnPropertyChanged("DrawingAttributes");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide share note].
        /// </summary>
        /// <value><c>true</c> if [hide share note]; otherwise, <c>false</c>.</value>
        public bool CanHideShareNote
        {
            get
            {
                return this.canHideSharedNode;
            }

            set
            {
                this.SetProperty(ref this.canHideSharedNode, value, "CanHideShareNote");
            }
        }

        /// <summary>
        /// Gets or sets the size of the note grip.
        /// </summary>
        /// <value>The size of the note grip.</value>
        public double NoteGripSize
        {
            get
            {
                return this.noteGripSize;
            }

            set
            {
                this.SetProperty(ref this.noteGripSize, value, "NoteGripSize");
            }
        }

        /// <summary>
        /// Updates the size of the private note grip.
        /// </summary>
        private void UpdatePrivateNoteGripSize()
        {
            // Divides the fixed grip size by Scale, so the grip shrinks in page units as Scale
            // grows: Scale 2 gives 100 / 2 = 50, Scale 0.5 gives 200. Parent_PropertyChanged calls
            // this on each Scale change.
            this.NoteGripSize = PRIVATE_NOTE_GRIP_SIZE / this.Parent.Scale;
        }

        /// <summary>
        /// Updates the drawing attiributes.
        /// </summary>
        private void UpdateDrawingAttributes()
        {
            // Without a parent nothing is recomputed and the current DrawingAttributes stay as
            // they are.
            if (this.Parent == null)
            {
                return;
            }
            // Works on a clone so InkModel.DrawingAttributes keeps its base width; only the copy
            // exposed by this view model is rescaled.
            DrawingAttributes a = this.InkModel.DrawingAttributes.Clone();
            // Width and Height here are this view model's canvas size, not the pen's; they decide
            // how much the base pen width is scaled.
            double actualWidth = CalculateActualPenSize(a.Width, Width, Height);

            // Both dimensions get the same value derived from the model's width, so any different
            // height in the model's attributes is not carried over.
            a.Width = a.Height = actualWidth;
            DrawingAttributes = a;
        }
        /// <summary>
        /// Scales a pen size by how much the content exceeds a reference of 714 by 612, dividing by
        /// whichever dimension governs the aspect ratio. Example: width 1428, height 1000 gives
        /// ratio 1.428, above 714/612 ≈ 1.167, so the factor is 1428 / 714 = 2 and pen size 3
        /// becomes 6. Width 612, height 1224 gives ratio 0.5, so the factor is 1224 / 612 = 2 as
        /// well. With both sizes 0 the ratio is NaN, the comparison is false and the result is 0.
        /// </summary>
        private static double CalculateActualPenSize(double penSize, double contentWidth, double contentHeight)
        {
            double actualContentDiagonalLength = 0d;
            double pageDefaultRatio = 714d / 612d;
            if (contentWidth / contentHeight > pageDefaultRatio)
            {
                actualContentDiagonalLength = contentWidth / 714d;
            }
            else
            {
                actualContentDiagonalLength = contentHeight / 612d;
            }
            return actualContentDiagonalLength * penSize;
        }
        #endregion

        /// <summary>
        /// Create the InkViewModel.
        /// Required model values must be set before the method call.
        /// After InkViewModel is created, the model settings will be refleced.
        /// </summary>
        /// <returns></returns>
        public static InkViewModel CreateInkViewModel(
            InkModel inkModel,
            DocumentPageViewModel parent,
            INotePageEventListener eventListener,
            IDesktopCaptureEventListener desktopCaptureListener = null,
            IPageActiveViewEventListener pageActiveViewEventListener = null)
        {
            // Forwards to the private constructor, where null note page and active view listeners
            // are replaced with defaults; the desktop capture listener stays null when not given,
            // and InkModel_OnImageCreated checks for that.
            return new InkViewModel(inkModel, parent, eventListener, desktopCaptureListener, pageActiveViewEventListener);
        }

        #endregion

        #region Fields
        /// <summary>
        /// Ink's DrawingAttributes.
        /// </summary>
        DrawingAttributes drawingAttributes = new DrawingAttributes();
        /// <summary>
        /// special size of private notes.
        /// </summary>
        double noteGripSize = InkViewModel.PRIVATE_NOTE_GRIP_SIZE;
        /// <summary>
        /// Backing field for SelectedStrokes; it starts empty, so the count checks in
        /// UpdateInkCanvasSelectedType and HasSelectedItems work before any selection is made.
        /// </summary>
        private StrokeCollection selectedStrokes = new StrokeCollection();
        /// <summary>
        /// Backing field for SelectedElements; it starts empty, and the layer and link code read
        /// ZIndex and Action from its items.
        /// </summary>
        private List<NoteItem> selectedElements = new List<NoteItem>();
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Class-level log4net logger used for exceptions caught in the image and layer handlers;
        /// other messages in this class go through App.logger.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private InkViewModel(
            InkModel inkModel,
            DocumentPageViewModel parent,
            INotePageEventListener eventListener = null,
            IDesktopCaptureEventListener desktopCaptureListener = null,
            IPageActiveViewEventListener pageActiveViewEventListener = null)
        {
            Parent = parent;
            InkModel = inkModel;
            // Falls back to DefaultNotePageEventListener so eventListener is never null; new and
            // copied image and text items take their item listeners from it.
            this.eventListener = eventListener != null ? eventListener : new DefaultNotePageEventListener();
            this.DesktopCaptureListener = desktopCaptureListener;
            // Same fallback for the active view listener, so IsSelectedView and IsRightSideView
            // can be read everywhere without null checks.
            this.PageActiveViewEventListener = pageActiveViewEventListener != null ? pageActiveViewEventListener : new DisabledPageActiveViewEventListener();
            // CanHideShareNote is copied from the model once, and only for document files; for
            // other file types it stays false, and later model changes are not followed.
            if (parent.File is DocumentFile)
            {
                this.CanHideShareNote = InkModel.CanHideShareNote;
            }

            // The local pointer gets a fresh OwnerId and starts hidden; only ResetEditingMode adds
            // it to LaserPointers, and only OnDragStart and UpdateAdornerPosition make it visible.
            localLaserPointerViewModel = new LaserPointerViewModel()
            {
                OwnerId = Guid.NewGuid(),
                Visibility = Visibility.Collapsed,
                ShowDisplayName = false,
            };
            LaserPointers = new ObservableCollection<AdornerItemViewModel>();
            // Registers LaserPointers for cross-thread collection synchronization with a private
            // lock object, so WPF bindings can observe it while it is changed from other threads.
            BindingOperations.EnableCollectionSynchronization(LaserPointers, new object());
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Resets the editing mode.
        /// </summary>
        private void ResetEditingMode()
        {
            // Removing the local pointer first, after stopping it if visible, means each call adds
            // it back at most once; repeated mode changes would otherwise add duplicates.
            if (LaserPointers.Contains(localLaserPointerViewModel))
            {
                StopLaserPointer();
                LaserPointers.Remove(localLaserPointerViewModel);
            }

            // Maps the operation mode to the canvas editing mode. Eraser never shows the always-on
            // pointer, LaserPointer adds it unconditionally, and any mode not listed, such as
            // Text, is handled like Mouse.
            switch (this.InkModel.OperationMode)
            {
                case OperationMode.Pen:
                    switch (this.InkModel.PenType)
                    {
                        case PenType.GestureOnly:
                        case PenType.FluorescentGestureOnly:
                            this.EditingMode = InkCanvasEditingMode.GestureOnly;
                            if (InkModel.IsAlwaysShowLaser)
                            {
                                LaserPointers.Add(localLaserPointerViewModel);
                            }
                            break;
                        case PenType.Ink:
                        case PenType.Fluorescent:
                            this.EditingMode = InkCanvasEditingMode.Ink;
                            if (InkModel.IsAlwaysShowLaser)
                            {
                                LaserPointers.Add(localLaserPointerViewModel);
                            }
                            break;
                        // A pen type other than the four listed leaves EditingMode as it was and
                        // adds no pointer.
                        default:
                            break;
                    }
                    break;

                case OperationMode.Eraser:
                    this.EditingMode = InkCanvasEditingMode.EraseByPoint;
                    break;

                case OperationMode.Select:
                    this.EditingMode = InkCanvasEditingMode.Select;
                    if (InkModel.IsAlwaysShowLaser)
                    {
                        LaserPointers.Add(localLaserPointerViewModel);
                    }
                    break;

                case OperationMode.LaserPointer:
                    this.EditingMode = InkCanvasEditingMode.None;
                    LaserPointers.Add(localLaserPointerViewModel);
                    break;

                case OperationMode.Mouse:
                default:
                    this.EditingMode = InkCanvasEditingMode.None;
                    if (InkModel.IsAlwaysShowLaser)
                    {
                        LaserPointers.Add(localLaserPointerViewModel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Detaches every handler that Active attaches, then resets the selection type to None and
        /// empties LaserPointers. Removing a handler that was never attached has no effect, which
        /// lets Active call this first on every activation.
        /// </summary>
        public void InActive()
        {
            InkModel.PropertyChanged -= this.InkModel_PropertyChanged;
            InkModel.OnLayerChangeClicked -= this.inkModel_OnLayerChangeClicked;
            InkModel.OnEditClicked -= this.inkModel_OnEditClicked;
            InkModel.OnImageCreated -= InkModel_OnImageCreated;
            InkModel.RequestMinusSelectedTextBoxFontSize -= InkModel_RequestMinusSelectedTextBoxFontSize;
            InkModel.RequestPlusSelectedTextBoxFontSize -= InkModel_RequestPlusSelectedTextBoxFontSize;
            InkModel.Repository.OnSetLinkRequested -= Repository_OnSetLinkRequested;
            InkModel.Repository.OnRemoveLinkRequested -= Repository_OnRemoveLinkRequested;
            InkModel.Repository.OnCloseLinkSettingRequested -= Repository_OnCloseLinkSettingRequested;
            this.Parent.PropertyChanged -= this.Parent_PropertyChanged;

            // Passing true skips the selection counts and sets InkCanvasSelectedType to None, but
            // the link notification may still be closed first when the link conditions hold.
            UpdateInkCanvasSelectedType(true);
            LaserPointers.Clear();
        }

        /// <summary>
        /// Handles the related model properties and data.
        /// </summary>
        public void Active()
        {
            // Detaching first guarantees each handler is attached exactly once even when Active
            // runs repeatedly for the same instance.
            this.InActive();

            InkModel.PropertyChanged += this.InkModel_PropertyChanged;
            InkModel.OnLayerChangeClicked += this.inkModel_OnLayerChangeClicked;
            InkModel.OnEditClicked += this.inkModel_OnEditClicked;
            InkModel.OnImageCreated += InkModel_OnImageCreated;
            InkModel.RequestMinusSelectedTextBoxFontSize += InkModel_RequestMinusSelectedTextBoxFontSize;
            InkModel.RequestPlusSelectedTextBoxFontSize += InkModel_RequestPlusSelectedTextBoxFontSize;
            InkModel.Repository.OnSetLinkRequested += Repository_OnSetLinkRequested;
            InkModel.Repository.OnRemoveLinkRequested += Repository_OnRemoveLinkRequested;
            InkModel.Repository.OnCloseLinkSettingRequested += Repository_OnCloseLinkSettingRequested;

            // Re-enables undo and redo, which OnUploadNoteImageStarted turns off while an image
            // upload runs.
            InkModel.CanUndo = true;
            InkModel.CanRedo = true;

            this.Parent.PropertyChanged += this.Parent_PropertyChanged;

            // Applies the current mode and scaled pen at once, because the property change
            // handlers only react to later changes.
            this.ResetEditingMode();
            this.UpdateDrawingAttributes();
        }

        /// <summary>
        /// Builds a link to whatever the main window shows and writes it onto every selected
        /// element and stroke. Document and reference files produce "navigate" with file, page and
        /// viewbox joined by colons; media files produce "mediaNavigate" with file, position and
        /// play state joined by semicolons. Any other navigate type leaves both strings empty,
        /// which UpdateSelectedItemsAction stores like a removed link.
        /// </summary>
        private bool CreateOrUpdateLink()
        {
            // Nothing happens unless link setting mode is on; no message is shown in that case.
            if (this.InkModel.IsSetLinkButtonChecked == false)
            {
                return false;
            }

            NavigateArgs fileArgs = null;
            // The status delegate may be unset; fileArgs then stays null and the no-file message
            // is sent.
            if (InkModel.Repository.GetFileShowingStatusInMainWindow != null)
            {
                fileArgs = InkModel.Repository.GetFileShowingStatusInMainWindow();
            }

            if (fileArgs == null)
            {
                this.InkModel.Repository.LinkMessageNotification(LinkMessageItem.NoFileFailed);
                return false;
            }

            string linkType = "";
            string linkArgs = "";
            if (fileArgs.CurrentNavicateType == NavigateType.DocumentFile || fileArgs.CurrentNavicateType == NavigateType.ReferenceFile)
            {
                linkType = "navigate";
                linkArgs = $@"{fileArgs.FileGuid}:{fileArgs.PageGuid}:{fileArgs.Viewbox}";
            }
            else if (fileArgs.CurrentNavicateType == NavigateType.MediaFile)
            {
                linkType = "mediaNavigate";
                linkArgs = $@"{fileArgs.FileGuid};{fileArgs.Position};{fileArgs.PlayState}";
            }
            var result = UpdateSelectedItemsAction(linkType, linkArgs);
            // The user gets Completed when at least one item was updated and SettingFailed when
            // the selection was empty.
            this.InkModel.Repository.LinkMessageNotification(result ? LinkMessageItem.Completed : LinkMessageItem.SettingFailed);
            return result;
        }

        /// <summary>
        /// Removes links by writing empty action strings onto the selection; unlike
        /// CreateOrUpdateLink it sends no link message.
        /// </summary>
        private bool DeleteLink()
        {
            if (this.InkModel.IsSetLinkButtonChecked == false)
            {
                return false;
            }
            return UpdateSelectedItemsAction(string.Empty, string.Empty);

        }

        /// <summary>
        /// Writes the action name and arguments onto every selected element and stroke and returns
        /// true when there was at least one. Strokes are cast to ToStroke, so the selection must
        /// hold ToStroke instances, which OnStrokeCollected, OnAddShape and DoPaste put on the
        /// page. IsModified is assigned the result, so an empty selection sets it to false.
        /// </summary>
        private bool UpdateSelectedItemsAction(string actionName, string args)
        {
            var result = false;
            foreach (var item in this.SelectedElements)
            {
                item.Action.ActionName = actionName;
                item.Action.ActionArgs = args;
                result = true;
            }
            foreach (Stroke stroke in this.SelectedStrokes)
            {
                (stroke as ToStroke).Action.ActionName = actionName;
                (stroke as ToStroke).Action.ActionArgs = args;
                result = true;
            }
            this.NotePage.IsModified = result;
            return result;
        }

        /// <summary>
        /// Raised by the repository; the result of CreateOrUpdateLink is not used here.
        /// </summary>
        private void Repository_OnSetLinkRequested(object sender, EventArgs e)
        {
            CreateOrUpdateLink();
        }

        private void Repository_OnCloseLinkSettingRequested(object sender, EventArgs e)
        {
            // Only turns the toggle off; the resulting IsSetLinkButtonChecked change reaches
            // InkModel_PropertyChanged, which acts only when the toggle turns on.
            this.InkModel.IsSetLinkButtonChecked = false;
        }

        /// <summary>
        /// Raised by the repository; DeleteLink still requires link mode to be on.
        /// </summary>
        private void Repository_OnRemoveLinkRequested(object sender, EventArgs e)
        {
            DeleteLink();
        }

        /// <summary>
        /// Handles the Parent.PropertyChanged event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Scale is acted on, resizing the private note grip; Viewbox and every other
            // property are ignored.
            switch (e.PropertyName)
            {
                case "Scale":
                    this.UpdatePrivateNoteGripSize();
                    break;
                case "Viewbox":
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns a captured image into a NoteImageItem on the current note page and starts its
        /// upload. Desktop captures go to the capture listener instead; the per-page limit is
        /// checked next, and over the limit the temporary image is deleted and screen capture is
        /// stopped. The image is sized to the editable area, placed near the top-left of the
        /// visible page, inserted, and undo and redo stay off until the upload ends.
        /// </summary>
        private void InkModel_OnImageCreated(object sender, ImageFileArgs e)
        {
            try
            {
                // In split view only the selected view handles the event, so the other view
                // ignores it.
                if (this.InkModel.SplitViewController.IsSplitViewOn && !this.PageActiveViewEventListener.IsSelectedView)
                {
                    App.logger.InfoFormat("InkVM, InkModel_OnImageCreated, !Parent.IsSelectedView");
                    return;
                }

                // The in-meeting split controller can be null and is checked separately with the
                // same selected-view rule.
                if (this.InkModel.SplitViewInMeetingController != null)
                {
                    if (this.InkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn && !this.PageActiveViewEventListener.IsSelectedView)
                    {
                        App.logger.InfoFormat("InkVM, InkModel_OnImageCreated, IsSplitViewInMeetingOn !Parent.IsSelectedView");
                        return;
                    }
                }

                // Desktop captures are never added to the page; with no capture listener they are
                // dropped.
                if (e.IsDesktop)
                {
                    if (this.DesktopCaptureListener != null)
                    {
                        this.DesktopCaptureListener.UploadDesktopImage(e.ImageUri);
                    }

                    return;
                }

                // Asks whether one more image would exceed MaxImageCountPerPage; a negative limit
                // turns the check off.
                if (this.IsLimitOfImage(1))
                {
                    this.Parent._DialogPerWindow.ShowMessage(
                      string.Format(Strings.ImageCountLimitError, MaxImageCountPerPage),
                      MessageDialogStyle.Affirmative);
                    InkModel.DeleteTempImage(e.ImageUri);
                    InkModel.Repository.ScreenCaptureModel.IsStarted = false;
                    return;
                }

                double imageWidth;
                double imageHeight;
                AdjustImageSize(e, out imageWidth, out imageHeight);

                double imageLeft;
                double imageTop;
                AdjustImagePosition(imageWidth, imageHeight, out imageLeft, out imageTop);


                var noteImageItem = new NoteImageItem(
                  NotePage,
                  imageWidth,
                  imageHeight,
                  null,
                  eventListener.ImageItemEventListener
                  )
                {
                    Left = imageLeft,
                    Top = imageTop,
                    ImageLocalUri = e.ImageUri,
                    IsImageSaved = false,
                };

                // Inserted before the upload so it shows at once; UploadNoteImage removes it from
                // ItemsSource again if the upload fails.
                NotePage.InsertNewNoteItem(noteImageItem);

                // Turns undo and redo off while the upload runs.
                this.OnUploadNoteImageStarted();

                UploadNoteImage(noteImageItem);
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed capture shows no dialog.
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Not awaited by its caller, so InkModel_OnImageCreated returns before the upload finishes
        /// and its try block does not cover the code after the await.
        /// </summary>
        private async void UploadNoteImage(NoteImageItem imageViewModel)
        {
            var result = await imageViewModel.UploadNoteImageAsync(InkModel.Repository.ApiService);
            if (result)
            {
                // Only a successful upload is announced to the model; no completion callback is
                // passed.
                this.InkModel.InvokeAddElement(NotePage, imageViewModel,null,IsRightSideView);
            }
            else
            {
                // A failed upload removes the item that InkModel_OnImageCreated inserted.
                this.ItemsSource.Remove(imageViewModel);
            }
            // Runs after either result so undo and redo can be restored.
            this.OnUploadNoteImageDone();
        }

        private void OnUploadNoteImageStarted()
        {
            this.InkModel.CanUndo = false;
            this.InkModel.CanRedo = false;
        }

        /// <summary>
        /// Restores undo and redo only if some image on the page has IsImageSaved true. When none
        /// does, for example after the only upload failed and was removed, they stay off until
        /// Active runs again.
        /// </summary>
        private void OnUploadNoteImageDone()
        {
            if (this.ItemsSource.Any(i => i is NoteImageItem && ((i as NoteImageItem).IsImageSaved == true) ))
            {
                this.InkModel.CanUndo = true;
                this.InkModel.CanRedo = true;
            }
        }

        /// <summary>
        /// Step in page units: 2 divided by Scale. Scale 0.5 gives 4, Scale 4 gives 0.5, which the
        /// callers round up to 1.
        /// </summary>
        private double PlusFontSize
        {
            get
            {
                return  2 /this.Parent.Scale;
            }
        }

        /// <summary>
        /// Rounded up, so any positive Scale gives a step of at least 1: Scale 3 gives 0.67,
        /// rounded to 1.
        /// </summary>
        private void InkModel_RequestPlusSelectedTextBoxFontSize(object sender, EventArgs e)
        {
            this.PlusSelectedTextBoxFontSize((int)Math.Ceiling(PlusFontSize));
        }

        private void InkModel_RequestMinusSelectedTextBoxFontSize(object sender, EventArgs e)
        {
            // The same rounded step with its sign flipped.
            this.PlusSelectedTextBoxFontSize(-(int)Math.Ceiling(PlusFontSize));
        }

        /// <summary>
        /// Adds the step to InkModel.SelectedTextBoxFontSize, clamps the result to 5 through 500,
        /// applies it to every selected text item, stores it back and reports the change. Example:
        /// stored 20, Scale 0.5, step 4 gives 24; stored 6 minus 4 gives 2, clamped to 5. The base
        /// is the model's stored size, not each item's own size, so selected items of different
        /// sizes all end at the same size.
        /// </summary>
        private void PlusSelectedTextBoxFontSize(int size)
        {
            var selectedTextBoxItems = this.SelectedElements.Where(p => p is NoteTextItem);
            // With no text item selected the stored size is left unchanged.
            if (!selectedTextBoxItems.Any())
            {
                return;
            }
            int fontSize = this.InkModel.SelectedTextBoxFontSize + size;
            if (fontSize < 5)
            {
                fontSize = 5;
            }
            if (fontSize > 500)
            {
                fontSize = 500;
            }

            foreach (var item in selectedTextBoxItems)
            {
                (item as NoteTextItem).FontSize = fontSize;
            }
            this.InkModel.SelectedTextBoxFontSize = fontSize;
            // An empty stroke collection is sent because only text items changed; ToList fixes the
            // lazy query into a list for the model.
            this.InkModel.InvokeModifyPageItems(NotePage, new StrokeCollection(), selectedTextBoxItems.ToList(), IsRightSideView);
        }

        /// <summary>
        /// Converts the captured pixel size to page units by dividing by Scale. If the image plus a
        /// 5-unit border on each side exceeds 92.5 percent of the editable area, it shrinks to that
        /// area along the tighter axis keeping its aspect ratio. Example: 1600x900 at Scale 1 with
        /// an editable area of 1000x800 gives limits 925x740; 1610 &gt; 925, the image ratio 1.78
        /// exceeds the area ratio 1.25, so width becomes 915 and height about 514.7.
        /// </summary>
        private void AdjustImageSize(ImageFileArgs e, out double imageWidth, out double imageHeight)
        {
            double scale = this.Parent.Scale;
            double imageAspectRatio = e.Width / e.Height;

            // 文档大小
            double editableAreaWidth = this.EditableAreaWidth * 0.925;
            double editableAreaHeight = this.EditableAreaHeight * 0.925;

            // real size
            imageWidth = e.Width / scale;
            imageHeight = e.Height / scale;

            double border = 5d;

            // An image that already fits keeps its size; images are never enlarged.
            if (imageWidth + border * 2d > editableAreaWidth || imageHeight + border *2d > editableAreaHeight)
            {
                double docAspectRatio = editableAreaWidth / editableAreaHeight;

                if (imageAspectRatio > docAspectRatio)
                {
                    imageWidth = editableAreaWidth - border * 2d;
                    imageHeight = imageWidth / imageAspectRatio;
                }
                else
                {
                    imageHeight = editableAreaHeight - border * 2d;
                    imageWidth = imageHeight * imageAspectRatio;
                }
            }
        }

        /// <summary>
        /// Uses the point from GetCurrentViewPortPoint, which is inset 5 units from the visible
        /// area's corner and pulled back so the whole image stays within the editable area.
        /// </summary>
        private void AdjustImagePosition(double width, double height, out double imageLeft, out double imageTop)
        {
            Point currentViewPortPoint = this.GetCurrentViewPortPoint(new Size(width, height));
            imageTop = currentViewPortPoint.Y;
            imageLeft = currentViewPortPoint.X;
            DebugLogger($"AdjustImagePosition, imageTop: {imageTop}, imageLeft: {imageLeft}");
        }

        /// <summary>
        /// Handles the PropertyChanged event of the InkModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void InkModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Routes model changes to this view model; every case other than those below is
            // ignored.
            switch (e.PropertyName)
            {
                // Mode, pen type and always-show-laser changes all rebuild the editing mode and
                // the local pointer's presence in LaserPointers.
                case "OperationMode":
                case "PenType":
                case "IsAlwaysShowLaser":
                    this.ResetEditingMode();
                    break;

                case "SelectedFontColor":
                    {
                        if (this.InkModel.IsSetingPropertiesFromSeletedText)
                        {
                            // 选择文本时，设置属性会触发PropertyChanged，这时不应该设置TextBox的落款颜色
                            return;
                        }
                        // Applies the chosen font color to every selected text item and reports
                        // them as modified; with no text item selected nothing is sent.
                        var selectedTextBoxItems = this.SelectedElements.Where(p => p is NoteTextItem);
                        if (selectedTextBoxItems.Any())
                        {
                            foreach (var item in selectedTextBoxItems)
                            {
                                (item as NoteTextItem).FontColor = this.InkModel.SelectedFontColor.Color;
                            }
                            this.InkModel.InvokeModifyPageItems(NotePage, new StrokeCollection(), selectedTextBoxItems.ToList(), IsRightSideView);
                        }
                        break;
                    }


                case "SelectedBackgroundColor":
                    {
                        // Same guard as for font color: nothing is applied while the model is
                        // filling its properties from the selected text.
                        if (this.InkModel.IsSetingPropertiesFromSeletedText)
                        {
                            return;
                        }
                        var selectedTextBoxItems = this.SelectedElements.Where(p => p is NoteTextItem);
                        if (selectedTextBoxItems.Any())
                        {


                            foreach (var item in selectedTextBoxItems)
                            {
                                (item as NoteTextItem).BackgroundColor = this.InkModel.SelectedBackgroundColor.ForAlphaChannelUpdate;
                            }
                            this.InkModel.InvokeModifyPageItems(NotePage, new StrokeCollection(), selectedTextBoxItems.ToList(), IsRightSideView);
                        }
                        break;
                    }


                // Recomputes the scaled pen copy whenever the model's base attributes change.
                case "DrawingAttributes":
                    this.UpdateDrawingAttributes();
                    break;
                case "IsSetLinkButtonChecked":
                    // When link mode turns on with something selected and a selection type other
                    // than None, asks the model to show the link setting notification, telling it
                    // whether any selected item already has a link.
                    if (this.InkModel.IsSetLinkButtonChecked && HasSelectedItems()
                        && this.InkModel.InkCanvasSelectedType != InkCanvasSelectedType.None)
                    {
                        var hasLink = HasLinkInSelectedItems();
                        this.InkModel.FireLinkSettingNotificationRequest(hasLink);
                    }
                    break;
                default:
                    break;
            }
        }

        private bool HasSelectedItems()
        {
            // True when at least one element or stroke is selected.
            return this.SelectedElements.Count > 0 || this.SelectedStrokes.Count > 0;
        }

        /// <summary>
        /// Elements are checked before strokes; strokes are cast to ToStroke, as in
        /// UpdateSelectedItemsAction.
        /// </summary>
        private bool HasLinkInSelectedItems()
        {
            if (this.SelectedElements.Exists(i => i.Action.HasLink))
            {
                return true;
            }

            foreach (Stroke stroke in this.SelectedStrokes)
            {
                if ((stroke as ToStroke).Action.HasLink)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the OnItemClicked event of the inkModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MelviNor.Client.Desktop.Application.Model.InkCanvasItemEditType"/> instance containing the event data.</param>
        void inkModel_OnEditClicked(object sender, InkCanvasItemEditType e)
        {
            // In split view only the selected view handles edit commands, so one toolbar click is
            // not applied in both views.
            if (this.InkModel.SplitViewController.IsSplitViewOn && !this.PageActiveViewEventListener.IsSelectedView)
            {
                App.logger.InfoFormat("InkVM, inkModel_OnEditClicked, !Parent.IsSelectedView");
                return;
            }

            // The in-meeting split controller can be null and is checked separately with the same
            // selected-view rule.
            if (this.InkModel.SplitViewInMeetingController != null)
            {
                if (this.InkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn && !this.PageActiveViewEventListener.IsSelectedView)
                {
                    App.logger.InfoFormat("InkVM, inkModel_OnEditClicked, IsSplitViewInMeetingOn, !Parent.IsSelectedView");
                    return;
                }
            }


            // Delete, Clear, Undo and Redo are handled here; Cut, Copy and Paste go to the DoEdit
            // callback, whose bool result is not used.
            switch (e)
            {
                case InkCanvasItemEditType.Delete:
                    this.DoDeleteSelectedItems();
                    break;
                case InkCanvasItemEditType.Clear:
                    this.Clear();
                    break;

                case InkCanvasItemEditType.Cut:
                case InkCanvasItemEditType.Copy:
                case InkCanvasItemEditType.Paste:
                    DoEdit(e);
                    break;

                case InkCanvasItemEditType.Undo:
                    this.Undo();
                    break;
                case InkCanvasItemEditType.Redo:
                    this.Redo();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Classifies the selection's stacking for the toolbar: items both above and below give
        /// Middle, only items below give Top, only items above give Bottom, and none on either side
        /// leaves TopAndBottom. Both helper lists read the selection's highest or lowest ZIndex, so
        /// the selection must not be empty; both callers check that first.
        /// </summary>
        void UpdateSeletedElementsLayerPosition()
        {
            var position = LayerPosition.TopAndBottom;
            if (AboveSeletedItems.Count > 0 && BelowSeletedItems.Count > 0)
            {
                position = LayerPosition.Middle;
            }
            else
            {
                if (AboveSeletedItems.Count == 0 && BelowSeletedItems.Count > 0)
                {
                    position = LayerPosition.Top;
                }
                else if (AboveSeletedItems.Count > 0 && BelowSeletedItems.Count == 0)
                {
                    position = LayerPosition.Bottom;
                }
            }

            InkModel.SeletedElementsLayerPositon = position;
        }

        /// <summary>
        /// layers changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void inkModel_OnLayerChangeClicked(object sender, LayerChangeType e)
        {
            if (this.InkModel.SplitViewController.IsSplitViewOn && !this.PageActiveViewEventListener.IsSelectedView)
            {
                App.logger.InfoFormat("InkVM, inkModel_OnLayerChangeClicked, !Parent.IsSelectedView");
                return;
            }

            if (this.InkModel.SplitViewInMeetingController != null)
            {
                if (this.InkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn && !this.PageActiveViewEventListener.IsSelectedView)
                {
                    App.logger.InfoFormat("InkVM, inkModel_OnLayerChangeClicked, IsSplitViewInMeetingOn !Parent.IsSelectedView");
                    return;
                }
            }

            try
            {
                // With no selected element or no page items there is nothing to reorder, and the
                // layer position is not recomputed.
                if (SelectedElements == null || SelectedElements.Count == 0)
                {
                    return;
                }

                if (ItemsSource.Count == 0)
                {
                    return;
                }

                List<NoteItem> aboveList = null;
                List<NoteItem> belowList = null;
                int currentMaxIndex = -1;
                int currentMinIndex = -1;
                NotePageItemsZIndexChangedArgs notePageItemsZIndexChangedArgs = new NotePageItemsZIndexChangedArgs();
                foreach (var item in SelectedElements)
                {
                    // Records each selected item's current position in NoteItems before anything
                    // moves, paired with its Id.
                    notePageItemsZIndexChangedArgs.oldZIndexes.Add(NotePage.NoteItems.IndexOf(item), item.Id);
                }

                switch (e)
                {
                    case LayerChangeType.Top:
                        aboveList = AboveSeletedItems;
                        if (aboveList.Count == 0)
                        {
                            return;
                        }
                        // Each selected item, lowest ZIndex first, is reinserted at the index
                        // equal to the count of entries that are not ToStroke. Example: NoteItems
                        // [A, B, C, s1, s2] with A selected: after removal [B, C, s1, s2] has 2
                        // such entries, giving [B, C, A, s1, s2].
                        foreach (var item in SelectedElements.OrderBy(item => item.ZIndex))
                        {
                            NotePage.NoteItems.Remove(item);
                            int indexToInsert = NotePage.NoteItems.Count(p => !(p is ToStroke));

                            NotePage.NoteItems.Insert(indexToInsert, item);
                        }

                        // New ZIndexes continue upward from the page's current highest, keeping
                        // the selection's relative order: highest 7 with two selected items gives
                        // them 8 and 9.
                        currentMaxIndex = ItemsSource.OrderByDescending(item => item.ZIndex).FirstOrDefault().ZIndex;
                        foreach (var item in SelectedElements.OrderBy(item => item.ZIndex))
                        {
                            item.ZIndex = ++currentMaxIndex;
                        }

                        SyncUpdateZIndex(notePageItemsZIndexChangedArgs);
                        break;
                    case LayerChangeType.Bottom:
                        belowList = BelowSeletedItems;
                        if (belowList.Count == 0)
                        {
                            return;
                        }
                        // Selected items, lowest ZIndex first, move to the front of NoteItems at
                        // positions 0, 1 and so on, keeping their relative order.
                        int cc = 0;
                        foreach (var item in SelectedElements.OrderBy(item => item.ZIndex))
                        {
                            NotePage.NoteItems.Remove(item);
                            NotePage.NoteItems.Insert(cc++, item);
                        }

                        // Counts down from the page's lowest ZIndex, highest selected item first:
                        // lowest 2 with selected items at 5 and 8 gives 8 → 1 and 5 → 0, so the
                        // lower item stays lower. Values can become negative.
                        currentMinIndex = ItemsSource.OrderBy(item => item.ZIndex).FirstOrDefault().ZIndex;
                        foreach (var item in SelectedElements.OrderByDescending(item => item.ZIndex))
                        {
                            item.ZIndex = --currentMinIndex;
                        }

                        SyncUpdateZIndex(notePageItemsZIndexChangedArgs);
                        break;
                    case LayerChangeType.Before:
                        {
                            // AboveSeletedItems is sorted ascending, so its first entry is the
                            // nearest item above the selection.
                            aboveList = AboveSeletedItems;
                            if (aboveList.Count == 0)
                            {
                                return;
                            }
                            var firstChild = aboveList.FirstOrDefault();
                            foreach (var item in SelectedElements)
                            {
                                NotePage.NoteItems.Remove(item);
                            }
                            {

                                // The selection is reinserted right after firstChild; Math.Min
                                // keeps the index within the list.
                                int newLocationLeft = NotePage.NoteItems.IndexOf(firstChild);
                                int newLocationRight = Math.Min(NotePage.NoteItems.Count, newLocationLeft + 1);
                                foreach (var item in SelectedElements.OrderBy(item => item.ZIndex))
                                {
                                    NotePage.NoteItems.Insert(newLocationRight++, item);
                                }

                                // ZIndexes restart just above firstChild and continue through the
                                // rest of aboveList. Example: selected 2 and 3, above items 5 and
                                // 6: firstChild keeps 5, the selection becomes 6 and 7, and the
                                // item that had 6 becomes 8.
                                int currentMinZIndex = firstChild.ZIndex;
                                foreach (var item in SelectedElements.OrderBy(item => item.ZIndex))
                                {
                                    item.ZIndex = ++currentMinZIndex;
                                }
                                // aboveList is a fresh list built by the property, so RemoveAt
                                // only drops firstChild from this renumbering.
                                aboveList.RemoveAt(0);
                                foreach (var item in aboveList)
                                {
                                    item.ZIndex = ++currentMinZIndex;
                                }
                                SyncUpdateZIndex(notePageItemsZIndexChangedArgs);
                            }
                            break;

                        }
                    case LayerChangeType.Behind:
                        {
                            belowList = BelowSeletedItems;
                            if (belowList.Count == 0)
                            {
                                return;
                            }
                            // BelowSeletedItems is sorted descending, so its first entry is the
                            // nearest item below the selection.
                            var lastChild = belowList.FirstOrDefault();


                            foreach (var item in SelectedElements)
                            {
                                NotePage.NoteItems.Remove(item);
                            }
                            {

                                // Inserting each item at the same index, highest ZIndex first,
                                // leaves them in ascending order just before lastChild.
                                int newLocationLeft = NotePage.NoteItems.IndexOf(lastChild);

                                foreach (var item in SelectedElements.OrderByDescending(item => item.ZIndex))
                                {
                                    NotePage.NoteItems.Insert(newLocationLeft, item);
                                }

                                // ZIndexes count down from lastChild through the rest of
                                // belowList. Example: lastChild 4, another below item 1, selected
                                // 6 and 8: 8 becomes 3, 6 becomes 2, and the item at 1 gets 1.
                                int currentMaxZIndex = lastChild.ZIndex;
                                foreach (var item in SelectedElements.OrderByDescending(item => item.ZIndex))
                                {
                                    item.ZIndex = --currentMaxZIndex;
                                }
                                belowList.RemoveAt(0);
                                foreach (var item in belowList)
                                {
                                    item.ZIndex = --currentMaxZIndex;
                                }
                                SyncUpdateZIndex(notePageItemsZIndexChangedArgs);
                            }
                            break;
                        }


                    default:
                        break;
                }
                UpdateSeletedElementsLayerPosition();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Records each selected item's new NoteItems position with its Id, then sends the page,
        /// the before and after positions and the view side to the model.
        /// </summary>
        void SyncUpdateZIndex(NotePageItemsZIndexChangedArgs notePageItemsZIndexChangedArgs)
        {
            foreach (var item in SelectedElements)
            {
                notePageItemsZIndexChangedArgs.newZIndexes.Add(NotePage.NoteItems.IndexOf(item), item.Id);
            }
            InkModel.InvokeUpdateZIndex(NotePage, notePageItemsZIndexChangedArgs, IsRightSideView);
        }

        /// <summary>
        /// Builds a fresh list of page items whose ZIndex is above the selection's highest, nearest
        /// first. Requires a non-empty selection, since the top item is read directly.
        /// </summary>
        List<NoteItem> AboveSeletedItems
        {
            get
            {
                var topSelectedItem = this.SelectedElements.OrderByDescending(item => item.ZIndex).FirstOrDefault();
                int selectedItemsTopZindex = topSelectedItem.ZIndex;
                return ItemsSource.ToList().Where(item => item.ZIndex > selectedItemsTopZindex).ToList().OrderBy(o => o.ZIndex).ToList();


            }
        }

        /// <summary>
        /// Builds a fresh list of page items whose ZIndex is below the selection's lowest, nearest
        /// first. Requires a non-empty selection, like AboveSeletedItems.
        /// </summary>
        List<NoteItem> BelowSeletedItems
        {
            get
            {
                var bottomSelectedItem = this.SelectedElements.OrderBy(item => item.ZIndex).FirstOrDefault();
                int selectedItemsBottomZindex = bottomSelectedItem.ZIndex;
                return ItemsSource.ToList().Where(item => item.ZIndex < selectedItemsBottomZindex).ToList().OrderByDescending(o => o.ZIndex).ToList();

            }
        }

        /// <summary>
        /// Pastes the clipboard text into the first selected text item.
        /// </summary>
        /// <param name="copiedStr">The copied text.</param>
        public void InsertCopiedTextInSelectedTextItem(string copiedStr = null)
        {
            // Only the first selected text item receives the paste; with none selected nothing
            // happens.
            var selectedItem = this.SelectedElements.FirstOrDefault(p => p is NoteTextItem);
            if (selectedItem == null)
            {
                return;
            }

            var noteTextItem = selectedItem as NoteTextItem;
            if (noteTextItem.TextBox == null)
            {
                App.logger.WarnFormat("Note Text item TextBox is null");
                return;
            }

            // TextBox.Paste takes its text from the clipboard.
            noteTextItem.TextBox.Paste();
        }

        /// <summary>
        /// Adds a new text item at the given position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="callBack">Called with the created item.</param>
        /// <param name="copiedStr">The copied text.</param>
        public void AddTextItem(Point position, Action<object> callBack, string copiedStr = null)
        {
            // Proceeds only in Text mode, or in any mode when copiedStr has text to paste.
            if (InkModel.OperationMode != OperationMode.Text && string.IsNullOrEmpty(copiedStr))
            {
                return;
            }

            // Blocks the new item when one more text item would exceed MaxTextCountPerPage, and
            // shows the limit dialog.
            if (IsLimitOfText(1))
            {
                this.Parent._DialogPerWindow.ShowMessage(
                  string.Format(Strings.TextCountLimitError, MaxTextCountPerPage),
                  MessageDialogStyle.Affirmative);
                return;
            }

            Point textLocation = position;
            // A position of exactly (0, 0) is treated as no position, and the item goes to the
            // top-left of the current viewport instead.
            if (position.X == 0d && position.Y == 0d)
            {
                textLocation = GetCurrentViewport().Location;
            }

            // Width and Height are left as NaN; the font size is the selected size converted to
            // page units by GetCurrentSeletedFontSize.
            var noteTextItem = new NoteTextItem(NotePage, copiedStr, eventListener.TextItemEventListener)
            {
                Left = textLocation.X,
                Top = textLocation.Y,
                Width = double.NaN,
                Height = double.NaN,
                FontSize = GetCurrentSeletedFontSize(),
                FontColor = InkModel.SelectedFontColor.Color,
                BackgroundColor = InkModel.SelectedBackgroundColor.ForAlphaChannelUpdate,
            };

            NotePage.InsertNewNoteItem(noteTextItem);
            // callBack receives the item right after insertion and before the model is told
            // through InvokeAddElement.
            callBack(noteTextItem);

            // The completion callback looks the item up on the share page by Id, clears its
            // TextBox and, for a TOOTTextBox, sets the text again after turning IsConnectedToMC
            // on; an empty box falls back to copiedStr. When the item is not found on the share
            // page the callback does nothing.
            InkModel.InvokeAddElement(NotePage, noteTextItem, () =>
            {
                var addedItem = shareNotePage.NoteItems.FirstOrDefault(i => i is NoteTextItem && (i as NoteTextItem).Id == noteTextItem.Id) as NoteTextItem;
                if (addedItem == null)
                {
                    return;
                }

                string text = addedItem.TextBox.Text;
                addedItem.TextBox.Text = "";
                if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(copiedStr))
                {
                    text = copiedStr;
                }

                var textBox = addedItem.TextBox as TOOTTextBox;
                if (textBox == null)
                {
                    return;
                }
                textBox.IsConnectedToMC = true;
                textBox.Text = text;
            },
            IsRightSideView);
        }

        private int GetCurrentSeletedFontSize()
        {
            // Divides the model's font size, taken from its Width, by Scale and truncates: 24 at
            // Scale 1.5 gives 16, at Scale 5 gives 4.8, truncated to 4.
            return (int)(InkModel.SelectedFontSize.Width / this.Parent.Scale);
        }

        private bool IsLimitOfText(int newCount = 1)
        {
            // A negative limit means no limit. Example: limit 10 with 9 text items and newCount 1
            // gives 10 > 10, false, so it is allowed; with 10 items, 11 > 10 blocks it.
            if (MaxTextCountPerPage <= -1)
            {
                return false;
            }
            return ItemsSource.Count(item => item is NoteTextItem) + newCount > MaxTextCountPerPage;
        }

        /// <summary>
        /// Starts at the freeze pane point, or at the visible location of a note or deep-zoom
        /// background, moves 5 units in, then pulls the point left or up so an item of the given
        /// size ends at the editable area's edge. Example: visible X 900, item 200 wide, editable
        /// width 1000: 905 + 200 &gt; 1000, so X becomes 800. An item larger than the area gets a
        /// negative coordinate.
        /// </summary>
        private Point GetCurrentViewPortPoint(Size noteItem)
        {
            Rect visibleLocation = new Rect();
            visibleLocation.X = this.Parent.FreezePanePoint.X;
            visibleLocation.Y = this.Parent.FreezePanePoint.Y;

            if (this.Parent.Background is NoteViewModel)
            {
                // The background's visible location replaces the whole rectangle, even when it is
                // empty, unlike GetCurrentViewport.
                visibleLocation = (this.Parent.Background as NoteViewModel).PageVisibleLocation;
                DebugLogger($"InkVM, GetCurrentViewPortPoint, note visibleLocation: {visibleLocation}");
            }
            else if (this.Parent.Background is DeepZoomPageViewModel)
            {
                visibleLocation = (this.Parent.Background as DeepZoomPageViewModel).PageVisibleLocation;
                DebugLogger($"InkVM, GetCurrentViewPortPoint, doc visibleLocation: {visibleLocation}");
            }

            visibleLocation.X += 5d;
            visibleLocation.Y += 5d;

            if (visibleLocation.X + noteItem.Width > EditableAreaWidth)
            {
                visibleLocation.X = EditableAreaWidth - noteItem.Width;
                DebugLogger($"InkVM, GetCurrentViewPortPoint, visibleLocation.X: {visibleLocation.X} + noteItem.width: {noteItem.Width} > EditableAreaWidth: {EditableAreaWidth} = {visibleLocation.X + noteItem.Width > EditableAreaWidth}");
            }

            if (visibleLocation.Y + noteItem.Height > EditableAreaHeight)
            {
                visibleLocation.Y = EditableAreaHeight - noteItem.Height;
                DebugLogger($"InkVM, GetCurrentViewPortPoint, visibleLocation.Y: {visibleLocation.Y} + noteItem.height: {noteItem.Height} > EditableAreaHeight: {EditableAreaHeight} = {visibleLocation.Y + noteItem.Height > EditableAreaHeight}");
            }

            return visibleLocation.Location;
        }

        /// <summary>
        /// The default viewport is the editable area placed at the freeze pane point; a
        /// background's visible location replaces it only when both its width and height are
        /// non-zero.
        /// </summary>
        private Rect GetCurrentViewport()
        {
            Rect viewport = new Rect(this.Parent.FreezePanePoint.X, this.Parent.FreezePanePoint.Y, EditableAreaWidth, EditableAreaHeight);

            if (this.Parent.Background is NoteViewModel)
            {
                var noteViewModel = this.Parent.Background as NoteViewModel;
                if (noteViewModel.PageVisibleLocation.Width != 0d && noteViewModel.PageVisibleLocation.Height != 0d)
                {
                    viewport = noteViewModel.PageVisibleLocation;
                }
            }
            else if (this.Parent.Background is DeepZoomPageViewModel)
            {
                var deepZoomPageViewModel = this.Parent.Background as DeepZoomPageViewModel;
                if (deepZoomPageViewModel.PageVisibleLocation.Width != 0d && deepZoomPageViewModel.PageVisibleLocation.Height != 0d)
                {
                    viewport = deepZoomPageViewModel.PageVisibleLocation;
                }
            }

            DebugLogger($"InkVM, GetCurrentViewport a, page visibleLocation: {viewport}");
            return viewport;
        }

        private bool IsLimitOfImage(int newCount = 1)
        {
            // A negative limit means no limit; otherwise the images already on the page plus
            // newCount must not exceed MaxImageCountPerPage.
            if (MaxImageCountPerPage <= -1)
            {
                return false;
            }
            return ItemsSource.Count(item => item is NoteImageItem) + newCount > MaxImageCountPerPage;
        }

        /// <summary>
        /// Updates the selected type of the ink canvas and the tool popup location.
        /// </summary>
        public void UpdateInkCanvasSelectedType(bool isSetDefalutValue = false, Rect selectionBoundsToScreen = new Rect(), Rect viewPortBoundsToScreen = new Rect(), double dpiX = 1d)
        {
            // Closes the link notification when linking is enabled and the set-link button can
            // show, or whenever link mode is on.
            if ((InkModel.Repository.ConfigModel.EnableLink && InkModel.CanShowSetLinkButton && !InkModel.IsSetLinkButtonChecked) || InkModel.IsSetLinkButtonChecked)
            {
                InkModel.Repository.CloseLinkSettingNotification();
            }

            if (isSetDefalutValue)
            {
                InkModel.InkCanvasSelectedType = InkCanvasSelectedType.None;
                NewObjectIsSelected(false);
                return;
            }

            // Strokes only give Stroke; elements only give TextOnly when all are text items, which
            // also ends typing, or Children otherwise; both give StrokeAndChildren; none gives
            // None. Each case with a selection also places the popups through NewObjectIsSelected.
            bool hasStrokes = SelectedStrokes.Count > 0;
            bool hasElements = SelectedElements.Count > 0;

            if (!hasStrokes && !hasElements)
            {
                InkModel.InkCanvasSelectedType = InkCanvasSelectedType.None;
                NewObjectIsSelected(false);
                return;
            }

            if (hasStrokes && !hasElements)
            {
                InkModel.InkCanvasSelectedType = InkCanvasSelectedType.Stroke;
                NewObjectIsSelected(true, selectionBoundsToScreen, viewPortBoundsToScreen, dpiX);
                return;
            }

            if (!hasStrokes && hasElements)
            {
                if (SelectedElements.All(item => item is NoteTextItem))
                {
                    InkModel.InkCanvasSelectedType = InkCanvasSelectedType.TextOnly;
                    InkModel.IsTyping = false;
                }
                else
                {
                    InkModel.InkCanvasSelectedType = InkCanvasSelectedType.Children;
                }
                // The layer position is computed only for element-only selections, as it depends
                // on element ZIndexes.
                UpdateSeletedElementsLayerPosition();
                NewObjectIsSelected(true, selectionBoundsToScreen, viewPortBoundsToScreen, dpiX);
                return;
            }

            InkModel.InkCanvasSelectedType = InkCanvasSelectedType.StrokeAndChildren;
            NewObjectIsSelected(true, selectionBoundsToScreen, viewPortBoundsToScreen, dpiX);
        }

        /// <summary>
        /// Gives the shape a clone of the scaled pen so later pen changes do not alter it, wraps it
        /// as a drawing ToStroke, adds it to the page and reports it.
        /// </summary>
        public void OnAddShape(Stroke stroke)
        {
            DrawingAttributes attributes = this.DrawingAttributes.Clone();
            stroke.DrawingAttributes = attributes;
            var toStroke = new ToStroke(stroke) { IsDrawingStroke = true };
            this.Strokes.Add(toStroke);
            InkModel.InvokeAddStroke(NotePage, toStroke, IsRightSideView);
        }

        public void OnStrokeCollected(Stroke stroke)
        {
            var toStroke = new ToStroke(stroke) { IsDrawingStroke = true };
            // Swaps the canvas stroke for its ToStroke wrapper at the same position, so the page's
            // Strokes hold ToStroke instances that the link code can cast.
            this.Strokes.Replace(stroke, new StrokeCollection() { toStroke });
            InkModel.InvokeAddStroke(NotePage, toStroke, IsRightSideView);
        }

        /// <summary>
        /// Wraps each stroke like the single overload but reports the whole batch in one
        /// InvokeAddStrokes call.
        /// </summary>
        public void OnStrokeCollected(StrokeCollection strokes)
        {
            var toStrokes = new List<ToStroke>();
            foreach (Stroke stroke in strokes)
            {
                var toStroke = new ToStroke(stroke) { IsDrawingStroke = true };
                this.Strokes.Replace(stroke, new StrokeCollection() { toStroke });
                toStrokes.Add(toStroke);
            }
            InkModel.InvokeAddStrokes(NotePage, toStrokes, IsRightSideView);
        }

        public void OnSelectionMoved()
        {
            // Sends the whole current selection, strokes and elements, as modified.
            InkModel.InvokeModifyPageItems(NotePage, SelectedStrokes, SelectedElements, IsRightSideView);
        }

        public void OnImageMoved(NoteImageItem nii)
        {
            // Reports one image as modified with an empty stroke collection.
            InkModel.InvokeModifyPageItems(NotePage, new StrokeCollection(), new List<NoteItem>() { nii }, IsRightSideView);
        }

        public void OnSelectionResized()
        {
            // Sends the whole current selection as modified, like OnSelectionMoved.
            InkModel.InvokeModifyPageItems(NotePage, SelectedStrokes, SelectedElements, IsRightSideView);
        }

        public void DoDeleteSelectedItems()
        {
            // The model is told first because the same collections are emptied below; reporting
            // after the Clear calls would send empty collections.
            InkModel.InvokeDeletePageItems(NotePage, SelectedStrokes, SelectedElements, IsRightSideView);
            this.Strokes.Remove(SelectedStrokes);
            foreach (var item in SelectedElements)
            {
                // Each element is deleted and then removed from the page, after which both
                // selections are emptied and the selection type reset.
                item.Delete(true);
                ItemsSource.Remove(item);
            }
            SelectedElements.Clear();
            SelectedStrokes.Clear();
            UpdateInkCanvasSelectedType(true);
        }

        public void OnEraseEnded(StrokesErasedChanges strokesErasedChanges)
        {
            // Passes the erase changes straight to the model with the page and view side.
            InkModel.InvokeEraseStrokes(NotePage, strokesErasedChanges, IsRightSideView);
        }

        private void Undo()
        {
            // Undo and redo are carried out by the model for the current note page and view side.
            InkModel.InvokeUndo(NotePage, IsRightSideView);
        }

        private void Redo()
        {
            InkModel.InvokeRedo(NotePage, IsRightSideView);
        }
        #endregion

        #region Methods

        /// <summary>
        /// copy noteimage from current note or clipboard.
        /// </summary>
        /// <param name="originalNoteImageItem"></param>
        /// <param name="createrId"></param>
        /// <param name="isCopyFromCurrentNote"></param>
        /// <returns></returns>
        NoteImageItem CopyNoteImageItem(NoteImageItem originalNoteImageItem, Guid createrId, bool isCopyFromCurrentNote)
        {
            // Creates a new image item with a new Id at the same position and size, sharing
            // ImageId and ImageUri and copying the link action; creator and last author become the
            // pasting user. Images from another note start with IsImageSaved false until
            // SaveCopyImages copies them.
            return new NoteImageItem(NotePage, Guid.NewGuid(), originalNoteImageItem.Width, originalNoteImageItem.Height, eventListener.ImageItemEventListener, false)
            {
                ImageId = originalNoteImageItem.ImageId,
                ImageUri = originalNoteImageItem.ImageUri,
                Left = originalNoteImageItem.Left,
                Top = originalNoteImageItem.Top,
                Creator = createrId,
                LastAuthor = createrId,
                //copy image from other note means image will got shared again
                IsImageSaved = isCopyFromCurrentNote,
                Action = { ActionName = originalNoteImageItem.Action.ActionName, ActionArgs = originalNoteImageItem.Action.ActionArgs }
            };
        }

        NoteTextItem CreateNewNoteTextItem(NoteTextItem originalNoteTextItem, Guid createrId)
        {
            // Copies text, font, colors, position, size and link action into a new text item owned
            // by the pasting user.
            return new NoteTextItem(NotePage, originalNoteTextItem.Text, eventListener.TextItemEventListener)
            {
                FontSize = originalNoteTextItem.FontSize,
                FontColor = originalNoteTextItem.FontColor,
                BackgroundColor = originalNoteTextItem.BackgroundColor,
                Left = originalNoteTextItem.Left,
                Top = originalNoteTextItem.Top,
                Width = originalNoteTextItem.Width,
                Height = originalNoteTextItem.Height,
                Creator = createrId,
                LastAuthor = createrId,
                Action = { ActionName = originalNoteTextItem.Action.ActionName, ActionArgs = originalNoteTextItem.Action.ActionArgs }
            };
        }

        #region Copy & Paste

        /// <summary>
        /// Pastes the content of a canvas, its strokes and its ContentControl children holding
        /// NoteItems, into this page. Content is moved and scaled according to where it was copied,
        /// strokes become ToStroke owned by the current user, and image and text items are cloned.
        /// Images from another note are copied on the server first; if that fails every pasted
        /// object is removed and an empty list returned. Any exception returns whatever was
        /// collected so far.
        /// </summary>
        public async Task<IEnumerable<Object>> DoPaste(System.Windows.Controls.InkCanvas inkCanvas)
        {
            List<Object> pastedObjs = new List<object>();
            if (this.InkModel.SplitViewController.IsSplitViewOn && !this.PageActiveViewEventListener.IsSelectedView)
            {
                App.logger.InfoFormat("InkVM, DoPaste, !Parent.IsSelectedView");
                return pastedObjs;
            }

            if (this.InkModel.SplitViewInMeetingController != null)
            {
                if (this.InkModel.SplitViewInMeetingController.IsSplitViewInMeetingOn && !this.PageActiveViewEventListener.IsSelectedView)
                {
                    App.logger.InfoFormat("InkVM, DoPaste, IsSplitViewInMeetingOn !Parent.IsSelectedView");
                    return pastedObjs;
                }
            }


            try
            {
                if (inkCanvas == null)
                {
                    return pastedObjs;
                }


                // Checks the source canvas's image and text counts against this page's limits and
                // shows the limit dialog when exceeded.
                if (this.IsLimitOfPasteItems(inkCanvas))
                {
                    return pastedObjs;
                }

                if (InkModel.CopyArgs == null)
                {
                    return pastedObjs;
                }

                if (inkCanvas.Strokes == null)
                {
                    return pastedObjs;
                }

                // items have an order
                if (inkCanvas.Children == null)
                {
                    return pastedObjs;
                }

                StrokeCollection strokes = inkCanvas.Strokes;
                List<ContentControl> itemList = new List<ContentControl>();
                // Children are cast to ContentControl; the ordering below reads each Content as a
                // NoteItem.
                foreach (object item in inkCanvas.Children)
                {
                    itemList.Add(item as ContentControl);
                }

                Rect currentViewport = this.GetCurrentViewport();
                // These two fields are read later by GetPasteShiftSize, GetPasteAdjustScale and
                // both Adjust methods, so they must be set before those calls. Example: bounds
                // 300x200 at (50, 50) in a viewport (0, 0, 1000, 800) make both true.
                this.copyArgsItemBoundFitInViewport = InkModel.CopyArgs.CopyItemsBounds.Width <= currentViewport.Width
                                               && InkModel.CopyArgs.CopyItemsBounds.Height <= currentViewport.Height;

                this.copyArgsItemLocationInViewport = currentViewport.Contains(InkModel.CopyArgs.CopyItemsBounds.Location) &&
                    currentViewport.Contains(InkModel.CopyArgs.CopyItemsBounds.BottomRight);

                Point shiftSize = this.GetPasteShiftSize();
                double pasteAdjustScale = this.GetPasteAdjustScale();

                // UserID must parse as a Guid; otherwise the Guid constructor throws and the catch
                // returns the still empty list.
                Guid userId = new Guid(InkModel.Repository.ApiService.UserID);

                StrokeCollection toStrokes = new StrokeCollection();
                if (strokes.Count > 0)
                {
                    foreach (Stroke stroke in strokes)
                    {
                        toStrokes.Add(new ToStroke(stroke)
                        {
                            LastAuthor = userId,
                            Creator = userId,
                            IsDrawingStroke = true,
                        });
                    }

                    // Strokes are moved and scaled before they join the page and the returned
                    // list.
                    AdjustPastedStrokes(ref toStrokes, shiftSize, pasteAdjustScale, currentViewport);
                    pastedObjs.Add(toStrokes);
                    this.Strokes.Add(toStrokes);
                }



                // Elements are handled lowest ZIndex first, so clones are inserted in their
                // original stacking order.
                var list = itemList.OrderBy((item) =>
                {
                    return (item.Content as NoteItem).ZIndex;
                }).ToList();

                // Compares the note that owns this page with the note the copy came from; this
                // decides both IsImageSaved on image clones and whether images are copied on the
                // server.
                bool isPasteFromSameNote = (this.NotePage.Parent.NoteId == InkModel.CopyArgs.SourceNoteId);

                foreach (ContentControl item in list)
                {
                    object objElement = item.Content;

                    // adjust items layout to paste
                    if (objElement is NoteItem)
                    {
                        NoteItem noteItem = objElement as NoteItem;
                        // The source item's own position and size are adjusted in place and then
                        // copied into its clone.
                        AdjustPastedElements(ref noteItem, shiftSize, pasteAdjustScale, currentViewport);
                    }
                    // On an app-share note only strokes are pasted; elements are adjusted but no
                    // clone is made.
                    if (!this.NotePage.Parent.IsAppShareNote)
                    {
                        // 图片也会从内存Copy图片而不是本地临时文件Copy（从文件！=>File.Exist没有过效能影响，忽略。
                        if (objElement is NoteImageItem)
                        {
                            NoteImageItem noteImageItem = objElement as NoteImageItem;

                            NoteImageItem newNoteImageItem = CopyNoteImageItem(noteImageItem, userId, isPasteFromSameNote);
                            pastedObjs.Add(newNoteImageItem);
                            this.NotePage.InsertNewNoteItem(newNoteImageItem);
                        }
                        else if (objElement is NoteTextItem)
                        {
                            var noteTextItem = objElement as NoteTextItem;
                            noteTextItem.XamlDecode(false);
                            // Divides the font size by the paste scale before cloning and
                            // truncates: size 30 at scale 1.5 gives 20.
                            noteTextItem.FontSize = (int)(noteTextItem.FontSize / pasteAdjustScale);

                            var clonedItem = CreateNewNoteTextItem(noteTextItem, userId);

                            pastedObjs.Add(clonedItem);
                            this.NotePage.InsertNewNoteItem(clonedItem);
                        }
                    }
                }

                //如果粘贴图片的话，会先上传图片，然后显示图片.
                if (!isPasteFromSameNote)
                {
                    if (pastedObjs.Any(o => o is NoteImageItem))
                    {
                        var noteImageItems = pastedObjs.Where(o => o is NoteImageItem).Select(i => i as NoteImageItem).ToList();
                        if (await SaveCopyImages(noteImageItems) == false)
                        {
                            //paste failed, delete all copied note item.
                            Strokes.Remove(toStrokes);
                            // On failure pasted strokes and items are removed from the page, text
                            // items are also deleted, and an empty list is returned without
                            // telling the model.
                            foreach (var objElement in pastedObjs.Where(o => o is NoteItem).ToList())
                            {
                                if (objElement is NoteTextItem)
                                {
                                    (objElement as NoteTextItem).Delete(true);
                                }
                                ItemsSource.Remove(objElement as NoteItem);
                            }
                            pastedObjs.Clear();
                            return pastedObjs;
                        }
                    }
                }
                // The completion callback sets each pasted text into its TOOTTextBox after turning
                // IsConnectedToMC on, as AddTextItem does.
                this.InkModel.InvokeAddPageNoteItems(NotePage, pastedObjs, () =>
                {
                    foreach (var noteTextItem in pastedObjs.Where(p => p is NoteTextItem).Select(p => p as NoteTextItem).ToList())
                    {
                        var noteText = noteTextItem.TextBox as TOOTTextBox;
                        if (noteText != null)
                        {
                            noteText.IsConnectedToMC = true;
                            noteText.Text = noteTextItem.Text;
                        }
                    }
                },
                IsRightSideView);
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to paste note items. {0} \r\n\t\t\t  {1}", ex.Message, ex.StackTrace);
            }

            return pastedObjs;
        }

        /// <summary>
        /// Copies each distinct ImageId once: the first item with an ImageId makes the server copy,
        /// and its resulting ImageUri is given to every other item sharing that id. Items stay
        /// unselectable while this runs; on the first failure it returns false at once, leaving
        /// them unselectable, and DoPaste then removes them.
        /// </summary>
        private async Task<bool> SaveCopyImages(IEnumerable<NoteImageItem> copyNoteImageItems)
        {
            var images = new Dictionary<Guid, NoteImageItem>();
            foreach (var noteImageItem in copyNoteImageItems)
            {
                noteImageItem.IsSelectable = false;
                if (!images.ContainsKey(noteImageItem.ImageId))
                {
                    images.Add(noteImageItem.ImageId, noteImageItem);
                }
            }

            foreach (var id in images.Keys)
            {
                var noteImage = images[id];

                if (!await noteImage.CopyNoteImageAsync(InkModel.Repository.ApiService, InkModel.CopyArgs.SourceNoteId, noteImage.ImageId))
                {
                    return false;
                }

                var results = copyNoteImageItems.Where(item => item.ImageId == id && item.Id != noteImage.Id).ToList();
                foreach (var i in results)
                {
                    i.ImageUri = noteImage.ImageUri;
                }
            }

            foreach (var noteImageItem in copyNoteImageItems)
            {
                noteImageItem.IsSelectable = true;

            }

            return true;
        }

        private int MaxImageCountPerPage
        {
            get
            {
                // Read from the local config on each call; a negative value turns the limit off in
                // IsLimitOfImage.
                return InkModel.Repository.LocalConfig.MaxImageCountPerPage;
            }
        }

        private int MaxTextCountPerPage
        {
            get
            {
                // Read from the local config on each call; a negative value turns the limit off in
                // IsLimitOfText.
                return InkModel.Repository.LocalConfig.MaxTextCountPerPage;
            }
        }

        private bool IsLimitOfPasteItems(System.Windows.Controls.InkCanvas inkCanvas)
        {
            StrokeCollection strokes = inkCanvas.Strokes;
            List<ContentControl> itemList = new List<ContentControl>();
            foreach (Object obj in inkCanvas.Children)
            {
                itemList.Add(obj as ContentControl);
            }
            var imageCount = itemList.Count(cc => cc.Content is NoteImageItem);
            var textCount = itemList.Count(cc => cc.Content is NoteTextItem);
            var strokesCount = strokes.Count;

            // The image limit is checked before the text limit, so at most one dialog is shown.
            if (IsLimitOfImage(imageCount))
            {
                this.Parent._DialogPerWindow.ShowMessage(
                  string.Format(Strings.ImageCountLimitError, MaxImageCountPerPage),
                  MessageDialogStyle.Affirmative);
                return true;
            }

            if (IsLimitOfText(textCount))
            {
                this.Parent._DialogPerWindow.ShowMessage(
                  string.Format(Strings.TextCountLimitError, MaxTextCountPerPage),
                  MessageDialogStyle.Affirmative);
                return true;
            }
            return false;
        }

        private bool IsPastingOnSameSizePage
        {
            get
            {
                // Exact floating-point comparison of the source canvas size with this canvas's
                // Width and Height.
                return InkModel.CopyArgs.PageCanvasSize.Width == this.Width
                    && InkModel.CopyArgs.PageCanvasSize.Height == this.Height;
            }
        }

        /// <summary>
        /// whether copy the selected element in freeze area
        /// </summary>
        private bool IsCopyFromFreezePaneArea
        {
            get
            {
                Point freezePanePoint = this.Parent.FreezePanePoint;
                if (InkModel.CopyArgs == null)
                {
                    return false;
                }
                // True when the copied bounds start left of or above the freeze pane point on
                // either axis, using absolute values. Example: freeze point (100, 0) with bounds
                // left 40 gives true; with freeze point (0, 0) it is always false, as no absolute
                // value is below 0.
                return Math.Abs(InkModel.CopyArgs.CopyItemsBounds.TopLeft.X) < freezePanePoint.X
                    || Math.Abs(InkModel.CopyArgs.CopyItemsBounds.TopLeft.Y) < freezePanePoint.Y;
            }
        }

        /// <summary>
        /// Gives the offset for content pasted on a same-size page that did not come from the
        /// freeze area; every other paste gets (0, 0). The offset is 15 divided by Scale. When the
        /// bounds plus offset fit the editable area on either axis, each axis moves by the offset
        /// unless the bounds would pass the page edge, in which case it moves only up to the edge.
        /// Example: Scale 1.5 gives 10; right edge 995 on width 1000 gives shiftX 5.
        /// </summary>
        private Point GetPasteShiftSize()
        {
            Point shiftSize = new Point(0, 0);
            if (InkModel.CopyArgs == null)
            {
                return shiftSize;
            }

            if (!(this.IsPastingOnSameSizePage && !this.IsCopyFromFreezePaneArea))
            {
                return shiftSize;
            }

            double shiftX = 0;
            double shiftY = 0;

            double scale = this.Parent.Scale;
            double offsetBorder = 15d;
            double offset = offsetBorder / scale;

            double editableWidth = this.EditableAreaWidth;
            double editableHeight = this.EditableAreaHeight;

            if (InkModel.CopyArgs.CopyItemsBounds.Width + offset <= editableWidth || InkModel.CopyArgs.CopyItemsBounds.Height + offset <= editableHeight)
            {
                if ((InkModel.CopyArgs.CopyItemsBounds.BottomRight.X + offset) <= this.Width)
                {
                    shiftX = offset;
                }
                else
                {
                    shiftX = this.Width - (InkModel.CopyArgs.CopyItemsBounds.BottomRight.X);
                }

                if ((InkModel.CopyArgs.CopyItemsBounds.BottomRight.Y + offset) <= this.Height)
                {
                    shiftY = offset;
                }
                else
                {
                    shiftY = this.Height - (InkModel.CopyArgs.CopyItemsBounds.BottomRight.Y);
                }
            }
            else
            {
                // the copied objects fills the whole viewport, so we paste these copied stuffs with offset(15px) to the original location
                if (!copyArgsItemBoundFitInViewport)
                {
                    shiftY = offset;
                    shiftX = offset;
                }
            }

            // special case for copyargs itembounds less than zero (on the verge of upper bound, upper bound -5...-15) 
            if (shiftX < 0d)
            {
                shiftX = 0d;
            }
            if (shiftY < 0d)
            {
                shiftY = 0d;
            }

            return new Point(shiftX, shiftY);
        }

        /// <summary>
        /// Gives the divisor for pasted sizes and positions: 1 for a same-size page with the copy
        /// fully inside the viewport. Bounds larger than the editable area minus 10 shrink along
        /// the tighter axis: 2000x500 on a 1010x810 area gives ratio 4 above 1000/800 = 1.25, so
        /// 2000 / 1000 = 2. Otherwise a copy that does not fit the viewport is divided by
        /// Parent.Scale, and one that fits keeps 1.
        /// </summary>
        private double GetPasteAdjustScale()
        {
            double pasteAdjustScale = 1;
            if (this.IsPastingOnSameSizePage && !this.IsCopyFromFreezePaneArea
                && copyArgsItemBoundFitInViewport && copyArgsItemLocationInViewport)
            {
                return pasteAdjustScale;
            }

            if (InkModel.CopyArgs.CopyItemsBounds.Width + 10 > EditableAreaWidth || InkModel.CopyArgs.CopyItemsBounds.Height + 10 > EditableAreaHeight)
            {
                double editableAspectRatio = (EditableAreaWidth - 10) / (EditableAreaHeight - 10);

                if (InkModel.CopyArgs.CopyItemsBounds.Width / InkModel.CopyArgs.CopyItemsBounds.Height > editableAspectRatio)
                {
                    pasteAdjustScale = InkModel.CopyArgs.CopyItemsBounds.Width / (EditableAreaWidth - 10);
                }
                else
                {
                    pasteAdjustScale = InkModel.CopyArgs.CopyItemsBounds.Height / (EditableAreaHeight - 10);
                }
            }
            else
            {
                // shrink the item size to adjust current view port
                if (!copyArgsItemBoundFitInViewport)
                {
                    return this.Parent.Scale;
                }

            }
            return pasteAdjustScale;
        }

        /// <summary>
        /// Three cases. With scale 1 and the copy fully inside the viewport, items from a
        /// different-size page or the freeze area move so the copy's corner lands 5 units inside
        /// the freeze pane point, others move by shiftSize. When the copy's location is outside the
        /// viewport, each item keeps its offset from the copy's corner divided by scale, placed 5
        /// units inside the viewport. Otherwise that offset is clamped at zero, divided by scale
        /// and placed inside the freeze pane point.
        /// </summary>
        private void AdjustPastedElements(ref NoteItem element, Point shiftSize, double scale, Rect currentViewport)
        {
            // fits into current viewport
            if (scale == 1 && copyArgsItemBoundFitInViewport && copyArgsItemLocationInViewport)
            {
                if (!IsPastingOnSameSizePage || IsCopyFromFreezePaneArea)
                {
                    // fit on left top
                    element.Left += (this.Parent.FreezePanePoint.X - InkModel.CopyArgs.CopyItemsBounds.Left + 5);
                    element.Top += (this.Parent.FreezePanePoint.Y - InkModel.CopyArgs.CopyItemsBounds.Top + 5);
                }
                else
                {
                    // do not fit in viewport, shift to viewport with offset distance
                    element.Left += shiftSize.X;
                    element.Top += shiftSize.Y;
                }
            }
            else if ((copyArgsItemBoundFitInViewport && !copyArgsItemLocationInViewport) ||
                (!copyArgsItemBoundFitInViewport && !copyArgsItemLocationInViewport))
            {
                // Example: bounds left 400, item left 500, scale 2, viewport X 100: offset 50, so
                // Left becomes 155.
                double offsetLeft = (element.Left - InkModel.CopyArgs.CopyItemsBounds.Left) / scale;
                double offsetTop = (element.Top - InkModel.CopyArgs.CopyItemsBounds.Top) / scale;

                element.Top = currentViewport.Y + offsetTop + 5;
                element.Left = currentViewport.X + offsetLeft + 5;
            }
            else
            {
                // make elements to fit in the viewport
                element.Left = element.Left - InkModel.CopyArgs.CopyItemsBounds.Left;
                element.Top = element.Top - InkModel.CopyArgs.CopyItemsBounds.Top;

                // Offsets below zero are clamped before scaling, so no item starts above or left
                // of the copy's corner.
                if (element.Top < 0)
                {
                    element.Top = 0;
                }
                if (element.Left < 0)
                {
                    element.Left = 0;
                }

                element.Top *= 1 / scale;
                element.Left *= 1 / scale;

                // shift to upper left offset corner
                element.Top += (this.Parent.FreezePanePoint.Y + 5);
                element.Left += (this.Parent.FreezePanePoint.X + 5);
            }

            // Width and Height are divided by scale in every case.
            element.Width = element.Width / scale;
            element.Height = element.Height / scale;
        }

        /// <summary>
        /// Picks one offset for all strokes, then divides every point and pen size by scale and
        /// adds the offset. The offset is 5 units inside the freeze pane point for a copy fully in
        /// the viewport from a different-size page or the freeze area, 5 units inside the viewport
        /// when the copy's location is outside it, and otherwise the copy's corner plus shiftSize.
        /// Example in the viewport case: point (200, 100), scale 2, viewport at (50, 40) gives
        /// (155, 95).
        /// </summary>
        private void AdjustPastedStrokes(ref StrokeCollection strokes, Point shiftSize, double scale, Rect currentViewport)
        {
            double strokeOffsetLeft = 0d;
            double strokeOffsetTop = 0d;
            if (!(this.IsPastingOnSameSizePage && !this.IsCopyFromFreezePaneArea)
                && copyArgsItemBoundFitInViewport && copyArgsItemLocationInViewport)
            {
                strokeOffsetLeft = this.Parent.FreezePanePoint.X + 5;
                strokeOffsetTop = this.Parent.FreezePanePoint.Y + 5;
            }
            else if ((!copyArgsItemBoundFitInViewport && !copyArgsItemLocationInViewport) ||
                    (copyArgsItemBoundFitInViewport && !copyArgsItemLocationInViewport))
            {
                strokeOffsetLeft = currentViewport.X + 5;
                strokeOffsetTop = currentViewport.Y + 5;
            }
            else
            {
                strokeOffsetLeft = InkModel.CopyArgs.CopyItemsBounds.TopLeft.X + shiftSize.X;
                strokeOffsetTop = InkModel.CopyArgs.CopyItemsBounds.TopLeft.Y + shiftSize.Y;
            }

            foreach (Stroke stroke in strokes)
            {
                // A new point collection is built and assigned, keeping each point's pressure
                // factor.
                StylusPointCollection newStylusPoints = new StylusPointCollection();
                stroke.DrawingAttributes.Width /= scale;
                stroke.DrawingAttributes.Height /= scale;

                foreach (StylusPoint point in stroke.StylusPoints)
                {
                    StylusPoint newStylusPoint = new StylusPoint((point.X / scale) + strokeOffsetLeft, (point.Y / scale) + strokeOffsetTop, point.PressureFactor);
                    newStylusPoints.Add(newStylusPoint);
                }

                stroke.StylusPoints = newStylusPoints;
            }
        }

        #endregion

        /// <summary>
        /// Clears this instance.
        /// </summary>
        private void Clear()
        {

            // The model is told first, then strokes are cleared, every item is deleted and
            // ItemsSource is emptied.
            InkModel.InvokeClearPageItems(NotePage, IsRightSideView);
            this.Strokes.Clear();
            foreach (var o in ItemsSource)
            {
                o.Delete(true);
            }
            ItemsSource.Clear();
        }

        /// <summary>
        /// Called when on drag start.
        /// </summary>
        /// <param name="position">The position.</param>
        public void OnDragStart(Point position)
        {
            // Only in LaserPointer mode does a drag show the pointer and send its first position.
            if (InkModel.OperationMode == OperationMode.LaserPointer)
            {
                localLaserPointerViewModel.Visibility = Visibility.Visible;
                UpdateAdornerPosition(position);
            }
        }

        /// <summary>
        /// Called when on drag end.
        /// </summary>
        public void OnDragEnd()
        {
            // Ends the drag by hiding the pointer and reporting the stop if it was visible.
            StopLaserPointer();
        }

        /// <summary>
        /// Stops the laser pointer.
        /// </summary>
        public void StopLaserPointer()
        {
            // Only a visible pointer is hidden and reported stopped, so repeated calls send a
            // single stop.
            if (localLaserPointerViewModel.Visibility == Visibility.Visible)
            {
                localLaserPointerViewModel.Visibility = Visibility.Collapsed;
                InkModel.StopLaserPointerAsync(fileId, pageId);
            }
        }

        /// <summary>
        /// Updates the laser pointer position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void UpdateAdornerPosition(Point position)
        {

            // With always-show laser and a mode other than LaserPointer, the pointer is made
            // visible and positions are sent in Pen, Eraser, Select and Mouse modes; other modes
            // such as Text make it visible without sending. In LaserPointer mode positions are
            // sent only while OnDragStart has made it visible.
            if (InkModel.IsAlwaysShowLaser && InkModel.OperationMode != OperationMode.LaserPointer)
            {
                localLaserPointerViewModel.Visibility = Visibility.Visible;
                switch (InkModel.OperationMode)
                {
                    case OperationMode.Pen:
                    case OperationMode.Eraser:
                    case OperationMode.Select:
                    case OperationMode.Mouse:
                        SendLaserPointerPosition(position);
                        break;
                }
            }
            else if (InkModel.OperationMode == OperationMode.LaserPointer)
            {
                SendLaserPointerPosition(position);
            }
        }

        private void SendLaserPointerPosition(Point position)
        {
            // Sizes the pointer at 30 divided by Scale and centres it on the position: Scale 2
            // gives 15, so Left is X minus 7.5.
            double laserPointerSize = 30 / Parent.Scale;
            localLaserPointerViewModel.Width = localLaserPointerViewModel.Height = laserPointerSize;
            localLaserPointerViewModel.Top = position.Y - laserPointerSize * 0.5;
            localLaserPointerViewModel.Left = position.X - laserPointerSize * 0.5;

            if (Parent.IsAppShareNoteFile)//当前主窗口是被共享的文件
            {
                // For a shared app file both coordinates are divided by the share note's X scale
                // value before sending.
                position = new Point(position.X / Parent.File.CurrentShareNote.LinphoneScaleX, position.Y / Parent.File.CurrentShareNote.LinphoneScaleX);
            }
            // The local pointer moves on every call, but the position is sent only while it is
            // visible.
            if (localLaserPointerViewModel.Visibility == Visibility.Visible)
            {
                InkModel.PlaceLaserPoinerAsync(position, fileId, pageId);
            }
        }
        #endregion

        #region < Property >
        /// <summary>
        /// Gets or sets the editing mode.
        /// </summary>
        /// <value>The editing mode.</value>
        public InkCanvasEditingMode EditingMode
        {
            get { return _EditingMode; }
            set
            {
                // Raises the change only when the value actually differs.
                if (_EditingMode != value)
                {
                    _EditingMode = value;
                    OnPropertyChanged("EditingMode");
                }
            }
        }
        InkCanvasEditingMode _EditingMode;

        /// <summary>
        /// Gets or sets the selected Strokes
        /// </summary>
        /// <value>The selected strokes.</value>
        public StrokeCollection SelectedStrokes
        {
            get { return selectedStrokes; }
            set { selectedStrokes = value; }
        }

        /// <summary>
        /// Gets or sets the selected Elements
        /// </summary>
        /// <value>The selected elements.</value>
        public List<NoteItem> SelectedElements
        {
            get { return selectedElements; }
            set { selectedElements = value; }
        }

        /// <summary>
        /// Gets or sets the note items.
        /// </summary>
        /// <value>The note items.</value>
        public ObservableCollection<NoteItem> ItemsSource
        {
            get { return NotePage.InkCanvasItems; }
        }

        /// <summary>
        /// Gets or sets the strokes.
        /// </summary>
        /// <value>The strokes.</value>
        public StrokeCollection Strokes
        {
            get { return NotePage.Strokes; }
        }

        public NotePage NotePage
        {
            // Picks the share or private page on every access, so ItemsSource, Strokes and every
            // Invoke call follow InkModel.CurrentEditingNoteType at the moment of use.
            get
            {
                return this.InkModel.CurrentEditingNoteType == NoteType.Share
                    ? this.shareNotePage
                    : this.privateNotePage;
            }
        }

        /// <summary>
        /// The width of the screen.
        /// </summary>
        /// <value>Double.</value>
        public double Width
        {
            get { return width; }
            // Raises the change on every set, even with an equal value.
            set
            {
                width = value;
                OnPropertyChanged("Width");
            }
        }

        double width;

        /// <summary>
        /// The height of the screen.
        /// </summary>
        /// <value>Double.</value>
        public double Height
        {
            get { return height; }
            // Raises the change on every set, even with an equal value.
            set
            {
                height = value;
                OnPropertyChanged("Height");

            }
        }

        double height;

        #region important paramters for private note ////

        /// <summary>
        /// Gets the width of the editable area.
        /// </summary>
        /// <value>The width of the editable area.</value>
        public double EditableAreaWidth
        {
            get
            {
                // FreezePane is used as fractions of the page: X 0 and Width 0.2 on a width of
                // 1000 give 1000 × (1 - 0.2) = 800. With no freeze pane the full Width is used.
                if (this.Parent.FreezePane == DocumentPageViewModel.RECT_EMPTY)
                {
                    return this.Width;
                }
                else
                {
                    return this.Width * (1 - (this.Parent.FreezePane.X + this.Parent.FreezePane.Width));
                }
            }
        }

        /// <summary>
        /// Gets the height of the editable area.
        /// </summary>
        /// <value>The height of the editable area.</value>
        public double EditableAreaHeight
        {
            get
            {
                // Same rule vertically: Y 0.1 and Height 0.1 on a height of 800 give 800 × 0.8 =
                // 640.
                if (this.Parent.FreezePane == DocumentPageViewModel.RECT_EMPTY)
                {
                    return this.Height;
                }
                return this.Height * (1 - (this.Parent.FreezePane.Y + this.Parent.FreezePane.Height));
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// With a selection, computes the toolbar popup location and the edit-text button point and
        /// stores both on InkModel; without one, only the selection's raw screen location is stored
        /// and SelectedTextScreenLocation is left as it was.
        /// </summary>
        public void NewObjectIsSelected(bool selected = false, Rect selectionBoundsToScreen = new Rect(), Rect viewPortRect = new Rect(), double dpiX = 1d)
        {
            DebugLogger($"selectionBounds: {selectionBoundsToScreen}");
            if (selected)
            {
                Point popupToolSettingsPosition = new Point();
                var location = DockToolbarPopupPositionCheck(selectionBoundsToScreen, viewPortRect, dpiX, out popupToolSettingsPosition);
                InkModel.SelectedObjectScreenLocation = location;
                InkModel.SelectedTextScreenLocation = popupToolSettingsPosition;
            }
            else
            {
                InkModel.SelectedObjectScreenLocation = selectionBoundsToScreen.Location;
            }
        }
        /// <summary>
        /// Picks a popup size by selection type, all scaled by dpiX: Children 245x60, strokes
        /// 200x60, text 415x250, and 0x0 for any other type. With no active main or external file
        /// view window, the popup goes 5·dpiX right of the selection, divided by dpiX. For text,
        /// the edit button goes 35 units left of or above the selection when the popup was placed
        /// to its left or above it.
        /// </summary>
        private Point DockToolbarPopupPositionCheck(Rect selectionBoundsToScreen, Rect viewPortRect, double dpiX, out Point forEditTextButtonPoint)
        {
            DebugLogger($"DockToolbarPopupPositionCheck: before computed w/ DpiX: {dpiX}, selectionBoundsToScreen.Location: {selectionBoundsToScreen.Location}");
            System.Windows.Window activeWindow = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().SingleOrDefault(w => w.IsActive && (w is MelviNor.Client.Desktop.Application.View.Window.ExternalFileViewWindow || w is MainWindow));

            if (activeWindow == null)
            {
                Point screenLocation2 = selectionBoundsToScreen.Location;
                screenLocation2.X += selectionBoundsToScreen.Width + 5d * dpiX;
                screenLocation2.X /= dpiX;
                screenLocation2.Y /= dpiX;

                DebugLogger($"DockToolbarPopupPositionCheck: after computed w/ DpiX: {dpiX}: screenLocation.X: {screenLocation2.X}, screenLocation.Y: {screenLocation2.Y}");
                forEditTextButtonPoint = screenLocation2;
                
                return screenLocation2;

            }

            double editableWidth = this.EditableAreaWidth;
            double editableHeight = this.EditableAreaHeight;

            double minDockToolSettingWidth = 200d * dpiX;

            double popupWidth = 0;
            double popupHeight = 0;

            DebugLogger($"DockToolbarPopupPositionCheck, editableWidth: {editableWidth}, editableHeight: {editableHeight}, minDockToolSettingWidth: {minDockToolSettingWidth}");
            double popupPositionRight = 0;

            forEditTextButtonPoint = selectionBoundsToScreen.Location;

            switch (InkModel.InkCanvasSelectedType)
            {
                case InkCanvasSelectedType.Children:
                    popupWidth = 245 * dpiX;
                    popupHeight = 60 * dpiX;
                    popupPositionRight = selectionBoundsToScreen.Location.X + popupWidth;
                    DebugLogger($"DockToolbarPopupPositionCheck, InkCanvasSelectedType.Children, popupWidth: {popupWidth}, popupHeight: {popupHeight}, widthFromCurrentScreenPos: {popupPositionRight}");
                    break;
                case InkCanvasSelectedType.Stroke:
                case InkCanvasSelectedType.StrokeAndChildren:
                    popupWidth = minDockToolSettingWidth;
                    popupHeight = 60 * dpiX;
                    popupPositionRight = selectionBoundsToScreen.Location.X + minDockToolSettingWidth;
                    DebugLogger($"DockToolbarPopupPositionCheck, InkCanvasSelectedType.StrokeAndChildren, popupWidth: {popupWidth}, popupHeight: {popupHeight}, widthFromCurrentScreenPos: {popupPositionRight}");
                    break;
                case InkCanvasSelectedType.TextOnly:
                    double forEditTextButtonPointXAdjust = 35 * dpiX;
                    double forEditTextButtonPointYAdjust = 35 * dpiX;
                    popupWidth = 415 * dpiX;
                    popupHeight = 250 * dpiX;
                    popupPositionRight = selectionBoundsToScreen.Location.X + popupWidth;
                    DebugLogger($"DockToolbarPopupPositionCheck, InkCanvasSelectedType.TextOnly, popupWidth: {popupWidth}, popupHeight: {popupHeight}, widthFromCurrentScreenPos: {popupPositionRight}");
                    Point screenLocation = GetDockToolSettingsPopupLocation(selectionBoundsToScreen, viewPortRect, new Size(popupWidth, popupHeight), activeWindow, dpiX);
                    forEditTextButtonPoint = screenLocation;
                    // screenLocation is already divided by dpiX, so it is multiplied back before
                    // comparing with the raw screen bounds.
                    if (screenLocation.X * dpiX < selectionBoundsToScreen.X)
                    {
                        DebugLogger($"EditTextButton, Left side");
                        forEditTextButtonPoint.X = selectionBoundsToScreen.X - forEditTextButtonPointXAdjust;
                        forEditTextButtonPoint.X /= dpiX;

                    }
                    if (screenLocation.Y * dpiX < selectionBoundsToScreen.Y)
                    {
                        DebugLogger($"EditTextButton, Top side");
                        forEditTextButtonPoint.Y = selectionBoundsToScreen.Y - forEditTextButtonPointYAdjust;
                        forEditTextButtonPoint.Y /= dpiX;
                    }
                    
                    DebugLogger($"EditTextButton, forEditTextButtonPoint: {forEditTextButtonPoint}");

                    return screenLocation;
            }

            return GetDockToolSettingsPopupLocation(selectionBoundsToScreen, viewPortRect, new Size(popupWidth, popupHeight), activeWindow, dpiX); 
        }

        /// <summary>
        /// Starts 5·dpiX right of the selection. If the popup would pass the screen's right edge it
        /// goes to the left of the selection, or against that edge when the selection starts left
        /// of the screen. A selection whose top is above the screen puts the popup 5 units below
        /// the screen top. A given viewport then pulls the point back inside it. If the popup still
        /// overlaps the selection it moves above or below when there is room. The result is divided
        /// by dpiX.
        /// </summary>
        private Point GetDockToolSettingsPopupLocation(Rect selectionBoundsToScreen, Rect viewPortRect, Size popupSize, System.Windows.Window activeWindow, double dpiX)
        {
            var screenArea = activeWindow.GetScreen().Bounds;
            DebugLogger($"GetDockToolSettingsPopupLocation, screenArea.Width: {screenArea.Width}, screenArea.Height: {screenArea.Height}, screenArea.Location.X: {screenArea.Location.X}, screenArea.Location.Y: {screenArea.Location.Y}, screenArea.Left: {screenArea.Left}, screenArea.Top: {screenArea.Top}");
            DebugLogger($"GetDockToolSettingsPopupLocation, activeWindow.Left: {activeWindow.Left}, activeWindow.Top: {activeWindow.Top}, activeWindow.Width: {activeWindow.Width}, activeWindow.ActualWidth: {activeWindow.ActualWidth}");
            DebugLogger($"GetDockToolSettingsPopupLocation, activeWindow.GetWindowLeft: {activeWindow.GetWindowLeft()}, activeWindow.GetWindowTop: {activeWindow.GetWindowTop()}");
            Point screenLocation = selectionBoundsToScreen.Location;
            screenLocation.X += selectionBoundsToScreen.Width + 5d * dpiX;
            DebugLogger($"GetDockToolSettingsPopupLocation, popupSize: {popupSize}");
            double popupPositionRight = selectionBoundsToScreen.Right + popupSize.Width;
            DebugLogger($"GetDockToolSettingsPopupLocation, popupPositionRight: {popupPositionRight}");
            // to the left side
            if (popupPositionRight > screenArea.Right && selectionBoundsToScreen.X > screenArea.Left)
            {
                DebugLogger($"GetDockToolSettingsPopupLocation, note position X");
                screenLocation.X = selectionBoundsToScreen.X - popupSize.Width - 5d;
            }
            // popup at the far right
            else if (popupPositionRight > screenArea.Right && selectionBoundsToScreen.X < screenArea.Left)
            {
                DebugLogger($"GetDockToolSettingsPopupLocation, screen right position");
                screenLocation.X = screenArea.Right - popupSize.Width - 5d;
                screenLocation.Y = CalculateYPosition(selectionBoundsToScreen, screenLocation, popupSize.Height, dpiX);
            }

            // Top Y what if there is an object located at the top, scroll down a little bit
            if (selectionBoundsToScreen.Top < screenArea.Top && (selectionBoundsToScreen.Y) > (screenArea.Top))
            {
                DebugLogger($"GetDockToolSettingsPopupLocation, note position Y");
                screenLocation.Y = selectionBoundsToScreen.Y;
            }
            else if (selectionBoundsToScreen.Top < screenArea.Top && (selectionBoundsToScreen.Y) < (screenArea.Top))
            {
                DebugLogger($"GetDockToolSettingsPopupLocation, screen top position");
                screenLocation.Y = screenArea.Top + 5d;
            }

            DebugLogger($"GetDockToolSettingsPopupLocation, viewPortRect: {viewPortRect}");
            // A zero-width viewport, the default argument, skips all viewport clamping.
            if (viewPortRect.Width != 0)
            { 

                if (screenLocation.X > viewPortRect.Right)
                {
                    DebugLogger($"GetDockToolSettingsPopupLocation, viewport right position");
                    screenLocation.X = selectionBoundsToScreen.X - popupSize.Width;
                    screenLocation.Y = CalculateYPosition(selectionBoundsToScreen, screenLocation, popupSize.Height, dpiX);
                }

                if (screenLocation.X < viewPortRect.Left)
                {
                    DebugLogger($"GetDockToolSettingsPopupLocation, viewport left position");
                    screenLocation.X = viewPortRect.Left;
                    screenLocation.Y = CalculateYPosition(selectionBoundsToScreen, screenLocation, popupSize.Height, dpiX);
                }

                if (screenLocation.Y < viewPortRect.Top)
                {
                    DebugLogger($"GetDockToolSettingsPopupLocation, viewport exceeds top position");
                    screenLocation.Y = CalculateYPosition(selectionBoundsToScreen, screenLocation, popupSize.Height, dpiX);
                }

                if (screenLocation.Y > viewPortRect.Bottom)
                {
                    DebugLogger($"GetDockToolSettingsPopupLocation, viewport exceeds bottom position");
                    screenLocation.Y = viewPortRect.Top + popupSize.Height;
                }
            }

            Rect popupRect = new Rect(screenLocation, popupSize);

            // Above is tried first and needs more room than the popup height between the selection
            // and the screen top; below needs the same room under the selection.
            if (!Rect.Intersect(popupRect, selectionBoundsToScreen).IsEmpty)
            {
                DebugLogger($"GetDockToolSettingsPopupLocation, popup intersect with note item, popupRect: {popupRect}");
                // intersects, try to display popup on the top
                if (selectionBoundsToScreen.Top >= viewPortRect.Top && ((selectionBoundsToScreen.Top - screenArea.Top) > popupSize.Height))
                {
                    DebugLogger($"GetDockToolSettingsPopupLocation, popup placed on top");
                    screenLocation.Y = selectionBoundsToScreen.Y - popupSize.Height;
                }
                // try to disply popup in the bottom side
                else if (selectionBoundsToScreen.Bottom <= viewPortRect.Bottom && ((screenArea.Bottom - selectionBoundsToScreen.Bottom) > popupSize.Height))
                {
                    DebugLogger($"GetDockToolSettingsPopupLocation, popup placed on bottom");
                    screenLocation.Y = selectionBoundsToScreen.Bottom;
                }
            }

            screenLocation.X /= dpiX;
            screenLocation.Y /= dpiX;

            DebugLogger($"GetDockToolSettingsPopupLocation, screenLocation.X: {screenLocation.X}, screenLocation.Y: {screenLocation.Y}");
            return screenLocation;

        }

        /// <summary>
        /// Compares the popup's Y with half the editable height: past the middle the popup aligns
        /// with the selection's top, otherwise with its bottom. Example: editable height 800 and
        /// popup Y 500 &gt; 400 give the selection's top.
        /// </summary>
        private double CalculateYPosition(Rect selectionBoundsToScreen, Point popupPosition, double popupHeight, double dpiX)
        {
            double halfHeightDoc = (this.EditableAreaHeight) / 2;
            double screenPointY = popupPosition.Y;
            DebugLogger($"CalculateYPosition, EditableAreaHeight: {EditableAreaHeight}, halfHeightDoc: {halfHeightDoc}, popupPosition: {popupPosition}, popupHeight: {popupHeight}");
            if (screenPointY > halfHeightDoc)
            {
                DebugLogger($"CalculateYPosition, popupPositionY > halfHeightDoc");
                screenPointY = selectionBoundsToScreen.Top;
            }
            else
            {
                DebugLogger($"CalculateYPosition, !(popupPositionY > halfHeightDoc)");
                screenPointY = selectionBoundsToScreen.Bottom;
            }
            DebugLogger($"CalculateYPosition, screenPoint.Y: {screenPointY}");
            return screenPointY;

        }

        public bool IsMediaFile
        {
            get
            {
                // Without a parent this reports false instead of reading Parent.
                if (this.Parent == null)
                {
                    return false;
                }

                return this.Parent.IsMediaFile;
            }
        }

        public bool IsRightSideView
        {
            get
            {
                // Passed to every InkModel Invoke call in this class, so the model knows which
                // split-view side made the change.
                return this.PageActiveViewEventListener.IsRightSideView;
            }
        }
        /// <summary>
        /// Takes a message and does nothing with it, so none of the DebugLogger calls produce
        /// output.
        /// </summary>
        private void DebugLogger(string msg)
        {
        }
    }
}
