/*
 * Holds bindable window settings for the main window, together with a small message type for
 * big-pad input. WindowStateModel takes its initial style, state, resize mode, topmost flag and
 * cursor from LocalConfig. Every property setter raises PropertyChanged so bound views follow.
 * ToggleFullScreen switches between a borderless maximized window and the earlier bordered state,
 * remembering the state to restore, and does nothing when the configuration forces full-screen
 * mode.
 */
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Carries a big-pad input type and an optional eraser size; the size is null when the
    /// constructor is not given one.
    /// </summary>
    public class BigPadInputMessage
    {
        public BigPadInputType BigPadInputType { get; private set; }

        public Size? EraserSize { get; private set; }

        public BigPadInputMessage(BigPadInputType bigPadInputType, Size? eraserSize = null)
        {
            this.BigPadInputType = bigPadInputType;
            this.EraserSize = eraserSize;
        }
    }

    /// <summary>
    /// ウィンドウの状態のモデルです
    /// </summary>
    public class WindowStateModel : ModelBase
    {
        /// <summary>
        /// ウィンドウスタイルのバインディング先です
        /// </summary>
        public System.Windows.WindowStyle CurrentWindowStyle
        {
            get => currentWindowStyle;
            // The setters assign and notify without comparing old and new values, so assigning the
            // same value still raises PropertyChanged.
            set
            {
                this.currentWindowStyle = value;
                this.OnPropertyChanged(nameof(CurrentWindowStyle));
            }
        }

        /// <summary>
        /// ウィンドウの状態のバインディング先です
        /// </summary>
        public WindowState? CurrentWindowState
        {
            get
            {
                // A null state is filled lazily from the application's main window through the
                // setter, so that read also raises PropertyChanged; this needs
                // Application.Current.MainWindow to exist.
                if (this.currentWindowState == null)
                {
                    this.CurrentWindowState = System.Windows.Application.Current.MainWindow.WindowState;
                }
                return this.currentWindowState;
            }
            set
            {
                this.currentWindowState = value;
                this.OnPropertyChanged(nameof(CurrentWindowState));
            }
        }

        /// <summary>
        /// リサイズモードのバインディング先です
        /// </summary>
        public ResizeMode ResizeMode
        {
            get => resizeMode;
            set
            {
                this.resizeMode = value;
                this.OnPropertyChanged(nameof(ResizeMode));
            }
        }

        /// <summary>
        /// 常に前面に表示するかどうか
        /// </summary>
        public bool IsTopmost
        {
            get => this.isTopmost;
            set
            {
                this.isTopmost = value;
                this.OnPropertyChanged(nameof(IsTopmost));
            }
        }

        /// <summary>
        /// マウスカーソル
        /// </summary>
        public Cursor Cursor
        {
            get => this.cursor;
            set
            {
                this.cursor = value;
                this.OnPropertyChanged(nameof(Cursor));
            }
        }

        private System.Windows.WindowStyle currentWindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
        /// <summary>
        /// Backing store for CurrentWindowState, where null means the state has not been read or
        /// set yet.
        /// </summary>
        private WindowState? currentWindowState { get; set; } = null;
        private ResizeMode resizeMode = ResizeMode.CanResize;
        private bool isTopmost;
        private Cursor cursor;
        private readonly LocalConfig localConfig;
        /// <summary>
        /// Holds the state saved on entering full screen and restored on leaving it; it stays null
        /// until the first toggle into full screen.
        /// </summary>
        private WindowState? lastWindowState;

        public WindowStateModel(LocalConfig localConfig)
        {
            this.localConfig = localConfig;
            // A full-screen configuration gives a fixed, maximized, borderless window; otherwise
            // the window is resizable, normal and bordered, and the cursor is hidden only when
            // IsHideCursor is set.
            this.ResizeMode = this.localConfig.IsFullScreenMode ? ResizeMode.NoResize : ResizeMode.CanResize;
            this.CurrentWindowState = this.localConfig.IsFullScreenMode ? WindowState.Maximized : WindowState.Normal;
            this.CurrentWindowStyle = this.localConfig.IsFullScreenMode ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            this.IsTopmost = this.localConfig.IsTopmostMode;
            this.Cursor = this.localConfig.IsHideCursor ? Cursors.None : Cursors.Arrow;
        }

        /// <summary>
        /// 全画面を切り替えます
        /// フルスクリーンモードのとき、MainWindow.WindowStyleを切り替えられない
        /// </summary>
        public void ToggleFullScreen()
        {
            if (this.localConfig.IsFullScreenMode)
            {
                return;
            }
            // A borderless style is treated as full screen: from a Normal window, the first call
            // saves Normal and sets None plus Maximized, and the second call restores
            // SingleBorderWindow and Normal.
            if (CurrentWindowStyle == WindowStyle.None)
            {
                this.CurrentWindowStyle = WindowStyle.SingleBorderWindow;
                // If lastWindowState is still null here, CurrentWindowState becomes null and the
                // next read falls back to the main window's current state.
                this.CurrentWindowState = this.lastWindowState;
            }
            else
            {
                this.lastWindowState = this.CurrentWindowState;
                this.CurrentWindowStyle = WindowStyle.None;
                this.CurrentWindowState = WindowState.Maximized;
            }
        }
    }
}
