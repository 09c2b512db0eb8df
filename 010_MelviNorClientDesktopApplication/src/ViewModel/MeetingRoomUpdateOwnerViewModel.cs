using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// This class act as the viewmodel for the update meeting room owner dialog.
    /// When a user wants to update room owner, this dialog will be created.
    /// And this viewmodel has current room owner and new owner list.
    /// </summary>
    public class MeetingRoomUpdateOwnerViewModel : ModelBase
    {
        #region Fields
        private ObservableCollection<ParticipantBase> newOwnerList = new ObservableCollection<ParticipantBase>();
        private ParticipantBase selectedNewOwner;
        #endregion Fields

        #region Constructor
        public MeetingRoomUpdateOwnerViewModel()
            : base()
        {

        }
        #endregion Constructor

        #region Properties
        public ObservableCollection<ParticipantBase> NewOwnerList
        {
            get { return newOwnerList; }
            set { SetProperty(ref newOwnerList, value); }
        }
        public ParticipantBase SelectedNewOwner
        {
            get { return selectedNewOwner; }
            set { SetProperty(ref selectedNewOwner, value); }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// The current owner is always first and selected by default, so confirming without a
        /// choice keeps the same owner. If participants also contains the current owner, that owner
        /// appears twice.
        /// </summary>
        public void PrepareParticipantList(List<ParticipantBase> participants, ParticipantBase currentOwner)
        {
            // The collection instance is reused rather than replaced, so existing bindings keep
            // seeing updates.
            NewOwnerList.Clear();
            NewOwnerList.Add(currentOwner);
            SelectedNewOwner = currentOwner;

            foreach (var p in participants)
            {
                NewOwnerList.Add(p);
            }
        }
        #endregion Methods
    }
}
