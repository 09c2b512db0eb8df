/*
 * Pairs two page GUID lists under before and after, each a NotePageGuidListMeta, and parses the
 * whole pair from one JSON string.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class PatchNotePagesMeta : BaseMetaData
    {
        [DataMember(Name = "before")]
        public NotePageGuidListMeta Before;
        [DataMember(Name = "after")]
        public NotePageGuidListMeta After;

        public static PatchNotePagesMeta FromJSON(string jsonString)
        {
            return FromJSON<PatchNotePagesMeta>(jsonString);
        }
    }
}
