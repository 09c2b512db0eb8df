/*
 * Builds the list of things a user can share, with one entry per monitor followed by one per
 * top-level application window, and provides lookups and desktop captures over it. GetAppList
 * starts from GetDesktopList, which puts the primary monitor first and marks it selected. It then
 * appends windows reported by WinApi, each with a PNG icon taken from its process's executable.
 * GetAppListString flattens that list to newline-separated text. GetDesktopRect resolves a
 * monitor's bounds by device name for the capture helpers.
 */
using System.Collections.ObjectModel;
using System.IO;
using System;
using MelviNor.Client.Utilities;
using System.Reflection;
using System.Windows.Forms;
using MelviNor.Client.Desktop.Application;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.UIFramework.Utilities;
using System.Windows;
using System.Collections.Generic;
using log4net;
using System.Windows.Media.Imaging;
using System.Linq;

namespace MelviNor.Client.ViewModel
{
    /// <summary>
    /// The list is built once in the constructor and is not refreshed afterwards.
    /// </summary>
    public class ApplicationListViewModel
    {
        public ObservableCollection<ApplicationViewModel> ApplicationList { get; set; }

        public ApplicationListViewModel()
        {
            ApplicationList = AppShareHelper.GetAppList();
        }
    }



    public static class AppShareHelper
    {
        public static int MaxDesktopDisplayNumber = 16;
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Returns the first entry whose Selected flag is set, or null if none is set. In a list
        /// from GetAppList with at least one screen, the first desktop starts out selected.
        /// </summary>
        public static ApplicationViewModel GetShareWindow(ObservableCollection<ApplicationViewModel> applicationList)
        {
            ApplicationViewModel sharedWindow = null;
            for (int i = 0; i < applicationList.Count; i++)
            {
                if (applicationList[i].Selected)
                {
                    sharedWindow = applicationList[i];
                    break;
                }
            }
            return sharedWindow;
        }

        /// <summary>
        /// Each call rebuilds the whole list, which means enumerating screens and windows and
        /// extracting icons, and then compares handles as 32-bit integers. Desktop entries match
        /// the small numbers 1..n given to them in GetDesktopList. Null is returned when nothing
        /// matches.
        /// </summary>
        public static ApplicationViewModel GetSharingApplicationViewModel(int intPtr)
        {
            ObservableCollection<ApplicationViewModel> apps = GetAppList();
            ApplicationViewModel appShare = null;
            for (int i = 0; i < apps.Count; i++)
            {
                if (apps[i].ApplicationHandle.ToInt32() == intPtr)
                {
                    appShare = apps[i];
                    break;
                }
            }
            return appShare;
        }

        /// <summary>
        /// Every entry writes four fields in this order: handle, Base64 icon, name, device name.
        /// Entries are separated by one further "\n", so a list of 3 entries gives 12 fields and 11
        /// separators with no trailing one. An empty list gives an empty string.
        /// </summary>
        public static string GetAppListString()
        {
            string retString = string.Empty;
            string separator = "\n";
            ObservableCollection<ApplicationViewModel> apps = GetAppList();

            for (int i = 0; i < apps.Count; i++)
            {
                // Width distinguishes the kinds of entry: desktops carry their screen size, while
                // window entries are built with a default Size of zero width. Desktops send an
                // empty icon field and their device name; windows send their icon and an empty
                // device name.
                if (apps[i].Size.Width > 0)
                {
                    retString += apps[i].ApplicationHandle.ToInt32().ToString() + separator;
                    retString += String.Empty + separator;
                    retString += apps[i].ApplicationName + separator;
                    retString += apps[i].DeviceName;
                }
                else
                {
                    retString += apps[i].ApplicationHandle.ToInt32().ToString() + separator;
                    if (apps[i].Icon == null)
                        retString += String.Empty + separator;
                    else
                        retString += Convert.ToBase64String(apps[i].Icon) + separator;
                    retString += apps[i].ApplicationName + separator;
                    retString += String.Empty;
                }

                // No separator follows the last entry, so a consumer can split on "\n" and read
                // the fields in groups of four.
                if (i != (apps.Count - 1))
                    retString += separator;
            }

            return retString;
        }

        /// <summary>
        /// Retrieves list of applications that can be shared
        /// </summary>
        public static ObservableCollection<ApplicationViewModel> GetAppList()
        {
            ObservableCollection<ApplicationViewModel> appList = new ObservableCollection<ApplicationViewModel>();
            // The empty collection created above is replaced, so desktops always come before
            // windows in the result.
            appList = GetDesktopList();

            // If enumerating or building any window entry throws, the loop stops without logging.
            // The desktops and any windows added before the failure are still returned.
            try
            {
                foreach (var item in WinApi.GetApplicationHandlesAndTitles())
                {
                    if (item.Value.Equals("RedirectedHwndHost"))
                        continue;

                    uint processId = WinApi.GetProcessIdFromWindowHandle(item.Key);
                    // A process ID of zero means the lookup failed; that window is logged and left
                    // out rather than added with no process.
                    if (processId == 0)
                    {
                        Desktop.Application.App.logger.WarnFormat("[GetAppList] Can not get process id. Window Title:{0} Handle:{1}", item.Value, item.Key);
                        continue;
                    }

                    // The icon may be null when extraction fails, and GetAppListString then writes
                    // an empty field for it.
                    byte[] bytes = GetIcon(item.Key);
                    appList.Add(new ApplicationViewModel(item.Value, item.Key, bytes, processId));
                }
            }
            catch (Exception)
            {
            }

            return appList;
        }

        /// <summary>
        /// Resolves the executable path of the window's process, takes that file's associated icon
        /// and encodes it as PNG bytes. Any failure along the way returns null.
        /// </summary>
        public static byte[] GetIcon(IntPtr hwnd)
        {
            byte[] recIcon = null;
            try
            {
                using (MemoryStream ms = new System.IO.MemoryStream())
                {
                    System.Drawing.Icon.ExtractAssociatedIcon(WinApi.GetProcessPath(hwnd))
                        .ToBitmap().Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    recIcon = ms.ToArray();
                }
            }
            catch (Exception)
            {
            }
            return recIcon;
        }

        /// <summary>
        /// Each screen's handle is its position in Screen.AllScreens plus one, which is fixed
        /// before any reordering, so the handles remain stable identifiers.
        /// </summary>
        public static ObservableCollection<ApplicationViewModel> GetDesktopList()
        {
            ObservableCollection<ApplicationViewModel> retVal = new ObservableCollection<ApplicationViewModel>();


            var screens = Screen.AllScreens;
            for (int i = 0; i < screens.Length; i++)
            {
                Screen p = screens[i];
                Size size = new Size(p.Bounds.Width, p.Bounds.Height);
                Point loc = new Point(p.Bounds.Left, p.Bounds.Top);

                IntPtr screenDesktopHandler;
                screenDesktopHandler = new IntPtr(i + 1);
                double screenDpiX = GraphicsWrapper.DpiXRatio;
                IDictionary<DPIKey, double> unit = PerMonitorDPI.DpiPerMonitorRatio(p);
                // When the key is missing, TryGetValue sets the out value to 0, which overwrites
                // the default assigned above. The zero check that follows restores the system-wide
                // ratio.
                unit.TryGetValue(DPIKey.DpiX, out screenDpiX);
                if (screenDpiX == 0)
                    screenDpiX = GraphicsWrapper.DpiXRatio;
                ApplicationViewModel vm = new ApplicationViewModel(string.Empty, screenDesktopHandler, loc, size, true, screenDpiX, p.Primary);
                App.logger.InfoFormat("GetDesktopList>>size W:{0}, H:{1}", size.Width, size.Height);
                vm.DeviceName = p.DeviceName;
                // A primary screen found after index 0 is inserted at the front, and one already
                // at index 0 is simply appended, so the primary always ends up first. For example,
                // with AllScreens as [secondary, primary], the primary (handle 2) lands at index 0
                // and the secondary (handle 1) at index 1.
                if (p.Primary && i > 0)
                {
                    App.logger.InfoFormat("ApplicationVM, GetDesktopList, is "
                        + "Primary desktopHandler: {0}, location: {1}, DeviceName: {2}, DPI: {3}",
                        screenDesktopHandler, loc, p.DeviceName, screenDpiX);
                    retVal.Insert(0, vm);
                }
                else
                {
                    App.logger.InfoFormat("ApplicationVM, GetDesktopList, not "
                        + "Primary desktopHandler: {0}, location: {1}, DeviceName: {2}, DPI: {3}",
                        screenDesktopHandler, loc, p.DeviceName, screenDpiX);
                    retVal.Add(vm);
                }


            }

            // The first entry is selected and named as the desktop. If a second entry exists, the
            // first is renamed as the main desktop and the second named as the secondary one.
            // Later entries are formatted with i + 1, so the third entry gets 3.
            for (int i = 0; i < retVal.Count; i++)
            {
                if (i == 0)
                {
                    retVal[i].Selected = true;
                    retVal[i].ApplicationName = Desktop.Application.Resources.Strings.Appshare_Desktop;
                }
                else if (i == 1)
                {
                    retVal[0].ApplicationName = Desktop.Application.Resources.Strings.Appshare_MainDesktop;
                    retVal[i].ApplicationName = Desktop.Application.Resources.Strings.Appshare_SecondaryDesktop;
                }
                else
                    retVal[i].ApplicationName = string.Format(Desktop.Application.Resources.Strings.Appshare_OtherDesktop, i + 1);
            }

            return retVal;
        }
        /// <summary>
        /// The bounds reported by WinApi for the device name are tried first. If their width or
        /// height is zero, they are replaced by the matching Screen's bounds and DPI, and
        /// Rectangle.Empty is returned when no screen has that name. Any exception is logged and
        /// also yields Rectangle.Empty.
        /// </summary>
        public static System.Drawing.Rectangle GetDesktopRect(int desktopNumber, string deviceName)
        {
            Exception ex = null;
            var rectangle = new System.Drawing.Rectangle();
            try
            {
                var screen = WinApi.DesktopSize(deviceName);
                Size size = new Size(screen.Width, screen.Height);
                Point location = new Point(screen.left, screen.top);
                double screenDpiX = GraphicsWrapper.DpiXRatio;
                
                if (screen.Width == 0 || screen.Height == 0)
                {
                    App.logger.InfoFormat("ApplicationListVM, GetDesktopLocation, "
                        + "no result from WinAPI");

                    Screen screenDevice = Screen.AllScreens.Where(s => s.DeviceName == deviceName).FirstOrDefault();
                    if (screenDevice == null)
                    {
                        App.logger.ErrorFormat("Failed to create desktop " + "thumbnail");
                        return System.Drawing.Rectangle.Empty;
                    }

                    size = new Size(screenDevice.Bounds.Width, screenDevice.Bounds.Height);
                    location = new Point(screenDevice.Bounds.X, screenDevice.Bounds.Y);
                    
                    IDictionary<DPIKey, double> unit = PerMonitorDPI.DpiPerMonitorRatio(screenDevice);
                    unit.TryGetValue(DPIKey.DpiX, out screenDpiX);
                    if (screenDpiX == 0)
                        screenDpiX = GraphicsWrapper.DpiXRatio;
                }
                App.logger.InfoFormat("ApplicationListVM, GetDesktopLocation, "
                    + "result from WinAPI created thumbnail");
                // desktopNumber and the DPI only go into this temporary view model and the log;
                // the returned rectangle depends on the location and size alone.
                IntPtr screenDesktopHandler = new IntPtr(desktopNumber);
                
                ApplicationViewModel appViewModel = new ApplicationViewModel(
                    string.Empty, screenDesktopHandler, location, size, true, screenDpiX);
                App.logger.InfoFormat("ApplicationListVM, GetDesktopLocation, "
                    + "desktopNumber: {0}, deviceName: {1}, " + "desktop size: {2}"
                    + ", DPI: {3}", desktopNumber, deviceName, 
                    screen, screenDpiX);
                // The double coordinates are truncated to int when they are converted into a
                // System.Drawing rectangle.
                var location1 = new System.Drawing.Point((int)appViewModel.Location.X,
                    (int)appViewModel.Location.Y);
                var size1 = new System.Drawing.Size((int)appViewModel.Size.Width,
                    (int)appViewModel.Size.Height);
                rectangle = new System.Drawing.Rectangle(location1, size1);
            }
            catch (Exception err)
            {
                ex = err;
                logger.ErrorFormat("Failed to get Desktop Rectangle: {0} {1}", err.Message, err.StackTrace);

            }
            if (ex != null)
                return System.Drawing.Rectangle.Empty;
            else
                return rectangle;
        }
        /// <summary>
        /// Captures the whole monitor area found by GetDesktopRect. An Empty rectangle from a
        /// failed lookup is passed to ImageHelper as is.
        /// </summary>
        public static BitmapSource GetDesktopLocation(int desktopNumber, string deviceName)
        {
            var rectangle = GetDesktopRect(desktopNumber, deviceName);
            return ImageHelper.CaptureDesktop(rectangle);
        }

        /// <summary>
        /// Uses the same rectangle lookup as GetDesktopLocation and also passes the requested
        /// thumbnail size to ImageHelper.
        /// </summary>
        public static BitmapSource GetDesktopThumbnail(int desktopNumber, string deviceName,System.Drawing.Size thumbnailSize)
        {
            var rectangle = GetDesktopRect(desktopNumber, deviceName);
            return ImageHelper.CaptureDesktopThumbnail(rectangle, thumbnailSize);
        }

    }



    /// <summary>
    /// Describes one shareable entry. The first constructor is used for windows, giving them an
    /// icon, a process ID, and zero location and size. The second is used for desktops, giving them
    /// bounds, DPI and the main-screen flag, with no icon and a ProcessID of 0.
    /// </summary>
    public class ApplicationViewModel
    {
        public string ApplicationName { get; set; }
        public IntPtr ApplicationHandle { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool Selected { get; set; }
        public byte[] Icon { get; set; }
        public uint ProcessID { get; private set; }
        public bool IsDesktopScreen { get; set; }

        /// <summary>
        /// Whether the screen is selected through the viewmodel (the content sharing control)
        /// </summary>
        public bool SelectedInCode { get; set; }
        public bool IsMainScreen { get; set; }

        public string DeviceName { get; set; }

        public double ScreenDpiX { get; set; }

        public ApplicationViewModel(string name, IntPtr handle, byte[] icon, uint processID)
        {
            ApplicationName = name;
            ApplicationHandle = handle;
            Location = new Point();
            Size = new Size();
            Icon = icon;
            Selected = false;
            IsDesktopScreen = false;
            SelectedInCode = false;
            ProcessID = processID;
        }

        public ApplicationViewModel(string name, IntPtr handle, Point location, Size size, bool isDesktopScrn, double dpiX,
                                    bool isMainScreen = false)
        {
            ApplicationName = name;
            ApplicationHandle = handle;
            Location = location;
            Size = size;
            Selected = false;
            IsDesktopScreen = isDesktopScrn;
            SelectedInCode = false;
            IsMainScreen = isMainScreen;
            ScreenDpiX = dpiX;
        }
    }
}
