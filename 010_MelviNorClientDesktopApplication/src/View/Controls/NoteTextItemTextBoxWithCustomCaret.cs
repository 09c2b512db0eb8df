/*
 * Draws a custom caret for a text box that comes from the control template. A border, one unit
 * wide, lies on a canvas and moves to the text box's caret position whenever the selection or the
 * size changes. It is shown only while the text box has focus. All wiring happens in
 * OnApplyTemplate, which expects a template targeting this type with PART_Canvas, PART_TextBox and
 * PART_BorderCaret.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class NoteTextItemTextBoxWithCustomCaret : UserControl
    {
        #region Fields
        private Canvas canvas;
        private Border borderCaret;
        #endregion

        /// <summary>
        /// Initializes static members of the <see cref="NoteTextItemTextBoxWithCustomCaret"/> class.
        /// </summary>
        static NoteTextItemTextBoxWithCustomCaret()
        {
            // Registered through RegisterAttached under the name TextBox with no metadata, so the
            // default is null. The TextBox wrapper below reads and writes it on this instance.
            TextBoxProperty =
               DependencyProperty.RegisterAttached
               ("TextBox",
               typeof(TextBox),
               typeof(NoteTextItemTextBoxWithCustomCaret));
            // Points the default style key at this type so WPF looks up the template, with its
            // PART_ elements, by this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NoteTextItemTextBoxWithCustomCaret),
                new FrameworkPropertyMetadata(
                    typeof(NoteTextItemTextBoxWithCustomCaret)));
        }

        public TextBox TextBox
        {
            get { return (TextBox)GetValue(TextBoxProperty); }
            // SetCurrentValue changes the value without removing a binding or a markup-set value
            // on the property.
            set { SetCurrentValue(TextBoxProperty, value); }
        }

        private static readonly DependencyProperty TextBoxProperty;

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes 
        /// (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI element displays in an 
        /// application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // For a template aimed at any other type, nothing is looked up or wired, and the
            // fields stay null.
            if (this.Template.TargetType == typeof(NoteTextItemTextBoxWithCustomCaret))
            {
                this.canvas =
                    this.Template.FindName("PART_Canvas", this) as Canvas;
                this.TextBox =
                    this.Template.FindName("PART_TextBox", this) as TextBox;

                this.borderCaret =
                    this.Template.FindName("PART_BorderCaret", this) as Border;

                // The caret's width of 1 is also used by the right-edge clamp below, so the
                // clamped caret ends exactly at the text box edge.
                this.borderCaret.Width = 1;
                // Hidden until the text box raises GotFocus.
                this.borderCaret.Visibility = Visibility.Collapsed;

                this.TextBox.SelectionChanged +=
                    (s, o) =>
                    {
                        // Rectangle of the character edge at the caret index, in the text box's
                        // coordinates; its X and Y become the caret's canvas position.
                        Rect rect = this.TextBox.GetRectFromCharacterIndex(this.TextBox.CaretIndex);
                        // Inside the width the caret sits at rect.X. Past the edge it is clamped:
                        // with ActualWidth 200 and rect.Right 230, Left becomes 200 - 1 = 199.
                        // When Right equals the width exactly, Left keeps its old value.
                        if (!double.IsInfinity(rect.X) && rect.Right < this.TextBox.ActualWidth)
                        {
                            Canvas.SetLeft(this.borderCaret, rect.X);
                        }
                        else if (rect.Right > this.TextBox.ActualWidth)
                        {
                            Canvas.SetLeft(this.borderCaret, this.TextBox.ActualWidth - this.borderCaret.Width);
                        }

                        // An infinite Y leaves the previous top in place.
                        if (!double.IsInfinity(rect.Y))
                        {
                            Canvas.SetTop(this.borderCaret, rect.Y);
                        }
                    };

                this.TextBox.SizeChanged +=
                    (s, o) =>
                    {
                        // The canvas takes the text box's set Width and Height, not ActualWidth,
                        // so an auto-sized text box passes NaN (auto) through.
                        this.canvas.Width = TextBox.Width;
                        this.canvas.Height = TextBox.Height;
                        // Repeats the selection handler's placement, because a resize can reflow
                        // text and move the caret without any selection change.
                        Rect rect = this.TextBox.GetRectFromCharacterIndex(this.TextBox.CaretIndex);
                        if (!double.IsInfinity(rect.X) && rect.Right < this.TextBox.ActualWidth)
                        {
                            Canvas.SetLeft(this.borderCaret, rect.X);
                        }
                        else if (rect.Right > this.TextBox.ActualWidth)
                        {
                            Canvas.SetLeft(this.borderCaret, this.TextBox.ActualWidth - this.borderCaret.Width);
                        }

                        if (!double.IsInfinity(rect.Y))
                        {
                            Canvas.SetTop(this.borderCaret, rect.Y);
                        }
                    };

                // Visibility follows focus only; the position is kept up to date even while the
                // caret is hidden.
                this.TextBox.LostFocus +=
                    (s, o) =>
                    {
                        this.borderCaret.Visibility = Visibility.Collapsed;
                    };
                this.TextBox.GotFocus +=
                    (s, o) =>
                    {
                        this.borderCaret.Visibility = Visibility.Visible;
                    };
            }
        }

    }
}
