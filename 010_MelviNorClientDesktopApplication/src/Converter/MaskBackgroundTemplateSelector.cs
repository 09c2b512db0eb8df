/*
 * Picks the image template for a MaskBackgroundViewModel whose ImgPath is not null or empty. Every
 * other item, including null and items of other types, gets the border template.
 */
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Converter
{
    class MaskBackgroundTemplateSelector: DataTemplateSelector
    {
        public DataTemplate MaskBorderTemplate { get; set; }
        public DataTemplate MaskImageTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var maskViewModel = item as MaskBackgroundViewModel;
            // The as-cast yields null for items of other types, so they take the border template
            // instead of throwing.
            if(maskViewModel == null) return MaskBorderTemplate;

            // A path of only spaces passes this check and selects the image template.
            if(!String.IsNullOrEmpty(maskViewModel.ImgPath))
            {
                return MaskImageTemplate;
            }
            else
            {
                return MaskBorderTemplate;
            }
        }
    }
}
