/*
 * Shows the app-share start panel and closes it when the user clicks anywhere outside it, except
 * on the button named AppShareToggleButton. Each time the control loads, it hooks the host
 * window's PreviewMouseDown, and each press is passed to ForwardedPreviewMouseDown. That method
 * hit-tests the main window through CheckHitTestResult, which sets a shared flag if that toggle
 * button was pressed. The panel's close command runs only when the flag is still unset. Image
 * sources are cleared when the control is hidden or unloaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.View
{
    public partial class AppShareStartView : UserControl
    {
        private System.Windows.Window parentWindow;
        /// <summary>
        /// Tri-state flag shared with CheckHitTestResult: it is reset to null before each hit test
        /// and is only ever set to true, by the callback, when the app-share toggle button is hit.
        /// </summary>
        private bool? isAppShareToggleButtonHit = null;

        public AppShareStartView()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(AppShareStartView_Unloaded);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AppShareStartView_IsVisibleChanged);
            this.Loaded += new RoutedEventHandler(AppShareStartView_Loaded);
        }

        private void AppShareStartView_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow gives null when the control is not inside a window, and then no mouse
            // forwarding is set up.
            parentWindow = System.Windows.Window.GetWindow(this);
            if (parentWindow != null)
            {
                // Removing before adding keeps one subscription if Loaded fires again. Removing a
                // delegate that was never added does nothing.
                parentWindow.PreviewMouseDown -= new MouseButtonEventHandler(ParentWindow_PreviewMouseDown);
                parentWindow.PreviewMouseDown += new MouseButtonEventHandler(ParentWindow_PreviewMouseDown);
            }
        }

        private void ParentWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ForwardedPreviewMouseDown(e);
        }

        private void AppShareStartView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The control's own Visibility can stay Visible while a hidden parent makes it
            // invisible, so the parent's IsVisible is checked too before keeping images.
            if (this.Visibility.Equals(Visibility.Visible))
            {
                if ((this.Parent is UIElement) && (!((UIElement)this.Parent).IsVisible))
                    DisposeImages();
                return;
            }
            DisposeImages();
        }

        private void AppShareStartView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow != null)
            {
                parentWindow.PreviewMouseDown -= new MouseButtonEventHandler(ParentWindow_PreviewMouseDown);
                parentWindow = null;
            }

            // Loaded stays subscribed, so a later reload attaches to the window again.
            this.Unloaded -= new RoutedEventHandler(AppShareStartView_Unloaded);
            this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(AppShareStartView_IsVisibleChanged);
            if ((this.Parent != null) && this.Parent is Grid)
                ((Grid)this.Parent).IsVisibleChanged -= new DependencyPropertyChangedEventHandler(AppShareStartView_IsVisibleChanged);
            DisposeImages();
        }

        /*
         * dispose all images in this view when visibility is false
         */
        private void DisposeImages()
        {
            // The list is copied first so that changing Source does not alter the visual tree walk
            // while it runs. A null Source drops the reference to the bitmap, and UpdateLayout
            // applies the change at once.
            foreach (var image in ViewHelper.FindVisualChildren<Image>(this).ToList())
            {
                image.Source = null;
                image.UpdateLayout();
            }
        }

        /*
        * this method will forward the mouse event to this parent window that will present this user control
        * when this control is invisible, no need to do any forward
        */
        public void ForwardedPreviewMouseDown(MouseButtonEventArgs args)
        {
            if (!this.Visibility.Equals(Visibility.Visible)) { return; }

            // InputHitTest returns null when the press is not on any hit-testable part of this
            // control, so presses inside the panel never close it.
            if (this.InputHitTest(args.GetPosition(this)) == null)
            {
                isAppShareToggleButtonHit = null;
                Point hitTestPoint = args.GetPosition(App.Current.MainWindow);
                VisualTreeHelper.HitTest(App.Current.MainWindow, null, CheckHitTestResult, new PointHitTestParameters(hitTestPoint));
                // For example, pressing the toggle button sets the flag to true, and the panel is
                // left for the toggle to handle. Pressing any other spot leaves the flag null and
                // runs the close command.
                if (isAppShareToggleButtonHit == null)
                {
                    AppSharePanelCloseButton.Command
                        .Execute(null);
                }
            }
        }

        /// <summary>
        /// Hit-test callback, called from the topmost visual downward. It stops at the first visual
        /// whose templated parent is exactly a ToggleButton (subclasses do not match), and sets the
        /// flag only if that button has the expected name. Any other ToggleButton on top therefore
        /// ends the test without setting the flag.
        /// </summary>
        public HitTestResultBehavior CheckHitTestResult(HitTestResult result)
        {
            var fe = result.VisualHit as FrameworkElement;
            if ((fe != null) && (fe.TemplatedParent != null) && (fe.TemplatedParent.GetType() == typeof(ToggleButton)))
            {
                if (((ToggleButton)fe.TemplatedParent).Name.Equals("AppShareToggleButton"))
                    isAppShareToggleButtonHit = true;
                return HitTestResultBehavior.Stop;
            }
            return HitTestResultBehavior.Continue;
        }
    }
}
