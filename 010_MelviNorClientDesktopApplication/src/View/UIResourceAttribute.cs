using System;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Names, on an enum value, the UI text that shows it and the key under which it is asked
    /// for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class UIResourceAttribute : Attribute
    {
        public UIResourceAttribute(string textKey, string key)
        {
            TextKey = textKey;
            Key = key;
        }

        public string TextKey { get; private set; }

        public string Key { get; private set; }
    }
}
