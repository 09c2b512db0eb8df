using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// Meta data used for patching bookmark lists
	/// </summary>
	[DataContract]
	public class BookmarkPatchListOrderMeta : BaseMetaData
	{
		/// <summary>
		/// bookmark id list before
		/// </summary>
		[DataMember(Name = "before", IsRequired = true)]
		public BookmarkGuidListMeta Before;

		/// <summary>
		/// bookmark id list after
		/// </summary>
		[DataMember(Name = "after", IsRequired = true)]
		public BookmarkGuidListMeta After;
	}
}
