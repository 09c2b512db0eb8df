using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;


namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox
{
    /// <summary>
    /// Thin wrapper over the Win32 private profile functions; reads go straight to the file on each
    /// call.
    /// </summary>
    public class InfFile
    {

        public string path;
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern int GetPrivateProfileString(string Section, string Key, string Value, StringBuilder Result, int Size, string FileName);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern int GetPrivateProfileString(string Section, int Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern int GetPrivateProfileString(int Section, string Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);


        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        /// <param name="INFPath"></param>
        public InfFile(string INFPath)
        {
            path = INFPath;
        }
        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <param name="Section"></param>
        /// Section name
        /// <param name="Key"></param>
        /// Key Name
        /// <param name="Value"></param>
        /// Value Name
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // Values longer than 254 characters are cut off here; GetEntryValue grows its buffer
            // instead.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }

        /// <summary>
        /// Parse a whole .INF file and returns a Dictionary object.
        /// </summary>
        /// <returns>Returns info in the format Section, Property, Value </returns>
        internal Dictionary<string, Dictionary<string, string>> ParseAndExtract ()
        {
            Dictionary<string, Dictionary<string, string>> parsedInfContent = new Dictionary<string, Dictionary<string, string>>();
            // Duplicate section or key names returned by the API would make Add throw.
            foreach (string section in GetSectionNames()) 
            {

                parsedInfContent.Add(section, new Dictionary<string, string>());

                foreach (string prop in GetEntryNames(section))
                {
                    parsedInfContent[section]
                        .Add(prop, GetEntryValue(section, prop).ToString());
                }

            }

            return parsedInfContent;
        }

        //Call with default values.  Returns the names of all sections in the ini file.
        private string[] GetSectionNames()
        {
            // Iteratively invoke GetPrivateProfileString() with increasingly larger sizes.
            for (int maxsize = 500; true; maxsize *= 2)
            {
                byte[] bytes = new byte[maxsize * 2];

                //notice how this funcion returns the number of Characters read from target.
                //the Char encoding is Unicode which uses 2 bytes per character hence the "*2" below
                int size = GetPrivateProfileString(0, "", "", bytes, maxsize, this.path);


                // If the return value is (maxsize - 2), then it signifies that the buffer might have been too small
                // for the return data, hence increase maxsize and make the call again.
                if (size * 2 < maxsize - 2)
                {
                    // Convert the buffer to a string, then split the string into an array and return it to the caller.
                    return Encoding.Unicode.GetString(bytes, 0, size * 2 - (size > 0 ? 2 : 0)).Split((char)0);
                }
            }
            ////http://stackoverflow.com/questions/217902/reading-writing-an-ini-file
        }


        private string[] GetEntryNames(string section)
        {
            for (int maxsize = 500; true; maxsize *= 2)
            {
                byte[] bytes = new byte[maxsize * 2];

                // A null key asks for all key names in the section, in the same list format as
                // section names.
                int size = GetPrivateProfileString(section, 0, "", bytes, maxsize, this.path);


                if (size * 2 < maxsize - 2)
                {
                    return Encoding.Unicode.GetString(bytes, 0, size * 2 - (size > 0 ? 2 : 0)).Split((char)0);
                }
            }
            /// http://stackoverflow.com/questions/217902/reading-writing-an-ini-file
        }

        private object GetEntryValue(string section, string entry)
        {
            for (int maxsize = 250; true; maxsize *= 2)
            {
                StringBuilder stringBuilder = new StringBuilder(maxsize);
                //Returns number of characters copied to the buffer      ||
                //                                                      \||/
                if (GetPrivateProfileString(section, entry, "", stringBuilder, maxsize, path) < maxsize - 1)
                {
                    return stringBuilder.ToString();
                }
            }
        }

    }
}
