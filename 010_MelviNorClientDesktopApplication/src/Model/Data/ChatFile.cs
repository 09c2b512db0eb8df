using System;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The log of a chat of a meeting or room, listed with the files and downloaded as text.
    /// </summary>
    internal class ChatFile : FileBase
    {
        public ChatFile(Guid currentUserId) : base(currentUserId)
        {
        }

        public static ChatFile FromMeta(ChatMeta meta, IAPIService apiService)
        {
            return new ChatFile(new Guid(apiService.UserID))
            {
                FileGuid = new Guid(meta.ChatId),
                FileName = meta.ChatName,
                FileType = FileType.Chat,
                Status = ConversionStatusType.Finished
            };
        }
    }
}
