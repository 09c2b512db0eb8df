using System;
using System.Globalization;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A user of the tenant, known by its user ID.
    /// </summary>
    public class User : NamedUserBase
    {
        private string firstNameKana;
        private string lastNameKana;
        private string pictureUrl;
        private string company;
        private string companyId;
        private string department;
        private string departmentId;
        private string jobTitle;
        private string language;
        private UserRole userRole;
        private UserAuthenticationType userAuthenticationType;
        private UserSubscriptionMeta userSubscription;

        public override object Identifier => ID;

        public override UserType UserType => UserType.User;

        public string FirstNameKana
        {
            get => firstNameKana;
            set => SetProperty(ref firstNameKana, value, "FirstNameKana");
        }

        public string LastNameKana
        {
            get => lastNameKana;
            set => SetProperty(ref lastNameKana, value, "LastNameKana");
        }

        /// <summary>
        /// Position of the first name in the written name: 0 when it comes first, 1 when the
        /// family name comes first, as in Japanese.
        /// </summary>
        public int FirstNameRank => IsFamilyNameFirst(Language) ? 1 : 0;

        public string PictureUrl
        {
            get => pictureUrl;
            set => SetProperty(ref pictureUrl, value, "PictureUrl");
        }

        public string Company
        {
            get => company;
            set => SetProperty(ref company, value, "Company");
        }

        public string CompanyId
        {
            get => companyId;
            set => SetProperty(ref companyId, value, "CompanyId");
        }

        public string Department
        {
            get => department;
            set => SetProperty(ref department, value, "Department");
        }

        public string DepartmentId
        {
            get => departmentId;
            set => SetProperty(ref departmentId, value, "DepartmentId");
        }

        public string JobTitle
        {
            get => jobTitle;
            set => SetProperty(ref jobTitle, value, "JobTitle");
        }

        public string Language
        {
            get => language;
            // FirstNameRank is derived from Language, so it is raised along with it.
            set { if (SetProperty(ref language, value, "Language")) OnPropertyChanged("FirstNameRank"); }
        }

        public UserRole UserRole
        {
            get => userRole;
            set => SetProperty(ref userRole, value, "UserRole");
        }

        public UserAuthenticationType UserAuthenticationType
        {
            get => userAuthenticationType;
            set => SetProperty(ref userAuthenticationType, value, "UserAuthenticationType");
        }

        public UserSubscriptionMeta UserSubscription
        {
            get => userSubscription;
            set => SetProperty(ref userSubscription, value, "UserSubscription");
        }

        /// <summary>
        /// The written name: family name first where the current language writes it so (Japanese),
        /// the given name first elsewhere. A missing part is left out.
        /// </summary>
        public static string GetDisplayName(string firstName, string lastName)
        {
            var first = firstName ?? string.Empty;
            var last = lastName ?? string.Empty;
            var name = IsFamilyNameFirst(CultureInfo.CurrentUICulture.Name)
                ? string.Format("{0} {1}", last, first)
                : string.Format("{0} {1}", first, last);
            // Trim removes the space a missing part leaves behind. For example, ("Taro", null)
            // gives "Taro", and two missing parts give an empty string.
            return name.Trim();
        }

        private static bool IsFamilyNameFirst(string cultureName)
        {
            // A null culture counts as given-name-first. The prefix test ignores case, so both
            // "ja" and "ja-JP" match.
            return cultureName != null && cultureName.StartsWith("ja", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A new user is filled through SetFromMeta, which a derived type can call to fill itself
        /// the same way.
        /// </summary>
        public static User FromMeta(UserMeta meta)
        {
            var user = new User();
            user.SetFromMeta(meta);
            return user;
        }

        protected void SetFromMeta(UserMeta meta)
        {
            // An empty UserID gives Guid.Empty; one that is not a GUID makes the constructor throw
            // FormatException.
            ID = string.IsNullOrEmpty(meta.UserID) ? Guid.Empty : new Guid(meta.UserID);
            FirstName = meta.FirstName;
            LastName = meta.LastName;
            FirstNameKana = meta.FirstNameKana;
            LastNameKana = meta.LastNameKana;
            Email = meta.EMail;
            PictureUrl = meta.ThumbnailUri;
            Company = meta.CompanyName;
            CompanyId = meta.CompanyID;
            Department = meta.DepartmentName;
            DepartmentId = meta.DepartmentID;
            JobTitle = meta.JobTitle;
            Language = meta.Language;
            UserSubscription = meta.UserSubscription;
            // An unknown role or authentication type keeps the enum's first value.
            Enum.TryParse(meta.UserRole, true, out UserRole role);
            UserRole = role;
            Enum.TryParse(meta.AuthenticationType, true, out UserAuthenticationType authenticationType);
            UserAuthenticationType = authenticationType;
        }

        /// <summary>
        /// Unlike UserDirectoryMember.ToMeta, the ID is always sent as text, even when it is
        /// Guid.Empty. Role and authentication type go out as enum names, the form SetFromMeta
        /// parses back.
        /// </summary>
        public override UserMeta ToMeta()
        {
            return new UserMeta
            {
                UserID = ID.ToString(),
                FirstName = FirstName,
                LastName = LastName,
                FirstNameKana = FirstNameKana,
                LastNameKana = LastNameKana,
                DisplayName = DisplayName,
                EMail = Email,
                ThumbnailUri = PictureUrl,
                CompanyID = CompanyId,
                CompanyName = Company,
                DepartmentID = DepartmentId,
                DepartmentName = Department,
                JobTitle = JobTitle,
                Language = Language,
                UserSubscription = UserSubscription,
                UserRole = UserRole.ToString(),
                AuthenticationType = UserAuthenticationType.ToString(),
                UserType = UserType.ToString()
            };
        }

        public override void UpdateNewData(UserBase user)
        {
            // The base copies the fields it owns first; only these User fields depend on the cast
            // below.
            base.UpdateNewData(user);
            var u = user as User;
            // Data of another user type updates only the base fields.
            if (u == null)
            {
                return;
            }
            FirstNameKana = u.FirstNameKana;
            LastNameKana = u.LastNameKana;
            PictureUrl = u.PictureUrl;
            Company = u.Company;
            CompanyId = u.CompanyId;
            Department = u.Department;
            DepartmentId = u.DepartmentId;
            JobTitle = u.JobTitle;
            Language = u.Language;
            UserRole = u.UserRole;
            UserAuthenticationType = u.UserAuthenticationType;
            UserSubscription = u.UserSubscription;
        }
    }
}
