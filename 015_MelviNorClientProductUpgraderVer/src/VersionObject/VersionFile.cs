using System;
using System.Collections.Generic;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.LauncherPayload;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox;
using System.Globalization;
using System.Linq;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject
{
    
    internal class VersionFile
    {
        
        private LocationManager locationManager;
        internal string projectName { get; private set; }
        internal Version version { get; private set; }
        internal List<FileSpecs> dependencies { get; private set; }
        internal LauncherSpecs launcher { get; private set; }


        /// <summary>
        /// Sums remoteTotalByteSize over dependencies, as filled in by ParseSpecs; dependencies
        /// stays null when the file had no Dependencies section or only the version was read.
        /// </summary>
        internal long remoteTotalSize 
        { 
            get
            {
                long totalsize = 0;
                foreach (var file in dependencies)
                {
                    totalsize += file.remoteTotalByteSize;
                }
                return totalsize;
            } 
        }

        

        internal string ConsumingLocation { get; set; }

        private Dictionary<string, Dictionary<string, string>> content { get; set; }

        internal readonly bool hasErrors;

        internal readonly Uri origin;
        /// <summary>
        /// Local path of the text file, either the downloaded temp copy or the file URI's own path.
        /// </summary>
        internal readonly string destination;

        internal VersionFile(Uri origin, string destination, bool onlyVersionField, LocationManager locationManager)
        {
            this.locationManager = locationManager;
            this.origin = origin;
            this.destination = destination;

            try
            {
                ProcessContent(onlyVersionField);
            }
            catch 
            {
                this.hasErrors = true;
                throw;
            }
        }

        /// <summary>
        /// Compares the version contained in the relevant input version file.
        /// </summary>
        /// <param name="toCompare">The version file to compare to.</param>
        /// <returns>True when both versions are equal; False when they differ or when the object to compare is null.</returns>
        internal bool Equals(VersionFile toCompare)
        {
            if (toCompare == null) return false;
            return this.version.Equals(toCompare.version);
        }

        private void ProcessContent (bool onlyVersionField)
        {
            InfFile destfile = new InfFile(destination);

            // Read before anything else; an empty or malformed value makes the Version constructor
            // throw ArgumentException, which Upgrader's second constructor treats as an unreadable
            // installed file.
            version = VersionExtractor.StringToVersion(
                                                        destfile.IniReadValue("Version", "Current")
                                                        );

            // Holds every section and key; only key presence and the Globalization and
            // Dependencies values are used from it, while projectName is read again from the file.
            content = destfile.ParseAndExtract();

            string lang;
            // Globalization is required even when only the version is wanted, since the language
            // code is resolved before the early return.
            if (content.ContainsKey("Globalization"))
                lang = ParseLanguages(content["Globalization"]);
            else
                throw new MissingFieldException("Missing Globalization section in the version file");

            if (content.ContainsKey("Project"))
                projectName = destfile.IniReadValue("Project", "projectName");

            // Used when reading the installed version, so that no dependency is queried over the
            // network.
            if (onlyVersionField)
                return;

            if (content.ContainsKey("Dependencies"))
            {
                
                
                foreach(var uri in content["Dependencies"].Values) { 

                    Uri parsedUri = null;

                    // Each value's ${LanguageCode} is replaced first, so
                    // "files/${LanguageCode}/setup.msi" with "fr-FR" becomes
                    // "files/fr-FR/setup.msi". A value that cannot form a URI throws and aborts
                    // construction.
                    Uri.TryCreate(uri.Replace("${LanguageCode}", lang), UriKind.RelativeOrAbsolute, out parsedUri);
                    if (parsedUri != null)
                    {
                        if (dependencies == null)
                            dependencies = new List<FileSpecs>();
                        
                        dependencies.Add(new FileSpecs(origin, parsedUri, locationManager));
                    }
                    else
                        throw new UriFormatException("Dependency file in config file is invalid");

                }
                long downloadSize = 0;

                // Each dependency is queried in turn, setting its remote size and last-modified
                // time; these fix the local file name and remoteTotalSize.
                foreach (FileSpecs filespec in dependencies) {
                    
                    downloadSize+= ParseSpecs(filespec);

                }
            }
        }

        private long ParseSpecs (baseObjectSpecs dlobject)
        {
            FilesInspector.UniqueSpecs specs = FilesInspector.GetUniqueSpecs(dlobject);

            dlobject.remoteLastModified = specs.LastModified;

            dlobject.remoteTotalByteSize = specs.ContentLength;

            return specs.ContentLength;
        }

        private string ParseLanguages (Dictionary<string, string> langResources)
        {
            string osLanguage = CultureInfo.CurrentUICulture.Name;

            // A missing key throws KeyNotFoundException, and an empty value throws
            // MissingFieldException.
            string defaultLanguage = langResources["Default"];
            if (defaultLanguage.Length == 0)
                throw new MissingFieldException("Default Language is missing under Globalization section");


            string supportedLanguages = langResources["Supported"];
            if (supportedLanguages.Length == 0)
                throw new MissingFieldException("Supported Language is missing under Globalization section");

            // Duplicates are dropped; an empty entry, from a trailing or doubled ';' as in
            // "en-US;", throws below.
            List<string> supportedListed = supportedLanguages.Split(';').Distinct().ToList();

            foreach (string code in supportedListed)
            {
                if (code.Length == 0)
                    throw new MissingFieldException("Invalid supported language Globalization section " + code);
            }
            
                

            // This is an exact, case-sensitive match against the UI culture name: with
            // "en-US;fr-FR", UI culture "fr-FR" gives "fr-FR", and "de-DE" gives the Default
            // value. The default itself is not checked against the supported list.
            if (!supportedListed.Contains(osLanguage))
                return defaultLanguage;

            return osLanguage;
        }
        
    }
}
