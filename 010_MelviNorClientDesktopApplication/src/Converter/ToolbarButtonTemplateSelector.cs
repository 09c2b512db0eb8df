using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel.Button;

namespace MelviNor.Client.Desktop.Application.Converter
{
    /// <summary>
    /// This class is to select data template for toolbar buttons
    /// </summary>
    class ToolbarButtonTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The button template
        /// </summary>
        public DataTemplate ButtonTemplate { get; set; }
        /// <summary>
        /// The repeat button template
        /// </summary>
        public DataTemplate RepeatButtonTemplate { get; set; }
        /// <summary>
        /// FreezePaneButton Template
        /// </summary>
        public DataTemplate FreezePaneButtonTemplate { get; set; }
        /// <summary>
        /// This function to return data template.
        /// 
        /// Case ZoomIn, ZoomOut. The implement with RepeatButton.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Zoom buttons use the repeat template so holding the button keeps zooming.
            if (item is StatelessButtonViewModel)
            {
                StatelessButtonViewModel btn = (StatelessButtonViewModel)item;
                // Matching is by display name against the resource strings, so Name must come from
                // the same resources.
                if (!string.IsNullOrEmpty(btn.Name) && (btn.Name == Strings.ToolTip_ZoomOut || btn.Name == Strings.TooTip_ZoomIn))
                {
                    return RepeatButtonTemplate;
                }
            }
            else if (item is RadioButtonViewModel)
            {
                RadioButtonViewModel btn = (RadioButtonViewModel)item;
                if(btn != null)
                {
                    // Name must not be null here, or Equals throws.
                    if(btn.Name.Equals(Strings.ButtonContent_FreezePane))
                    {
                        return FreezePaneButtonTemplate;
                    }
                }
            }
            // Every other item, including null or an unknown view model type, gets the plain
            // button template.
            return ButtonTemplate;
        }
    }
}
