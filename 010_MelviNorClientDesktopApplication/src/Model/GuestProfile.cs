/*
 * User subclass holding a guest's session data: access code, session, guest and meeting ids,
 * meeting server name and port as strings, encryption key, token and room details.
 */
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class GuestProfile : User
    {
        public string GuestName { get; set; }
        public string AccessCode { get; set; }
        public string SessionId { get; set; }
        public string GuestId { get; set; }
        public string MeetingId { get; set; }

        public string MeetingServerName { get; set; }
        public string MeetingServerPort { get; set; }

        public string EncryptionKey { get; set; }
        public bool IsMeetingRoom { get; set; }
        public string Token { get; set; }
        public string RoomId { get; set; }
        public string ProxyURLMC { get; set; }

        /// <summary>
        /// The shown name comes straight from GuestName and is null until that is set.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return GuestName;
            }
        }
    }
}
