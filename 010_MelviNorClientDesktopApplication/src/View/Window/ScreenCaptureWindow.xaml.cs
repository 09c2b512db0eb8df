/*
 * Lets the user drag a rectangle on a canvas and hands it to the ScreenCaptureWindowViewModel
 * through RegionRect. A press sets the anchor, moves grow a normalized rectangle, and the release
 * either resets a tiny selection or calls VM.Close; Escape runs the view model's cancel command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// ScreenCaptureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenCaptureWindow : System.Windows.Window
    {
        public ScreenCaptureWindow()
        {
            InitializeComponent();
        }
        #region Private fields
        /// <summary>
        /// True only between a left press and its release, so mouse moves without a press change
        /// nothing.
        /// </summary>
        private bool isMouseDown;
        private Point startPositionPoint;
        private nint _hwnd = IntPtr.Zero;
        #endregion

        #region Private Property
        /// <summary>
        /// Every handler below needs DataContext to be a ScreenCaptureWindowViewModel; any other
        /// value makes this null.
        /// </summary>
        private ScreenCaptureWindowViewModel VM
        {
            get
            {
                return DataContext as ScreenCaptureWindowViewModel;
            }
        }
        #endregion
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
            Canvas canvas = sender as Canvas;
            startPositionPoint = e.GetPosition(canvas);
            // Starts a zero-size region at the press point; the guide text stays hidden until a
            // release resets the selection.
            VM.RegionRect = new Rect(startPositionPoint.X, startPositionPoint.Y, 0, 0);
            VM.GuideTextVisibility = Visibility.Collapsed;
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                Canvas canvas = sender as Canvas;
                Point mouseMovePoint = e.GetPosition(canvas);
                // Min and Abs keep the size non-negative in any drag direction: start (100,80) and
                // mouse (40,120) give Rect(40,80,60,40).
                VM.RegionRect = new Rect(Math.Min(startPositionPoint.X, mouseMovePoint.X), Math.Min(startPositionPoint.Y, mouseMovePoint.Y),
                    Math.Abs(mouseMovePoint.X - startPositionPoint.X), Math.Abs(mouseMovePoint.Y - startPositionPoint.Y));
            }
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
            // Under 5 units in either dimension, as with a plain click or a 4 by 200 drag, counts
            // as no selection.
            if (VM.RegionRect.Width < 5 || VM.RegionRect.Height < 5)
            {
                // Reset position
                VM.RegionRect = new Rect(0, 0, 0, 0);
                VM.GuideTextVisibility = Visibility.Visible;
                return;
            }
            VM.Close();
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Alt+F4 arrives as Key.System with SystemKey F4 and is marked handled here.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                VM.CancelButtonCommand.Execute(this);
            }

        }
        public void MoveThisWindow(Rect winRect)
        {
            if (_hwnd == IntPtr.Zero)
            {
                // The handle stays zero until the window's HWND exists, so it is fetched lazily.
                _hwnd = new WindowInteropHelper(this).Handle;
            }

            App.logger.InfoFormat("Show Screen Capture Window before move, Window: {0}", winRect);
            // The first move is one pixel right and one pixel narrower without repaint, so the
            // second, exact move with repaint always changes the bounds.
            WinApi.MoveWindow(_hwnd, (int)(winRect.X + 1), (int)winRect.Y, (int)(winRect.Width - 1), (int)winRect.Height, false);
            WinApi.MoveWindow(_hwnd, (int)winRect.X, (int)winRect.Y, (int)winRect.Width, (int)winRect.Height, true);
            App.logger.InfoFormat("Show Screen Capture Window move, Top: {0}, left: {1}, width: {2}, Height: {3}", Top, Left, Width, Height);
        }
    }
}
