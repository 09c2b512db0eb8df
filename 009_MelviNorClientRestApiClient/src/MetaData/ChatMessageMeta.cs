/*
 * Models one chat message with its author's ID and names, the text and the creation time, and
 * parses a JSON array of such messages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class ChatMessageMeta : BaseMetaData
	{
		/// <summary>
		/// Required, as is MessageId, so under data-contract rules a message missing either one is
		/// rejected instead of being left with a null ID.
		/// </summary>
		[DataMember(Name = "userId", IsRequired = true)]
		public String UserId;

		[DataMember(Name = "messageId", IsRequired = true)]
		public String MessageId;

		[DataMember(Name = "firstName", IsRequired = false)]
		public String FirstName;

		[DataMember(Name = "lastName", IsRequired = false)]
		public String LastName;

		[DataMember(Name = "message", IsRequired = false)]
		public String Message;

		[DataMember(Name = "createdAt", IsRequired = false)]
		public DateTime CreatedAt;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>ChatMessageMeta list</returns>
		public static List<ChatMessageMeta> FromJSONToList(String jsonString)
		{
			// Null or "" yields a fresh empty list without calling the parser.
			if (String.IsNullOrEmpty(jsonString))
			{
				return new List<ChatMessageMeta>();
			}
			return BaseMetaData.FromJSON<List<ChatMessageMeta>>(jsonString);
		}
	}
}
