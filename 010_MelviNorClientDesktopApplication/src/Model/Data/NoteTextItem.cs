/*
 * Models a text note item whose text, font size, colors and maximum size are kept on the model and
 * mirrored into the TextBox held in its TextBox property. Changes to FontSize, FontColor,
 * BackgroundColor, MaxWidth and MaxHeight go through ChangeProperty, so an
 * INoteTextItemEventListener receives the old and new values. The matching Local setters change
 * the same fields with notification but without calling the listener. XamlEncode and XamlDecode
 * work as a pair: the first escapes text holding characters that XML cannot carry, the second
 * restores it, and they share TextIsXamlEncoded and the saved caret index.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    using System;
    using System.Xml;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using MelviNor.Client.UIFramework;

    public class DefaultNoteTextItemEventListener : DefaultNoteItemEventListener, INoteTextItemEventListener
    {
        public void OnNoteTextItemCreated(NoteTextItem sender, string text)
        {
            // The default listener is what puts the constructor's text into Text; a custom
            // listener receives the text and handles it itself.
            sender.Text = text;
        }

        public void OnNoteTextItemDeleted(NoteTextItem sender)
        {
        }

        public void OnNoteTextItemFontSizeChanged(NoteTextItem sender, int oldSize, int Size)
        {
        }

        public void OnNoteTextItemFontColorChanged(NoteTextItem sender, Color oldColor, Color newColor)
        {
        }

        public void OnNoteTextItemBackgroundColorChanged(NoteTextItem sender, Color oldColor, Color newColor)
        {
        }

        public void OnNoteTextItemMaxWidthChanged(NoteTextItem sender, double oldMaxWidth, double newMaxWidth)
        {

        }

        public void OnNoteTextItemMaxHeightChanged(NoteTextItem sender, double oldMaxHeight, double newMaxHeight)
        {

        }
    }

    public class NoteTextItem : NoteItem
    {
        /// <summary>
        /// The notification uses the name FontSize, so bindings on FontSize update while the
        /// listener is not called. The other Local setters work the same way for their properties.
        /// </summary>
        public int FontSizeLocal { private get { return _FontSize; } set { SetProperty(ref _FontSize, value, "FontSize"); } }
        public int FontSize
        {
            get
            {
                return _FontSize;
            }
            set
            {
                ChangeProperty<NoteTextItem, int>(eventListener.OnNoteTextItemFontSizeChanged, this, ref _FontSize, value);
            }
        } private int _FontSize;

        public Color FontColorLocal { private get { return _FontColor; } set { SetProperty(ref _FontColor, value, "FontColor"); } }
        public Color FontColor
        {
            get
            {
                return _FontColor;
            }
            set
            {
                ChangeProperty<NoteTextItem, Color>(eventListener.OnNoteTextItemFontColorChanged, this, ref _FontColor, value);
            }
        } private Color _FontColor = Colors.Red;

        public Color BackgroundColorLocal { private get { return _BackgroundColor; } set { SetProperty(ref _BackgroundColor, value, "BackgroundColor"); } }
        public Color BackgroundColor
        {
            get
            {
                return _BackgroundColor;
            }
            set
            {
                ChangeProperty<NoteTextItem, Color>(eventListener.OnNoteTextItemBackgroundColorChanged, this, ref _BackgroundColor, value);
            }
        } private Color _BackgroundColor = Colors.Yellow;

        public double MaxWidthLocal { private get { return maxWidth; } set { SetProperty(ref maxWidth, value, "MaxWidth"); } }
        public double MaxWidth
        {
            get
            {
                return MaxWidthLocal;
            }
            set
            {
                // The equality check skips ChangeProperty for an unchanged value. The default is
                // NaN, and NaN == NaN is false, so assigning NaN again still reaches
                // ChangeProperty.
                if (maxWidth == value)
                    return;
                ChangeProperty<NoteTextItem, double>(eventListener.OnNoteTextItemMaxWidthChanged, this, ref maxWidth, value);
            }
        } private double maxWidth = double.NaN;

        public double MaxHeightLocal { private get { return maxHeight; } set { SetProperty(ref maxHeight, value, "MaxHeight"); } }
        public double MaxHeight
        {
            get
            {
                return maxHeight;
            }
            set
            {
                if (maxHeight == value)
                    return;
                ChangeProperty<NoteTextItem, double>(eventListener.OnNoteTextItemMaxHeightChanged, this, ref maxHeight, value);
            }
        } private double maxHeight = double.NaN;

        /// <summary>
        /// Limits the item to the page space right of and below it, less a margin of 5. Example: on
        /// an 800 by 600 page with the item at (100, 50), MaxWidth becomes 695 and MaxHeight 545.
        /// Parent must be set.
        /// </summary>
        public void UpdateMaxSize()
        {
            MaxWidth = Parent.Width - Left - 5;
            MaxHeight = Parent.Height - Top - 5;
        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        private string _Text;

        #region TextBox
        public TextBox TextBox { get { return textBox; } set { SetProperty(ref textBox, value); } }
        private TextBox textBox;

        public Visibility CustomCaretVisibility { get { return customCaretVisibility; } set { SetProperty(ref customCaretVisibility, value); } }
        private Visibility customCaretVisibility = Visibility.Collapsed;

        public double CustomCaretLeft { get { return customCaretLeft; } set { SetProperty(ref customCaretLeft, value); } }
        private double customCaretLeft = 0;

        public double CustomCaretTop { get { return customCaretTop; } set { SetProperty(ref customCaretTop, value); } }
        private double customCaretTop = 0;

        public bool TextIsXamlEncoded { get => textIsXamlEncoded; set => SetProperty(ref textIsXamlEncoded, value); }

        private INoteTextItemEventListener eventListener;

        #endregion
        #region Construction
        public NoteTextItem(NotePage parent, string text = null, INoteTextItemEventListener eventListener = null)
            : base(parent, eventListener)
        {
            Init(eventListener, text);
        }

        public NoteTextItem(NotePage parent, Guid id, string text = null, INoteTextItemEventListener eventListener = null)
            : base(parent, id, eventListener)
        {
            Init(eventListener, text);
        }

        public NoteTextItem()
        {
            Init(null, null);
        }

        protected override void OnDispose()
        {
            eventListener = null;
            (TextBox as IDisposable)?.Dispose();
        }

        private void Init(INoteTextItemEventListener eventListener, string text)
        {
            // Every constructor calls Init, so OnNoteTextItemCreated always runs. With the default
            // listener, the text argument, possibly null, becomes Text.
            this.eventListener = eventListener ?? new DefaultNoteTextItemEventListener();
            this.eventListener.OnNoteTextItemCreated(this, text);
        }
        #endregion


        private bool textIsXamlEncoded;

        public void Update(NoteTextItem newText)
        {
            FontSize = newText.FontSize;
            FontColor = newText.FontColor;
            BackgroundColor = newText.BackgroundColor;
            // For private notes the other item's text is written into the TextBox, so TextBox must
            // be non-null then; for other note types the text is left as it is. The style setters
            // above notify the listener just as local edits do.
            if (Parent.Parent.NoteType == NoteType.Private)
                TextBox.Text = newText.Text;
            base.Update(newText);
        }

        public override void Delete(bool isFromLocalOperation = true)
        {
            // The text listener is told first; the base class then sets
            // IsDeletingFromLocalOperation and tells its own listener.
            eventListener?.OnNoteTextItemDeleted(this);
            base.Delete(isFromLocalOperation);
        }

        private int prevCaretIndexValue = 0;

        public void XamlEncode()
        {
            try
            {
                // VerifyXmlChars throws XmlException when Text holds a character not allowed in
                // XML; only then is the text encoded, and otherwise nothing changes. Text must not
                // be null, because that raises ArgumentNullException, which this catch does not
                // handle.
                XmlConvert.VerifyXmlChars(Text);
            }
            catch (XmlException ex)
            {
                App.logger.ErrorFormat("Note Text Item: {0} have invalid characters for Xaml: \r\n -->{1} \r\n {2} \r\n -->{3}", Id, ex.Message, ex.InnerException, ex.StackTrace);
                // The caret index is saved so that XamlDecode can restore it. EncodeName rewrites
                // every character that is not valid in an XML name, spaces included, as an _xHHHH_
                // escape, so the text length changes; TextBox must be set.
                prevCaretIndexValue = TextBox.CaretIndex;
                TextIsXamlEncoded = true;
                Text = XmlConvert.EncodeName(Text);
                TextBox.Text = Text;
            }
        }

        public void XamlDecode(bool convertedBackAfterEncode = false)
        {
            // Does nothing unless XamlEncode has marked the text. The finally block clears the
            // flag even when decoding fails, so a second call does nothing.
            if (!TextIsXamlEncoded)
            {
                App.logger.InfoFormat("NoteTextItem: {0} XamlDecode: !TextIsXamlEncode:", Id);
                return;
            }


            try
            {
                Text = XmlConvert.DecodeName(Text);
                TextBox.Text = Text;
                // The saved caret index is restored only when the caller asks for it.
                if (convertedBackAfterEncode)
                    TextBox.CaretIndex = prevCaretIndexValue;
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Note Text Item: {0} Failed Xaml Decoding: {1} \r\n -->{2} \r\n -->{3}", Id, ex.Message, ex.InnerException, ex.StackTrace);
            }
            finally
            {
                TextIsXamlEncoded = false;
            }
        }

        public void ResetTextBoxIsHitTestVisible()
        {
            // IsHitTestVisible is written only while it is still true, so a missing TextBox or one
            // that is already disabled is left alone.
            if (TextBox == null) return;
            if (!TextBox.IsHitTestVisible) return;
            TextBox.IsHitTestVisible = false;
        }

    }
}
