using System;
using System.Windows;
using System.Windows.Data;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// Raises ValueChanged, with the notifier as sender, whenever a dependency property of one
    /// object (PropertySource) changes, without a property changed callback of the object's own.
    /// It holds the object weakly.
    /// </summary>
    public sealed class PropertyChangeNotifier : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(PropertyChangeNotifier), new FrameworkPropertyMetadata(null, OnValueChanged));

        private readonly WeakReference propertySource;

        public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
        {
            this.propertySource = new WeakReference(propertySource);
            var binding = new Binding
            {
                Path = new PropertyPath(property),
                Mode = BindingMode.OneWay,
                Source = propertySource,
            };
            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        public event EventHandler ValueChanged;

        public DependencyObject PropertySource
        {
            get { return propertySource.IsAlive ? propertySource.Target as DependencyObject : null; }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var notifier = (PropertyChangeNotifier)d;
            EventHandler handler = notifier.ValueChanged;
            if (handler != null)
            {
                handler(notifier, EventArgs.Empty);
            }
        }
    }
}
