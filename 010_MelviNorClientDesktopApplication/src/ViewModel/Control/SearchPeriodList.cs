/*
 * Represents one entry of the library search period list, pairing the period kind with its display
 * text. Both raise change notifications through ModelBase, so bound lists update when the text is
 * replaced on a culture change.
 */
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    internal class SearchPeriodList : ModelBase
    {
        private PeriodLibraryListEnum periodLibraryEnum;
        private string periodSearchString;

        public PeriodLibraryListEnum PeriodLibraryEnum
        {
            get { return periodLibraryEnum; }
            set { SetProperty(ref periodLibraryEnum, value); }
        }

        public string PeriodSearchString
        {
            get { return periodSearchString; }
            set { SetProperty(ref periodSearchString, value); }
        }
    }
}
