using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// 403 response meta for access file failed
	/// </summary>
	[DataContract]
	public class AccessFileFailedResponseMeta : BaseMetaData
	{
		/// <summary>
		/// ID in failed meta
		/// </summary>
		[DataMember(Name = "id", IsRequired = false)]
		public string Id;

		/// <summary>
		/// cause in failed meta
		/// </summary>
		[DataMember(Name = "cause", IsRequired = false)]
		public string Cause;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AccessFileFailedResponseMeta</returns>
		public static AccessFileFailedResponseMeta FromJSON(string jsonString)
		{
			// Parses a single object; the list form is handled by AccessFilesFailedResponseMeta.
			return BaseMetaData.FromJSON<AccessFileFailedResponseMeta>(jsonString);
		}
	}

	/// <summary>
	/// 403 response meta for access file failed
	/// </summary>
	[DataContract]
	public class AccessFilesFailedResponseMeta : BaseMetaData
	{
		public AccessFilesFailedResponseMeta()
		{
		}
		
		public AccessFilesFailedResponseMeta(AccessFileFailedResponseMeta accessFileFailedResponseMeta)
		{
			// A single cause becomes a one-element list.
			this.Causes = new List<AccessFileFailedResponseMeta> { accessFileFailedResponseMeta };
		}

		/// <summary>
		/// failed file array
		/// </summary>
		public List<AccessFileFailedResponseMeta> Causes;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AccessFilesFailedResponseMeta</returns>
		public static AccessFilesFailedResponseMeta FromJSON(string jsonString)
		{
			// The body is parsed as a bare JSON array, not an object holding a causes field, then
			// wrapped.
			var causes = BaseMetaData.FromJSON<List<AccessFileFailedResponseMeta>>(jsonString);
			return new AccessFilesFailedResponseMeta { Causes = causes };
		}
	}
}
