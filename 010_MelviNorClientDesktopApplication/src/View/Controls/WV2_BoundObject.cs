/*
 * Bridges calls coming in through COM to host-side callbacks. The constructor takes nine
 * delegates, and each public method forwards its arguments unchanged to the matching one.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// `ComVisible` exposes the public methods to COM callers. The permission attribute demands
    /// full trust of callers wherever code access security is enforced.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public class WV2_BoundObject
    {
        private Action<double, double, bool> _timeupdate;
        private Action _pageLoaded;
        private Action<string> _onReceivedError;
        private Action _onScreenClicked;
        private Action _initDebug;
        private Action<string> _debugLog;
        private Action<double, double> _videoResolution;
        private Action<string> _videoHLSLevels;
        private Action _videoEnded;

        /// <summary>
        /// The delegates are stored as given, with no null check. Calling a method whose delegate
        /// is null throws `NullReferenceException`.
        /// </summary>
        public WV2_BoundObject(Action<double, double, bool> timeupdate, Action pageLoaded, Action<string> onReceivedError,
            Action onScreenClicked, Action initDebug, Action<string> debugLog, Action<double, double> videoResolution, Action<string> videoHLSLevels, Action videoEnded)
        {
            _timeupdate = timeupdate;
            _pageLoaded = pageLoaded;
            _onReceivedError = onReceivedError;
            _onScreenClicked = onScreenClicked;
            _initDebug = initDebug;
            _debugLog = debugLog;
            _videoResolution = videoResolution;
            _videoHLSLevels = videoHLSLevels;
            _videoEnded = videoEnded;
        }

        /// <summary>
        /// Passes the current time, duration and paused flag on in the order received.
        /// </summary>
        public void timeupdate(double currentTime, double duration, bool videoPaused)
        {
            _timeupdate.Invoke(currentTime, duration, videoPaused);
        }

        public void pageLoaded()
        {
            _pageLoaded.Invoke();
        }

        public void notifyError(string error)
        {
            _onReceivedError.Invoke(error);
        }

        public void onScreenClicked()
        {
            _onScreenClicked.Invoke();
        }

        public void initDebug()
        {
            _initDebug.Invoke();
        }

        public void debugLog(string msg)
        {
            _debugLog.Invoke(msg);
        }

        public void videoResolution(double width, double height)
        {
            _videoResolution.Invoke(width, height);
        }

        public void videoHLSLevels(string info)
        {
            _videoHLSLevels.Invoke(info);
        }

        public void videoEnded()
        {
            _videoEnded.Invoke();
        }
    }
}
