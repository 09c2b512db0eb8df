using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// Meta data response for bookmark guid list
	/// </summary>
	[DataContract]
	public class BookmarkGuidListMeta : BaseMetaData, ICloneable
	{
		/// <summary>
		/// bookmarkGuidList
		/// </summary>
		[DataMember(Name = "bookmarkIds")]
		public List<String> BookmarkIds;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>bookmark guid list meta data</returns>
		public static BookmarkGuidListMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<BookmarkGuidListMeta>(jsonString);
		}

		public object Clone()
		{
			// Shallow copy: the clone shares the same BookmarkIds list, so changing its items
			// changes both.
			return this.MemberwiseClone();
		}
	}
}
