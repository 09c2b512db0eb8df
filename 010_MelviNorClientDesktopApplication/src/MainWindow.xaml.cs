/*
 * Hosts the main window. It starts device checking on load and stops it when the window closes. It
 * adds window-message hooks, and when App.BigPadAccessor.IsBigPad1 is set it turns certain
 * messages into BigPadInputMessage notifications on the view model's repository. It routes
 * keyboard shortcuts and a ten-touch gesture to full-screen, meeting-menu, hint and debug-window
 * actions. Closing the window goes through an asynchronous logout on MainWindowViewModel before
 * the application shuts down.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.UIFramework.DeviceChecker;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : TOWindow
    {
        /// <summary>
        /// 閉じる処理中かを表すフラグ
        /// </summary>
        bool isClosing = false;

        /// <summary>
        /// Cache for VM, filled on first access from DataContext.
        /// </summary>
        MainWindowViewModel vm;
        MainWindowViewModel VM
        {
            // If DataContext is not a MainWindowViewModel, the cache stays null and the cast is
            // retried on the next access. Once a value is cached, later DataContext changes are
            // not picked up.
            get
            {
                if (this.vm == null)
                {
                    this.vm = this.DataContext as MainWindowViewModel;
                }

                return this.vm;
            }
        }

        /// <summary>
        /// Touches left in the current debug gesture. It counts down from 10, and beforeTime and
        /// afterTime bracket the gesture on stopwatch.
        /// </summary>
        private int touchDownCount = 10;
        private Stopwatch stopwatch = new Stopwatch();
        private long beforeTime;
        private long afterTime;

        public MainWindow(WindowApplicationSettings windowsAppSettings)
        {
            this.WindowStateSettings = windowsAppSettings;
            InitializeComponent();
        }

        /// <summary>
        /// DeviceChecker is finalized before the base close logic runs, and the application is shut
        /// down afterwards.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            DeviceChecker.Instance.Final();
            base.OnClosed(e);
            System.Windows.Application.Current.Shutdown();
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // デバイス管理初期化
            HwndSource hWnd = (HwndSource)HwndSource.FromVisual(this);
            // The window handle only exists once the window is loaded, so device setup and hook
            // registration wait for this event.
            DeviceChecker.Instance.Init(hWnd.Handle);

            // WndProc登録
            hWnd.AddHook(DeviceChecker.Instance.WndProc);
            App.InitBigPadAccessor();
            if (App.BigPadAccessor.IsBigPad1)
            {
                // The window's own message handler is added only when IsBigPad1 is true; otherwise
                // no BigPad input messages are raised from here.
                hWnd.AddHook(WndProc);
            }
        }

        protected async override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every close request starts out cancelled. The window only goes away through the
            // Shutdown call below, once logout succeeds.
            e.Cancel = true;

            // A request that arrives while the flag is set is cancelled and only clears the flag.
            if (isClosing)
            {
                this.isClosing = false;
                return;
            }

            this.isClosing = true;

            base.OnClosing(e);

            // 終了処理開始
            MainWindowViewModel mwVM = this.DataContext as MainWindowViewModel;
            if (await mwVM.TryLogoutAsync(true))
            {
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                // When logout fails or is declined, the flag is cleared so that a later close
                // request can try again.
                this.isClosing = false;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Keyboard.Modifiers is compared for equality, so Alt+Enter matches only when Alt is
            // the sole modifier held. This branch alone marks the key event handled.
            if ((Keyboard.Modifiers == ModifierKeys.Alt) && Keyboard.IsKeyDown(Key.Return))
            {
                var vm = this.DataContext as MainWindowViewModel;
                vm.Repository.WindowStateModel.ToggleFullScreen();
                e.Handled = true;
            }
            else if ((Keyboard.Modifiers == ModifierKeys.Control) && Keyboard.IsKeyDown(Key.M))
            {
                this.ToggleMeetingMenu();
            }
            else if (e.Key == Key.F1)
            {
                HintManager.Instance.FlipAll();
            }
            else if (Keyboard.IsKeyDown(Key.L) && Keyboard.IsKeyDown(Key.RightShift) && Keyboard.IsKeyDown(Key.Delete))
            {
                this.ShowDebugWindow();
            }

            base.OnPreviewKeyDown(e);
        }

        private void ShowDebugWindow()
        {
            MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
            // Any missing link in the view-model chain quietly skips showing the information
            // window.
            if (vm == null
                || vm.VoiceControlModel == null
                || vm.VoiceControlModel.LinphoneInformationModel == null)
            {
                return;
            }
            vm.VoiceControlModel.LinphoneInformationModel.ShowLinphoneInformation();
        }

        private void ToggleMeetingMenu()
        {
            MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
            if (vm == null)
            {
                return;
            }

            MeetingViewModel meetingVM = null;
            // Only MainViewModel and MainGuestViewModel states expose a MeetingVM. Any other state
            // leaves meetingVM null and the method returns.
            BaseMainViewModel state = vm.MeetingState;

            if (state == null)
            {
                return;
            }
            else if (state is MainViewModel)
            {
                meetingVM = (state as MainViewModel).MeetingVM;
            }
            else if (state is MainGuestViewModel)
            {
                meetingVM = (state as MainGuestViewModel).MeetingVM;
            }

            if (meetingVM == null)
            {
                return;
            }

            MenuViewModel menu = meetingVM.Menu;
            if (menu == null)
            {
                return;
            }

            menu.ToggleMenuStatus();
        }

        /// <summary>
        /// WndProcイベント処理
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // handled is never set, so every message also reaches the other hooks and default
            // processing.
            switch (msg)
            {
                // Syntec.cs側で生成するメッセージをそのまま透過
                // リソースチェックイベント
                case 17:
                // タッチパネル再取得イベント
                case 22:
                {
                    return IntPtr.Zero;
                }
                // 消しゴム情報通知
                case 1324:
                {
                    VM.Repository.NotifyBigPadInputMessageReceived(
                        new BigPadInputMessage(BigPadInputType.EraserON,
                        TouchPanelWrapper.GetEraserSize(wParam)));
                    break;
                }
                // 消しゴム情報通知
                case 1325:
                {
                    VM.Repository.NotifyBigPadInputMessageReceived(
                        new BigPadInputMessage(BigPadInputType.EraserOFF));
                    break;
                }
                // 入力情報通知
                case 1326:
                {
                    // lParam 0 reports touch input and 1 reports pen input. Any other value sends
                    // no notification.
                    if ((int)lParam == 0)
                    {
                        VM.Repository.NotifyBigPadInputMessageReceived(
                            new BigPadInputMessage(BigPadInputType.TouchOn));
                    }
                    else if ((int)lParam == 1)
                    {
                        VM.Repository.NotifyBigPadInputMessageReceived(
                            new BigPadInputMessage(BigPadInputType.PenOn));
                    }

                    break;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// タッチバグ監視
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void windowContent_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // 処理済みにし、イベントを蓄積させない
            e.Handled = true;
        }

        /// <summary>
        /// Ten touches within 10000 ms open the debug window. For example, the first touch restarts
        /// the stopwatch at about 0 ms, and if the tenth touch lands at 8000 ms, 8000 &lt;= 10000
        /// holds and the window opens.
        /// </summary>
        private void FlyoutMenu_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (this.touchDownCount == 10)
            {
                this.stopwatch.Restart();
                this.beforeTime = this.stopwatch.ElapsedMilliseconds;
            }

            this.touchDownCount--;
            if (this.touchDownCount == 0)
            {
                this.afterTime = this.stopwatch.ElapsedMilliseconds;
                if (this.afterTime - this.beforeTime <= 10000)
                {
                    this.ShowDebugWindow();
                }
                // The counter is reset whether or not the gesture was fast enough, so a slow
                // sequence simply starts over.
                this.touchDownCount = 10;
            }
        }
    }
}
