/*
 * Picks the template for library items by returning TileDataTemplate for every item and container,
 * whatever the item is.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Converter
{
    class LibraryDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate { get; set; }
        public DataTemplate TileDataTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returns null when TileDataTemplate was never set, which leaves WPF to fall back to
            // its default lookup.
            return TileDataTemplate;
        }
    }
}
