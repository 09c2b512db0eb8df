/*
 * Holds the shared model for items placed on a note page, the action attached to an item, and the
 * parsing of link arguments into navigation targets. NoteItem keeps an item's id, position, size,
 * z order, selectability and authorship, raises a change notification for each changed value, and
 * reports creation and deletion to an event listener. NoteItemAction turns its ActionArgs text
 * into a NavigateArgs according to ActionName. It uses NavigateArgs.Create for document and
 * reference links and CreateMediaNavigate for media positions. DefaultNoteItemEventListener does
 * nothing, which gives an item without a listener of its own something to call.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    using System;
    using System.Linq;
    using MelviNor.Client.UIFramework;

    public class DefaultNoteItemEventListener : INoteItemEventListener
    {
        public void OnNoteItemCreated(NoteItem sender)
        {
        }

        public void OnNoteItemDeleted(NoteItem sender)
        {
        }
    }

    public class NavigateArgs
    {
        public TimeSpan Position;
        public MediaPlayState PlayState;
        public Guid FileGuid;
        public Guid PageGuid;
        public System.Guid MeetingGuid { get; set; }
        public System.Guid RoomGuid { get; set; }
        public System.Windows.Rect Viewbox;
        public NavigateType CurrentNavicateType;

        /// <summary>
        /// Parses "fileGuid:pageGuid:left,top,width,height". Example: "A:B:0.1,0.2,0.5,0.25", with
        /// A and B as guid text, gives FileGuid A, PageGuid B and a DocumentFile target whose
        /// viewbox is at (0.1, 0.2) and sized 0.5 by 0.25. Anything other than three colon parts,
        /// or an unparsable guid or number, returns null.
        /// </summary>
        public static NavigateArgs Create(string args)
        {
            Guid guidTelOffice;
            Guid guidPage;
            double viewboxLeft = 0.0;
            double viewboxTop = 0.0;
            double viewboxWidth = 1.0;
            double viewboxHeight = 1.0;

            // Guid text contains no colons, so splitting on ':' separates the three parts.
            string[] pars = args.Split(':');

            if (pars.Length == 3)
            {

                if (!Guid.TryParse(pars[0].ToString(), out guidTelOffice))
                    return null;
                if (!Guid.TryParse(pars[1].ToString(), out guidPage))
                    return null;

                // If the third part does not have exactly four comma fields, the defaults remain
                // and the viewbox is the unit square (0, 0, 1, 1).
                string[] arr = pars[2].ToString().Split(',');
                if (arr.Length == 4)
                {
                    // The numbers are parsed with the invariant culture, so a dot is always the
                    // decimal separator.
                    if (!double.TryParse(arr[0].ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out viewboxLeft))
                        return null;

                    if (!double.TryParse(arr[1].ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out viewboxTop))
                        return null;

                    if (!double.TryParse(arr[2].ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out viewboxWidth))
                        return null;

                    if (!double.TryParse(arr[3].ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out viewboxHeight))
                        return null;

                }

                // The Rect constructor throws for a negative width or height, so such input raises
                // an exception instead of returning null. This happens even when the page guid is
                // empty, because the Rect is built first.
                System.Windows.Rect viewbox = new System.Windows.Rect(viewboxLeft, viewboxTop, viewboxWidth, viewboxHeight);

                // An empty page guid marks a reference file; only FileGuid and the type are kept,
                // and the parsed viewbox is dropped.
                if (guidPage == Guid.Empty)
                    return new NavigateArgs(guidTelOffice, NavigateType.ReferenceFile);
                else
                    return new NavigateArgs(guidTelOffice, guidPage, viewbox, NavigateType.DocumentFile);
            }
            else
                return null;
        }
        /// <summary>
        /// Parses "fileGuid;time;state". The separator is ';' because TimeSpan text itself contains
        /// colons; for example, "A;00:01:30;state" gives a Position of 90 seconds. The third field
        /// must parse as a MediaPlayState, and Enum.TryParse also accepts numeric text, including
        /// numbers outside the defined values.
        /// </summary>
        public static NavigateArgs CreateMediaNavigate(string args)
        {


            string[] pars = args.Split(';');

            if (pars.Length == 3)
            {
                Guid guidTelOffice;
                if (!Guid.TryParse(pars[0].ToString(), out guidTelOffice))
                    return null;

                TimeSpan timeStamp;
                if (!TimeSpan.TryParse(pars[1].ToString(), out timeStamp))
                    return null;

                MediaPlayState state;
                if (!Enum.TryParse(pars[2].ToString(), out state))
                    return null;

                return new NavigateArgs(guidTelOffice, timeStamp, state, NavigateType.MediaFile);
            }
            return null;
        }

        public NavigateArgs()
        {

        }

        public NavigateArgs(Guid fileGuid, Guid pageGuid, System.Windows.Rect viewbox, NavigateType currentNavitateType)
        {
            FileGuid = fileGuid;
            PageGuid = pageGuid;
            Viewbox = viewbox;
            CurrentNavicateType = currentNavitateType;
        }

        public NavigateArgs(Guid fileGuid, NavigateType currentNavitateType)
        {
            FileGuid = fileGuid;
            CurrentNavicateType = currentNavitateType;
        }

        public NavigateArgs(Guid fileGuid, TimeSpan position, MediaPlayState playState, NavigateType currentNavitateType)
        {
            FileGuid = fileGuid;
            Position = position;
            PlayState = playState;
            CurrentNavicateType = currentNavitateType;
        }

    }

    public class NoteItemAction : ModelBase
    {
        /// <summary>
        /// These two names choose how ActionArgs is parsed, and HasLink is true for either of them.
        /// </summary>
        public const string LINK_ACTION_NAME = "navigate";
        public const string LINK_MEDIA_NAVIGATE = "mediaNavigate";
        private string _ActionName = "", _ActionArgs = "";
        private NavigateArgs _NavigateArgs = null;

        public NoteItemAction()
        {
        }
        public NoteItemAction(string actionName, string actionArgs)
        {
            // ActionName is assigned first because the ActionArgs setter picks its parser from the
            // current ActionName.
            ActionName = actionName;
            ActionArgs = actionArgs;
        }
        public string ActionName
        {
            get
            {
                return _ActionName;
            }
            set
            {
                if (_ActionName != value)
                {
                    _ActionName = value;
                    OnPropertyChanged("ActionName");
                }
            }
        }
        public string ActionArgs
        {
            get
            {
                return _ActionArgs;
            }
            set
            {
                if (_ActionArgs != value)
                {
                    _ActionArgs = value;
                    // Parsing happens only when ActionArgs changes. Renaming the action later does
                    // not reparse, an unknown name keeps the previous NavigateArgs, and an empty
                    // name clears it. A failed parse stores null.
                    switch (ActionName)
                    {
                        case LINK_ACTION_NAME:
                            NavigateArgs = NavigateArgs.Create(value);
                            break;
                        case LINK_MEDIA_NAVIGATE:
                            NavigateArgs = NavigateArgs.CreateMediaNavigate(value);
                            break;
                        case "":
                            NavigateArgs = null;
                            break;
                        default:
                            break;
                    }
                    OnPropertyChanged("ActionArgs");
                }
            }
        }
        public NavigateArgs NavigateArgs
        {
            get
            {
                return _NavigateArgs;
            }

            set
            {
                if (_NavigateArgs != value)
                {
                    _NavigateArgs = value;
                    // HasLink is notified together with NavigateArgs, although its value is read
                    // from ActionName alone.
                    OnPropertyChanged("HasLink");
                    OnPropertyChanged("NavigateArgs");
                }
            }
        }
        public bool HasLink
        {
            get
            {
                // ActionName must be non-null here; the initial empty string gives false.
                return ActionName.Equals(LINK_ACTION_NAME) || ActionName.Equals(LINK_MEDIA_NAVIGATE);

            }
        }
        public bool IsEmpty
        {
            get
            {
                // A null, empty or whitespace-only name counts as empty.
                return string.IsNullOrWhiteSpace(ActionName);
            }
        }
    }

    public class NoteItem : ModelBase
    {
        #region Construction
        public NotePage Parent { get; private set; }
        /// <summary>
        /// Creates a new item with a fresh Guid through the other constructor, then reports it with
        /// OnNoteItemCreated. Action is assigned a new NoteItemAction again after that call, so any
        /// Action the listener sets during the callback is replaced.
        /// </summary>
        public NoteItem(NotePage parent, INoteItemEventListener eventListener = null)
            : this(parent, Guid.NewGuid(), eventListener)
        {
            this.eventListener.OnNoteItemCreated(this);
            Action = new NoteItemAction();
        }

        /// <summary>
        /// Keeps the given id and does not report creation. A null listener is replaced by the
        /// do-nothing default.
        /// </summary>
        public NoteItem(NotePage parent, Guid id, INoteItemEventListener eventListener = null)
        {
            Parent = parent;
            Id = id;
            Action = new NoteItemAction();
            this.eventListener = eventListener ?? new DefaultNoteItemEventListener();
        }

        /// <summary>
        /// The parameterless constructor leaves Parent and the event listener null; Delete then
        /// tells no listener.
        /// </summary>
        public NoteItem()
        {
            Action = new NoteItemAction();
        }



        #endregion

        public NoteItemAction Action { get; set; }

        /// <summary>
        /// Sets a property the event listener follows; once the value has changed (and the change
        /// is notified), the listener gets the item with the old and the new value.
        /// </summary>
        protected void ChangeProperty<TSender, TValue>(Action<TSender, TValue, TValue> onChanged, TSender sender, ref TValue storage, TValue value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The old value is captured before SetProperty overwrites storage. Example: changing
            // FontSize from 12 to 14 calls onChanged(item, 12, 14); setting 14 again calls nothing
            // when SetProperty reports no change.
            TValue oldValue = storage;
            if (SetProperty(ref storage, value, propertyName))
            {
                onChanged(sender, oldValue, value);
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets the Note ID which uniquely identifies this note.
        /// This is also the ID of the Local Note File (Note Object).
        /// </summary>
        public Guid Id 
        { 
            get 
            { 
                return _Id; 
            } 
            set 
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            } 
        } private Guid _Id;

        /// <summary>
        /// Gets or sets the location on the column. The distance from the left to the note. (Absolute)
        /// </summary>
        public double Left 
        { 
            get 
            { 
                return _Left; 
            }
            set
            {
                // NaN and infinite positions are rejected with a warning and the old value is
                // kept; Width and Height have no such check.
                if (Double.IsNaN(value) || Double.IsInfinity(value))
                {
                    App.logger.WarnFormat(String.Format("{0} : Left Position was set to invalid value: {1}", GetType().Name, value));
                    return;
                }
                if (_Left != value)
                {
                    _Left = value;
                    OnPropertyChanged("Left");
                }
            }
        } private double _Left;

        /// <summary>
        /// Gets or sets the location on the column. The distance from the top to the note. (Absolute)
        /// </summary>
        public double Top 
        { 
            get 
            { 
                return _Top; 
            } 
            set 
            {
                if (Double.IsNaN(value) || Double.IsInfinity(value))
                {
                    App.logger.WarnFormat(String.Format("{0} : Top Position was set to invalid value: {1}", GetType().Name, value));
                    return;
                }
                if (_Top != value)
                {
                    _Top = value;
                    OnPropertyChanged("Top");
                } 
            } 
        } private double _Top;

        /// <summary>
        /// Gets or sets the width of the note.
        /// </summary>
        public double Width 
        { 
            get 
            { 
                return _Width; 
            } 
            set 
            {
                if (_Width != value)
                {
                    _Width = value;
                    OnPropertyChanged("Width");
                }
            } 
        } private double _Width;

        /// <summary>
        /// Gets or sets the height of the note.
        /// </summary>
        public double Height 
        { 
            get 
            { 
                return _Height; 
            } 
            set 
            {
                if (_Height != value)
                {
                    _Height = value;
                    OnPropertyChanged("Height");
                }
            } 
        } private double _Height;

        /// <summary>
        /// Gets or sets the Z index of the note. Which is the Sort Oder which is relevant when objects overlapping.
        /// </summary>
        public int ZIndex 
        { 
            get 
            { 
                return _ZIndex; 
            } 
            set 
            {
                if (_ZIndex != value)
                {
                    _ZIndex = value;
                    OnPropertyChanged("ZIndex");
                }
            } 
        } private int _ZIndex;

        /// <summary>
        /// Starts true. NoteImageItem turns it off while a local image is shown or a load has
        /// failed, and back on when a download completes.
        /// </summary>
        public bool IsSelectable 
        { 
            get 
            { 
                return _IsSelectable; 
            } 
            set 
            {
                if (_IsSelectable != value)
                {
                    _IsSelectable = value;
                    OnPropertyChanged("IsSelectable");
                }
            } 
        } private bool _IsSelectable = true;

        /// <summary>
        /// Gets or sets the Creator ID.
        /// </summary>
        public Guid Creator 
        { 
            get 
            { 
                return _Creator; 
            } 
            set 
            {
                if (_Creator != value)
                {
                    _Creator = value;
                    OnPropertyChanged("Creator");
                }
            } 
        } private Guid _Creator = Guid.Empty;

        /// <summary>
        /// Gets or sets the ID of the user who made the last change to this note item.
        /// </summary>
        public Guid LastAuthor 
        {
            get
            {
                return _LastAuthor;
            }
            set
            {
                if (_LastAuthor != value)
                {
                    _LastAuthor = value;
                    OnPropertyChanged("LastAuthor");
                }
            }
        } private Guid _LastAuthor = Guid.Empty;

        /// <summary>
        /// Set by Delete just before the listener is told, so the listener can read the
        /// isFromLocalOperation value for the current deletion.
        /// </summary>
        public bool IsDeletingFromLocalOperation { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Copies position, size and Action from another item; Id, ZIndex, IsSelectable and the
        /// author fields are kept. Action is copied by reference, so both items then share one
        /// NoteItemAction.
        /// </summary>
        public void Update(NoteItem newNoteItem)
        {
            Left = newNoteItem.Left;
            Top = newNoteItem.Top;
            Width = newNoteItem.Width;
            Height = newNoteItem.Height;

            Action = newNoteItem.Action;
        }

        private INoteItemEventListener eventListener;

        public virtual void Delete(bool isFromLocalOperation = true)
        {
            IsDeletingFromLocalOperation = isFromLocalOperation;

            // The null-conditional call covers an item built with the parameterless constructor or
            // one that is already disposed.
            eventListener?.OnNoteItemDeleted(this);
        }

        protected override void OnDispose()
        {
            // After disposal, Delete no longer reaches any listener.
            eventListener = null;
            base.OnDispose();
        }
        #endregion
    }
}
