using System.Reflection;

// UtilitySettings.Upgrade compares this version with the settings folders, which are named after
// the program's version (010's AssemblyInfo): both carry the same number.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
