/*
 * Data contracts for signing in: LoginRequestMeta is the request written out with ToJSON, while
 * the response-side types are filled by their FromJSON methods, which pass their own type to the
 * protected base parser so callers outside the class hierarchy can parse. LoginResponseMeta nests
 * an ActivationStatusMeta, which the serializer builds from the activationStatus object in the
 * same pass. None of the keys here is marked required, so absent keys leave strings and lists null
 * and bools false rather than failing the parse.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Login request.
    /// </summary>
    [DataContract]
    public class LoginRequestMeta : BaseMetaData
    {
        /// <summary>
        /// No member here sets EmitDefaultValue, so ToJSON writes every null string as a JSON null
        /// under its key rather than leaving the key out.
        /// </summary>
        [DataMember(Name = "userName")]
        public string UserName;

        [DataMember(Name = "password")]
        public string Password;

        [DataMember(Name = "idToken")]
        public string IdToken;

        [DataMember(Name = "oldDeviceId")]
        public string OldDeviceId;

        [DataMember(Name = "deviceId")]
        public string DeviceId;

        [DataMember(Name = "deviceType")]
        public string DeviceType;

        [DataMember(Name = "credentialType")]
        public string CredentialType;

        public LoginRequestMeta(string userName, string password, string deviceID)
        {
        }

        public LoginRequestMeta(
            string userName, string password, string idToken,
            string oldDeviceId, string deviceId, string deviceType, string credentialType)
        {
            UserName = userName;
            Password = password;
            IdToken = idToken;
            OldDeviceId = oldDeviceId;
            DeviceId = deviceId;
            DeviceType = deviceType;
            CredentialType = credentialType;
        }

        /// <summary>
        /// Reading from JSON does not run either constructor; fields are set straight from the keys
        /// present.
        /// </summary>
        public new static LoginRequestMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<LoginRequestMeta>(jsonString);
        }
    }

    /// <summary>
    /// Login response.
    /// </summary>
    [DataContract]
    public class LoginResponseMeta : BaseMetaData
    {
        [DataMember(Name = "userId")]
        public string UserId;

        [DataMember(Name = "sessionId")]
        public string SessionID;

        /// <summary>
        /// An absent activationStatus leaves this null, so callers reading Activated must check it
        /// first.
        /// </summary>
        [DataMember(Name = "activationStatus")]
        public ActivationStatusMeta ActivationStatus;

        public new static LoginResponseMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<LoginResponseMeta>(jsonString);
        }
    }

    /// <summary>
    /// logininformation.
    /// </summary>
    [DataContract]
    public class LoginInfoMeta : BaseMetaData
    {
        /// <summary>
        /// Each value is kept exactly as the server sent it; nothing here checks or combines them.
        /// </summary>
        [DataMember(Name = "endpoint")]
        public string EndPoint;

        [DataMember(Name = "appId")]
        public string AppId;

        [DataMember(Name = "redirectUrl")]
        public string RedirectUrl;

        [DataMember(Name = "responseType")]
        public string ResponseType;

        [DataMember(Name = "scope")]
        public string Scope;

        [DataMember(Name = "prompt")]
        public string Prompt;

        [DataMember(Name = "nonce")]
        public string Nonce;

        public new static LoginInfoMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<LoginInfoMeta>(jsonString);
        }
    }

    /// <summary>
    /// Activation status.
    /// </summary>
    [DataContract]
    public class ActivationStatusMeta : BaseMetaData
    {
        /// <summary>
        /// A missing activated key reads as false, the same as an explicit false.
        /// </summary>
        [DataMember(Name = "activated")]
        public bool Activated;

        [DataMember(Name = "causes")]
        public List<string> Causes;

        public new static ActivationStatusMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<ActivationStatusMeta>(jsonString);
        }
    }


    /// <summary>
    /// Quota limit response.
    /// </summary>
    [DataContract]
    public class QuotaLimitReponseMeta : BaseMetaData
    {
        [DataMember(Name = "causes")]
        public List<string> Causes;

        public new static QuotaLimitReponseMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<QuotaLimitReponseMeta>(jsonString);
        }
    }

    /// <summary>
    /// Need user creation response.
    /// </summary>
    [DataContract]
    public class NeedUserCreationReponseMeta : BaseMetaData
    {
        [DataMember(Name = "userId")]
        public string UserId;

        /// <summary>
        /// Unlike the Causes lists in the types above, causes here is a single string, so the
        /// server must send it as a JSON string; an array under this key fails to parse.
        /// </summary>
        [DataMember(Name = "causes")]
        public string Causes;

        public new static NeedUserCreationReponseMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<NeedUserCreationReponseMeta>(jsonString);
        }
    }
}
