/*
 * Runs the dialog where the user picks a mask background, either one of a fixed set of solid
 * colours or one of up to five image files kept in user settings. ShowMaskBackgroundSettingWindow
 * rebuilds the list each time it opens the dialog, colours first and then images, marks the item
 * matching the stored choice and shows the window modally. Adding an image first checks that it
 * loads and is not too large, then appends its path to the settings list, evicting the oldest path
 * once there are five. Removing an image drops it from both the list and the settings. The chosen
 * item is saved as a file path or a colour string, into a separate setting when the view model
 * serves the video device test. Closing the window releases the list and its bitmaps.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    /// <summary>
    /// One entry in the mask list: an image item carries ImgPath and ImgBMP, a colour item only
    /// SolidBackgroundColor; the code below tells them apart by whether ImgPath is null or empty.
    /// </summary>
    public class MaskBackgroundViewModel
    {
        public string ImgPath { get; set; } // ImgPath.isNullOrEmpty() = ImgPath或ImgBMP有一个为null则另一个也为null; ImgPath.isNullOrEmpty() = ImgPath或ImgBMP有一个为现值则另一方也被赋予现值
        public SolidColorBrush SolidBackgroundColor { get; set; }
        public BitmapImage ImgBMP { get; set; }
    }

    internal class MaskBackgroundSettingWindowViewModel : ModelBase
    {
        /// <summary>
        /// AddImageForMaskBackgroundList rejects a file only when width × height exceeds this
        /// value, so 20000 × 20000 is still accepted and 20001 × 20000 is not.
        /// </summary>
        public const int MaximumPixelCount = 400000000; // 400 million pixels
        /// <summary>
        /// Holds the dialog while it is open; OK, Cancel, a reopen and the Closing cleanup all set
        /// it back to null.
        /// </summary>
        public MaskBackgroundSettingWindow maskBackgroundSettingWindow;

        #region custom variables

        /// <summary>
        /// Decides which setting SaveSelectedMaskBackgroundInUserConfig writes:
        /// SelectedMaskBackgroundInVideoDeviceTest when true, SelectedMaskBackground otherwise.
        /// </summary>
        bool useForVideoDeviceTest;
        bool isEditedNotYetSavedInUserConfig; // 在先点击了添加图片按钮之后,但是还没有关闭当前窗口，在关闭窗口之前本地音视频窗口会依照这个变量来加载配置


        #endregion


        #region fields

        MaskBackgroundViewModel selectedMaskBackground;
        ObservableCollection<MaskBackgroundViewModel> maskBackgroundListCollection;

        RelayCommand addImageBackgroundCommand;
        RelayCommand oKCommand;
        RelayCommand cancelCommand;
        RelayCommand removeImageCommand;

        #endregion

        /// <summary>
        /// Open-file filter: the text before '|' is shown in the dialog, and the patterns after it
        /// limit the files listed to these five image extensions.
        /// </summary>
        private const string ImageFilter = " (*.jpg;*.jpeg;*.png;*.gif;*.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.bmp";

        /// <param name="useForVideoDeviceTest">
        /// useforVideoDeviceTest==true则该ViewModel会在SettingView中被创建,而且使用SettingWindow弹出遮盖画面选择窗;
        /// </param>
        public MaskBackgroundSettingWindowViewModel(bool useForVideoDeviceTest = false)
        {
            this.useForVideoDeviceTest = useForVideoDeviceTest;

            // In test mode the test setting starts as a copy of the main choice, so the preview
            // opens on the same mask until the user confirms another one with OK.
            if (useForVideoDeviceTest)
            {
                // 当本地音视频测试窗口显示时,将用于设置本地音视频测试的遮盖背景存入一个会议室外的变量
                // 这样无论本地音视频窗口什么时候显示遮盖背景总是可以根据这个临时变量的值来显示默认遮盖背景
                // 更好的设计出来之前,要保证在会议室之外的两个窗口能同时独立设置和显示遮盖背景,一个属性变量
                // 无法被两处进行独立的数据绑定,目前暂时采用这种设计,这样可以在不改太多代码的情况下完成功能;
                Settings.Default.SelectedMaskBackgroundInVideoDeviceTest = Settings.Default.SelectedMaskBackground;
            }

            MaskBackgroundListCollection = new ObservableCollection<MaskBackgroundViewModel>();
        }

        #region properties

        public MaskBackgroundViewModel SelectedMaskBackground
        {
            get { return selectedMaskBackground; }
            set { SetProperty(ref selectedMaskBackground, value, nameof(SelectedMaskBackground)); }
        }

        public ObservableCollection<MaskBackgroundViewModel> MaskBackgroundListCollection
        {
            get { return maskBackgroundListCollection; }
            set { SetProperty(ref maskBackgroundListCollection, value, nameof(MaskBackgroundListCollection)); }
        }

        #endregion

        #region commands

        public ICommand AddImageBackgroundCommand
        {
            get { return addImageBackgroundCommand ?? (addImageBackgroundCommand = new RelayCommand(p => { SelectImageFileDialog(); })); }
        }
        public ICommand OKCommand
        {
            get
            {
                // Saves the highlighted item, then closes. Close raises Closing, whose handler
                // clears the list and the window reference before the field is nulled here as
                // well.
                return oKCommand ?? (oKCommand = new RelayCommand(p =>
                {
                    SaveSelectedMaskBackgroundInUserConfig();

                    maskBackgroundSettingWindow.Close();
                    maskBackgroundSettingWindow = null;
                }));
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                // Closes without the save that OK performs; a second call after the window is gone
                // does nothing.
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    if (maskBackgroundSettingWindow == null) { return; }

                    maskBackgroundSettingWindow.Close();
                    maskBackgroundSettingWindow = null;
                }));
            }
        }
        public ICommand RemoveImageCommand
        {
            get
            {
                return removeImageCommand ?? (removeImageCommand = new RelayCommand(p =>
                {
                    // Only a MaskBackgroundViewModel parameter is handled; anything else,
                    // including null, is ignored.
                    if (p == null) { return; }
                    if (!(p is MaskBackgroundViewModel)) { return; }

                    MaskBackgroundViewModel param = p as MaskBackgroundViewModel;

                    // Removing from the list first raises CollectionChanged, which may reselect
                    // the first item and save that choice; only then is the path dropped from the
                    // settings list and the settings saved again.
                    MaskBackgroundListCollection.Remove(param);
                    Settings.Default.MaskBackgroundImageList.Remove(param.ImgPath);
                    App.SaveSettings();
                }));
            }
        }

        #endregion


        void SaveSelectedMaskBackgroundInUserConfig()
        {
            if (SelectedMaskBackground == null) { return; }

            // 临时保存选中的遮盖背景图片路径或背景颜色, 使UI上的背景遮盖设置和配置文件保持同步;
            if (useForVideoDeviceTest)
            {
                // A path marks an image item; an item without one saves its colour as a colour
                // string. Nothing is saved when SelectedMaskBackground is null.
                if (string.IsNullOrEmpty(SelectedMaskBackground.ImgPath))
                {
                    // Color.ToString gives a hex string such as "#FF0000FF", which
                    // PrepareSelectedMaskBackground later turns back into a colour through
                    // ColorConverter.
                    Settings.Default.SelectedMaskBackgroundInVideoDeviceTest = SelectedMaskBackground.SolidBackgroundColor.Color.ToString();
                }
                else
                {
                    Settings.Default.SelectedMaskBackgroundInVideoDeviceTest = SelectedMaskBackground.ImgPath;
                }

                // 对于将要在视频测试中使用的数据,保存的是设置窗口外面的变量,当用户点击确认按钮即真正使用它之前,其他连接引用的窗口中要继续使用之前的遮盖画面
                // 所以,为了保持UI显示和变量同步,这时使用使用该变量.
                isEditedNotYetSavedInUserConfig = true;
            }
            else
            {
                // Outside test mode the main setting is written directly, and
                // isEditedNotYetSavedInUserConfig is left as it is.
                if (string.IsNullOrEmpty(SelectedMaskBackground.ImgPath))
                {
                    Settings.Default.SelectedMaskBackground = SelectedMaskBackground.SolidBackgroundColor.Color.ToString();
                }
                else
                {
                    Settings.Default.SelectedMaskBackground = SelectedMaskBackground.ImgPath;
                }
            }

            App.SaveSettings();
        }

        public void ShowMaskBackgroundSettingWindow(Rect controlRectRequestingView = new Rect())
        {
            // -------------------- 先关闭之前打开的窗口 --------------------
            if (maskBackgroundSettingWindow != null)
            {
                // 先关掉之前的窗口.
                maskBackgroundSettingWindow.Close();
                // Closing the old window runs its Closing handler, which clears the list and
                // detaches the collection handler before the list is rebuilt below.
                maskBackgroundSettingWindow = null;
            }


            // -------------------- (重新)创建设置窗口 --------------------
            if (maskBackgroundSettingWindow == null)
            {
                // 创建窗口.
                maskBackgroundSettingWindow = new MaskBackgroundSettingWindow();

                // 窗口尺寸,这些参数需要经过验证，否则仍然可能出现无法正确显示的情况.
                var windowExpectedSize = new Size(500.0, 550.0);
                // The window is placed to the left of the requesting control with their tops
                // aligned: a control at X 1200, Y 300 gives the rect (700, 300, 500, 550). With
                // the default empty Rect, X becomes -500; both rects are then passed to
                // WindowHelper.
                var expectedWindowPositionRect = new Rect(controlRectRequestingView.X - windowExpectedSize.Width,
                                                          controlRectRequestingView.Y,
                                                          windowExpectedSize.Width,
                                                          windowExpectedSize.Height);
                WindowHelper.PositionWithinCurrentScreen(maskBackgroundSettingWindow, expectedWindowPositionRect, controlRectRequestingView);
            }


            // -------------------- 加载数据 --------------------
            MaskBackgroundListCollection.CollectionChanged -= MaskBackgroundListCollection_CollectionChanged;
            // Removing the handler before adding it keeps it attached exactly once, however many
            // times the dialog is reopened.
            MaskBackgroundListCollection.CollectionChanged += MaskBackgroundListCollection_CollectionChanged;

            // The list is rebuilt in this order, colours, then images, then the selection, because
            // the selection is looked up among the items just added.
            MaskBackgroundListCollection.Clear();
            CreateSolidBackgroundMask();
            PrepareImageMaskBackgroundList();
            PrepareSelectedMaskBackground();

            // 绑定数据.
            maskBackgroundSettingWindow.DataContext = this; // 为窗口设置数据上下文.

            // 显示窗口.

            // 在窗口关闭时进行清理工作.
            maskBackgroundSettingWindow.Closing += MaskBackgroundSettingWindow_Closing;
            // ShowDialog blocks until the window closes; by the time it returns, the Closing
            // handler has already cleared the list and released the bitmaps.
            maskBackgroundSettingWindow.ShowDialog();
        }


        void SelectImageFileDialog()
        {
            // Configure open file dialog box

            OpenFileDialog dialog = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = ImageFilter
            };

            // The dialog returns true only when the user confirms a file; null and false (cancel
            // or close) both leave the list unchanged.
            bool? result = dialog.ShowDialog(); // Show the dialog box

            if (result == null) { return; }
            if (result == false) { return; }

            AddImageForMaskBackgroundList(dialog.FileName);
        }


        void CreateSolidBackgroundMask()
        {
            // Adds one item per colour from MaskBackgroundModel, before any image, so
            // FirstOrDefault on the list yields the first colour whenever there is one.
            foreach (var color in MaskBackgroundModel.MaskBackgroundColorList())
            {
                MaskBackgroundListCollection.Add(new MaskBackgroundViewModel()
                {
                    SolidBackgroundColor = new SolidColorBrush(color)
                });
            }
        }

        /// <summary>
        /// 从用户配置中获取选择的遮盖背景路径
        /// </summary>
        void PrepareSelectedMaskBackground()
        {
            string selectedMaskBackground;

            // The flag is only set in test mode, so this branch passes true; the other branch
            // always passes false.
            if (isEditedNotYetSavedInUserConfig)
            {
                // 当本地视频设置窗口存在,然后在会议室中打开遮盖选择面板,修改了遮盖设置.这时,用于预览的被选中的遮盖和用于发送给服务器的被选中的遮盖理应不同,
                // 但是如果不保存则在本窗口里修改的遮盖设置无法产生任何作用,且预览也变得没有任何意义,所以连续修改多次后不能保存用户最终的设置
                // 所以需要保存下来用来预览的遮盖设置,并将其使用在预览中.
                // 这时从Settings.Default.SelectedMaskBackgroundInVideoDeviceTest中获取数据
                // 从 被点击 更改后的"添加图片按钮" 到 真正添加图片的过程 之间删据可能被获取，比如点击添加图片按钮，然后保存图片结束遮盖设置面板返回上层面板，
                // 这时进入该选择遮盖时点击遮盖设置面板就有可能获取到
                // Settings.Default.MaskBackgroundImageList数据中还没有选中的图片路径,导致遮盖图片无法显示,解决方案是现在这里进行判断.
                // 这样等到图片保存完毕后再关闭该面板并进行加载的逻辑即可保证
                selectedMaskBackground = MaskBackgroundModel.GetSelectedMaskInUserConfig(useForVideoDeviceTest);
            }
            else
            {
                // 会议室内的逻辑情况下,是否检测这个变量 对于当前的设置还没有对下面的代码造成影响,因为目前暂时只有本地音视频遮盖的时候才是
                // 真正的设置遮盖并保存, 此处这么写是为了保证此面板在本地音视频预览和会议室内两种情况下的逻辑,如果
                // 以后有更好的设计考虑到其他问题,可以在验证下面的代码后修改这里,不使用isEditedNotYetSavedInUserConfig就可以
                selectedMaskBackground = MaskBackgroundModel.GetSelectedMaskInUserConfig(false);
            }

            // A value naming an existing file selects the matching image item. Anything else is
            // parsed as a colour string like the one SaveSelectedMaskBackgroundInUserConfig
            // writes, so a saved image path whose file has since been deleted also takes the
            // colour branch. When no item matches, SelectedMaskBackground becomes null.
            if (File.Exists(selectedMaskBackground))
            {
                SelectedMaskBackground = MaskBackgroundListCollection.Where(item => !string.IsNullOrEmpty(item.ImgPath) && item.ImgPath.Equals(selectedMaskBackground))
                                                                     .FirstOrDefault();
            }
            else
            {
                var solidColor = (Color)ColorConverter.ConvertFromString(selectedMaskBackground);
                SelectedMaskBackground = MaskBackgroundListCollection.Where(item => item.SolidBackgroundColor != null &&
                                                                                    item.SolidBackgroundColor.Color.Equals(solidColor))
                                                                     .FirstOrDefault();
            }
        }

        void PrepareImageMaskBackgroundList()
        {
            try
            {
                // Without a stored image list, only the colours are shown.
                if (Settings.Default.MaskBackgroundImageList == null) { return; }

                // Missing paths are gathered first and removed in a second loop, because a
                // StringCollection cannot be changed while it is being enumerated.
                var removeItemList = new StringCollection();

                // step1. collect the items of (Settings.Default.MaskBackgroundImageList) which no longer exist in the directory.
                foreach (var item in Settings.Default.MaskBackgroundImageList)
                {
                    if (!File.Exists(item))
                    {
                        removeItemList.Add(item);
                    }
                }

                // step2. remove the item from (MaskBackgroundListCollection) if the item is no longer existed in the directory.
                foreach (var path in removeItemList)
                {
                    Settings.Default.MaskBackgroundImageList.Remove(path);
                    MaskBackgroundListCollection.Remove(new MaskBackgroundViewModel() { ImgPath = path });
                }

                // step3. add the item to (MaskBackgroundListCollection) if the item cannot be found in the collection.
                foreach (var path in Settings.Default.MaskBackgroundImageList)
                {
                    // Skips paths already in the list, so repeated calls add each image only once
                    // and the settings order decides the display order.
                    var processSameItem = MaskBackgroundListCollection.Where(item => !string.IsNullOrEmpty(item.ImgPath) && item.ImgPath.Equals(path))
                                                                      .Any();

                    if (!processSameItem)
                    {
                        var bitMap = new System.Windows.Media.Imaging.BitmapImage();

                        bitMap.BeginInit();
                        // The bitmap is frozen after loading, which makes it read-only and usable
                        // from other threads; ClearReferences later drops these bitmaps.
                        bitMap.CacheOption = BitmapCacheOption.None;
                        bitMap.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                        bitMap.EndInit();
                        bitMap.Freeze();

                        MaskBackgroundListCollection.Add(new MaskBackgroundViewModel()
                        {
                            ImgPath = path,
                            ImgBMP = bitMap
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the list keeps whatever was added before it.
                App.logger.ErrorFormat("Failed to Load Image File List. \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }

        void AddImageForMaskBackgroundList(string imgPath)
        {
            #region validate imagine file

            Exception err = null;
            try
            {
                // The file is opened with System.Drawing only to read its size; a file that cannot
                // be loaded as an image throws and is treated as invalid below. The using block
                // disposes the image on the early return as well.
                using (var image = System.Drawing.Image.FromFile(imgPath))
                {
                    var pixelCount = image.Width * image.Height;

                    App.logger.InfoFormat("imgWidth: {0}, imgHeight: {1}, pixelCount: {2}", image.Width, image.Height, pixelCount);

                    if (pixelCount > MaximumPixelCount)
                    {
                        // 这是一张无效的图片文件
                        ErrorMessageNotification();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to Open File. \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
                err = ex;
            }

            if (err != null)
            {
                // 这是一张无效的图片文件
                ErrorMessageNotification();
                return;
            }

            #endregion


            #region increase the item list capacity

            // create the item list if it does not exist
            if (Settings.Default.MaskBackgroundImageList == null)
            {
                Settings.Default.MaskBackgroundImageList = new StringCollection();
            }

            #endregion


            #region add image file path into the end of the image list.

            // if item exists, leave the list as it is;
            if (Settings.Default.MaskBackgroundImageList.Contains(imgPath))
            {
                // A path that is already stored changes nothing and is not reselected.
                return;
            }

            // remove the oldest image and image path if the image items count are five or more, and display the newest image path in the end of the list.
            if (Settings.Default.MaskBackgroundImageList.Count == 5)
            {
                // The list holds at most five paths. At five, the oldest path (index 0) and the
                // first image item in the list, which follows the colours, are removed before the
                // new path is added, e.g. A–E plus F leaves B–F. Removing the item raises
                // CollectionChanged, which reselects and saves if that image was the selected one.
                Settings.Default.MaskBackgroundImageList.RemoveAt(0);

                var imageNeedToBeRemoved = MaskBackgroundListCollection.Where(item => !string.IsNullOrEmpty(item.ImgPath))
                                                                       .FirstOrDefault();

                MaskBackgroundListCollection.Remove(imageNeedToBeRemoved);
            }

            // add image path
            Settings.Default.MaskBackgroundImageList.Add(imgPath);
            App.SaveSettings();
            // Rebuilding from settings adds the one new path as an item at the end of the list;
            // the lookup below then selects it.
            PrepareImageMaskBackgroundList();

            #endregion


            #region select the image

            SelectedMaskBackground = MaskBackgroundListCollection.Where(item => !string.IsNullOrEmpty(item.ImgPath) && item.ImgPath.Equals(imgPath))
                                                                    .FirstOrDefault();

            #endregion
        }


        void MaskBackgroundListCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Remove actions are handled; Clear raises Reset and is ignored.
            if (e.Action != NotifyCollectionChangedAction.Remove)
            {
                return;
            }

            if (e.OldItems == null)
            {
                return;
            }

            foreach (var item in e.OldItems)
            {
                var oldItem = item as MaskBackgroundViewModel;

                // Reselects when nothing is selected or when the removed item is the selected
                // image; removing any other image keeps the current choice. The first item is a
                // colour whenever any colour exists, since colours are added first.
                if (this.SelectedMaskBackground == null ||
                    (this.SelectedMaskBackground != null &&
                     !string.IsNullOrEmpty(this.SelectedMaskBackground.ImgPath) &&
                      this.SelectedMaskBackground.ImgPath == oldItem.ImgPath))
                {
                    // 此时用户在本窗口点击了"删除遮盖图片按钮"，如果用户删除遮盖背景列表中的遮盖图片，因为这次删除了图片必然是为了使遮盖的选择干净些
                    // 所以，这里，自动将看展示的遮盖背景选择第一项作为用户选中的遮盖背景；
                    this.SelectedMaskBackground = this.MaskBackgroundListCollection.FirstOrDefault();

                    // 这是需要保存修改后的设置,例如用户以前设置的A遮盖图片已经被删除,而且用户没有设置新的遮盖图片,这时第一张遮盖图片自动被选中
                    // 那么,下一次本地音视频设置面板无论是预览还是打开使用时,都应该显示现在这个A遮盖图片
                    SaveSelectedMaskBackgroundInUserConfig();
                }
            }
        }

        /// <summary>
        /// Runs on any close, whether by OK, Cancel, the title bar or a reopen, so the cleanup does
        /// not depend on how the window was closed.
        /// </summary>
        private void MaskBackgroundSettingWindow_Closing(object sender, CancelEventArgs e)
        {
            ClearReferences();
        }

        protected override void OnDispose()
        {
            ClearReferences();
            if (maskBackgroundSettingWindow != null)
            {
                maskBackgroundSettingWindow.Closing -= MaskBackgroundSettingWindow_Closing;
                maskBackgroundSettingWindow.Close();
                maskBackgroundSettingWindow = null;
            }

            base.OnDispose();
        }

        void ClearReferences()
        {
            // Detaching Closing stops a later Close of the same window from running this again.
            // The collection handler is detached before Clear, so clearing cannot reselect or
            // save.
            if (maskBackgroundSettingWindow != null)
            {
                maskBackgroundSettingWindow.Closing -= MaskBackgroundSettingWindow_Closing;
                maskBackgroundSettingWindow = null;
            }

            this.MaskBackgroundListCollection.CollectionChanged -= MaskBackgroundListCollection_CollectionChanged;
            // Drops every bitmap reference held by the items and by the selected item, so the
            // decoded images can be collected.
            maskBackgroundListCollection.ToList().ForEach(x => x.ImgBMP = null);
            maskBackgroundListCollection.Clear();
            if (SelectedMaskBackground != null)
            {
                SelectedMaskBackground.ImgBMP = null;
            }
            GC.Collect(); //强制回收垃圾                
        }

        public static void ErrorMessageNotification()
        {
            try
            {
                // The notification closes itself. The window is created on the UI thread through
                // BeginInvoke, which returns at once, so exceptions thrown inside that action are
                // not caught by this try.
                var linphoneErrorMessageNotification = new NotifyMessageViewModel(Strings.MaskBackground_ImgError)
                {
                    AutoClose = true
                };

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MeetingNotificationWindow window1 = new MeetingNotificationWindow(linphoneErrorMessageNotification);
                    (System.Windows.Application.Current as App).notificationWindow.AddNotification(window1);
                }));
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Mask Background Error:{0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }
    }
}
