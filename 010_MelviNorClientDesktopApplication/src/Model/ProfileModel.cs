using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The profile of whoever uses the client: the signed-in user, or the guest of a guest login.
    /// </summary>
    public class ProfileModel : ModelBase
    {
        private readonly IAPIService apiService;
        private User userProfile;
        private GuestProfile guestProfile;

        public ProfileModel(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        public User UserProfile
        {
            get => userProfile;
            set
            {
                if (SetProperty(ref userProfile, value, "UserProfile"))
                {
                    OnPropertyChanged("IsAdmin");
                    OnPropertyChanged("IsLimitedUser");
                }
            }
        }

        public GuestProfile GuestProfile
        {
            get => guestProfile;
            set
            {
                if (SetProperty(ref guestProfile, value, "GuestProfile"))
                {
                    OnPropertyChanged("IsGuest");
                }
            }
        }

        /// <summary>
        /// True from a guest login on.
        /// </summary>
        public bool IsGuest => GuestProfile != null;

        public bool IsAdmin => UserProfile != null && (UserProfile.UserRole == UserRole.TenantAdmin || UserProfile.UserRole == UserRole.UserAdmin);

        public bool IsLimitedUser => UserProfile != null && UserProfile.UserRole == UserRole.LimitedUser;

        /// <summary>
        /// Loads the signed-in user's profile. Without the iCalendar setting of the server the
        /// profile carries no iCalendar choice, so none is sent back with it. A failed request is
        /// thrown as its exception.
        /// </summary>
        public async Task LoadProfileInfo(bool isEnableICalendarSetting)
        {
            var result = await apiService.GetUser(apiService.UserID, true);
            if (result.HasError)
            {
                throw result.Exception ?? new InvalidOperationException(result.DisplayErrorMessage);
            }
            var profile = User.FromMeta(result.Result);
            if (!isEnableICalendarSetting && profile.UserSubscription != null)
            {
                profile.UserSubscription.iCalSend = null;
            }
            UserProfile = profile;
        }
    }
}
