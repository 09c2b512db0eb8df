/*
 * A TextBox that keeps its content in the shape of a mask through a MaskedTextProvider; the
 * default mask is "0000/00/00" with '_' as the prompt. The provider is built from Mask and the
 * current Text when the control is initialized. After that, typed text, Space, Backspace, Delete
 * and paste are intercepted, applied to the provider and written back through RefreshText, which
 * also places the caret. Text set from outside, for example by a binding, flows back into the
 * provider through a value-changed hook. Loaded and Unloaded attach and detach handlers, and on
 * lost focus a binding validation error restores the last kept text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using log4net;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class TOMaskedTextBox : TextBox
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created in the Initialized handler, so every handler that uses it relies on
        /// initialization having run first.
        /// </summary>
        private MaskedTextProvider Provider;
        private BindingExpression bindingExpression;
        private string oldValue;
        private DependencyPropertyDescriptor textDescriptor;
        private EventHandler textChangedHandler;

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { this.SetValue(MaskProperty, value); }
        }

        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { SetValue(PromptCharProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { this.SetValue(IsEditingProperty, value); }
        }

        public TOMaskedTextBox()
        {
            this.Initialized += TOMaskedTextBox_Initialized;
            this.Loaded += TOMaskedTextBox_Loaded;
            this.Unloaded += TOMaskedTextBox_Unloaded;
            this.PreviewTextInput += MaskedTextBox_PreviewTextInput;
            this.PreviewKeyDown += MaskedTextBox_PreviewKeyDown;
            this.GotFocus += TOMaskedTextBox_GotFocus;
            this.LostFocus += TOMaskedTextBox_LostFocus;
        }

        private void TOMaskedTextBox_Initialized(Object sender, EventArgs e)
        {
            // Mask and PromptChar are read only here, so changing them later does not rebuild the
            // provider.
            Provider = new MaskedTextProvider(this.Mask, CultureInfo.CurrentCulture);

            if (string.IsNullOrEmpty(Text))
            {
                Provider.Set(string.Empty);
            }
            else
            {
                Provider.Set(Text);
            }

            Provider.PromptChar = this.PromptChar;
            // The hook is attached only after this assignment, so showing the prompt characters
            // does not run UpdateText.
            Text = Provider.ToDisplayString();

            //Ensure frontend changes updates backend view model
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(TextBox.TextProperty, typeof(TOMaskedTextBox));

            if (descriptor != null)
            {
                textDescriptor = descriptor;
                // The delegate is stored so the same instance can be removed on Unloaded and
                // re-added on Loaded.
                textChangedHandler = (s, args) => UpdateText();
                descriptor.AddValueChanged(this, textChangedHandler);
            }

            DataObject.AddPastingHandler(this, new DataObjectPastingEventHandler(Pasting));
            // The binding expression is captured once, so a binding assigned later stays unseen by
            // RefreshText and LostFocus.
            bindingExpression = BindingOperations.GetBindingExpression(this, TextProperty);
        }

        private void TOMaskedTextBox_Unloaded(Object sender, RoutedEventArgs e)
        {
            this.Initialized -= TOMaskedTextBox_Initialized;
            this.Unloaded -= TOMaskedTextBox_Unloaded;
            this.PreviewTextInput -= MaskedTextBox_PreviewTextInput;
            this.PreviewKeyDown -= MaskedTextBox_PreviewKeyDown;
            this.GotFocus -= TOMaskedTextBox_GotFocus;
            this.LostFocus -= TOMaskedTextBox_LostFocus;
            if (textDescriptor != null)
            {
                textDescriptor.RemoveValueChanged(this, textChangedHandler);
            }
        }

        private void TOMaskedTextBox_Loaded(Object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription of each handler, whether or
            // not Unloaded ran before this Loaded.
            this.Unloaded -= TOMaskedTextBox_Unloaded;
            this.Unloaded += TOMaskedTextBox_Unloaded;
            this.PreviewTextInput -= MaskedTextBox_PreviewTextInput;
            this.PreviewTextInput += MaskedTextBox_PreviewTextInput;
            this.PreviewKeyDown -= MaskedTextBox_PreviewKeyDown;
            this.PreviewKeyDown += MaskedTextBox_PreviewKeyDown;
            this.GotFocus -= TOMaskedTextBox_GotFocus;
            this.GotFocus += TOMaskedTextBox_GotFocus;
            this.LostFocus -= TOMaskedTextBox_LostFocus;
            this.LostFocus += TOMaskedTextBox_LostFocus;
            if (textDescriptor != null)
            {
                textDescriptor.RemoveValueChanged(this, textChangedHandler);
                textDescriptor.AddValueChanged(this, textChangedHandler);
            }
        }

        void MaskedTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (this.SelectionLength > 0)
            {
                TreatSelectedText();
            }

            // With mask "0000/00/00" and the caret on the '/' at 4, the next edit position is 5. A
            // typed '1' goes in at 5, and the caret ends at 6.
            int position = GetNextCharacterPosition(this.SelectionStart);

            // If Insert is Toggled
            if (Keyboard.IsKeyToggled(Key.Insert) && Provider.Replace(e.Text, position))
            {
                //We should replace, not insert. So testing if overmode is on and position still valid
                position += 1;
            }
            else
            {
                string textToInsert = e.Text;

                for (int i = 0; i < textToInsert.Length; i++)
                {
                    char charToInsert = textToInsert[i];

                    // InsertAt shifts later characters right. A character the mask rejects falls
                    // back to Replace only while a selection still exists, because
                    // TreatSelectedText changes the provider but not the TextBox selection.
                    if (Provider.InsertAt(charToInsert, position))
                        position += 1;
                    else if (this.SelectionLength > 0 && Provider.Replace(charToInsert, position))
                        position += 1;
                }

                this.SelectionLength = 0;
            }

            position = GetNextCharacterPosition(position);
            RefreshText(position);

            // Marking the input handled stops the TextBox from inserting the raw text itself.
            e.Handled = true;
        }

        private void MaskedTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space, Backspace and Delete are handled here, so the TextBox's own editing for them
            // never runs. A Space the mask rejects at that position changes nothing.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                if (TreatSelectedText())
                {
                    RefreshText(this.SelectionStart + 1);
                }
                else
                {
                    int position = GetNextCharacterPosition(this.SelectionStart);
                    if (Provider.InsertAt(" ", position))
                    {
                        RefreshText(position + 1);
                    }
                }
            }

            if (e.Key == Key.Back)
            {
                e.Handled = true;
                if (TreatSelectedText())
                {
                    RefreshText(this.SelectionStart);
                }
                else
                {
                    // The guard at -1 stops Backspace from acting when the caret is already at the
                    // start.
                    int position = this.SelectionStart - 1;
                    if (position > -1 && Provider.RemoveAt(position))
                    {
                        RefreshText(position);
                    }
                }
            }

            if (e.Key == Key.Delete)
            {
                e.Handled = true;
                if (TreatSelectedText())
                {
                    RefreshText(this.SelectionStart);
                }
                else
                {
                    if (Provider.RemoveAt(this.SelectionStart))
                    {
                        RefreshText(this.SelectionStart);
                    }
                }
            }
        }

        private void TOMaskedTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsEditing = false;

            if (bindingExpression != null && bindingExpression.HasValidationError)
            {
                // oldValue is the text kept by RefreshText from before an edit.
                Text = this.oldValue;
            }
        }

        private void TOMaskedTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsEditing = true;
        }

        private void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String pastedText = (String)e.DataObject.GetData(typeof(String));

                TreatSelectedText();
                int positionToPaste = GetNextCharacterPosition(this.SelectionStart);

                // The whole pasted string goes in through one InsertAt at the next edit position,
                // and the caret is set to that start position, not after the pasted text.
                if (Provider.InsertAt(pastedText, positionToPaste))
                {
                    RefreshText(positionToPaste);
                }
            }

            // The paste command is cancelled in every case, so raw clipboard content never reaches
            // the TextBox.
            e.CancelCommand();
        }

        private void UpdateText()
        {
            // This runs on every Text change, including the ones this class makes. The equality
            // check ends the loop once Text already matches the provider's display.
            if (!Provider.ToDisplayString().Equals(Text))
            {
                bool result = Provider.Set(Text);
                // If Set rejects the new text, the text is written back as it is instead of being
                // masked.
                SetText(result ? Provider.ToDisplayString() : Text);
            }
        }

        private Boolean TreatSelectedText()
        {
            // The end index is inclusive, so a selection starting at 2 with length 3 removes
            // positions 2 to 4. No selection returns false.
            return SelectionLength > 0 && Provider.RemoveAt(SelectionStart, SelectionStart + SelectionLength-1) ? true : false;
        }

        private void RefreshText(int position)
        {
            // The previous text is kept only while the provider is not yet full and the binding
            // reports no validation error; this is the value LostFocus restores.
            if ((!Provider.MaskFull) && (bindingExpression == null || !bindingExpression.HasValidationError))
            {
                this.oldValue = this.Text;
            }
            SetText(Provider.ToDisplayString());
            this.SelectionStart = position;
        }

        private void SetText(string text)
        {
            // Empty or whitespace-only text is stored as null rather than as the string.
            this.Text = string.IsNullOrWhiteSpace(text) ? null : text;
        }
        
        private int GetNextCharacterPosition(int startPosition, bool goForward = true)
        {
            var position = Provider.FindEditPositionFrom(startPosition, goForward);
            // FindEditPositionFrom returns -1 when no editable position exists from the start
            // onward, so the start position itself is kept.
            if (position == -1) return startPosition;
            return position;
        }

        /// <summary>
        /// '0' means a required digit, so the default takes eight digits separated by literal
        /// slashes.
        /// </summary>
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(TOMaskedTextBox), new PropertyMetadata("0000/00/00"));

        public static readonly DependencyProperty PromptCharProperty =
            DependencyProperty.Register("PromptChar", typeof(char), typeof(TOMaskedTextBox), new PropertyMetadata('_'));

        public static readonly DependencyProperty  IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(TOMaskedTextBox), new PropertyMetadata(false));
    }
}
