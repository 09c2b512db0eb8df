/*
 * Wraps the list of note page GUIDs found under the JSON key pageGuid and builds it from JSON
 * through the inherited FromJSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class NotePageGuidListMeta : BaseMetaData
    {
        [DataMember(Name = "pageGuid")]
        public List<string> PageGuids;

        public static NotePageGuidListMeta FromJSON(string jsonString)
        {
            return FromJSON<NotePageGuidListMeta>(jsonString);
        }
    }
}
