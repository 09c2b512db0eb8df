/*
 * Keeps one in-memory UtilitySection and moves it to and from the per-user "Utility" section of
 * the application's configuration. Load replaces the in-memory section only when the file has one.
 * Save copies all five values into the file's own section, creating that section if needed.
 * Upgrade finds the closest earlier version's user.config, loads it, and saves it under the
 * current version.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;

namespace MelviNor.Client.Utilities.Configuration
{
    [SettingsProvider(typeof(LocalFileSettingsProvider))]
    public sealed class UtilitySettings : ApplicationSettingsBase
    {
        public const string SECTION_NAME = "Utility";

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly Version CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// This is one shared instance, built when the type initializes and wrapped by
        /// Synchronized.
        /// </summary>
        private static UtilitySettings defaultInstance = ((UtilitySettings)(Synchronized(new UtilitySettings())));

        public static UtilitySettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Load replaces this section and Save reads from it; it is the only state the load and
        /// save methods share.
        /// </summary>
        public UtilitySection UtilitySection { get; set; }

        public UtilitySettings()
        {
            UtilitySection = new UtilitySection();
        }

        public override void Upgrade()
        {
            try
            {
                var settingsPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                var settingsDir = new FileInfo(settingsPath).Directory;
                if (settingsDir == null)
                {
                    throw new Exception("Failed to determine the location of the settings file.");
                }

                // The directory is created here so that its parent surely exists before
                // GetDirectories is called on it below.
                if (!settingsDir.Exists)
                {
                    settingsDir.Create();
                }

                // Find the latest config to migrate from
                var latestConfig = settingsDir.Parent.GetDirectories()
                    .Select(dir => new { dir, dirVer = new { dir, ver = new Version(dir.Name) } })
                    .Where(e => e.dirVer.ver < CurrentVersion)
                    .OrderByDescending(e => e.dirVer.ver)
                    .Select(e => e.dirVer)
                    .FirstOrDefault();

                if (latestConfig == null)
                {
                    return;
                }

                // Load the old config
                Load(latestConfig.dir.GetFiles("user.config").Single().FullName);

                // Save the new config
                Save();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a caller cannot tell whether the upgrade happened.
                logger.Error(ex);
            }
        }

        public void Load()
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            Load(config);
        }

        public void Load(string path)
        {
            // The mapped file is opened as a machine configuration, so only that one file is read.
            var config = ConfigurationManager.OpenMappedMachineConfiguration(new ConfigurationFileMap(path));
            Load(config);
        }

        public void Load(System.Configuration.Configuration config)
        {
            // A missing section leaves the current values in place. A section of another type
            // makes the cast throw.
            var utilitySection = (UtilitySection)config.GetSection(SECTION_NAME);
            if (utilitySection != null)
            {
                UtilitySection = utilitySection;
            }
        }

        public override void Save()
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            Save(config);
        }

        public void Save(System.Configuration.Configuration config)
        {
            var utilitySection = (UtilitySection)config.GetSection(SECTION_NAME);
            if (utilitySection == null)
            {
                utilitySection = new UtilitySection();
                // MachineToLocalUser lets this section be defined in the per-user file being
                // saved.
                utilitySection.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
                config.Sections.Add(SECTION_NAME, utilitySection);
            }

            // The values are copied one by one into the section object that belongs to this
            // configuration, rather than adding the in-memory section itself.
            utilitySection.OldDeviceID = UtilitySection.OldDeviceID;
            utilitySection.OldDeviceIDAdapter = UtilitySection.OldDeviceIDAdapter;
            utilitySection.EncryptedDeviceID = UtilitySection.EncryptedDeviceID;
            utilitySection.EncryptionKey = UtilitySection.EncryptionKey;
            utilitySection.EncryptionIV = UtilitySection.EncryptionIV;

            // Modified mode writes only the properties whose values were changed.
            config.Save(ConfigurationSaveMode.Modified);
        }
    }
}
