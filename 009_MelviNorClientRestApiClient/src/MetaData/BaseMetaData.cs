using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// Base meta data.
    /// </summary>
    [DataContract]
    public class BaseMetaData
    {
        /// <summary>
        /// Get JSON from object.
        /// </summary>
        /// <returns>The JSON string.</returns>
        public string ToJSON()
        {
            // The serializer is built from the runtime type, so a subclass writes all of its own
            // data members, not just the base ones.
            DataContractJsonSerializer s = new DataContractJsonSerializer(GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                s.WriteObject(stream, this);
                // Rewind after writing, or the reader starts at the end and returns an empty
                // string.
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Get object from JSON.
        /// </summary>
        /// <typeparam name="T">Object type.</typeparam>
        /// <param name="jsonString">JSON string.</param>
        /// <returns>Deserialized object.</returns>
        protected static T FromJSON<T>(string jsonString)
        {
            DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(T));
            // The bytes are UTF-16 because that is what Encoding.Unicode produces, and the JSON
            // serializer detects that encoding from the bytes themselves.
            using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                return (T)s.ReadObject(stream);
            }
        }

        /// <summary>
        /// Get object list from JSON.
        /// </summary>
        /// <typeparam name="T">Object type.</typeparam>
        /// <param name="jsonString">JSON string.</param>
        /// <returns>Deserialized object list.</returns>
        public static List<T> FromJSONToList<T>(string jsonString)
        {
            // A null or empty response body yields an empty list rather than a parse error.
            // Non-empty input that is not valid JSON still throws.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<T>();
            }
            return BaseMetaData.FromJSON<List<T>>(jsonString);
        }
    }
}
