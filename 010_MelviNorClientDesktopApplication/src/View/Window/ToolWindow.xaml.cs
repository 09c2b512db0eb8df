/*
 * Runs a floating toolbar window whose keys drive the InkModel of the ToolbarViewModel bound to
 * ToolbarCtx, mapping paging keys and Ctrl-zoom keys to its commands. MoveThisWindow reapplies the
 * window's own bounds in device pixels through WinApi.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// ToolWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ToolWindow : System.Windows.Window
    {
        public ToolWindow()
        {
            InitializeComponent();
        }

        #region Private fields

        /// <summary>
        /// Cached after the first successful read; it remains zero until the window's HWND has been
        /// created.
        /// </summary>
        private nint _hwnd = IntPtr.Zero;

        #endregion

        #region Public Methods
        public void MoveThisWindow()
        {
            if (_hwnd == IntPtr.Zero)
            {
                _hwnd = new WindowInteropHelper(this).Handle;
            }
            // Left, Top and the actual size are device-independent units. TransformToDevice turns
            // them into pixels, so Left 100 becomes 150 at a 1.5 scale. Without a presentation
            // source they pass through unscaled.
            Rect sourceRect = new Rect(Left, Top, this.ActualWidth, this.ActualHeight);
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source?.CompositionTarget != null)
            {
                sourceRect.Transform(source.CompositionTarget.TransformToDevice);
            }
            App.logger.InfoFormat("Show Floating Toolbar before move, Window: {0}", sourceRect);
            // A one-pixel-shifted, narrower move without repaint comes first, so the exact move
            // with repaint always changes the bounds.
            WinApi.MoveWindow(_hwnd, (int)(sourceRect.X + 1), (int)sourceRect.Y, (int)(sourceRect.Width - 1), (int)sourceRect.Height, false);
            WinApi.MoveWindow(_hwnd, (int)sourceRect.X, (int)sourceRect.Y, (int)sourceRect.Width, (int)sourceRect.Height, true);
            App.logger.InfoFormat("Show Floating Toolbar after move, Top: {0}, left: {1}", Top, Left);
        }
        #endregion
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
            else if (!e.Handled)
            {
                switch (e.Key)
                {
                    // These keys trigger no command and stay unhandled.
                    case Key.End:
                    case Key.Home:
                    case Key.Up:
                    case Key.Down:
                        // NO OP
                        break;

                    // The direct casts below need ToolbarCtx.DataContext to be a ToolbarViewModel.
                    // Left and PageUp go back a page; Enter, Space, PageDown and Right go forward.
                    case Key.PageUp:
                    case Key.Left:
                        ((ToolbarViewModel)ToolbarCtx.DataContext).InkModel.PreviousPageCommand.Execute(null);
                        e.Handled = true;
                        break;

                    case Key.Enter:
                    case Key.Space:
                    case Key.PageDown:
                    case Key.Right:
                        ((ToolbarViewModel)ToolbarCtx.DataContext).InkModel.NextPageCommand.Execute(null);
                        e.Handled = true;
                        break;

                    // Plus and minus zoom by 0.5 only while Ctrl is held; without Ctrl the key
                    // stays unhandled.
                    case Key.OemPlus:
                    case Key.Add:
                        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                        {
                            ((ToolbarViewModel)ToolbarCtx.DataContext).InkModel.ZoomInCommand.Execute(0.5);
                            e.Handled = true;
                        }
                        break;

                    case Key.OemMinus:
                    case Key.Subtract:
                        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                        {
                            ((ToolbarViewModel)ToolbarCtx.DataContext).InkModel.ZoomOutCommand.Execute(0.5);
                            e.Handled = true;
                        }
                        break;
                }
            }
        }
    }
}
