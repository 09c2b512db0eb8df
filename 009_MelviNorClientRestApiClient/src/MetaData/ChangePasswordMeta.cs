/*
 * Request body for changing a password: the inherited ToJSON writes the three fields under the
 * keys oldPassword, newPassword and deviceId, and the constructor stores all three arguments
 * without checking them.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ChangePasswordMeta : BaseMetaData
    {
        [DataMember(Name = "oldPassword", IsRequired = true)]
        public string OldPassword;

        [DataMember(Name = "newPassword", IsRequired = true)]
        public string NewPassword;

        [DataMember(Name = "deviceId")]
        public string DeviceID;

        public ChangePasswordMeta(string oldPassword, string newPassword, string deviceID)
        {
            this.OldPassword = oldPassword;
            this.NewPassword = newPassword;
            this.DeviceID = deviceID;
        }
    }
}
