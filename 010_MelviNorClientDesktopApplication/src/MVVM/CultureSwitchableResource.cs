/*
 * Switches the application's display language at runtime: SetCulture applies one culture to both
 * resource classes and the current thread, then raises PropertyChanged for both resource
 * properties and finally CultureChanged, so bound views can re-read their text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    public class CultureSwitchableResource : INotifyPropertyChanged
    {
        private readonly Resources.Strings resourceStrings = new Resources.Strings();
        private readonly Resources.LanguageSettings resourceLanguageSettings = new Resources.LanguageSettings();

        public Resources.Strings ResourceStrings
        {
            get { return resourceStrings; }
            set { NotifyPropertyChanged("ResourceStrings"); }
        }

        public Resources.LanguageSettings ResourceLanguageSettings
        {
            get { return resourceLanguageSettings; }
            set { NotifyPropertyChanged("ResourceLanguageSettings"); }
        }

        public event EventHandler CultureChanged;

        public void SetCulture(CultureInfo ci)
        {
            // Both resource classes take the same culture, so every lookup through them uses the
            // new language.
            Resources.Strings.Culture = ci;
            Resources.LanguageSettings.Culture = ci;

            Thread.CurrentThread.CurrentCulture = ci;
            // This sets the default UI culture for threads created later; the current thread is
            // set on the next line.
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;

            // These assignments exist to raise PropertyChanged for both properties.
            ResourceStrings = new Resources.Strings();
            ResourceLanguageSettings = new Resources.LanguageSettings();

            CultureChanged?.Invoke(this, EventArgs.Empty);
        }

        public CultureSwitchableResource()
        {
            // The formatting culture is also set to the current UI culture here.
            SetCulture(Thread.CurrentThread.CurrentUICulture);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
