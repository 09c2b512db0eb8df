using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// Meta data response for bookmark
	/// </summary>
	[DataContract]
	public class BookmarkMeta : BaseMetaData
	{
		/// <summary>
		/// id
		/// </summary>
		[DataMember(Name = "bookmarkId", IsRequired = false)]
		public string BookmarkGuid;

		/// <summary>
		/// bookmark list type
		/// </summary>
		[DataMember(Name = "bookmarkListType", IsRequired = false)]
		public string BookmarkListType;

		/// <summary>
		/// userId
		/// </summary>
		[DataMember(Name = "userId", IsRequired = false)]
		public string UserId;

		/// <summary>
		/// fileId
		/// </summary>
		[DataMember(Name = "fileId", IsRequired = false)]
		public string FileId;

		/// <summary>
		/// fileName
		/// </summary>
		[DataMember(Name = "fileName", IsRequired = false)]
		public string FileName;

		/// <summary>
		/// pageId
		/// </summary>
		[DataMember(Name = "pageId", IsRequired = false)]
		public string PageGuid;

		/// <summary>
		/// page order
		/// </summary>
		[DataMember(Name = "pageOrder", IsRequired = false)]
		public int? PageOrder;

		/// <summary>
		/// view box X
		/// </summary>
		[DataMember(Name = "viewBoxX", IsRequired = false)]
		public double? ViewBoxX;

		/// <summary>
		/// view box Y
		/// </summary>
		[DataMember(Name = "viewBoxY", IsRequired = false)]
		public double? ViewBoxY;

		/// <summary>
		/// view box height
		/// </summary>
		[DataMember(Name = "viewBoxHeight", IsRequired = false)]
		public double? ViewBoxHeight;

		/// <summary>
		/// view box width
		/// </summary>
		[DataMember(Name = "viewBoxWidth", IsRequired = false)]
		public double? ViewBoxWidth;

		/// <summary>
		/// play time position
		/// </summary>
		[DataMember(Name = "playTimePosition", IsRequired = false)]
		public String PlayTimePosition;

		/// <summary>
		/// meno
		/// </summary>
		[DataMember(Name = "memo", IsRequired = false)]
		public String Memo;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>one Single bookmark meta data</returns>
		public static BookmarkMeta FromJSON(String jsonString)
		{
			// Parses a single bookmark; use FromJSONToList for arrays.
			return BaseMetaData.FromJSON<BookmarkMeta>(jsonString);
		}

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>bookmark meta data list</returns>
		public static List<BookmarkMeta> FromJSONToList(String jsonString)
		{
			// A null or empty body gives an empty list instead of being parsed.
			if (String.IsNullOrEmpty(jsonString))
			{
				return new List<BookmarkMeta>();
			}
			return BaseMetaData.FromJSON<List<BookmarkMeta>>(jsonString);
		}
	}
}
