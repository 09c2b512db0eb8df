namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Split point.
    /// </summary>
    [DataContract]
    public class SplitPointMeta : BaseMetaData
    {
        /// <summary>
        /// The coordinates are required, so a split point missing "x" or "y" fails to read.
        /// </summary>
        [DataMember(Name = "x", IsRequired = true)]
        public int X;

        [DataMember(Name = "y", IsRequired = true)]
        public int Y;
    }

    /// <summary>
    /// Page data.
    /// </summary>
    [DataContract]
    public class PageMeta : BaseMetaData
    {
        /// <summary>
        /// Id of the page.
        /// </summary>
        [DataMember(Name = "pageId", IsRequired = true)]
        public string ID;

        /// <summary>
        /// Url to the image.
        /// </summary>
        [DataMember(Name = "smallThumbnailUri", IsRequired = true)]
        public string SmallThumbnailUri;

        /// <summary>
        /// Left top corner of the split image.
        /// </summary>
        [DataMember(Name = "splitPoint", IsRequired = true)]
        public SplitPointMeta SplitPoint;

        /// <summary>
        /// Height of the page.
        /// </summary>
        [DataMember(Name = "height")]
        public int Height;

        /// <summary>
        /// Width of the page.
        /// </summary>
        [DataMember(Name = "width")]
        public int Width;

        /// <summary>
        /// An empty body gives an empty list. Non-empty invalid JSON still throws.
        /// </summary>
        public static List<PageMeta> FromJSONToList(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<PageMeta>();
            }

            return BaseMetaData.FromJSON<List<PageMeta>>(jsonString);
        }
    }
}
