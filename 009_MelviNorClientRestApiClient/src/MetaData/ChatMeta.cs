/*
 * Pairs a chat ID with its name, both marked required, and turns a JSON array into a list,
 * returning an empty list for a null or empty string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class ChatMeta : BaseMetaData
	{
		[DataMember(Name = "chatId", IsRequired = true)]
		public String ChatId;

		[DataMember(Name = "chatName", IsRequired = true)]
		public String ChatName;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>ChatMeta list</returns>
		public static List<ChatMeta> FromJSONToList(String jsonString)
		{
			if (String.IsNullOrEmpty(jsonString))
			{
				return new List<ChatMeta>();
			}
			return BaseMetaData.FromJSON<List<ChatMeta>>(jsonString);
		}
	}
}
