/*
 * Builds the list of server names from one setting string split on semicolons, dropping empty
 * pieces. A blank or whitespace-only setting gives a one-item list holding ServerNameSuffix.
 */
using System;
using System.Collections.ObjectModel;

namespace MelviNor.Client.Desktop.Application.Helper
{
    public class SettingsHelper
    {
        public const string ServerNameSuffix = "";
        public const char ServerNameSplitChar = ';';

        public static ObservableCollection<string> CreateServerNames(string serverNames)
        {
            // Pieces are not trimmed, so "a;;b" gives a and b, while "a; b" keeps the leading
            // space in " b".
            if (!string.IsNullOrWhiteSpace(serverNames))
                return new ObservableCollection<string>(serverNames.Split(new char[] { ServerNameSplitChar }, StringSplitOptions.RemoveEmptyEntries));
            else
                return new ObservableCollection<string> { ServerNameSuffix };
        }
    }
}
