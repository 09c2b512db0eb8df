/*
 * Writes an Internet shortcut file to the user's desktop, named by
 * FileHelper.CheckForValidFileName. Its URL is the given protocol string, and its icon is an .ico
 * in the Resources folder beside the running assembly. An existing file of the same name is
 * overwritten.
 */
using System;
using System.IO;
using System.Reflection;

namespace MelviNor.Client.Desktop.Application.Helper
{
    static class ProtocolHandlerCreateShortcut
    {
        public static void CreateShortcutForProtocolHandler(string shortcutName, string protocolHandlerFormat)
        {
            var shortcut = FileHelper.CheckForValidFileName(shortcutName);
            using (StreamWriter writer = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + shortcut))
            {
                var executablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Resources\TO_JoinMeetingRoomIcon.ico";
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=" + protocolHandlerFormat);
                writer.WriteLine("IconIndex = 0");
                var iconFile = executablePath;
                writer.WriteLine("IconFile =" + iconFile);
                writer.Flush();
            }
        }


    }
}
