using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Reads a chat message of a chat log loaded from the server.
    /// </summary>
    internal static class ChatMessageFromMeta
    {
        /// <summary>
        /// Both IDs must be GUID strings, because new Guid throws on null or malformed input. The
        /// server time is turned into local time.
        /// </summary>
        public static ChatMessage FromMeta(ChatMessageMeta meta)
        {
            return new ChatMessage
            {
                MessageId = new Guid(meta.MessageId),
                Message = meta.Message,
                CreatedAt = meta.CreatedAt.ToLocalTime(),
                Sender = new ChatParticipant
                {
                    ParticipantID = new Guid(meta.UserId),
                    FirstName = meta.FirstName,
                    LastName = meta.LastName
                }
            };
        }
    }
}
