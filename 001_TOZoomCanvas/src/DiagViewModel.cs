/*
 * Holds the two collections that the diagnostics window binds to, and raises PropertyChanged with
 * the property's name whenever either collection is replaced. Only replacement is announced this
 * way; changes inside a collection reach bindings through ObservableCollection's own
 * notifications. TileCollection starts null, while UsingObject starts as an empty collection.
 */
using System.Collections.ObjectModel;

namespace TOZoomCanvas
{
    class DiagViewModel: System.ComponentModel.INotifyPropertyChanged
    {
        private ObservableCollection<ITileHost> tileCollection;
        public ObservableCollection<ITileHost> TileCollection
        {
            get { return tileCollection; }
            set
            {
                tileCollection = value;
                this.OnPropertyChanged("TileCollection");
            }
        }

        private ObservableCollection<object> usingObject = new ObservableCollection<object>();
        public ObservableCollection<object> UsingObject
        {
            get { return usingObject; }
            set
            {
                usingObject = value;
                OnPropertyChanged("UsingObject");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
