/*
 * Hosts the external file view. It captures its native handle once the Win32 source exists and
 * moves itself to a given pixel rectangle. It refuses to close while the chapter list is still
 * requesting an automatic file split. Subscriptions added in the constructor are removed again on
 * Unloaded.
 */
using System;
using System.ComponentModel;
using MelviNor.Client.UIFramework.View.Controls;
using System.Windows.Interop;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// Interaction logic for ExternalFileViewWindow.xaml
    /// </summary>
    public partial class ExternalFileViewWindow : TOWindow
    {
        private IntPtr _hwnd;
        public ExternalFileViewWindow()
        {
            InitializeComponent();
            this.SourceInitialized += new System.EventHandler(this.ExternalFileViewWindow_SourceInitialized);
            this.Unloaded += new System.Windows.RoutedEventHandler(this.ExternalFileViewWindow_Unloaded);
        }

        private void ExternalFileViewWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            try
            {
                _hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            }
            catch (System.Exception ex)
            {
                // A failure leaves _hwnd at IntPtr.Zero; the error is only logged, so window
                // creation goes on.
                App.logger.ErrorFormat("Failed to get the Handle for ExternalFileViewWindow. \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        private void ExternalFileViewWindow_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SourceInitialized -= new System.EventHandler(this.ExternalFileViewWindow_SourceInitialized);
            this.Unloaded -= new System.Windows.RoutedEventHandler(this.ExternalFileViewWindow_Unloaded);
        }
        public void MoveThisWindow(System.Drawing.Rectangle rect)
        {


            // Top, Left, Width and Height are WPF device-independent values while rect is in
            // screen pixels, so on scaled displays these logs need not equal rect.
            App.logger.InfoFormat("ExternalFileViewWindow.xaml.cs, before move Top: {0}, Left: {1}, Width: {2}, Height: {3}", this.Top, this.Left, this.Width, this.Height);
            WinApi.MoveWindow(_hwnd, rect.X + 1, rect.Y, rect.Width - 1, rect.Height, false);
            WinApi.MoveWindow(_hwnd, rect.X, rect.Y, rect.Width, rect.Height, true);
            App.logger.InfoFormat("ExternalFileViewWindow.xaml.cs, after move Top: {0}, Left: {1}, Width: {2}, Height: {3}", this.Top, this.Left, this.Width, this.Height);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // DataContext must be an ExternalFileViewWindowViewModel with LibraryContentViewModel
            // set, or the next check throws.
            var vm = DataContext as ExternalFileViewWindowViewModel;

            if (vm.LibraryContentViewModel.FileChapterListVM != null && vm.LibraryContentViewModel.FileChapterListVM.IsRequestingAutoSplitFileChapter)
            {
                // Cancelling keeps the window open while an auto split request runs; a null
                // chapter list lets closing go ahead.
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
        }
    }
}
