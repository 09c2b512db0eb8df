using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// What the panels that pick a meeting's participants share: the participants the meeting had
    /// when the panel opened (OriginalParticipants) and the ones picked so far (NewParticipants),
    /// both starting with the organizer; the connection limit; and the rules that lock a user in
    /// the lists (the organizer and the signed-in user always, the original participants unless
    /// they may be unselected, everybody else once the limit is reached).
    /// </summary>
    internal abstract class AbstractAddParticipantViewModel : SubViewModel
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(AbstractAddParticipantViewModel));

        protected IRepository repository;
        protected ParticipantBase organizer;
        protected bool strictMeetingParticipantsCheck;
        protected int maximumConcurrentConnection = -1;
        protected bool allowUnSelectOnOriginalParticipants;

        private bool isVisible;
        private bool hasSelected;

        protected AbstractAddParticipantViewModel(IRepository repo)
        {
            repository = repo;
            OriginalParticipants = new ObservableCollection<ParticipantBase>();
            NewParticipants = new ObservableCollection<ParticipantBase>();
        }

        public ObservableCollection<ParticipantBase> OriginalParticipants { get; private set; }

        public ObservableCollection<ParticipantBase> NewParticipants { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }

        /// <summary>
        /// True when something beyond the locked participants is picked in the list shown.
        /// </summary>
        public bool HasSelected
        {
            get { return hasSelected; }
            set { SetProperty(ref hasSelected, value); }
        }

        public abstract void AddUserInAppointment(UserSelectionViewModel userVM);

        public abstract void DeleteUserInAppointment(UserSelectionViewModel userVM);

        /// <summary>
        /// Locks or frees the users of the list shown after the count of participants changed.
        /// </summary>
        public abstract void CheckMaximumConcurrentConnectionAfterSelect();

        protected bool IsUserInTheList(UserSelectionViewModel userVM, IEnumerable<ParticipantBase> participants)
        {
            return participants.Any(p => p.User != null && p.User.IsIdentical(userVM.User));
        }

        /// <summary>
        /// The organizer and the signed-in user stay in every meeting.
        /// </summary>
        protected bool IsOrganizerOrSelf(ParticipantBase participant)
        {
            if (participant == organizer)
            {
                return true;
            }

            if (participant.User == null)
            {
                return false;
            }

            return (organizer != null && organizer.User != null && participant.User.IsIdentical(organizer.User)) ||
                   participant.User.ID == repository.ProfileModel.UserProfile.ID;
        }

        /// <summary>
        /// A limit of -1, or a meeting whose participants are not checked, has room for everyone.
        /// </summary>
        protected bool CanAddMoreParticipants()
        {
            return !strictMeetingParticipantsCheck || maximumConcurrentConnection == -1 || NewParticipants.Count < maximumConcurrentConnection;
        }

        /// <summary>
        /// Ticks the users of a list who are picked, and locks the original participants that may
        /// not be taken out; then applies the connection limit.
        /// </summary>
        protected void UpdateUsersIsSelectedProperty(IEnumerable<UserSelectionViewModel> userVMs, IEnumerable<ParticipantBase> originalParticipants, IEnumerable<ParticipantBase> newParticipants)
        {
            if (userVMs == null)
            {
                return;
            }

            foreach (var userVM in userVMs.ToList())
            {
                userVM.IsSelected = IsUserInTheList(userVM, newParticipants);
                var originalParticipant = originalParticipants.FirstOrDefault(p => p.User != null && p.User.IsIdentical(userVM.User));
                if (originalParticipant != null)
                {
                    userVM.CanSelect = allowUnSelectOnOriginalParticipants && !IsOrganizerOrSelf(originalParticipant);
                }
            }

            CheckMaximumConcurrentConnectionAfterSelect();
        }
    }
}
