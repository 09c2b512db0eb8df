using System;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A person the client lists: a user of the tenant, a guest or a directory member.
    /// </summary>
    public abstract class UserBase : IdentifiableModelBase<object>, ICloneable
    {
        private Guid id;
        private string email;
        private bool isFavorite;
        private bool editGuestMode;
        private bool showGuestEditControls;
        private string tempName;
        private string tempEmail;

        public Guid ID
        {
            get => id;
            set => SetProperty(ref id, value, "ID");
        }

        public string Email
        {
            get => email;
            set => SetProperty(ref email, value, "Email");
        }

        public abstract UserType UserType { get; }

        public abstract string DisplayName { get; }

        public bool IsFavorite
        {
            get => isFavorite;
            set => SetProperty(ref isFavorite, value, "IsFavorite");
        }

        /// <summary>
        /// True while the name and e-mail of a guest are being edited in a list.
        /// </summary>
        public bool EditGuestMode
        {
            get => editGuestMode;
            set => SetProperty(ref editGuestMode, value, "EditGuestMode");
        }

        public bool ShowGuestEditControls
        {
            get => showGuestEditControls;
            set => SetProperty(ref showGuestEditControls, value, "ShowGuestEditControls");
        }

        /// <summary>
        /// The name being edited; the stored name changes only when the edit is confirmed.
        /// </summary>
        public string TempName
        {
            get => tempName;
            set => SetProperty(ref tempName, value, "TempName");
        }

        /// <summary>
        /// The e-mail being edited; the stored e-mail changes only when the edit is confirmed.
        /// </summary>
        public string TempEmail
        {
            get => tempEmail;
            set => SetProperty(ref tempEmail, value, "TempEmail");
        }

        public abstract UserMeta ToMeta();

        /// <summary>
        /// Guests come back as <see cref="Guest"/>, every other user type as <see cref="User"/>.
        /// </summary>
        public static UserBase FromMeta(UserMeta meta)
        {
            if (Enum.TryParse(meta.UserType, true, out UserType userType) && userType == UserType.Guest)
            {
                return Guest.FromMeta(meta);
            }
            return User.FromMeta(meta);
        }

        /// <summary>
        /// Case-insensitive search in the display name and the e-mail; an empty keyword matches
        /// everybody.
        /// </summary>
        public virtual bool Match(string keyWord)
        {
            if (string.IsNullOrEmpty(keyWord))
            {
                return true;
            }
            return Contains(DisplayName, keyWord) || Contains(Email, keyWord);
        }

        protected static bool Contains(string value, string keyWord)
        {
            return value != null && value.IndexOf(keyWord.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Adds the user to, or removes it from, the favourites on the server; IsFavorite follows
        /// when the server accepts. A failed call gives false.
        /// </summary>
        public async Task<bool> UpdateFavorite(IAPIService apiService, bool isFavorite)
        {
            var result = isFavorite
                ? await apiService.AddFavorite(ID.ToString(), UserType.ToString())
                : await apiService.RemoveFavorite(ID.ToString(), UserType.ToString());
            if (result.HasError)
            {
                return false;
            }
            if (result.Result)
            {
                IsFavorite = isFavorite;
            }
            return result.Result;
        }

        /// <summary>
        /// Takes the values of a newer copy of the same user, so that references to this instance
        /// show them.
        /// </summary>
        public virtual void UpdateNewData(UserBase user)
        {
            ID = user.ID;
            Email = user.Email;
            OnPropertyChanged("DisplayName");
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
