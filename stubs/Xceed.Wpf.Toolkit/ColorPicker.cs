// Stand-in for Xceed's WPF toolkit (package not served): a colour picker. It drops down the named
// colours of System.Windows.Media.Colors; choosing one sets SelectedColor, and every change of
// SelectedColor raises SelectedColorChanged.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Picks one colour from a drop-down list; null means no colour is chosen.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        /// <summary>
        /// The list offers only the named colours of System.Windows.Media.Colors, with entries of
        /// equal value such as Aqua and Cyan kept once; Xceed's picker is not a ComboBox and also
        /// has its own standard and recent colour lists and an advanced colour canvas.
        /// </summary>
        public ColorPicker()
        {
            ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => (Color)p.GetValue(null)).Distinct().ToList();
            ItemTemplate = new DataTemplate(typeof(Color))
            {
                VisualTree = SwatchFactory()
            };
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is Color color)
                SelectedColor = color;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            var newColor = (Color?)e.NewValue;
            // The list follows the property, so a colour set from code shows as chosen too.
            picker.SelectedItem = newColor.HasValue && picker.Items.Contains(newColor.Value) ? (object)newColor.Value : null;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, newColor, SelectedColorChangedEvent));
        }

        /// <summary>
        /// One list entry: a square filled with the colour.
        /// </summary>
        private static FrameworkElementFactory SwatchFactory()
        {
            var swatch = new FrameworkElementFactory(typeof(Rectangle));
            swatch.SetValue(FrameworkElement.WidthProperty, 16d);
            swatch.SetValue(FrameworkElement.HeightProperty, 16d);
            swatch.SetValue(Shape.StrokeProperty, Brushes.Gray);
            swatch.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding { Converter = new ColorToBrushConverter() });
            return swatch;
        }

        private class ColorToBrushConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is Color color ? new SolidColorBrush(color) : null;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
