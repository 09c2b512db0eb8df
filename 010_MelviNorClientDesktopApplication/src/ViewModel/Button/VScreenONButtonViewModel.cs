/*
 * A view model for a toggle button that switches a shared VScreenChangeButtonViewModel between
 * MenuOnly and Small. IsSelected is read from the shared CurrentScreenType. The constructor
 * subscribes to the shared model's changes so IsSelected is re-raised when other code changes the
 * screen type. DisposeEvent removes that handler. The image and tooltip are set once and do not
 * depend on the state.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using BellaVo.ViewModels.Button;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    /// <summary>
    /// [スリービュー切り替え]ボタンのビューモデル
    /// </summary>
    class VScreenONButtonViewModel : ButtonViewModelBase
    {
        /// <summary>
        /// Backs CanClick, which RelayCommand uses as its can-execute check. It starts as true.
        /// </summary>
        private bool _canClick = true;
        private VScreenChangeButtonViewModel screenChangeButtonViewModel;
        /// <summary>
        /// Writing this public field directly skips the WinFormVisibility change notification.
        /// </summary>
        public Visibility winFormVisibility;
        private string _toolTip;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VScreenONButtonViewModel(VScreenChangeButtonViewModel screenChangeButtonViewModel)
        {
            this.screenChangeButtonViewModel = screenChangeButtonViewModel;
            // Until DisposeEvent runs, this subscription keeps the instance reachable from the
            // shared model.
            this.screenChangeButtonViewModel.PropertyChanged += screenChangeButtonViewModel_PropertyChanged;
            this.UpdateProperty();
        }

        public void DisposeEvent()
        {
            this.screenChangeButtonViewModel.PropertyChanged -= screenChangeButtonViewModel_PropertyChanged;
        }

        void screenChangeButtonViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The match is on the literal name, so changes to any other property are ignored.
            if (e.PropertyName == "CurrentScreenType")
            {
                this.OnPropertyChanged("IsSelected");
            }
        }
        public Visibility WinFormVisibility
        {
            get { return winFormVisibility; }

            set
            {
                // The equality check keeps an unchanged assignment from raising a notification.
                if (winFormVisibility != value)
                {
                    winFormVisibility = value;
                    OnPropertyChanged("WinFormVisibility");
                }
            }
        }
        /// <summary>
        /// 選択状態の取得
        /// </summary>
        public bool IsSelected
        {
            // True for every screen type except MenuOnly. For example, Small gives true and
            // MenuOnly gives false.
            get { return (this.screenChangeButtonViewModel.CurrentScreenType != VPanelSizeType.MenuOnly); }
        }

        /// <summary>
        /// ボタンの画像を更新します.
        /// </summary>
        public void UpdateImage()
        {
            this.ButtonImage = @"../Resources/vidyoPanelDisplayOff.png";
            // ToolTip
            this.ToolTip = Strings.ChangeConferencingPanelButton_Tooltip;
        }

        /// <summary>
        /// プロパティを更新します.
        /// </summary>
        private void UpdateProperty()
        {
            this.UpdateImage();
            // The button is always enabled. Whether a click runs is decided by CanClick.
            this.ButtonEnable = true;
        }

        /// <summary>
        /// クリックコマンド
        /// </summary>
        public override ICommand ClickCommand
        {
            get
            {
                // The command is built on the first read and cached in _clickCommand, so later
                // reads return the same instance.
                if (this._clickCommand == null)
                {
                    this._clickCommand = new RelayCommand(
                          param => this.DoClick(),
                          param => this.CanClick
                          );
                }
                return this._clickCommand;
            }
        }
        /// <summary>
        /// クリック
        /// </summary>
        private void DoClick()
        {
            // MenuOnly switches to Small, and any other value switches to MenuOnly.
            if (this.screenChangeButtonViewModel.CurrentScreenType == VPanelSizeType.MenuOnly)
            {
                App.logger.InfoFormat("ScreenOnButtonViewModel:DoClick");
                this.screenChangeButtonViewModel.CurrentScreenType = VPanelSizeType.Small;
            }
            else
            {
                this.screenChangeButtonViewModel.CurrentScreenType = VPanelSizeType.MenuOnly;
            }
            // Raised here as well as by any change the handler relays from the shared model.
            this.OnPropertyChanged("IsSelected");
        }

        /// <summary>
        ///  クリック可能かどうかを設定します.
        /// </summary>
        private bool CanClick
        {
            get
            {
                return this._canClick;
            }
            set
            {
                this._canClick = value;
            }
        }

        public string ToolTip
        {
            get
            {
                return _toolTip;
            }

            set
            {
                // Same pattern as WinFormVisibility: the notification is sent only when the text
                // actually changes.
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }
    }
}
