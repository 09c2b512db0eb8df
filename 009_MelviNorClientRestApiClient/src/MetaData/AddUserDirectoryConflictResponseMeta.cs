using System;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class AddUserDirectoryConflictResponseMeta : BaseMetaData
	{
		[DataMember(Name = "cause", IsRequired = false)]
		public string cause;

		/// <summary>
		/// Constructor
		/// </summary>
		public AddUserDirectoryConflictResponseMeta()
		{
		}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		public AddUserDirectoryConflictResponseMeta(AddUserDirectoryConflictResponseMeta responseMeta)
		{
			// A null argument throws here.
			this.cause = responseMeta.cause;
		}

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AddUserDirectoryConflictResponseMeta</returns>
		public static AddUserDirectoryConflictResponseMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<AddUserDirectoryConflictResponseMeta>(jsonString);
		}
	}
}
