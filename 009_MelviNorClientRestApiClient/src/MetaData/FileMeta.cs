namespace MelviNor.Client.RestApiClient.MetaData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.IO;

    /// <summary>
    /// File data.
    /// </summary>
    [DataContract]
    public class FileMeta : BaseMetaData
    {
        /// <summary>
        /// File's ID.
        /// </summary>
        [DataMember(Name = "fileId", IsRequired = true)]
        public string FileID;

        /// <summary>
        /// Name of the file.
        /// </summary>
        [DataMember(Name = "name", IsRequired = false)]
        public string FileName;

        /// <summary>
        /// Status of the conversion.
        /// </summary>
        [DataMember(Name = "status", IsRequired = false)]
        public string ConversionStatus;

        /// <summary>
        /// Conversion error information.
        /// </summary>
        [DataMember(Name = "error", IsRequired = false)]
        public string ConversionError;

        /// <summary>
        /// Date that file was uploaded.
        /// </summary>
        [DataMember(Name = "date", IsRequired = false)]
        public DateTime? Date;

        /// <summary>
        /// Is the file confidential.
        /// </summary>
        [DataMember(Name = "isConfidential", IsRequired = false)]
        public bool IsConfidential;

        /// <summary>
        /// Can share file (if it is not confidential).
        /// </summary>
        [DataMember(Name = "shareEnabled", IsRequired = false)]
        public bool ShareEnabled;

        /// <summary>
        /// Font category for (pc)document/(smartphone)image.
        /// </summary>
        [DataMember(Name = "category", IsRequired = false)]
        public string Category;

        /// <summary>
        /// Deprecated.
        /// </summary>
        [DataMember(Name = "isPersonal", IsRequired = false)]
        public bool IsPersonal;

        /// <summary>
        /// Source of the file for sharing.
        /// </summary>
        [DataMember(Name = "sourceMeeting", IsRequired = false)]
        public string SourceMeeting;

        /// <summary>
        /// Room in which file appearance.
        /// </summary>
        [DataMember(Name = "sourceMeetingRoom", IsRequired = false)]
        public string SourceMeetingRoom;

        /// <summary>
        /// Type of conversion.
        /// </summary>
        [DataMember(Name = "type", IsRequired = false)]
        public string Type;

        /// <summary>
        /// Quality of conversion.
        /// </summary>
        [DataMember(Name = "quality", IsRequired = false)]
        public string Quality;

        /// <summary>
        /// Download link.
        /// </summary>
        [DataMember(Name = "uri", IsRequired = false)]
        public Uri Uri;

        /// <summary>
        /// Small thumbnail download link.
        /// </summary>
        [DataMember(Name = "smallThumbnailUri", IsRequired = false)]
        public Uri SmallThumbnailUri;

        /// <summary>
        /// The meeting title.
        /// </summary>
        [DataMember(Name = "meetingTitle", IsRequired = false)]
        public string MeetingTitle;

        /// <summary>
        /// File pages.
        /// </summary>
        [DataMember(Name = "pages", IsRequired = false)]
        public List<PageMeta> Pages;

        /// <summary>
        /// Owner id.
        /// </summary>
        [DataMember(Name = "ownerId", IsRequired = false)]
        public string OwnerId;

        /// <summary>
        /// Owner first name.
        /// </summary>
        [DataMember(Name = "ownerFirstName", IsRequired = false)]
        public string OwnerFirstName;

        /// <summary>
        /// Owner last name.
        /// </summary>
        [DataMember(Name = "ownerLastName", IsRequired = false)]
        public string OwnerLastName;

        /// <summary>
        /// Source collection uri.
        /// </summary>
        [DataMember(Name = "sourceCollectionUri", IsRequired = false)]
        public string SourceCollectionUri;

        /// <summary>
        /// Get the file size.
        /// </summary>
        [DataMember(Name = "fileSize", IsRequired = false)]
        public long FileSize;

        /// <summary>
        /// Notes attached to the file.
        /// </summary>
        [DataMember(Name = "notes", IsRequired = false)]
        public List<NoteMeta> Notes;

        /// <summary>
        /// Allow (device) file export.
        /// </summary>
        [DataMember(Name = "allowExport", IsRequired = false)]
        public bool AllowExport;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestApiClient.MetaData.FileMeta"/> class.
        /// </summary>
        public FileMeta() :
            base()
        {
        }

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="jsonString">Json string.</param>
        public static new FileMeta FromJSON(string jsonString)
        {
            // A confidential file is never left shareable, whatever "shareEnabled" the server
            // sent. For example, isConfidential=true with shareEnabled=true yields
            // ShareEnabled=false.
            var result = BaseMetaData.FromJSON<FileMeta>(jsonString);
            if (result.IsConfidential)
            {
                result.ShareEnabled = false;
            }
            return result;
        }

        /// <summary>
        /// Froms the JSON to list.
        /// </summary>
        /// <returns>The JSON to list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static new List<FileMeta> FromJSONToList(string jsonString)
        {
            // An empty body gives an empty list, as in the base method. The confidential rule
            // below applies only to parsed lists.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<FileMeta>();
            }

            // Each file is forced the same way as FromJSON, so every list entry keeps the rule
            // that confidential means not shareable.
            List<FileMeta> fileList = BaseMetaData.FromJSON<List<FileMeta>>(jsonString);
            // The filter is copied with ToList so the loop works over a fixed set while it changes
            // entries. Only the confidential files are changed. The rest keep the server's value.
            var confidentialList = fileList.Where(f => f.IsConfidential).ToList();
            foreach (var i in confidentialList)
            {
                i.ShareEnabled = false;
            }
            return fileList;
        }
    }
}
