/*
 * Backs a button that stands for one shareable desktop. It exposes the desktop's integer handle,
 * name and device name, plus a thumbnail that is built only while the button is visible, and it
 * forwards clicks to Clicked subscribers. CreateThumbnailCommand receives a Visibility value.
 * Visible queues a capture on the UI dispatcher at ApplicationIdle priority from a background
 * task, and any other value drops the image. The capture reads DesktopIntPtr and DeviceName when
 * it runs, so these must be set first.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MelviNor.Client.UIFramework;
using MelviNor.Client.ViewModel;
using System.Threading.Tasks;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.ViewModels
{
    public class AppShareDesktopButtonViewModel : ModelBase
    {
        public event EventHandler Clicked;

        private string content;

        private int desktopIntPtr;
        private string desktopName;
        private ImageSource desktopThumbnail;
        private RelayCommand clickCommand;
        private RelayCommand createThumbnailCommand;
        /// <summary>
        /// Fixed 142x80 size passed to every thumbnail capture.
        /// </summary>
        private System.Drawing.Size DesktopThumbnailSize = new System.Drawing.Size(142, 80);

        public string Content
        {
            get => content;
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged(nameof(Content));
                }
            }
        }

        public int DesktopIntPtr
        {
            get => desktopIntPtr;
            set
            {
                if(desktopIntPtr != value)
                {
                    desktopIntPtr = value;
                    OnPropertyChanged(nameof(DesktopIntPtr));
                }
            }
        }

        public string DesktopName
        {
            get => desktopName;
            set
            {
                if(desktopName != value)
                {
                    desktopName = value;
                    OnPropertyChanged(nameof(DesktopName));
                }
            }
        }

        public ImageSource DesktopThumbnail
        {
            get => desktopThumbnail;
            set => SetProperty(ref desktopThumbnail, value, nameof(DesktopThumbnail));
        }

        /// <summary>
        /// Plain auto-property that raises no change notification, unlike the other properties.
        /// </summary>
        public string DeviceName { get; set; }

        public ICommand ClickCommand
        {
            get
            {
                // Created on first access, so later reads return the same command instance.
                if (clickCommand == null)
                {
                    clickCommand = new RelayCommand(param => DoClick());
                }

                return clickCommand;
            }
        }

        private void DoClick()
        {
            // Without this check, a click with no subscribers would throw a
            // NullReferenceException.
            if(Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }

        public ICommand CreateThumbnailCommand
        {
            get
            {
                if (createThumbnailCommand == null)
                {
                    createThumbnailCommand = new RelayCommand(p =>
                    {
                        try
                        {
                            if(p == null)
                            {
                                return;
                            }

                            // Parameters of any other type, such as a bool, are ignored silently.
                            if (!(p is Visibility))
                            {
                                return;
                            }

                            if((Visibility)p == Visibility.Visible)
                            {
                                // The task is not awaited. The catch below covers only the work
                                // done before the capture is queued, because the capture itself
                                // runs later on the dispatcher.
                                Task.Factory.StartNew(async () =>
                                {
                                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                        new Action(() =>
                                        {
                                            // Runs on the UI thread, so the DesktopThumbnail
                                            // assignment and its notification happen there. The
                                            // handle and device name are read at this moment, not
                                            // when the command fired.
                                            DesktopThumbnail = AppShareHelper.GetDesktopThumbnail(DesktopIntPtr, DeviceName, DesktopThumbnailSize);
                                        }), DispatcherPriority.ApplicationIdle);
                                });
                            }
                            else
                            {
                                // Hidden and Collapsed both land here and release the thumbnail
                                // until the button becomes visible again.
                                DesktopThumbnail = null;
                                return;
                            }
                        }
                        catch(Exception ex)
                        {
                            // Logs both the message and the stack trace on separate indented
                            // lines.
                            App.logger.ErrorFormat("Failed to create Desktop Thumbnail. \r\n\t\t {0} \r\n\t\t {1}", ex.Message, ex.StackTrace);
                        }
                    });
                }

                return createThumbnailCommand;
            }
        }

    }
}
