namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Device registration request.
    /// </summary>
    [DataContract]
    public class DeviceRegistrationMeta : BaseMetaData
    {
        /// <summary>
        /// Registration key.
        /// </summary>
        [DataMember(Name = "key")]
        public string RegistrationKey;

        /// <summary>
        /// Device Id.
        /// </summary>
        [DataMember(Name = "deviceId")]
        public string DeviceID;

        /// <summary>
        /// Device name.
        /// </summary>
        [DataMember(Name = "name")]
        public string DeviceName;

        /// <summary>
        /// User Id.
        /// </summary>
        [DataMember(Name = "userId")]
        public string UserId;

        /// <summary>
        /// Initializes a new instance of the <see cref="MelviNor.Client.RestApiClient.MetaData.DeviceRegistrationMeta"/> class.
        /// </summary>
        /// <param name="registrationKey">Registration key.</param>
        /// <param name="deviceID">Device id.</param>
        /// <param name="deviceName">Device name.</param>
        /// <param name="userId">User id.</param>
        public DeviceRegistrationMeta(string registrationKey, string deviceID, string deviceName, string userId)
        {
            // The JSON keys differ from the field names: key, deviceId, name and userId. Renaming
            // a field here does not change the request body.
            this.RegistrationKey = registrationKey;
            this.DeviceID = deviceID;
            this.DeviceName = deviceName;
            this.UserId = userId;
        }
    }
}
