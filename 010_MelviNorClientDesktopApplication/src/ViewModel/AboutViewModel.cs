using System;
using System.Reflection;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AboutViewModel : SubViewModel
    {
        private string version;
        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                OnPropertyChanged("Version");
            }
        }

        IRepository repository;

        public AboutViewModel(IRepository repo)
        {
            Title = "About";
            repository = repo;
            Version = Strings.About_Version;

            Version v = Assembly.GetEntryAssembly().GetName().Version;
            Version = string.Format(Version, v.ToString());
        }
        public string Copyright
        {
            get
            {
                // Read fresh on each get, from the executing assembly rather than the entry
                // assembly, which can differ.
                AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                    typeof(AssemblyCopyrightAttribute),
                    false);
                return copyright.Copyright;
            }
        }
    }
}
