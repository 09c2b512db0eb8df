using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A guest from outside the tenant. Guests are known by their e-mail address, compared
    /// without regard to case.
    /// </summary>
    public class Guest : UserBase
    {
        private string name;
        private Guid guestId;
        private bool isAdded;

        public Guest(string email)
        {
            Email = email;
            TempEmail = email;
        }

        public Guest(string email, string name) : this(email)
        {
            Name = name;
            TempName = name;
        }

        public override object Identifier => Email?.ToLowerInvariant();

        public override UserType UserType => UserType.Guest;

        public string Name
        {
            get => name;
            set { if (SetProperty(ref name, value, "Name")) OnPropertyChanged("DisplayName"); }
        }

        /// <summary>
        /// The guest's own ID, which the meeting and self-booking records refer to; ID is the
        /// contact ID of the guest in the user's address book.
        /// </summary>
        public Guid GuestId
        {
            get => guestId;
            set => SetProperty(ref guestId, value, "GuestId");
        }

        public bool IsAdded
        {
            get => isAdded;
            set => SetProperty(ref isAdded, value, "IsAdded");
        }

        /// <summary>
        /// The name, or the e-mail address for a guest without a name.
        /// </summary>
        public override string DisplayName => string.IsNullOrEmpty(Name) ? Email : Name;

        public static Guest FromMeta(UserMeta meta)
        {
            var name = string.IsNullOrEmpty(meta.GuestName) ? meta.DisplayName : meta.GuestName;
            var guest = new Guest(meta.EMail, name)
            {
                ID = string.IsNullOrEmpty(meta.UserID) ? Guid.Empty : new Guid(meta.UserID),
                GuestId = string.IsNullOrEmpty(meta.GuestId) ? Guid.Empty : new Guid(meta.GuestId)
            };
            return guest;
        }

        public override UserMeta ToMeta()
        {
            return new UserMeta
            {
                UserID = ID == Guid.Empty ? null : ID.ToString(),
                EMail = Email,
                GuestName = Name,
                DisplayName = Name,
                UserType = UserType.ToString(),
                GuestId = GuestId == Guid.Empty ? null : GuestId.ToString()
            };
        }

        public override void UpdateNewData(UserBase user)
        {
            base.UpdateNewData(user);
            var guest = user as Guest;
            if (guest == null)
            {
                return;
            }
            Name = guest.Name;
            GuestId = guest.GuestId;
            TempName = guest.Name;
            TempEmail = guest.Email;
        }
    }
}
