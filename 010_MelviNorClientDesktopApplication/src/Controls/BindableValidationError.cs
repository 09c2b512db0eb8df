/*
 * Exposes an element's Validation.HasError as an attached bool, MVVMHasError, that binds two-way
 * by default so a view model can observe it. While MVVMHasError is bound, its coerce callback
 * creates a PropertyChangeNotifier over the element's HasError, stores it in a private attached
 * property and hooks OnHasErrorChanged. That handler copies HasError into MVVMHasError and so,
 * through the binding, to the source. Once the binding is gone, the next coercion unhooks the
 * handler and clears the notifier.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.Controls
{
    class BindableValidationError
    {
        public static readonly DependencyProperty MVVMHasErrorProperty =
            DependencyProperty.RegisterAttached(
                "MVVMHasError", typeof(bool), typeof(BindableValidationError),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    null,
                    CoerceMVVMHasError));
        public static bool GetMVVMHasError(DependencyObject d)
        {
            return (bool)d.GetValue(MVVMHasErrorProperty);
        }
        public static void SetMVVMHasError(DependencyObject d, bool value)
        {
            d.SetValue(MVVMHasErrorProperty, value);
        }
        /// <summary>
        /// Builds the notifier once per element. While one is stored, the base value passes through
        /// unchanged; only when it is created is the result replaced with the current HasError, so
        /// the source gets the real state at once.
        /// </summary>
        private static object CoerceMVVMHasError(
        DependencyObject d, object baseValue)
        {
            bool result = (bool)baseValue;
            if (BindingOperations.IsDataBound(d, MVVMHasErrorProperty))
            {
                var notifier = GetPropertyChangeNotifier(d);

                if (notifier == null)
                {
                    notifier = new PropertyChangeNotifier(d,
                        Validation.HasErrorProperty);
                    notifier.ValueChanged += OnHasErrorChanged;
                    SetPropertyChangeNotifier(d, notifier);

                    result = Validation.GetHasError(d);
                }
            }
            else
            {
                var notifier = GetPropertyChangeNotifier(d);

                if (notifier != null)
                {
                    notifier.ValueChanged -=
                        OnHasErrorChanged;

                    SetPropertyChangeNotifier(d, null);
                }

            }
            return result;
        }

        /// <summary>
        /// Keeps one notifier per element so coercion can tell whether it is already wired and can
        /// detach the handler later.
        /// </summary>
        private static readonly DependencyProperty PropertyChangeNotifierProperty =
            DependencyProperty.RegisterAttached(
                "PropertyChangeNotifier",
                typeof(PropertyChangeNotifier),
                typeof(BindableValidationError));

        private static PropertyChangeNotifier GetPropertyChangeNotifier(
            DependencyObject d)
        {
            return (PropertyChangeNotifier)d.GetValue(
                PropertyChangeNotifierProperty);
        }
        private static void OnHasErrorChanged(object sender, EventArgs e)
        {
            PropertyChangeNotifier notifier = sender as PropertyChangeNotifier;
            if (notifier != null)
            {
                // Setting MVVMHasError re-runs CoerceMVVMHasError; because a notifier is already
                // stored, the copied HasError is returned unchanged.
                DependencyObject targetObject = notifier.PropertySource;
                if(targetObject != null)
                    targetObject.SetValue(MVVMHasErrorProperty, targetObject.GetValue(Validation.HasErrorProperty));
            }
        }
        private static void SetPropertyChangeNotifier(
            DependencyObject d, PropertyChangeNotifier value)
        {
            d.SetValue(PropertyChangeNotifierProperty, value);
        }
    }
}
