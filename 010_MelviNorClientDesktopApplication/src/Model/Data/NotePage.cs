/*
 * Keeps one note page's strokes and text or image items in step with remote edits, local drawing
 * and the server copy. Each item lives in two places: the stroke collection or InkCanvasItems for
 * display, and the combined NoteItems list, whose order is the z-order that sync operations use as
 * an index. Stroke and item collection events mark the page modified. The IsModified setter then
 * creates the parent note if needed and starts a one-minute autosave timer. Save and DoSave
 * serialize the page to a base64 protobuf string and patch it against the last known server copy.
 * LoadNotePageDetails fetches that copy and rebuilds the page on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Note Page Model
    /// </summary>
    public class NotePage : ModelBase
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private StrokeCollection strokes;
        /// <summary>
        /// Owns InkCanvasItems and raises the collection events that keep NoteItems and the
        /// property-change subscriptions in step.
        /// </summary>
        private readonly NoteItemCollectionData noteItemCollectionData;
        private Guid pageGuid;
        private Action createNoteCallBack;
        /// <summary>
        /// Created on first use by StartSaveTimer. The tick handler stops it, so it fires once per
        /// start.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer saveTimer;
        private bool isModified;
        /// <summary>
        /// Serialized item collection last loaded from or saved to the server, sent as the "before"
        /// value of each patch so the server can compare it with the new state.
        /// </summary>
        private string patchBefore;

        private INotePageEventListener eventListener;
        /// <summary>
        /// Chosen in the constructor, preferring the parent note's instance. Save places a
        /// TaskCompletionSource on it that LoadNotePageDetails waits on.
        /// </summary>
        private ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null;
        /// <summary>
        /// Set while DoSave runs. It makes a second Save return at once and tells
        /// LoadNotePageDetails to wait for the save response.
        /// </summary>
        private bool isSaving = false;

        /// <summary>
        /// Update Note item On UI collection
        /// </summary>
        /// <param name="noteOperations"></param>
        public void UpdateNotePageItems(List<ProtoBuf.Message.NoteOperation> noteOperations)
        {
            // Each operation runs in its own try block, so one failing operation is logged and the
            // rest of the batch is still applied.
            foreach (var delta in noteOperations)
            {
                logger.Debug(string.Format("UpdateNotePageItems type={0}, position={1}", delta.Type, delta.ZIndex));
                try
                {
                    switch (delta.Type)
                    {
                        case ProtoBuf.Message.NoteOperation.OperationType.Insert:
                            InsertNoteItem(delta);
                            break;

                        case ProtoBuf.Message.NoteOperation.OperationType.Delete:
                            DeleteNoteItem(delta);
                            break;

                        case ProtoBuf.Message.NoteOperation.OperationType.Modify:
                            switch (delta.NoteItem.Type)
                            {
                                case ProtoBuf.Message.NoteItem.NoteItemType.Stroke:
                                    // Modify updates the existing stroke in place. If no stroke
                                    // has the item's Id, nothing changes.
                                    var oldStroke = Strokes.FirstOrDefault(s => s is ToStroke && ((ToStroke)s).Id == delta.NoteItem.Id.ToGuid());
                                    var newStroke = delta.NoteItem.ToToStoke();
                                    if (Parent.IsAppShareNote)
                                    {
                                        newStroke = UpdateStrokePointsForScreenShareScale(newStroke);
                                    }

                                    if (oldStroke != null && newStroke != null)
                                    {
                                        ((ToStroke)oldStroke).Update(newStroke);
                                    }

                                    break;

                                case ProtoBuf.Message.NoteItem.NoteItemType.Text:
                                    var oleItem = InkCanvasItems.FirstOrDefault(i => i is NoteTextItem && ((NoteTextItem)i).Id == delta.NoteItem.Id.ToGuid());
                                    if (oleItem != null)
                                    {
                                        // The converted item is built with no event listener
                                        // because it only supplies values to Update and is not
                                        // added to the page.
                                        var item = delta.NoteItem.ToTextNoteItem(this, null);
                                        ((NoteTextItem)oleItem).Update(item);
                                    }

                                    break;

                                case ProtoBuf.Message.NoteItem.NoteItemType.Image:
                                    var oldItem = InkCanvasItems.FirstOrDefault(i => i is NoteImageItem && ((NoteImageItem)i).Id == delta.NoteItem.Id.ToGuid());
                                    if (oldItem != null)
                                    {
                                        var newItem = delta.NoteItem.ToImageNoteItem(this, Parent.ApiService, null, false);
                                        ((NoteImageItem)oldItem).Update(newItem);
                                    }

                                    break;
                            }

                            break;

                        // ZIndex is a position in the combined NoteItems list, not a per-type
                        // number.
                        case ProtoBuf.Message.NoteOperation.OperationType.MoveZIndex:
                            UpdateZindex(delta);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Adds one remote item at the position given by delta.ZIndex. Text and image items get the
        /// page's listeners here because they stay on the page, unlike the temporary copies built
        /// for Modify.
        /// </summary>
        public void InsertNoteItem(ProtoBuf.Message.NoteOperation delta)
        {
            switch (delta.NoteItem.Type)
            {
                case ProtoBuf.Message.NoteItem.NoteItemType.Stroke:
                    var stroke = delta.NoteItem.ToToStoke();
                    if (Parent.IsAppShareNote)
                        stroke = UpdateStrokePointsForScreenShareScale(stroke);

                    if (stroke != null)
                    {
                        InseartStroke(stroke, delta.ZIndex);
                    }

                    break;

                case ProtoBuf.Message.NoteItem.NoteItemType.Text:
                    var textItem = delta.NoteItem.ToTextNoteItem(this, this.eventListener.TextItemEventListener);
                    InsertNoteItem(textItem, delta.ZIndex);
                    break;

                case ProtoBuf.Message.NoteItem.NoteItemType.Image:
                    var imateItem = delta.NoteItem.ToImageNoteItem(this, Parent.ApiService, this.eventListener.ImageItemEventListener, false);
                    InsertNoteItem(imateItem, delta.ZIndex);
                    break;
            }
        }

        /// <summary>
        /// Scales every point by the parent's X and Y factors and keeps pressure. For example,
        /// (100, 50) with factors 1.5 and 2 becomes (150, 100). The same stroke instance is
        /// returned with a new point collection.
        /// </summary>
        private ToStroke UpdateStrokePointsForScreenShareScale(ToStroke stroke)
        {
            StylusPointCollection points = new StylusPointCollection();
            foreach (var p in stroke.StylusPoints)
            {
                points.Add(new StylusPoint()
                {
                    X = p.X * this.Parent.LinphoneScaleX,
                    Y = p.Y * this.Parent.LinphoneScaleY,
                    PressureFactor = p.PressureFactor
                });
            }

            stroke.StylusPoints = points;
            return stroke;
        }

        /// <summary>
        /// Remove Note item from UI collection
        /// </summary>
        /// <param name="operation"></param>
        public void DeleteNoteItem(ProtoBuf.Message.NoteOperation operation)
        {
            // Strokes are searched first. Text and image items are looked up only when no stroke
            // has the Id.
            var stroke = Strokes.FirstOrDefault(s => ((ToStroke)s).Id == operation.NoteItem.Id.ToGuid());
            if (stroke != null)
            {
                Strokes.Remove(stroke);
            }
            else
            {
                var item = InkCanvasItems.FirstOrDefault(i => i.Id == operation.NoteItem.Id.ToGuid());
                if (item != null)
                {
                    // Text items get Delete(false) before removal. Removing from InkCanvasItems is
                    // left to noteItemCollectionData_CollectionChanged to mirror into NoteItems.
                    if (item is NoteTextItem)
                    {
                        ((NoteTextItem)item).Delete(false);
                    }

                    InkCanvasItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// Moves one item to a new index in NoteItems. A stroke is also moved within Strokes so
        /// that its relative order among strokes matches NoteItems.
        /// </summary>
        public void UpdateZindex(ProtoBuf.Message.NoteOperation noteOperation)
        {
            try
            {
                var itemId = noteOperation.NoteItem.Id.ToGuid();
                var zindex = noteOperation.ZIndex;
                // The search covers both kinds of entry in NoteItems: text/image NoteItem objects
                // and ToStroke objects.
                var localItem = this.NoteItems.FirstOrDefault(i =>
                (i is NoteItem && (i as NoteItem).Id == itemId) || (i is ToStroke && ((ToStroke)i).Id == itemId));
                if (localItem == null)
                {
                    return;
                }
                else
                {
                    var localZIndex = this.NoteItems.IndexOf(localItem);
                    logger.Debug(string.Format("MCClient_SyncReceivedNewZindex received Zindex={0},local Zindex={1}", zindex, localZIndex));
                    // If the received index equals the current one, the event is ignored, so a
                    // redundant move makes no change and raises no events.
                    if (zindex == localZIndex)
                    {
                        return;
                    }

                    if (localItem is ToStroke)
                    {
                        ((TOStrokeCollection)this.Strokes).IsZIndexUpdate = true;
                        // Strokes_StrokesChanged removes a removed ToStroke from NoteItems. That
                        // is why NoteItems is not removed from explicitly in this branch, unlike
                        // the NoteItem branch.
                        this.Strokes.Remove(localItem as ToStroke);
                        // The index is clamped to the list length after removal. For example, a
                        // received index of 5 with 3 remaining entries inserts at 3, the end.
                        zindex = Math.Min(zindex, this.NoteItems.Count);
                        this.NoteItems.Insert(zindex, localItem);
                        // The stroke's rank among strokes in NoteItems becomes its index in
                        // Strokes. For example, NoteItems [s1, text, s2, moved] gives rank 2.
                        var strokeIndex = this.NoteItems.Where(i => i is ToStroke).ToList().IndexOf(localItem);
                        strokeIndex = Math.Min(strokeIndex, this.Strokes.Count);
                        this.Strokes.Insert(strokeIndex, localItem as ToStroke);
                        ((TOStrokeCollection)this.Strokes).IsZIndexUpdate = false;
                    }
                    else if (localItem is NoteItem)
                    {
                        // Text and image items are removed and re-inserted directly, then all
                        // their ZIndex values are renumbered from the new order.
                        this.NoteItems.Remove(localItem);
                        zindex = Math.Min(zindex, this.NoteItems.Count);
                        this.NoteItems.Insert(zindex, localItem);
                        this.RefreshTextImageZindex();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the z-index flag is cleared as well, so the stroke collection is not
                // left in update mode.
                logger.Error(ex);
                logger.Info("Received Zindex = " + noteOperation.ZIndex.ToString());
                ((TOStrokeCollection)this.Strokes).IsZIndexUpdate = false;
            }
        }

        /// <summary>
        /// Created on first access, with a lock object so WPF bindings can read it across threads.
        /// In Client mode the first access also starts LoadNotePageDetails without awaiting it.
        /// </summary>
        public StrokeCollection Strokes
        {
            get
            {
                if (strokes == null)
                {
                    strokes = new TOStrokeCollection();
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(strokes, new object());

                    strokes.StrokesChanged += Strokes_StrokesChanged;
                    if (this.Parent.NoteControlType == NoteControlType.Client)
                    {
                        this.LoadNotePageDetails();
                    }
                }
                return strokes;
            }
        }

        public ObservableCollection<NoteItem> InkCanvasItems
        {
            get
            {
                return noteItemCollectionData.NoteItems;
            }
        }

        /// <summary>
        /// Holds strokes and text or image items together in z-order. Its indexes are the z-indexes
        /// exchanged in NoteOperation messages.
        /// </summary>
        public SafeObservable<object> NoteItems { get; set; }

        /// <summary>
        /// Replaced with a new manager built from the loaded collection each time UpdateDetails
        /// runs.
        /// </summary>
        public NotePageItemsManager LocalPageItemsManager { get; private set; }
        public Note Parent { get; private set; }
        public string MeetingID { get; private set; }
        public string RoomID { get; private set; }
        /// <summary>
        /// Setting a non-empty Guid marks the page as created. An empty Guid leaves CreateStatus
        /// unchanged.
        /// </summary>
        public Guid PageGuid
        {
            get
            {
                return this.pageGuid;
            }
            private set
            {
                this.pageGuid = value;
                if (!value.Equals(Guid.Empty))
                {
                    this.CreateStatus = CreateStatus.Created;
                }
                OnPropertyChanged(nameof(PageGuid));
            }
        }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Stores the page size and derives the scale that fits the page inside the thumbnail box.
        /// Text items then recompute their maximum size.
        /// </summary>
        public void UpdateSize(double width, double height)
        {
            Width = width;
            Height = height;

            // If the thumbnail is relatively wider than the page, height is the limiting side and
            // the height ratio is used; otherwise the width ratio is used.
            var aspect = 1.0;
            var annotationAspect = Width / Height;
            if (PageThumbnail.WIDTH / PageThumbnail.HEIGHT > annotationAspect)
            {
                aspect = PageThumbnail.HEIGHT / Height;
            }
            else
            {
                aspect = PageThumbnail.WIDTH / Width;
            }

            AnnotationThumbnailAspect = aspect;

            foreach (var noteItem in InkCanvasItems.Where(i => i is NoteTextItem).ToList())
            {
                ((NoteTextItem)noteItem).UpdateMaxSize();
            }
        }

        public double AnnotationThumbnailAspect { get; private set; }

        public CreateStatus CreateStatus { get; private set; }

        /// <summary>
        /// The callback runs after each note creation that IsModified starts, whether creation
        /// succeeded or failed.
        /// </summary>
        public void SetCreateNoteCallBack(Action createNoteCallBack)
        {
            this.createNoteCallBack = createNoteCallBack;
        }

        /// <summary>
        /// Changing this value drives creation and autosave. Only a real change (false to true or
        /// true to false) has side effects. A false-to-true change starts the one-minute timer;
        /// later edits do not restart it, so a save happens about one minute after the first
        /// unsaved change.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return isModified;
            }
            set
            {
                //If Annotation Control ( No Multimedia Control)

                //Save Operation not allow for
                //   1.Annotation Mode
                //   2. File preview
                //For Both Annotation and File preview , make sure Note is Loading from server
                //Because for loading Note pages it will Toggle from of -> on -> off

                if (this.Parent.NoteControlType == NoteControlType.Client)
                {
                    // In Client mode, while saving is disallowed or a file is being previewed,
                    // every assignment is ignored, including clearing the flag.
                    if (this.Parent.NotAllowedToSaveNote || this.Parent.IsPreviewingFile)
                    {
                        return;
                    }
                }

                if (isModified != value)
                {
                    isModified = value;
                    // A page edited before its note exists asks the parent to create the note
                    // first. App-share notes are never created from here.
                    if (this.Parent.CreateStatus == CreateStatus.NotCreated || this.Parent.CreateStatus == CreateStatus.CreateFailed)
                    {
                        if (!this.Parent.IsAppShareNote)
                        {
                            Parent.CreateNote(async r =>
                            {
                                if (createNoteCallBack != null)
                                {
                                    createNoteCallBack();
                                }

                                // On failure only the backing field is reset, so no timer is
                                // started or stopped. On success a Client page saves at once.
                                if (!r)
                                {
                                    isModified = false;
                                    App.logger.Error("NotePage: Failed to create Note");
                                }
                                else if (r && this.Parent.NoteControlType == NoteControlType.Client)
                                {
                                    await Save();
                                }
                            });
                        }
                    }

                    // MeetingController pages never autosave. The flag is only recorded, and
                    // saving is left to an explicit call.
                    if (Parent.NoteControlType == NoteControlType.MeetingController)
                    {
                        //Save Mode is not on This moment.
                        //User will press Save button (External control)
                        return;
                    }

                    //Check for Note Save Detail Call response
                    if (!canAutoSave)
                        return;

                    // Auto-save stays off after a failed save, because DoSave clears canAutoSave
                    // before setting IsModified again, so this point is not reached until a save
                    // succeeds.
                    if (value == true)
                    {
                        StartSaveTimer();
                    }
                    else
                    {
                        StopSaveTimer();
                    }
                }
            }
        }

        private void StartSaveTimer()
        {
            if (saveTimer == null)
            {
                saveTimer = new System.Windows.Threading.DispatcherTimer();
                saveTimer.Tick += saveTimer_Tick;
                saveTimer.Interval = TimeSpan.FromMinutes(1);
            }

            // Also restarts a timer that already exists and was stopped.
            saveTimer.Start();
        }

        private void StopSaveTimer()
        {
            if (saveTimer == null)
            {
                return;
            }

            saveTimer.Stop();
        }

        async private void saveTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before saving, so each start gives a single save attempt.
            StopSaveTimer();
            await Save();
        }

        private void DisposeSaveTimer()
        {
            if (saveTimer != null)
            {
                saveTimer.Stop();
                saveTimer.Tick -= saveTimer_Tick;
                saveTimer = null;
            }
        }

        /// <summary>
        /// Runs the main constructor first, then sets PageGuid through its setter so that
        /// CreateStatus and the property change follow from the Guid.
        /// </summary>
        public NotePage(Note parent, Guid pageGuid, string meetingId = null, string roomId = null, ILibraryMeetingOrRoomFileViewController _libraryMeetingOrRoomFileViewController = null)
            : this(parent, _libraryMeetingOrRoomFileViewController)
        {
            this.PageGuid = pageGuid;
            this.MeetingID = meetingId;
            this.RoomID = roomId;
        }
        /// <summary>
        /// Cleared by a failed save and set again by a successful one. While false, IsModified
        /// changes do not start or stop the timer.
        /// </summary>
        bool canAutoSave { get; set; } = true;

        /// <summary>
        /// Builds empty collections and subscribes to item collection changes before any item is
        /// added, so every later addition is tracked.
        /// </summary>
        public NotePage(Note parent, ILibraryMeetingOrRoomFileViewController _libraryMeetingOrRoomFileViewController = null)
        {
            this.eventListener = parent.NoteEventListener.NotePageEventListener;
            this.Parent = parent;
            this.NoteItems = new SafeObservable<object>(System.Threading.LockRecursionPolicy.SupportsRecursion);
            this.LocalPageItemsManager = new NotePageItemsManager(null, 10);
            this.noteItemCollectionData = new NoteItemCollectionData();
            noteItemCollectionData.CollectionChanged += noteItemCollectionData_CollectionChanged;
            if (parent.LibraryMeetingOrRoomFileViewController == null)
            {
                this.libraryMeetingOrRoomFileViewController = _libraryMeetingOrRoomFileViewController;
            }
            else
            {
                this.libraryMeetingOrRoomFileViewController = parent.LibraryMeetingOrRoomFileViewController;
            }
        }

        /// <summary>
        /// Keeps NoteItems and the PropertyChanged subscriptions in step with InkCanvasItems.
        /// Additions are not added to NoteItems here, because the callers do that themselves.
        /// </summary>
        private void noteItemCollectionData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (NoteItem item in e.NewItems)
                {
                    item.PropertyChanged += NotePage_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (NoteItem item in e.OldItems)
                {
                    item.PropertyChanged -= NotePage_PropertyChanged;
                    this.NoteItems.Remove(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset supplies no old items, so every NoteItem still in NoteItems is unhooked
                // and removed. A snapshot list is used because NoteItems changes during the loop.
                foreach (NoteItem item in this.NoteItems.Where(n => n is NoteItem).ToList())
                {
                    item.PropertyChanged -= NotePage_PropertyChanged;
                    this.NoteItems.Remove(item);
                }
            }

            // Every collection change, including Move and Replace, marks the page modified.
            IsModified = true;
        }

        /// <summary>
        /// Highest ZIndex among text and image items, or 0 when there are none.
        /// </summary>
        private int TopElementZIdex
        {
            get
            {
                var top = this.InkCanvasItems.OrderByDescending(item => item.ZIndex).FirstOrDefault();
                if (top == null)
                {
                    return 0;
                }
                else
                {
                    return top.ZIndex;
                }
            }
        }

        /// <summary>
        /// Appends above the current top, so the first item on an empty page gets ZIndex 1. The
        /// item is added to both collections.
        /// </summary>
        public void AddNoteItem(NoteItem noteItem)
        {
            noteItem.ZIndex = TopElementZIdex + 1;
            InkCanvasItems.Add(noteItem);
            NoteItems.Add(noteItem);
        }

        /// <summary>
        /// Inserts at the count of non-stroke entries. For example, 5 entries with 3 strokes insert
        /// at 2. ZIndex values are then renumbered.
        /// </summary>
        public void InsertNewNoteItem(NoteItem noteItem)
        {
            int StrokeCount = NoteItems.Count(n => n is ToStroke);
            int insertPosition = NoteItems.Count - StrokeCount;
            NoteItems.Insert(insertPosition, noteItem);
            InkCanvasItems.Add(noteItem);
            this.RefreshTextImageZindex();
        }

        /// <summary>
        /// The position is clamped to the list length, so an index past the end appends.
        /// </summary>
        public void InsertNoteItem(NoteItem noteItem, int zindex)
        {
            zindex = Math.Min(zindex, NoteItems.Count);
            NoteItems.Insert(zindex, noteItem);
            InkCanvasItems.Add(noteItem);
            this.RefreshTextImageZindex();
        }

        /// <summary>
        /// Renumbers text and image items 0, 1, 2… in their NoteItems order and skips strokes. For
        /// example, [stroke, text, stroke, image] gives text 0 and image 1.
        /// </summary>
        public void RefreshTextImageZindex()
        {
            var items = this.NoteItems.Where(o => o is NoteItem).ToList();
            int index = 0;
            foreach (var item in items)
            {
                (item as NoteItem).ZIndex = index++;
            }
        }

        /// <summary>
        /// Inserts into NoteItems and then into Strokes at the stroke's rank, so the stroke order
        /// matches. For example, NoteItems [s1, t, s2] with s3 at position 1 gives [s1, s3, t, s2]
        /// and Strokes [s1, s3, s2].
        /// </summary>
        public void InseartStroke(ToStroke stroke, int position)
        {
            position = Math.Min(position, NoteItems.Count);
            NoteItems.Insert(position, stroke);
            var localStrokeIndex = NoteItems.Where(n => n is ToStroke).ToList().IndexOf(stroke);
            localStrokeIndex = Math.Min(localStrokeIndex, Strokes.Count);
            Strokes.Insert(localStrokeIndex, stroke);
        }


        /// <summary>
        /// Appends to the end of both lists, so the new stroke is on top.
        /// </summary>
        public void AddStroke(ToStroke stroke)
        {
            NoteItems.Add(stroke);
            Strokes.Add(stroke);
        }

        private void NotePage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes raised while an image item is updating its details are ignored, so
            // they do not start a save.
            if (sender is NoteImageItem && ((NoteImageItem)sender).IsUpdatingDetails)
            {
                App.logger.InfoFormat("NotePage: NoteImageItem_PropertyChanged: {0}, IsUpdatingDetails", e.PropertyName);
                return;
            }

            IsModified = true;
        }

        /// <summary>
        /// Adds strokes to NoteItems only when they come from an eraser split or from drawing.
        /// Strokes added by AddStroke or InseartStroke are already in NoteItems.
        /// </summary>
        private void Strokes_StrokesChanged(object sender, System.Windows.Ink.StrokeCollectionChangedEventArgs e)
        {
            foreach (var addedStroke in e.Added)
            {
                if (addedStroke is ToStroke)
                {
                    var stroke = addedStroke as ToStroke;
                    // An eraser split gets a fresh Id and is placed in NoteItems just after the
                    // stroke that precedes it in Strokes, so it keeps the z-position of the stroke
                    // it came from.
                    if (stroke.IsUpdatedByEraser)
                    {
                        stroke.Id = Guid.NewGuid(); //Since Stroke is splitted, new Guid assign for that
                        var indexOfStrokeCollection = Strokes.IndexOf(addedStroke);
                        var insertIndex = GetInsertIndex(indexOfStrokeCollection);
                        NoteItems.Insert(insertIndex, addedStroke);
                    }
                    else if (stroke.IsDrawingStroke)
                    {
                        // The drawing flag is cleared once the stroke is registered, and the
                        // stroke is appended on top.
                        stroke.IsDrawingStroke = false;
                        NoteItems.Add(stroke);
                    }
                }
            }
            foreach (var removedStroke in e.Removed)
            {
                if (removedStroke is ToStroke)
                {
                    NoteItems.Remove(removedStroke);
                }
            }

            // Any stroke change, including a remote insert or a z-index move, marks the page
            // modified.
            IsModified = true;
        }

        /// <summary>
        /// Maps a Strokes index to a NoteItems index. Index 0 gives 0. Otherwise it gives one past
        /// the preceding stroke, for example 5 if that stroke is at 4. A preceding stroke not in
        /// NoteItems gives IndexOf -1 plus 1, which is 0.
        /// </summary>
        private int GetInsertIndex(int indexOfStrokeCollection)
        {
            if (indexOfStrokeCollection == 0)
            {
                return 0;
            }
            else
            {
                var lastStroke = Strokes[indexOfStrokeCollection - 1];
                return Math.Min(NoteItems.IndexOf(lastStroke) + 1, NoteItems.Count);
            }
        }

        #region ToProtoBuf

        /// <summary>
        /// Builds a page in the message order. Text and image items get increasing ZIndex values
        /// through AddNoteItem, and strokes are appended to both stroke lists.
        /// </summary>
        public static NotePage FromProtoBuf(ProtoBuf.Message.NotePage pNotePage, Note parentNote, RestApiClient.IAPIService apiService, IContentEventListener contentEventListener)
        {
            var notePage = new NotePage(parentNote, pNotePage.Id.ToGuid());

            foreach (var noteItem in pNotePage.ItemCollection.Items)
            {
                switch (noteItem.Type)
                {
                    case ProtoBuf.Message.NoteItem.NoteItemType.Text:
                        notePage.AddNoteItem(noteItem.ToTextNoteItem(notePage, contentEventListener));
                        break;

                    case ProtoBuf.Message.NoteItem.NoteItemType.Image:
                        notePage.AddNoteItem(noteItem.ToImageNoteItem(notePage, apiService, contentEventListener, false));
                        break;

                    case ProtoBuf.Message.NoteItem.NoteItemType.Stroke:
                        var stroke = noteItem.ToToStoke();
                        if (stroke != null)
                        {
                            notePage.AddStroke(stroke);
                        }

                        break;
                }
            }

            return notePage;
        }

        private ProtoBuf.Message.NotePage ToProtoBufNotePage()
        {
            ProtoBuf.Message.NotePage protoBufNotepage = new ProtoBuf.Message.NotePage()
            {
                Id = PageGuid.ToProtoGuid(),
                ItemCollection = new ProtoBuf.Message.NoteItemCollection()
            };
            // Text and image items are written in ascending ZIndex order, then all strokes in
            // Strokes order. The output therefore keeps order within each group but not how
            // strokes and items interleave in NoteItems.
            foreach (var item in InkCanvasItems.OrderBy(item => item.ZIndex))
            {
                if (item is NoteTextItem)
                {
                    var protoBufNoteItems = ((NoteTextItem)item).ToProtoBufNoteItem(false);
                    protoBufNotepage.ItemCollection.Items.Add(protoBufNoteItems);
                }
                else if (item is NoteImageItem)
                {
                    protoBufNotepage.ItemCollection.Items.Add(((NoteImageItem)item).ToProtoBufNoteItem());
                }
            }

            foreach (var s in Strokes)
            {
                var stroke = s as ToStroke;

                protoBufNotepage.ItemCollection.Items.Add(stroke.ToProtoBufNoteItem());
            }

            return protoBufNotepage;
        }

        /// <summary>
        /// Only the item collection is serialized; the page Id is not part of the string.
        /// </summary>
        private string ToBasic64String()
        {
            return this.ToBasic64String(ToProtoBufNotePage().ItemCollection);
        }

        private string ToBasic64String(ProtoBuf.Message.NoteItemCollection noteItemCollections)
        {
            return ProtoBufMessages.Serializers.NotePageSerializer.ConvertNotePageProtobufToBase64String(noteItemCollections);
        }

        public string NoteToBasic64String()
        {
            return ToBasic64String();
        }

        #endregion ToProtoBuf

        #region From REST API

        /// <summary>
        /// Turns a base64 string back into raw bytes through the serializer's stream.
        /// </summary>
        private byte[] ToBinaryData(string basic64String)
        {
            var stream = ProtoBufMessages.Serializers.NotePageSerializer.ConvertBase64StringToStream(basic64String) as System.IO.MemoryStream;
            return stream.ToArray();
        }

        /// <summary>
        /// Returns without saving for app-share notes, for a note whose creation failed or did not
        /// finish, for an unmodified page, and while another save is running.
        /// </summary>
        public async Task Save()
        {
            /*
            While saving we are checking if the Note is created and if it is not created. Note will be created by calling NotePage.IsModified property.
            Problem: There may be a case where the note create failed. Then the save call will return without checking the failed status
            */
            if (Parent.IsAppShareNote)
            {
                return;
            }

            // If creation is still in progress, the save waits for it and gives up if the note
            // ends up not created.
            if (Parent.CreateStatus == CreateStatus.Creating)
            {
                if (await Parent.IsCreatedAsync() == false)
                {
                    return;
                }
            }
            else if (Parent.CreateStatus == CreateStatus.CreateFailed)
            {
                return;
            }

            if (IsModified == false)
            {
                return;
            }

            if (isSaving == true)
            {
                return;
            }

            if (this.noteItemCollectionData.IsSavingImage)
            {
                this.isSaving = true;
                // Waits up to the image timeout for pending image uploads, then saves even if the
                // wait timed out.
                await this.IsAllImageSavedAsync();
                await this.DoSave();
                this.isSaving = false;
            }
            else
            {
                // A fresh completion source is published before the request, so a load that starts
                // during this save waits for it.
                if (this.libraryMeetingOrRoomFileViewController != null)
                {
                    this.libraryMeetingOrRoomFileViewController.ResponseReceived = new TaskCompletionSource<bool>();
                }

                this.isSaving = true;

                await this.DoSave();

                this.isSaving = false;

                try
                {
                    if (this.libraryMeetingOrRoomFileViewController != null)
                    {
                        // isSaving has just been cleared, so the result is always false; waiters
                        // only use the completion. SetResult throws if the task is already
                        // complete, so that failure is logged.
                        this.libraryMeetingOrRoomFileViewController.ResponseReceived.SetResult(this.isSaving);
                    }

                }
                catch (Exception ex)
                {
                    App.logger.ErrorFormat("Failed to set Result for TCS. {0} \\r\\n\\t\\t\\t {1}", ex.Message, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Completes on the next IsSavingImage change, returning true if no image is still saving.
        /// If no change comes within 30 seconds, the TimeoutException from WithTimeout is logged
        /// and false is returned.
        /// </summary>
        public async Task<bool> IsAllImageSavedAsync()
        {
            TaskCompletionSource<bool> t = new TaskCompletionSource<bool>();
            this.noteItemCollectionData.PropertyChanged += (object target, PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == nameof(NoteItemCollectionData.IsSavingImage))
                {
                    t.TrySetResult(!this.noteItemCollectionData.IsSavingImage);
                }
            };
            try
            {
                return await t.Task.WithTimeout(TimeSpan.FromSeconds(SAVE_ALL_IMAGES_TIME_OUT));
            }
            catch (TimeoutException)
            {
                logger.Error("NoteItem image save time out");
                return false;
            }
        }

        private const int SAVE_ALL_IMAGES_TIME_OUT = 30;

        /// <summary>
        /// Patches the page from patchBefore to the current serialized state.
        /// </summary>
        private async Task DoSave()
        {
            /*
             Set the modification to false. This will make sure the save is not called repeatedly
             */
            var noteController = this.Parent.ApiService;
            var noteId = this.Parent.NoteId;
            try
            {
                // The state is serialized and IsModified cleared before the request is awaited.
                // Edits made during the request set IsModified again and schedule another save.
                string patchAfter = ToBasic64String();
                IsModified = false;
                var response = await noteController.PatchNotePageDetail(noteId.ToString(), PageGuid.ToString(), patchBefore, patchAfter, MeetingID, RoomID);
                if (response.HasError)
                {
                    // canAutoSave is cleared before IsModified is set, so the setter re-marks the
                    // page without restarting the timer.
                    canAutoSave = false;
                    IsModified = true;
                    await this.Parent._DialogPerWindow.ShowMessage(Resources.Strings.Note_Save_Details_Failed, MessageDialogStyle.Affirmative);
                    logger.Error(response.Exception);
                    return;
                }
                else
                {
                    // After a successful patch, the saved string becomes the baseline for the next
                    // patch and autosave resumes.
                    patchBefore = patchAfter;
                    canAutoSave = true;
                }
            }
            catch (Exception ex)
            {
                //Failed to Save Note Item Collection Details
                canAutoSave = false;
                IsModified = true;
                logger.Error(ex);
                await this.Parent._DialogPerWindow.ShowMessage(Resources.Strings.Note_Save_Details_Failed, MessageDialogStyle.Affirmative);
            }
        }

        /// <summary>
        /// Saves a serialized string supplied by the caller. The before value and room id are sent
        /// as null, and errors are shown through DialogManager rather than the parent's dialog.
        /// </summary>
        public async Task SaveNote(string after)
        {
            /*
             Set the modification to false. This will make sure the save is not called repeatedly
             */
            var noteController = this.Parent.ApiService;
            var noteId = this.Parent.NoteId;
            try
            {
                IsModified = false;
                var response = await noteController.PatchNotePageDetail(noteId.ToString(), PageGuid.ToString(), null, after, MeetingID, null);
                if (response.HasError)
                {
                    canAutoSave = false;
                    IsModified = true;
                    await DialogManager.ShowMessageAsync(Resources.Strings.Note_Save_Details_Failed, MessageDialogStyle.Affirmative);
                    logger.Error(response.Exception);
                    return;
                }
                else
                {
                    patchBefore = after;
                    canAutoSave = true;
                }
            }
            catch (Exception ex)
            {
                //Failed to Save Note Item Collection Details
                canAutoSave = false;
                IsModified = true;
                logger.Error(ex);
                await DialogManager.ShowMessageAsync(Resources.Strings.Note_Save_Details_Failed, MessageDialogStyle.Affirmative);
            }
        }

        /// <summary>
        /// Replaces the page contents with a loaded collection on the UI dispatcher. BeginInvoke
        /// queues the work, so the method returns before the page changes.
        /// </summary>
        private void UpdateDetails(ProtoBuf.Message.NoteItemCollection noteItems, RestApiClient.IAPIService apiService)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ClearNotePage();
                //Load NotePage Item
                LocalPageItemsManager = new NotePageItemsManager(noteItems, 10);
                foreach (var noteItem in noteItems.Items)
                {
                    switch (noteItem.Type)
                    {
                        case ProtoBuf.Message.NoteItem.NoteItemType.Text:
                            var noteTextItem = noteItem.ToTextNoteItem(this, this.eventListener.TextItemEventListener); ;
                            AddNoteItem(noteTextItem);
                            noteTextItem.UpdateMaxSize();
                            break;

                        case ProtoBuf.Message.NoteItem.NoteItemType.Image:
                            {
                                var noteImageItem = noteItem.ToImageNoteItem(this, apiService, this.eventListener.ImageItemEventListener, true);
                                AddNoteItem(noteImageItem);
                            }
                            break;

                        case ProtoBuf.Message.NoteItem.NoteItemType.Stroke:
                            var stroke = noteItem.ToToStoke();
                            if (stroke != null)
                            {
                                AddStroke(stroke);
                            }

                            break;
                    }
                }

                // Clearing and re-adding items marked the page modified. Resetting here stops the
                // load itself from causing a save.
                IsModified = false;
            }));
        }

        /// <summary>
        /// Stops any pending autosave first. Clearing InkCanvasItems removes text and image entries
        /// from NoteItems, and clearing Strokes removes stroke entries through their handlers,
        /// before NoteItems is cleared.
        /// </summary>
        private void ClearNotePage()
        {
            StopSaveTimer();
            //Remove all Note Item
            InkCanvasItems.Clear();
            //Remove all Strokes
            Strokes.Clear();
            //Remove All Note Items
            this.NoteItems.Clear();
        }

        /// <summary>
        /// An async void method called without awaiting, for example from the Strokes getter, so
        /// exceptions are caught and logged here.
        /// </summary>
        public async void LoadNotePageDetails()
        {
            // Waits for a save in progress so that the load does not fetch server data from before
            // that save.
            if (this.isSaving && this.libraryMeetingOrRoomFileViewController != null && this.libraryMeetingOrRoomFileViewController.ResponseReceived != null)
            {
                await Task.WhenAll(this.libraryMeetingOrRoomFileViewController.ResponseReceived.Task);
            }

            var dataCollectionNoteId = Parent.OrignalFileId;
            var noteId = Parent.NoteId;
            // Nothing is loaded for a note without an Id or one that has not been created.
            if (noteId.Equals(Guid.Empty))
            {
                return;
            }

            if (Parent.CreateStatus == CreateStatus.NotCreated)
            {
                return;
            }
            try
            {
                var noteControler = Parent.NoteController;

                ProtoBuf.Message.NoteItemCollection noteItems = await noteControler.LoadPageDetails(dataCollectionNoteId, noteId, PageGuid);
                if (noteItems != null)
                {
                    // The loaded collection becomes the patch baseline before the page is rebuilt,
                    // so the next save is compared with what the server returned.
                    patchBefore = ToBasic64String(noteItems);
                    UpdateDetails(noteItems, Parent.ApiService);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        #endregion From REST API

        /// <summary>
        /// IsModified is cleared first so the timer stops, unless the Client guards ignore the
        /// assignment. The timer and all event subscriptions are then released before items are
        /// disposed.
        /// </summary>
        protected override void OnDispose()
        {
            IsModified = false;
            DisposeSaveTimer();

            if (strokes != null)
            {
                strokes.StrokesChanged -= Strokes_StrokesChanged;
            }

            this.noteItemCollectionData.CollectionChanged -= this.noteItemCollectionData_CollectionChanged;
            this.noteItemCollectionData.Dispose();

            foreach (var item in InkCanvasItems)
            {
                item.PropertyChanged -= NotePage_PropertyChanged;
                item.Dispose();
            }

            base.OnDispose();
        }

        /// <summary>
        /// Marks the page modified if any operation in the batch is a Modify; other operation types
        /// do not mark it.
        /// </summary>
        public void IsNoteItemsMoved(List<ProtoBuf.Message.NoteOperation> noteOperation)
        {
            if (noteOperation.Any(n => n.Type == ProtoBuf.Message.NoteOperation.OperationType.Modify))
            {
                IsModified = true;
            }
        }

        /// <summary>
        /// Deep copy Note Page
        /// </summary>
        /// <returns></returns>
        public NotePage DeepCopy()
        {
            // MemberwiseClone shares every field with the original, including NoteItems, the item
            // collection data and the timer. Only the stroke collection is replaced with a clone.
            NotePage notePage = (NotePage)this.MemberwiseClone();
            notePage.strokes = strokes.Clone();

            return notePage;
        }

        /// <summary>
        /// Update Note Page Id
        /// </summary>
        /// <param name="notePageId"></param>
        public void UpdateNotePageId(Guid notePageId)
        {
            // Goes through the PageGuid setter, so CreateStatus and the property change follow the
            // new Id.
            this.PageGuid = notePageId;
        }

        /// <summary>
        /// Copy Revert Text from Canvas items
        /// To Preserve New line in Revert Text
        /// </summary>
        /// <param name="undoNotePageItems"></param>
        /// <returns></returns>
        public List<ProtoBuf.Message.NoteOperation> UpdateUndoNoteTextItem(List<ProtoBuf.Message.NoteOperation> undoNotePageItems)
        {
            // For each operation carrying text whose item is still on the canvas, the operation's
            // text is replaced by the canvas item's current text. The list is changed in place and
            // returned.
            if (undoNotePageItems.Count(items => items.NoteItem.NoteText != null) > 0)
            {
                foreach (ProtoBuf.Message.NoteOperation undoNoteTextItem in undoNotePageItems.Where(noteItem => noteItem.NoteItem.NoteText != null))
                {
                    var item = InkCanvasItems.FirstOrDefault(i => i.Id == undoNoteTextItem.NoteItem.Id.ToGuid());
                    if (item != null)
                    {
                        if (!undoNoteTextItem.NoteItem.NoteText.Text.Equals(((NoteTextItem)item).Text))
                        {
                            undoNoteTextItem.NoteItem.NoteText.Text = ((NoteTextItem)item).Text;
                        }
                    }
                }
            }
            return undoNotePageItems;
        }
    }
}
