/*
 * Describes a footnote exchanged with the REST API as a data contract of title, content, id and
 * creation time. It is built from JSON through the inherited generic FromJSON and copied through
 * ICloneable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class FootnoteMeta : BaseMetaData, ICloneable
    {
        public enum FootnoteTarget
        {
            Meeting = 0,
            Room = 1
        }

        [DataMember(Name = "title", IsRequired = false)]
        public string title;

        [DataMember(Name = "content", IsRequired = false)]
        public string content;

        [DataMember(Name = "footnoteId", IsRequired = false)]
        public string footnoteId;

        /// <summary>
        /// The contract asks that a createdAt still holding default(DateTime) be left out when
        /// serialized, rather than sent as that minimum date.
        /// </summary>
        [DataMember(Name = "createdAt", IsRequired = false, EmitDefaultValue = false)]
        public DateTime createdAt;

        public static FootnoteMeta FromJSON(string jsonString)
        {
            return FromJSON<FootnoteMeta>(jsonString);
        }

        public static List<FootnoteMeta> FromJSONToList(string jsonString)
        {
            // A null or empty body yields a new empty list without calling the deserializer; a
            // whitespace-only body is still passed on.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<FootnoteMeta>();
            }
            return FromJSON<List<FootnoteMeta>>(jsonString);
        }

        public Object Clone()
        {
            // MemberwiseClone already gives a full copy here, since the fields are immutable
            // strings and a DateTime value, so the clone shares no mutable state with the source.
            var clone = (FootnoteMeta)MemberwiseClone();
            clone.footnoteId = footnoteId;
            clone.title = title;
            clone.content = content;
            clone.createdAt = createdAt;
            return clone;
        }
    }
}
