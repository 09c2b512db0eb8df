using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// Confirm emmail change Meta
	/// </summary>
	[DataContract]
	class ConfirmEmailChangeMeta : BaseMetaData
	{
		/// <summary>
		/// The class is internal, so it is usable only inside this assembly.
		/// </summary>
		[DataMember(Name = "code", IsRequired = false)]
		public string code;
	}
}
