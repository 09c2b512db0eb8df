/*
 * Describes an upload file type as two strings, an extension and its category, read from JSON. It
 * parses either one object or a list through the shared BaseMetaData deserializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UploadFileTypeMeta : BaseMetaData
    {
        [DataMember(Name = "extension", IsRequired = true)]
        public string extension;

        [DataMember(Name = "extensionCategory", IsRequired = true)]
        public string extensionCategory;

        public static UploadFileTypeMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<UploadFileTypeMeta>(jsonString);
        }

        public static List<UploadFileTypeMeta> FromJSONToList(string jsonString)
        {
            // A null or empty string returns a new empty list instead of reaching the
            // deserializer, so empty input never fails here.
            return string.IsNullOrEmpty(jsonString) ?
              new List<UploadFileTypeMeta>() : BaseMetaData.FromJSON<List<UploadFileTypeMeta>>(jsonString);
        }
    }
}
