/*
 * Holds the state of a laser pointer on the ink canvas: its owner's ids and display name, whether
 * the name tag shows, and its visibility. Every setter notifies only on a real change.
 */
using System;
using System.Windows;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    class LaserPointerViewModel : AdornerItemViewModel
    {
        public Guid OwnerId { get; set; }
        /// <summary>
        /// Nullable, unlike OwnerId, so a pointer may carry no client id.
        /// </summary>
        public Guid? ClientID { get; set; }

        /// <summary>
        /// Read once from the LaserPointerNameTag setting when the object is created; a later
        /// change to the setting does not reach an existing pointer.
        /// </summary>
        private bool _ShowDisplayName = Properties.Settings.Default.LaserPointerNameTag;
        private string _OwnerDisplayName;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value.
        /// </summary>
        private Visibility _Visibility;

        public string OwnerDisplayName
        {
            get { return _OwnerDisplayName; }
            set
            {
                if (_OwnerDisplayName != value)
                {
                    _OwnerDisplayName = value;
                    OnPropertyChanged("OwnerDisplayName");
                }
            }
        }

        public bool ShowDisplayName
        {
            get { return _ShowDisplayName; }
            set
            {
                if (_ShowDisplayName != value)
                {
                    _ShowDisplayName = value;
                    OnPropertyChanged("ShowDisplayName");
                }
            }
        }

        public Visibility Visibility
        {
            get { return _Visibility; }
            set
            {
                if (_Visibility != value)
                {
                    _Visibility = value;
                    OnPropertyChanged("Visibility");
                }
            }
        }
    }
}
