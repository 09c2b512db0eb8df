/*
 * Request body for updating a user profile: first and last names, their kana forms, language,
 * company, department and job title. Every member is an optional string, and the class defines no
 * FromJSON of its own.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UpdateUserInfoMeta : BaseMetaData
    {
        [DataMember(Name = "firstName", IsRequired = false)]
        public string firstName;
        [DataMember(Name = "lastName", IsRequired = false)]
        public string lastName;
        [DataMember(Name = "firstNameKana", IsRequired = false)]
        public string firstNameKana;
        [DataMember(Name = "lastNameKana", IsRequired = false)]
        public string lastNameKana;
        [DataMember(Name = "language", IsRequired = false)]
        public string language;
        [DataMember(Name = "companyName", IsRequired = false)]
        public string companyName;
        [DataMember(Name = "departmentName", IsRequired = false)]
        public string departmentName;
        [DataMember(Name = "jobTitle", IsRequired = false)]
        public string jobTitle;
    }
}
