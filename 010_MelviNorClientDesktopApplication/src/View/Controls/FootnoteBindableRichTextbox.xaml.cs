/*
 * Hosts a bound FlowDocument in an inner RichTextBox with a formatting toolbar for font family,
 * size, colour, weight, alignment and lists. The DocumentContent callback, Loaded and Unloaded
 * move the document into and out of the inner editor, because a FlowDocument sits in one
 * RichTextBox at a time. Toolbar handlers apply values to the current selection, while SetToolbar
 * reads the selection back into the toolbar whenever it changes. Alignment and list button state
 * is kept in static fields, and horizontal page padding follows the control width through
 * TextPadding.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Primitives = System.Windows.Controls.Primitives;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public partial class FootnoteBindableRichTextbox : UserControl
    {
        /// <summary>
        /// Changes go through OnDocumentChanged, which places the new document in the inner editor;
        /// null shows an empty document instead.
        /// </summary>
        public static readonly DependencyProperty DocumentContentProperty = DependencyProperty.Register("DocumentContent", typeof(FlowDocument), typeof(FootnoteBindableRichTextbox), new FrameworkPropertyMetadata(null, OnDocumentChanged));
        public FlowDocument DocumentContent
        {
            get { return (FlowDocument)GetValue(DocumentContentProperty); }
            set { SetValue(DocumentContentProperty, value); }
        }
        /// <summary>
        /// No default is given, so it starts false; when true, the selection style panel is enabled
        /// only while text is selected.
        /// </summary>
        public static readonly DependencyProperty CanEditFormatProperty = DependencyProperty.Register("CanEditFormat", typeof(bool), typeof(FootnoteBindableRichTextbox));
        public bool CanEditFormat
        {
            get { return (bool)GetValue(CanEditFormatProperty); }
            // SetCurrentValue changes the value without replacing a binding or style setter on the
            // property, unlike SetValue in the other setters.
            set { SetCurrentValue(CanEditFormatProperty, value); }
        }
        public static readonly DependencyProperty IsDocumentEnabledProperty = DependencyProperty.Register("IsDocumentEnabled", typeof(bool), typeof(FootnoteBindableRichTextbox));
        public bool IsDocumentEnabled
        {
            get { return (bool)GetValue(IsDocumentEnabledProperty); }
            set { SetValue(IsDocumentEnabledProperty, value); }
        }
        /// <summary>
        /// Percentage of the control width used as left plus right page padding; 0 turns padding
        /// updates off.
        /// </summary>
        public static readonly DependencyProperty TextPaddingProperty = DependencyProperty.Register("TextPadding", typeof(double), typeof(FootnoteBindableRichTextbox), new UIPropertyMetadata(0.0));

        public double TextPadding
        {
            get { return (double)GetValue(TextPaddingProperty); }
            set { SetValue(TextPaddingProperty, value); }
        }

        public FootnoteBindableRichTextbox()
        {
            InitializeComponent();
            // Runs right after InitializeComponent so the named combos exist before they are
            // filled.
            Initialize();
            this.SizeChanged += FootnoteBindableRichTextbox_SizeChanged;
            this.Loaded += FootnoteBindableRichTextbox_Loaded;
            this.Unloaded += FootnoteBindableRichTextbox_Unloaded;
        }

        static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var richTextBox = obj as FootnoteBindableRichTextbox;
            var document = (FlowDocument)e.NewValue;

            // Detaches the document from any RichTextBox holding it, including another instance of
            // this control, by giving that box an empty document before the document is assigned
            // here.
            if (document != null && document.Parent is RichTextBox)
                ((RichTextBox)document.Parent).Document = new FlowDocument();

            richTextBox.TextBox.Document = document ?? new FlowDocument();
            richTextBox.SetTextPadding();
        }

        /// <summary>
        /// Static, so one selection is shared by every instance of this control;
        /// SetButtonGroupSelection compares each click against it.
        /// </summary>
        private static Primitives.ToggleButton selectedAlignmentButton;
        private static Primitives.ToggleButton selectedListButton;

        private void OnAlignmentButtonClick(object sender, RoutedEventArgs e)
        {
            var clickedButton = (Primitives.ToggleButton)sender;
            var textAlignmentButtonGroup = new[] { LeftButton, CenterButton, RightButton, JustifyButton };

            // Passing true keeps a clicked alignment checked when it is clicked again, so one
            // alignment stays selected.
            SetButtonGroupSelection(clickedButton, selectedAlignmentButton, textAlignmentButtonGroup, true);
            selectedAlignmentButton = clickedButton;
        }

        private void OnFontFamilyComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == FontFamilyCombo.SelectedItem)
                return;

            var fontFamily = FontFamilyCombo.SelectedItem.ToString();
            var textRange = new TextRange(TextBox.Selection.Start, TextBox.Selection.End);
            textRange.ApplyPropertyValue(TextElement.FontFamilyProperty, fontFamily);
        }

        private void OnFontSizeComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == FontSizeCombo.SelectedItem)
                return;

            // SetToolbar writes the selection's font size text into the combo; for mixed sizes WPF
            // returns DependencyProperty.UnsetValue, whose text is this, so the combo is cleared
            // instead of parsing it.
            if (FontSizeCombo.SelectedItem.ToString() == "{DependencyProperty.UnsetValue}")
            {
                FontSizeCombo.SelectedItem = null;
                return;
            }

            // Invariant culture keeps '.' as the decimal point, so '10.5' parses to 10.5 whatever
            // the system locale.
            var fontSize = Convert.ToDouble(FontSizeCombo.SelectedItem.ToString(), CultureInfo.InvariantCulture) * 1.0;
            var textRange = new TextRange(TextBox.Selection.Start, TextBox.Selection.End);
            textRange.ApplyPropertyValue(TextElement.FontSizeProperty, fontSize);
        }

        private void OnListButtonClick(object sender, RoutedEventArgs e)
        {
            var clickedButton = (Primitives.ToggleButton)sender;
            var listButtonGroup = new[] { BulletsButton, NumberingButton };

            // Passing false lets a second click on the checked list button leave it unchecked, so
            // no list style may be selected.
            SetButtonGroupSelection(clickedButton, selectedListButton, listButtonGroup, false);
            selectedListButton = clickedButton;
        }

        private void OnSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            // A cleared picker has no colour and changes nothing.
            if (!ForegroundColorPicker.SelectedColor.HasValue)
                return;

            var textRange = new TextRange(TextBox.Selection.Start, TextBox.Selection.End);
            textRange.ApplyPropertyValue(TextElement.ForegroundProperty,
                new SolidColorBrush(ForegroundColorPicker.SelectedColor.Value));
        }

        private void OnTextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Keeps the toolbar in step with the formatting of the new selection.
            SetToolbar();
            if (CanEditFormat)
                SelectionStylePanel.IsEnabled = !TextBox.Selection.IsEmpty;
        }
        
        private void OnToolbarVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the toolbar becomes visible, its controls are reset to neutral and the static
            // group selections are forgotten, so the next alignment or list click is treated as a
            // fresh choice.
            if ((bool)e.NewValue)
            {
                SelectionStylePanel.IsEnabled = false;
                FontFamilyCombo.SelectedItem = null;
                FontSizeCombo.SelectedItem = null;
                BoldButton.IsChecked = false;
                ItalicButton.IsChecked = false;
                UnderlineButton.IsChecked = false;
                ForegroundColorPicker.SelectedColor = Colors.White;
                LeftButton.IsChecked = false;
                CenterButton.IsChecked = false;
                RightButton.IsChecked = false;
                BulletsButton.IsChecked = false;
                NumberingButton.IsChecked = false;
                selectedAlignmentButton = null;
                selectedListButton = null;
            }
        }

        private void FootnoteBindableRichTextbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetTextPadding();
        }

        private void FootnoteBindableRichTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            // Unloaded gave TextBox an empty document, so the bound document is hosted again here.
            var document = DocumentContent;
            if (document != null && TextBox.Document != document)
            {
                // Same detach step as in OnDocumentChanged, needed if another RichTextBox took the
                // document while this one was unloaded.
                if (document.Parent is RichTextBox)
                    ((RichTextBox)document.Parent).Document = new FlowDocument();
                TextBox.Document = document;
            }
            SetTextPadding();
        }

        private void FootnoteBindableRichTextbox_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releases the bound document so another RichTextBox can host it while this control is
            // out of the tree; Loaded puts it back.
            this.TextBox.Document = new FlowDocument();
        }

        private void Initialize()
        {
            try
            {
                // Fonts are sorted by Source; if reading system fonts throws, the error is logged
                // and the combo stays empty.
                FontFamilyCombo.ItemsSource = Fonts.SystemFontFamilies.OrderBy(x => x.Source);
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("FootnoteBindableRichTextbox, Initialize, InnerException: {0}", ex.InnerException);
                App.logger.ErrorFormat("FootnoteBindableRichTextbox, Initialize, Message: {0}", ex.Message);
                App.logger.ErrorFormat("FootnoteBindableRichTextbox, Initialize, StackTrace: {0}", ex.StackTrace);
            }

            // Builds the size list: step 1 from 3 to 20, with a .5 value added after each of 6
            // through 13 (6, 6.5 ... 13, 13.5), then step 2 up to 40, step 4 up to 80 and step 8
            // up to 144. The step changes only after 20, 40 and 80 are added, so those sizes
            // appear, and the loop ends at 152.
            var count = 1;

            for (var i = 3; i < 145; i += count)
            {
                FontSizeCombo.Items.Add(i.ToString());
                if (i > 5 && i < 14)
                    FontSizeCombo.Items.Add(i + ".5");
                else if (i == 80)
                    count = 8;
                else if (i == 40)
                    count = 4;
                else if (i == 20)
                    count = 2;
            }
        }

        /// <summary>
        /// ToggleButton flips IsChecked before raising Click, so clickedButton already shows its
        /// toggled state here. Clicking the current button either checks it again or leaves it off;
        /// any other click unchecks the whole group and checks only the clicked one.
        /// </summary>
        private void SetButtonGroupSelection(Primitives.ToggleButton clickedButton, Primitives.ToggleButton currentSelectedButton, System.Collections.Generic.IEnumerable<Primitives.ToggleButton> buttonGroup, bool ignoreClickWhenSelected)
        {
            if (clickedButton == currentSelectedButton)
            {
                if (ignoreClickWhenSelected)
                    clickedButton.IsChecked = true;

                return;
            }

            foreach (var button in buttonGroup)
                button.IsChecked = false;

            clickedButton.IsChecked = true;
        }

        private void SetToolbar()
        {
            // Reads the selection's formatting back into the toolbar; mixed values come back as
            // DependencyProperty.UnsetValue and then match no button.
            var textRange = new TextRange(TextBox.Selection.Start, TextBox.Selection.End);
            
            var fontFamily = textRange.GetPropertyValue(TextElement.FontFamilyProperty);
            FontFamilyCombo.SelectedItem = fontFamily;
            
            var fontSize = textRange.GetPropertyValue(TextElement.FontSizeProperty);
            FontSizeCombo.Text = fontSize.ToString();

            // Weight, style, underline and colour are read only when the selection contains text;
            // alignment is read even for a bare caret.
            if (!string.IsNullOrEmpty(textRange.Text))
            {
                BoldButton.IsChecked = textRange.GetPropertyValue(TextElement.FontWeightProperty).Equals(FontWeights.Bold);
                ItalicButton.IsChecked = textRange.GetPropertyValue(TextElement.FontStyleProperty).Equals(FontStyles.Italic);
                UnderlineButton.IsChecked = textRange.GetPropertyValue(Inline.TextDecorationsProperty).Equals(TextDecorations.Underline);

                // Only a solid brush can be shown in the picker; any other brush leaves the last
                // colour.
                if (textRange.GetPropertyValue(TextElement.ForegroundProperty) is SolidColorBrush font)
                    ForegroundColorPicker.SelectedColor = font.Color;
            }
            
            LeftButton.IsChecked = textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).Equals(TextAlignment.Left);
            CenterButton.IsChecked = textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).Equals(TextAlignment.Center);
            RightButton.IsChecked = textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).Equals(TextAlignment.Right);
            JustifyButton.IsChecked = textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).Equals(TextAlignment.Justify);

            try
            {
                // With no family matched and an empty document, the first sorted system font is
                // shown as the default; any exception here is swallowed, so a selection change
                // never fails on it.
                if (null == FontFamilyCombo.SelectedItem && new TextRange(TextBox.Document.ContentStart, TextBox.Document.ContentEnd).IsEmpty)
                    FontFamilyCombo.SelectedItem = Fonts.SystemFontFamilies.OrderBy(x => x.Source).FirstOrDefault();
            }
            catch(Exception)
            { }
        }

        private void SetTextPadding()
        {
            var textPadding = TextPadding;
            var padding = 0.0;

            // Zero leaves the current page padding as it is.
            if (textPadding == 0)
                return;

            // Half of the percentage share goes to each side, e.g. TextPadding 10 and ActualWidth
            // 600 give 600 * 0.1 / 2 = 30 left and right; top and bottom stay 0.
            textPadding = textPadding / 100.0;
            padding = this.ActualWidth * textPadding / 2.0;
            var thickness = new Thickness(padding, 0, padding, 0);

            // Padding goes on DocumentContent, so nothing changes while no document is bound.
            if (DocumentContent != null)
                DocumentContent.PagePadding = thickness;
        }
    }
}
