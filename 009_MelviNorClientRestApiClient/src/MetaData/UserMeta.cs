/*
 * Carries a user record read from and written to JSON under the camel-case names in the
 * attributes, and parses one user or a list through BaseMetaData. Only userId, firstName and
 * lastName are marked required. Delegates and Delegators nest further UserMeta objects, and
 * subscription settings nest a UserSubscriptionMeta. A copy constructor builds a new user from
 * part of another user's fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UserMeta : BaseMetaData
    {
        public UserMeta()
        {

        }
        /// <summary>
        /// Copies fourteen of the twenty-three fields. DisplayName, Password, CompanyID,
        /// CompanyName, DepartmentID, DepartmentName, Delegators, UserRole and AuthenticationType
        /// stay null on the new object. userMeta must not be null, or the first read throws.
        /// </summary>
        public UserMeta(UserMeta userMeta)
        {
            this.UserID = userMeta.UserID;
            this.FirstName = userMeta.FirstName;
            this.FirstNameKana = userMeta.FirstNameKana;
            this.LastName = userMeta.LastName;
            this.LastNameKana = userMeta.LastNameKana;
            this.EMail = userMeta.EMail;
            this.GuestName = userMeta.GuestName;
            this.ThumbnailUri = userMeta.ThumbnailUri;
            this.Language = userMeta.Language;
            // Delegates and UserSubscription are assigned by reference, so the copy shares the
            // same list and subscription object with the source, and changes to them show through
            // both.
            this.Delegates = userMeta.Delegates;
            this.UserSubscription = userMeta.UserSubscription;
            this.JobTitle = userMeta.JobTitle;
            this.UserType = userMeta.UserType;
            this.GuestId = userMeta.GuestId;
        }
        [DataMember(Name = "userId", IsRequired = true)]
        public string UserID;
        [DataMember(Name = "firstName", IsRequired = true)]
        public string FirstName;
        [DataMember(Name = "firstNameKana", IsRequired = false)]
        public string FirstNameKana;
        [DataMember(Name = "lastName", IsRequired = true)]
        public string LastName;
        [DataMember(Name = "lastNameKana", IsRequired = false)]
        public string LastNameKana;
        [DataMember(Name = "displayName", IsRequired = false)]
        public string DisplayName;
        [DataMember(Name = "guestName", IsRequired = false)]
        public string GuestName;
        [DataMember(Name = "email", IsRequired = false)]
        public string EMail;
        [DataMember(Name = "password", IsRequired = false)]
        public string Password;
        [DataMember(Name = "jobTitle", IsRequired = false)]
        public string JobTitle;
        [DataMember(Name = "companyId", IsRequired = false)]
        public string CompanyID;
        [DataMember(Name = "companyName", IsRequired = false)]
        public string CompanyName;
        [DataMember(Name = "departmentId", IsRequired = false)]
        public string DepartmentID;
        [DataMember(Name = "departmentName", IsRequired = false)]
        public string DepartmentName;
        [DataMember(Name = "language", IsRequired = false)]
        public string Language;
        /// <summary>
        /// Unlike the Uri field in ThumbnailURIMeta, this thumbnail address is kept as a plain
        /// string.
        /// </summary>
        [DataMember(Name = "thumbnailUri", IsRequired = false)]
        public string ThumbnailUri;
        [DataMember(Name = "delegates", IsRequired = false)]
        public List<UserMeta> Delegates;
        [DataMember(Name = "delegators", IsRequired = false)]
        public List<UserMeta> Delegators;
        [DataMember(Name = "userType", IsRequired = false)]
        public string UserType;
        [DataMember(Name = "userSubscription", IsRequired = false)]
        public UserSubscriptionMeta UserSubscription;
        [DataMember(Name = "userRole", IsRequired = false)]
        public string UserRole;
        [DataMember(Name = "authenticationType", IsRequired = false)]
        public string AuthenticationType;
        [DataMember(Name = "guestId", IsRequired = false)]
        public string GuestId;

        public static UserMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<UserMeta>(jsonString);
        }

        /// <summary>
        /// Null or empty input returns a new empty list. Any other input is passed to the shared
        /// deserializer as a JSON array of users.
        /// </summary>
        public static List<UserMeta> FromJSONToList(string jsonString)
        {
            return string.IsNullOrEmpty(jsonString) ?
                new List<UserMeta>() : BaseMetaData.FromJSON<List<UserMeta>>(jsonString);
        }
    }
}
