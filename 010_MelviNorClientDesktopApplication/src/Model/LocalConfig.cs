/*
 * Reads the client's settings at construction from two XML files in the executable's directory.
 * The user settings file supplies the tenant's server name and the proxy credentials. Local.config
 * supplies the typed read-only properties, each with a default for a missing or unparseable value,
 * and several forced back into a valid range. Both files use the same format: LoadConfigFile reads
 * it into a dictionary keyed by lower-cased key, and the getConfigValue overloads look keys up the
 * same way, so the case of a key in the file does not matter. SaveProxyCredentials writes the user
 * settings file back in that format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

using log4net;

using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework;
using Properties=MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Client side application settings
    /// </summary>
    public class LocalConfig : ModelBase
    {
        #region Fields
        /// <summary>
        /// Built-in mutex name, used when Local.config gives no name or a blank one (see
        /// GetAppMutexName).
        /// </summary>
        private const string APPLICATION_MUTEX_NAME = "raldaTor.MelviNor.Desktop";
        private const string UserSetting_FileName = "UserSetting.xml";
        private const string LocalConfig_FileName = "Local.config";

        /// <summary>
        /// Keys as written in the files; every lookup lower-cases them, so they match file entries
        /// written in any case.
        /// </summary>
        private const string IsFullScreenMode_Key = "IsFullScreenMode";
        private const string IsHideCursor_Key = "IsHideCursor";
        private const string IsAutoUpgrade_Key = "IsAutoUpgrade";
        private const string CanSaveUsernamePassword_Key = "CanSaveUsernamePassword";
        private const string CanSaveProxyUsernamePassword_Key = "CanSaveProxyUsernamePassword";
        private const string UserAgent_Key = "UserAgent";
        private const string EnableSmartCardLogIn_Key = "EnableSmartCardLogIn";
        private const string IsLogoutAfterLeavedMeeting_Key = "IsLogoutAfterLeavedMeeting";
        private const string EnableExportFile_Key = "EnableExportFile";
        private const string IsMenuStateConditionShow_key = "IsMenuStateConditionShow";
        private const string IsAutoStartMediaConference_key = "IsAutoStartMediaConference";
        private const string ConferencePanelSize_key = "ConferencePanelSize";
        private const string IsDisplayRoomTabFirst_Key = "IsDisplayRoomTabFirst";
        private const string NoDeleteCacheZoomTile_key = "NoDeleteCacheZoomTile";
        private const string TileLoadThreshold_key = "TileLoadThreshold";
        private const string EnablePrecacheZoomTile_key = "EnablePrecacheZoomTile";
        private const string PinchSwipeSyncRateMS_key = "PinchSwipeSyncRateMS";
        private const string DZAnimationTimeMS_key = "DZAnimationTimeMS";
        private const string DocumentChangedWithAnimation_key = "DocumentChangedWithAnimation";
        private const string EnableViewboxMask_key = "EnableViewboxMask";
        private const string NoMenuMode_key = "NoMenuMode";
        private const string MinZoomScale_key = "MinZoomScale";
        private const string AppMutexName_key = "AppMutexName";
        private const string ShowPageNumber_key = "ShowPageNumber";
        private const string SyncMeetingFootnote_key = "SyncMeetingFootnote";
        private const string EnableActualScaleSize_key = "EnableActualScaleSize";
        private const string SpecialContentsViewerMode_key = "SpecialContentsViewerMode";
        private const string MaxTextCountPerPage_key = "MaxTextCountPerPage";
        private const string MaxImageCountPerPage_key = "MaxImageCountPerPage";
        private const string ZoomCanvasRefreshInterval_key = "ZoomCanvasRefreshInterval";
        private const string ZoomCanvasMaxDrawTiles_key = "ZoomCanvasMaxDrawTiles";
        private const string ConfirmLeaveAndDeleteMeetingData_key = "ConfirmLeaveAndDeleteMeetingData";
        private const string MinThreadsSettingThreshold_key = "MinThreadsSettingThreshold";
        private const string DeepZoomDispatcherPriority_key = "DeepZoomDispatcherPriority";
        private const string DeepZoomDisplayPaddingThreshold_key = "DeepZoomDisplayPaddingThreshold";
        private const string FootnoteTextMargin_key = "FootnoteTextMargin";
        private const string OverlapButtonsStayTime_key = "OverlapButtonsStayTime";
        private const string ShowPlayButton_key = "ShowPlayButton";
        private const string HideSingleFootnoteTab_key = "HideSingleFootnoteTab";
        private const string HidePrivateNoteInMeetingDocuments_key = "HidePrivateNoteInMeetingDocuments";
        private const string UseHLSPlayer_key = "UseHLSPlayer";
        private const string EnableMultipleCreateMeeting_key = "EnableMultipleCreateMeeting";
        private const string SaveCaptureWPFControl_key = "SaveCaptureWPFControl";
        private const string CaptureWPFControlFPS_key = "CaptureWPFControlFPS";
        private const string CaptureWPFControlWindowMaxSize_key = "CaptureWPFControlWindowMaxSize";
        private const string DualFileView_key = "DualFileView";
        private const string VideoRecordingUploadTime_key = "VideoRecordingUploadTime";
        private const string VideoRecordingTempDeletion_key = "VideoRecordingTempDeletion";
        private const string UseWebSocketForMC_key = "UseWebSocketForMC";
        private const string IsDebugWebView2_key = "IsDebugWebView2";
        private const string TOBLabelNumber_key = "TOBLabelNumber";
        private const string AutoSendCrashLogDebug_key = "AutoSendCrashLogDebug";

        /// <summary>
        /// These keys are read from the user settings file, not from Local.config.
        /// </summary>
        private const string TenantID_Key = "TenantID";
        private const string ProxyUserName_Key = "ProxyUserName";
        /// <summary>
        /// The proxy password is stored under three separate keys (PasswordSaver's encrypted
        /// password, key and IV); SaveProxyCredentials writes them.
        /// </summary>
        private const string ProxyPassword_S0_Key = "S0";
        private const string ProxyPassword_S1_Key = "S1";
        private const string ProxyPassword_S2_Key = "S2";

        /// <summary>
        /// Local.config entries keyed by trimmed, lower-cased key. The dictionary is replaced on
        /// each load and is empty when the file is missing or cannot be read.
        /// </summary>
        private Dictionary<string, string> localConfigs = new Dictionary<string, string>();
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion Fields

        #region Properties
        public bool IsFullScreenMode { get; private set; }
        /// <summary>
        /// Has no key of its own: it takes the second part of the IsFullScreenMode value, or copies
        /// IsFullScreenMode when that value has one part.
        /// </summary>
        public bool IsTopmostMode { get; private set; }
        public bool IsHideCursor { get; private set; }
        public bool IsAutoUpgrade { get; private set; }
        public bool CanSaveUsernamePassword { get; private set; }
        public bool CanSaveProxyUsernamePassword { get; private set; }
        public string UserAgent { get; private set; }
        public bool EnableSmartCardLogIn { get; private set; }
        public bool IsLogoutAfterLeavedMeeting { get; private set; }
        public bool EnableExportFile { get; private set; }
        public bool IsMenuStateConditionShow { get; private set; }
        public bool IsAutoStartMediaConference { get; private set; }
        public ConferencePanelSizeType ConferencePanelSize { get; private set; }
        /// <summary>
        /// Null when Local.config lacks the key.
        /// </summary>
        public bool? IsDisplayRoomTabFirst { get; private set; }
        public bool NoDeleteCacheZoomTile { get; private set; }
        public double TileLoadThreshold { get; private set; }
        public bool EnablePrecacheZoomTile { get; private set; }
        public int PinchSwipeSyncRateMS { get; private set; }
        public int DZAnimationTimeMS { get; private set; }
        public bool EnableViewboxMask { get; private set; }
        public bool NoMenuMode { get; private set; }
        public int MinZoomScale { get; private set; }
        public string AppMutexName { get; private set; }
        public bool ShowPageNumber { get; private set; }
        public bool SyncMeetingFootnote { get; private set; }
        public bool EnableActualScaleSize { get; private set; }
        public bool SpecialContentsViewerMode { get; private set; }
        public int MaxTextCountPerPage { get; private set; }
        public int MaxImageCountPerPage { get; private set; }
        public bool DocumentChangedWithAnimation { get; private set; }
        public int ZoomCanvasRefreshInterval { get; private set; }
        public int ZoomCanvasMaxDrawTiles { get; private set; }
        public bool ConfirmLeaveAndDeleteMeetingData { get; private set; }
        public int MinThreadsSettingThreshold { get; private set; }
        public int DeepZoomDispatcherPriority { get; private set; }
        public double DeepZoomDisplayPaddingThreshold { get; private set; }
        public double FootnoteTextMargin { get; private set; }
        public int OverlapButtonsStayTime { get; private set; }
        public bool ShowPlayButton { get; private set; }
        public bool HideSingleFootnoteTab { get; private set; }
        public bool HidePrivateNoteInMeetingDocuments { get; private set; }
        public bool UseHLSPlayer { get; private set; }
        public bool EnableMultipleCreateMeeting { get; private set; }
        public bool IsSaveCaptureWPFControl { get; private set; }
        public int CaptureWPFControlFPS { get; private set; }
        public Size CaptureWPFControlWindowMaxSize { get; private set; }
        public bool IsDualFileViewOn { get; private set; }
        public int VideoRecordingUploadTimeValue { get; private set; }
        public bool IsVideoRecordingTempDeletion { get; private set; }
        public bool UseWebSocketForMC { get; private set; }
        public bool IsDebugWebView2 { get; private set; }
        public string TOBLabelNumber { get; private set; }
        public bool IsAutoSendCrashLogDebug { get; private set; }

        /// <summary>
        /// Host part of the tenant ID URI from the user settings file; null when that entry is
        /// absent or blank.
        /// </summary>
        public string ServerName { get; private set; }
        public string ProxyUserName { get; private set; }
        /// <summary>
        /// Null when the user settings file is missing or has no entries, and an empty string when
        /// the file has entries but not this one; SaveProxyCredentials also sets these values.
        /// </summary>
        public string ProxyPassword_S0 { get; private set; }
        public string ProxyPassword_S1 { get; private set; }
        public string ProxyPassword_S2 { get; private set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Reads both files synchronously, so creating an instance does file I/O and, for a bad
        /// Local.config, shows a modal message box.
        /// </summary>
        public LocalConfig()
        {
            LoadLocalConfigValues();
        }
        #endregion Constructor

        #region Private Methods
        private void LoadLocalConfigValues()
        {
            // User settings are read first. The two loads are independent, and each catches its
            // own read errors, so a failure in one does not stop the other.
            LoadUserSetting();
            LoadLocalConfig();
        }

        private void LoadUserSetting()
        {
            try
            {
                var userSettings = LoadConfigFile(App.CurrentExecutingDirectory + "\\" + UserSetting_FileName);
                // A missing or empty file leaves ServerName and the proxy fields null.
                if (userSettings.Count == 0)
                    return;

                var tenantID = getConfigValue(userSettings, TenantID_Key, "");
                if (!string.IsNullOrWhiteSpace(tenantID))
                {
                    // new Uri accepts only an absolute URI. Any other value throws, the error is
                    // logged below, and the proxy fields that follow are not read.
                    ServerName = new Uri(tenantID).Host;
                }

                ProxyUserName = getConfigValue(userSettings, ProxyUserName_Key, "");
                ProxyPassword_S0 = getConfigValue(userSettings, ProxyPassword_S0_Key, "");
                ProxyPassword_S1 = getConfigValue(userSettings, ProxyPassword_S1_Key, "");
                ProxyPassword_S2 = getConfigValue(userSettings, ProxyPassword_S2_Key, "");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private void LoadLocalConfig()
        {
            // Cleared first so that, if LoadConfigFile throws, the finally block sees an empty
            // dictionary and every Local.config property takes its default.
            localConfigs.Clear();
            try
            {
                localConfigs = LoadConfigFile(App.CurrentExecutingDirectory + "\\" + LocalConfig_FileName);
            }
            catch (Exception ex)
            {
                // Shows the XML parser's or LoadConfigFile's message, for example for an empty or
                // duplicated key, and waits until the user closes the box.
                MessageBox.Show($"Invalid {LocalConfig_FileName}!\r\n" +
                                $"Error:\r\n  {ex.Message}", "MelviNor");
                logger.Error(ex);
            }
            finally
            {
                // Runs even after a failed load. The value is one flag or two flags joined by '|':
                // 'true' turns on both full-screen and topmost, while 'true|false' turns on
                // full-screen only. Parts after the second are ignored, and a part that does not
                // parse counts as false.
                var isFullScreenModeValues = getConfigValue(IsFullScreenMode_Key, "false")
                                         .Split(new[] { '|' });
                if (isFullScreenModeValues.Count() == 1)
                {
                    var b = ConvertToBool(isFullScreenModeValues[0], false);
                    IsFullScreenMode  = b;
                    IsTopmostMode = b;
                }
                else if (isFullScreenModeValues.Count() > 1)
                {
                    IsFullScreenMode = ConvertToBool(isFullScreenModeValues[0], false);
                    IsTopmostMode = ConvertToBool(isFullScreenModeValues[1], false);
                }

                IsHideCursor = getConfigValue(IsHideCursor_Key, false);
                IsAutoUpgrade = getConfigValue(IsAutoUpgrade_Key, false);
                // These two default to true, so saving credentials is allowed unless Local.config
                // turns it off.
                CanSaveUsernamePassword = getConfigValue(CanSaveUsernamePassword_Key, true);
                CanSaveProxyUsernamePassword = getConfigValue(CanSaveProxyUsernamePassword_Key, true);
                UserAgent = getConfigValue(UserAgent_Key);
                EnableSmartCardLogIn = getConfigValue(EnableSmartCardLogIn_Key, false);
                IsLogoutAfterLeavedMeeting = getConfigValue(IsLogoutAfterLeavedMeeting_Key, false);
                EnableExportFile = getConfigValue(EnableExportFile_Key, true);
                IsMenuStateConditionShow = getConfigValue(IsMenuStateConditionShow_key, true);
                IsAutoStartMediaConference = getConfigValue(IsAutoStartMediaConference_key, false);
                var conferencePanelSizeValue = getConfigValue(ConferencePanelSize_key);
                // An unknown enum name, like an empty or missing value, gives AutoHide.
                ConferencePanelSize = GetConferencePanelSize(conferencePanelSizeValue);
                IsDisplayRoomTabFirst = getConfigValueNullable(IsDisplayRoomTabFirst_Key, null);
                NoDeleteCacheZoomTile = getConfigValue(NoDeleteCacheZoomTile_key, false);
                // Parsed with the invariant culture, so '.' is the decimal point and a comma is
                // read as a thousands separator.
                TileLoadThreshold = ConvertToDouble(getConfigValue(TileLoadThreshold_key, "0.1"), 0.1) ;
                EnablePrecacheZoomTile = getConfigValue(EnablePrecacheZoomTile_key, false);
                // Not range-checked; the default -1 is kept as is.
                PinchSwipeSyncRateMS = ConvertToInt(getConfigValue(PinchSwipeSyncRateMS_key, "-1"), -1);
                DZAnimationTimeMS = ConvertToInt(getConfigValue(DZAnimationTimeMS_key, "300"), 300);
                // A negative time falls back to 300; zero is kept.
                if (DZAnimationTimeMS < 0)
                    DZAnimationTimeMS = 300;
                DocumentChangedWithAnimation = getConfigValue(DocumentChangedWithAnimation_key, true);
                EnableViewboxMask = getConfigValue(EnableViewboxMask_key, true);
                NoMenuMode = getConfigValue(NoMenuMode_key, false);
                MinZoomScale = ConvertToInt(getConfigValue(MinZoomScale_key, "1"), 1);
                // A key that is present but has no text stores an empty string here, and
                // GetAppMutexName replaces that with the built-in name.
                AppMutexName = getConfigValue(AppMutexName_key, APPLICATION_MUTEX_NAME);
                ShowPageNumber = getConfigValue(ShowPageNumber_key, true);
                SyncMeetingFootnote = getConfigValue(SyncMeetingFootnote_key, false);
                EnableActualScaleSize = getConfigValue(EnableActualScaleSize_key, false);
                SpecialContentsViewerMode = getConfigValue(SpecialContentsViewerMode_key, false);
                // The per-page limits accept any integer that parses, including zero and negative
                // numbers.
                MaxTextCountPerPage = ConvertToInt(getConfigValue(MaxTextCountPerPage_key, "100"), 100);
                MaxImageCountPerPage = ConvertToInt(getConfigValue(MaxImageCountPerPage_key, "10"), 10);
                ZoomCanvasRefreshInterval = ConvertToInt(getConfigValue(ZoomCanvasRefreshInterval_key, "500"), 500);
                // Zero or a negative value falls back to 500; the checks that follow do the same
                // with their own defaults.
                if (ZoomCanvasRefreshInterval <= 0)
                    ZoomCanvasRefreshInterval = 500;
                ZoomCanvasMaxDrawTiles = ConvertToInt(getConfigValue(ZoomCanvasMaxDrawTiles_key, "80"), 80);
                if (ZoomCanvasMaxDrawTiles <= 0)
                    ZoomCanvasMaxDrawTiles = 80;
                ConfirmLeaveAndDeleteMeetingData = getConfigValue(ConfirmLeaveAndDeleteMeetingData_key, false);
                MinThreadsSettingThreshold = ConvertToInt(getConfigValue(MinThreadsSettingThreshold_key, "2"), 2);
                if (MinThreadsSettingThreshold <= 0)
                    MinThreadsSettingThreshold = 2;
                DeepZoomDispatcherPriority = ConvertToInt(getConfigValue(DeepZoomDispatcherPriority_key, "4"), 4);
                // Only 1 to 7 is accepted; for example, 0 or 9 becomes 4.
                if (DeepZoomDispatcherPriority < 1 || DeepZoomDispatcherPriority > 7)
                    DeepZoomDispatcherPriority = 4;
                DeepZoomDisplayPaddingThreshold = ConvertToDouble(getConfigValue(DeepZoomDisplayPaddingThreshold_key, "0"), 0);
                if (DeepZoomDisplayPaddingThreshold < 0)
                    DeepZoomDisplayPaddingThreshold = 0;

                // Clamped instead of reset: -5 becomes 0, and 150 becomes 100.
                FootnoteTextMargin = ConvertToDouble(getConfigValue(FootnoteTextMargin_key, "0"), 0);
                if (FootnoteTextMargin < 0)
                    FootnoteTextMargin = 0;
                else if (FootnoteTextMargin > 100)
                    FootnoteTextMargin = 100;

                OverlapButtonsStayTime = ConvertToInt(getConfigValue(OverlapButtonsStayTime_key, "15"), 15) ;
                // A negative value falls back to 15, while 0 is kept.
                if (OverlapButtonsStayTime < 0)
                    OverlapButtonsStayTime = 15;

                ShowPlayButton = getConfigValue(ShowPlayButton_key, false);
                HideSingleFootnoteTab = getConfigValue(HideSingleFootnoteTab_key, false);
                HidePrivateNoteInMeetingDocuments = getConfigValue(HidePrivateNoteInMeetingDocuments_key, true);
                UseHLSPlayer = getConfigValue(UseHLSPlayer_key, false);
                // Passes true only when full-screen and topmost are both on, so this call must
                // stay after the IsFullScreenMode parsing.
                SettingView.UpdateSetupCameraVisible(IsTopmostMode && IsFullScreenMode);
                EnableMultipleCreateMeeting = getConfigValue(EnableMultipleCreateMeeting_key, false);
                IsSaveCaptureWPFControl = getConfigValue(SaveCaptureWPFControl_key, false);
                // Not range-checked, unlike the zoom canvas values.
                CaptureWPFControlFPS = ConvertToInt(getConfigValue(CaptureWPFControlFPS_key, "15"), 15);
                // Written as width,height, the form Size.Parse reads; a value it rejects gives
                // 1920 by 1080.
                CaptureWPFControlWindowMaxSize = ConvertToSize(getConfigValue(CaptureWPFControlWindowMaxSize_key, "1920,1080"), new Size(1920, 1080));
                IsDualFileViewOn = getConfigValue(DualFileView_key, false);
                VideoRecordingUploadTimeValue = ConvertToInt(getConfigValue(VideoRecordingUploadTime_key, "120"), 120);
                IsVideoRecordingTempDeletion = getConfigValue(VideoRecordingTempDeletion_key, true);
                UseWebSocketForMC = getConfigValue(UseWebSocketForMC_key, false);
                IsDebugWebView2 = getConfigValue(IsDebugWebView2_key, false);
                TOBLabelNumber = getConfigValue(TOBLabelNumber_key);
                IsAutoSendCrashLogDebug = getConfigValue(AutoSendCrashLogDebug_key, true);
            }
        }

        /// <summary>
        /// A missing key gives the default. A value that is present goes through ConvertToBool, so
        /// 'TRUE' reads as true and 'yes' gives the default.
        /// </summary>
        private bool getConfigValue(string key, bool defaultValue)
        {
            if (localConfigs.Count == 0)
            {
                return defaultValue;
            }

            var k = key.ToLower();
            if (!localConfigs.ContainsKey(k))
            {
                return defaultValue;
            }

            return ConvertToBool(localConfigs[k], defaultValue);
        }

        /// <summary>
        /// Returns the raw text. An entry with no text gives an empty string, not the default.
        /// </summary>
        private string getConfigValue(string key, string defaultValue = null)
        {
            if (localConfigs.Count == 0)
            {
                return defaultValue;
            }

            var k = key.ToLower();
            if (!localConfigs.ContainsKey(k))
            {
                return defaultValue;
            }

            return localConfigs[k];
        }

        /// <summary>
        /// Same lookup against a dictionary passed in; used for the user settings file.
        /// </summary>
        private string getConfigValue(Dictionary<string, string> configs, string key, string defaultValue = null)
        {
            if (configs.Count == 0)
            {
                return defaultValue;
            }

            var k = key.ToLower();
            if (!configs.ContainsKey(k))
            {
                return defaultValue;
            }

            return configs[k];
        }


        /// <summary>
        /// A missing key gives the default, which is null as this is called. A present value other
        /// than 'true' or 'false', in any case, gives false, because TryParse sets its output to
        /// false when it fails.
        /// </summary>
        private bool? getConfigValueNullable(string key, bool? defaultValue)
        {
            if (localConfigs.Count == 0)
            {
                return defaultValue;
            }

            var k = key.ToLower();
            if (!localConfigs.ContainsKey(k))
            {
                return defaultValue;
            }

            return ConvertToBoolNullable(localConfigs[k], defaultValue);
        }

        /// <summary>
        /// The generic Enum.TryParse used here is case-sensitive, and a numeric string parses to
        /// that number even when no member has it.
        /// </summary>
        private ConferencePanelSizeType GetConferencePanelSize(string value)
        {
            var result = ConferencePanelSizeType.AutoHide;
            if (!string.IsNullOrEmpty(value))
            {
                ConferencePanelSizeType parsed;
                if (Enum.TryParse(value, out parsed))
                    result = parsed;
            }
            return result;
        }

        /// <summary>
        /// Boolean.TryParse ignores case and surrounding white space, so ' True ' reads as true.
        /// </summary>
        private bool ConvertToBool(string source, bool defaultValue)
        {
            var result = defaultValue;
            try
            {
                if (!Boolean.TryParse(source, out result))
                {
                    return defaultValue;
                }
            }
            catch (Exception)
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// Parsed with the current culture's integer rules; text outside the Int32 range gives the
        /// default.
        /// </summary>
        private int ConvertToInt(string source, int defaultValue)
        {
            var result = defaultValue;
            try
            {
                if (!int.TryParse(source, out result))
                {
                    return defaultValue;
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Float allows a sign, a decimal point and an exponent, so '1e-1' reads as 0.1;
        /// AllowThousands with the invariant culture makes '1,000' read as 1000.
        /// </summary>
        private double ConvertToDouble(string source, double defaultValue)
        {
            var result = defaultValue;
            try
            {
                if (!double.TryParse(source, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                {
                    return defaultValue;
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
            return result;
        }

        private bool? ConvertToBoolNullable(string source, bool? defaultValue)
        {
            bool? result = defaultValue;
            try
            {
                if (source != null)
                {
                    bool b = false;
                    Boolean.TryParse(source, out b);
                    result = b;
                }
            }
            catch (Exception)
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// Size.Parse throws for text it cannot read, including negative sizes, and the catch then
        /// returns the default.
        /// </summary>
        private Size ConvertToSize(string source, Size defaultValue)
        {
            var result = defaultValue;
            try
            {
                result = Size.Parse(source);
            }
            catch (Exception)
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads an XML file whose root element holds one element per setting, with the key in that
        /// element's first attribute and the value in its first child node, the form
        /// SaveProxyCredentials writes. A missing file gives an empty dictionary. Malformed XML, an
        /// entry without a key, or two keys that are equal after trimming and lower-casing all
        /// throw, so a caller gets either the whole file or an exception.
        /// </summary>
        private static Dictionary<string, string> LoadConfigFile(string configFile)
        {
            var configs = new Dictionary<string, string>();
            if (!File.Exists(configFile))
            {
                return configs;
            }


            XPathDocument document = new XPathDocument(configFile);
            XPathNavigator navigator = document.CreateNavigator();
            // Moves from the root to the document element and then to its first setting element;
            // the loop then walks that element's siblings.
            navigator.MoveToRoot();
            navigator.MoveToFirstChild();
            navigator.MoveToFirstChild();
            do
            {
                string key = string.Empty;
                string val = string.Empty;
                // After reading the attribute or the child, MoveToParent returns to the setting
                // element, so MoveToNext steps to the next sibling.
                if (navigator.MoveToFirstAttribute())
                {
                    key = navigator.Value;
                    navigator.MoveToParent();
                }
                if (navigator.MoveToFirstChild())
                {
                    val = navigator.Value;
                    navigator.MoveToParent();
                }

                if (string.IsNullOrEmpty(key))
                {
                    throw (new InvalidDataException("Key is empty"));
                }


                // Trimmed and lower-cased here to match the lower-casing done by every lookup; for
                // example, ' IsHideCursor ' is stored as 'ishidecursor'.
                key = key.Trim().ToLower();
                
                if (configs.ContainsKey(key))
                {
                    throw (new InvalidDataException("Duplicated Key :" + key));
                }

                configs.Add(key, val);


            }
            while (navigator.MoveToNext());

            return configs;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// When the key is present but blank, AppMutexName is empty, so this falls back to the
        /// built-in name.
        /// </summary>
        public string GetAppMutexName()
        {
            if (!string.IsNullOrWhiteSpace(AppMutexName))
                return AppMutexName;
            return APPLICATION_MUTEX_NAME;
        }

        /// <summary>
        /// Keeps the proxy's user name and password (encrypted by PasswordSaver) in the user
        /// settings file, beside its other entries, and here. A file that cannot be read or
        /// written is only logged.
        /// </summary>
        public void SaveProxyCredentials(string userName, string password)
        {
            string file = App.CurrentExecutingDirectory + "\\" + UserSetting_FileName;
            try
            {
                // Reloads the file instead of reusing the values read at startup, so the other
                // entries written back are whatever the file holds now.
                var userSettings = LoadConfigFile(file);
                // If encryption throws, nothing changes. If the save throws, the properties here
                // are already updated but the file is not.
                string[] saved = PasswordSaver.Encrypt(password);
                // Keys are written lower-cased, the same form LoadConfigFile produces; existing
                // entries also go back lower-cased, because they were read that way.
                userSettings[ProxyUserName_Key.ToLower()] = ProxyUserName = userName;
                userSettings[ProxyPassword_S0_Key.ToLower()] = ProxyPassword_S0 = saved[0];
                userSettings[ProxyPassword_S1_Key.ToLower()] = ProxyPassword_S1 = saved[1];
                userSettings[ProxyPassword_S2_Key.ToLower()] = ProxyPassword_S2 = saved[2];
                // Rewrites the whole file as a UserSetting root with one setting element per
                // entry, each with a key attribute and a text value, which is the shape
                // LoadConfigFile reads back.
                new XElement("UserSetting", userSettings.Select(s => new XElement("setting", new XAttribute("key", s.Key), s.Value))).Save(file);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        #endregion Public Methods
    }
}
