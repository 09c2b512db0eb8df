/*
 * Defines attached bool properties that add input and scroll behaviour to controls by hooking
 * their events when a property is set to true. A ScrollViewer is moved back to its top-left corner
 * whenever it is shown. A TextBox, ComboBox or Button takes focus when it becomes visible, enabled
 * or loaded. Pressing Enter in a Control moves focus onward, and a UserControl focuses its first
 * focusable descendant on load. Each callback acts only on the change to true and only for
 * matching element types. Setting a property to false attaches nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.Controls
{
    public class AttachedProperties : FrameworkElement
    {
        /// <summary>
        /// Has no change callback, so it only stores a flag for bindings or other code to read.
        /// </summary>
        public static readonly DependencyProperty IsSwipedProperty =
           DependencyProperty.RegisterAttached("IsSwiped", typeof(bool), typeof(AttachedProperties), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

        public static bool GetIsSwiped(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsSwipedProperty);
        }
        public static void SetIsSwiped(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsSwipedProperty, value);
        }

        public static readonly DependencyProperty IsResetScrollProperty =
          DependencyProperty.RegisterAttached("IsResetScroll", typeof(bool), typeof(AttachedProperties), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnSourceChanged));

        public static bool GetIsResetScroll(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsResetScrollProperty);
        }
        public static void SetIsResetScroll(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsResetScrollProperty, value);
        }
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // Only ScrollViewer targets react. On any other element the value is stored but has no
            // effect.
            if (!(d is ScrollViewer target))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                // Fires when the viewer is hidden as well as when it is shown, so the check inside
                // limits the reset to becoming visible and enabled.
                target.IsVisibleChanged += (s, e1) =>
                {
                    if (target.IsVisible && target.IsEnabled)
                    {
                        // Resetting both offsets means a view that is shown again starts at its
                        // origin, not where it was last scrolled.
                        target.ScrollToTop();
                        target.ScrollToLeftEnd();
                    }
                };
            }
        }





        public static readonly DependencyProperty IsSetFocusProperty =
          DependencyProperty.RegisterAttached("IsSetFocus", typeof(bool), typeof(AttachedProperties), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnIsSetFocusPropertyChanged));

        public static bool GetIsSetFocus(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsSetFocusProperty);
        }
        public static void SetIsSetFocus(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsSetFocusProperty, value);
        }
        private static void OnIsSetFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only these three control types are handled. Any other target returns without hooking
            // events.
            if (!(d is TextBox) && !(d is ComboBox) && !(d is Button))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                if (d is TextBox)
                {
                    var txt = d as TextBox;
                    // Focuses on a visibility change only if the box is also enabled.
                    txt.IsVisibleChanged += (s, e1) =>
                    {
                        if (txt.IsVisible && txt.IsEnabled)
                        {
                            txt.Focus();
                        }
                    };
                    // Also watches IsEnabled, because a box can become visible while disabled and
                    // only be enabled later. Focus is taken only when both conditions hold.
                    txt.IsEnabledChanged += (s, e2) =>
                    {
                        if (txt.IsVisible && txt.IsEnabled)
                        {
                            txt.Focus();
                        }
                    };
                }
                else if (d is ComboBox)
                {
                    var combo = d as ComboBox;
                    // setting focus to combo will show dropdown of combobox; 
                    //so used loader to focus the combobox
                    combo.Loaded += (s, e3) =>
                     {
                         combo.Focus(); // with this setting focus to the Combobox
                     };

                }
                else if (d is Button)
                {
                    var btn = d as Button;
                    // Unlike the TextBox case, a Button reacts only to visibility changes. A
                    // button that is enabled after it is shown does not take focus.
                    btn.IsVisibleChanged += (s, e1) =>
                    {
                        if (btn.IsVisible && btn.IsEnabled)
                        {
                            btn.Focus();
                        }
                    };
                }
            }
        }

        public static readonly DependencyProperty IsEnterKeyActAsTabProperty =
          DependencyProperty.RegisterAttached("IsEnterKeyActAsTab", typeof(bool), typeof(AttachedProperties), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnIsEnterKeyActAsTabPropertyChanged));

        public static bool GetIsEnterKeyActAsTab(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsEnterKeyActAsTabProperty);
        }
        public static void SetIsEnterKeyActAsTab(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsEnterKeyActAsTabProperty, value);
        }
        private static void OnIsEnterKeyActAsTabPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Works for any Control, because it relies only on KeyDown and MoveFocus.
            if (!(d is Control uc))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                uc.KeyDown += (s, e2) =>
                {
                    // In WPF, Key.Return and Key.Enter are the same enum value, so this covers the
                    // Enter key.
                    if (e2.Key == Key.Return)
                    {
                        var arg2 = new TraversalRequest(FocusNavigationDirection.Next)
                        {
                            Wrapped = true
                        };
                        // Execute the focus change operation and check the result  
                        if (uc.MoveFocus(arg2))
                        {
                            // Only after focus actually moved, and only while SoftKeyboardHelper
                            // reports IsOpening, is Open called again.
                            if (SoftKeyboardHelper.IsOpening)
                            {
                                // BeginInvoke queues Open on the dispatcher, so it runs after the
                                // current KeyDown handling and focus change have finished.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    SoftKeyboardHelper.Open();
                                }));
                            }
                        }
                    }
                };
            }
        }


        public static readonly DependencyProperty IsAutoSetFocusProperty =
          DependencyProperty.RegisterAttached("IsAutoSetFocus", typeof(bool), typeof(AttachedProperties), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnIsAutoSetFocusPropertyChanged));

        public static bool GetIsAutoSetFocus(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsAutoSetFocusProperty);
        }
        public static void SetIsAutoSetFocus(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsAutoSetFocusProperty, value);
        }
        private static void OnIsAutoSetFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only UserControl targets are handled. Other elements are ignored.
            if (!(d is UserControl))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                var uiElement = d as UserControl;
                // The search waits for Loaded so the control's visual tree exists when the first
                // focusable child is looked for.
                uiElement.Loaded += (s, e2) =>
                {
                    var firstChild = FindFirstFocusableVisualChild<UIElement>(uiElement);
                    if (firstChild != null)
                    {
                        firstChild.Focus();
                    }
                };
            }
        }
        /// <summary>
        /// Searches depth-first in child-index order. Each child is tested before its own
        /// descendants, and the first UIElement whose Focusable is true is returned. Visibility and
        /// enabled state are not checked. For example, in a Border containing a StackPanel with a
        /// Label and then a TextBox, the Label is skipped because Label is not focusable by
        /// default, and the TextBox is returned.
        /// </summary>
        private static T FindFirstFocusableVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is UIElement element && element.Focusable)
                {
                    return child as T;
                }

                T descendent = FindFirstFocusableVisualChild<T>(child);
                if (descendent != null)
                {
                    return descendent;
                }
            }
            // Null means no focusable element exists under the parent, for instance when the tree
            // is empty. The caller then skips the focus call.
            return null;
        }
    }
}
