namespace MelviNor.Client.RestApiClient.MetaData
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ChangeProfileMeta : BaseMetaData
    {
        [DataMember(Name = "firstName", IsRequired = true)]
        public string FirstName;

        [DataMember(Name = "firstNameKana", IsRequired = false)]
        public string FirstNameKana;

        [DataMember(Name = "lastName", IsRequired = true)]
        public string LastName;

        [DataMember(Name = "lastNameKana", IsRequired = false)]
        public string LastNameKana;

        [DataMember(Name = "email", IsRequired = false)]
        public string EMail;

        [DataMember(Name = "language", IsRequired = false)]
        public string Language;

        [DataMember(Name = "userSubscription", IsRequired = false)]
        public UserSubscriptionMeta UserSubscription;


        /// <summary>
        /// Equals the specified obj.
        /// </summary>
        /// <returns>The equals.</returns>
        /// <param name="obj">Object.</param>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            ChangeProfileMeta changeProfileMeta = obj as ChangeProfileMeta;
            if (changeProfileMeta == null)
            {
                return false;
            }
            // Comparison is by value on the profile text fields only. UserSubscription is left out
            // of equality.
            if (changeProfileMeta.FirstName != this.FirstName)
            {
                return false;
            }
            if (changeProfileMeta.FirstNameKana != this.FirstNameKana)
            {
                return false;
            }
            if (changeProfileMeta.LastName != this.LastName)
            {
                return false;
            }
            if (changeProfileMeta.LastNameKana != this.LastNameKana)
            {
                return false;
            }
            if (changeProfileMeta.EMail != this.EMail)
            {
                return false;
            }
            if (changeProfileMeta.Language != this.Language)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // A null FirstName, LastName or EMail is hashed as an empty string. Because
            // Equals compares more fields than this hash uses, equal objects still hash alike, but
            // the reverse does not hold.
            return (this.FirstName ?? string.Empty).GetHashCode() ^ (this.LastName ?? string.Empty).GetHashCode() ^ (this.EMail ?? string.Empty).GetHashCode();
        }
    }
}
