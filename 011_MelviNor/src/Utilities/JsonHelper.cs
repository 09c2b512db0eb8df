/*
 * Serializes objects to and from JSON text with DataContractJsonSerializer, using a memory stream
 * as the bridge between strings and the serializer.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace MelviNor.Utilities.JsonHelper
{
    public static class JsonHelper
    {
        public static T FromJSON<T>(this string jsonString)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

            // The string is encoded as UTF-16, which the JSON reader detects from the bytes.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                return (T)serializer.ReadObject(memoryStream);
            }
        }

        public static string ToJSON(this object obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Uses the runtime type, so a derived object is serialized with its own members.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
                serializer.WriteObject(memoryStream, obj);
                memoryStream.Position = 0;

                using (StreamReader streamReader = new StreamReader(memoryStream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
    }
}
