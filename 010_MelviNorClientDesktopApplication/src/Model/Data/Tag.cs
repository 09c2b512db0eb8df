/*
 * Holds the ID and name of a tag, each set passing through SetProperty with its property name, and
 * builds a tag from the tag metadata of the server.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A tag that marks meetings and rooms, in the language it was loaded in.
    /// </summary>
    public class Tag : ModelBase
    {
        private Guid tagId;
        private string tagName;

        public Guid TagId
        {
            get => tagId;
            set => SetProperty(ref tagId, value, "TagId");
        }

        public string TagName
        {
            get => tagName;
            set => SetProperty(ref tagName, value, "TagName");
        }

        public static Tag FromMeta(TagMeta meta)
        {
            // An empty or null tagId gives Guid.Empty; any other text must parse as a GUID, or new
            // Guid throws a FormatException.
            return new Tag
            {
                TagId = string.IsNullOrEmpty(meta.tagId) ? Guid.Empty : new Guid(meta.tagId),
                TagName = meta.tagName
            };
        }
    }
}
