/*
 * Pairs a SortType with its display name, raising a property-change notification only when either
 * value actually changes.
 */
using System;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    class SortItemViewModel : ModelBase
    {
        private SortType _Type;

        public SortType Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        private string _SortName;

        public string SortName
        {
            get { return _SortName; }
            set
            {
                if (_SortName != value)
                {
                    _SortName = value;
                    OnPropertyChanged(nameof(SortName));
                }
            }
        }

        /// <summary>
        /// The name is fixed text chosen per type: Name, Date and Size map to matching labels, and
        /// any other SortType throws NotImplementedException naming that value. A new enum member
        /// therefore needs a case here before SortControlViewModel can be built with it.
        /// </summary>
        public SortItemViewModel(SortType type)
        {
            Type = type;
            switch (type)
            {
                case SortType.Name:
                    SortName = "Name"; break;
                case SortType.Date:
                    SortName = "Date"; break;
                case SortType.Size:
                    SortName = "Size"; break;
                default:
                    throw new NotImplementedException(type.ToString());
            }
        }
    }
}
