/*
 * Chooses between a plain text box template and a TOOTTextBox template. The choice depends on the
 * runtime type of the TextBox held by a NoteTextItem. Null items and items of other types get the
 * plain template.
 */
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model.Data; //NoteTextItem
using MelviNor.Client.Desktop.Application.View.Controls; //TOOTTextBox

namespace MelviNor.Client.Desktop.Application.Converter
{
    class NoteItemTextBoxTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextBoxTemplate { get; set; }
        public DataTemplate TOOTTextBoxTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            NoteTextItem nodeItem = item as NoteTextItem;
            if (nodeItem == null)
                return TextBoxTemplate;
            else
            {
                // `is` also matches subclasses of TOOTTextBox, and gives false when TextBox is
                // null.
                if (nodeItem.TextBox is TOOTTextBox)
                    return TOOTTextBoxTemplate;
                else
                    return TextBoxTemplate;
            }
        }
    }
}
