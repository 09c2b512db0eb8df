using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

// The settings of each version live in a folder named after it under the company's folder
// (LocalApplicationData\DALTETEC\...), which App.UpgradeSetting and UtilitySettings.Upgrade read.
[assembly: AssemblyTitle("MelviNor")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("DALTETEC")]
[assembly: AssemblyProduct("MelviNor")]
[assembly: AssemblyCopyright("Copyright © DALTETEC")]
[assembly: ComVisible(false)]
// log4net takes its configuration from the log4net section of MelviNor.exe.config when App asks for
// the first logger.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
