using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A booking of a self-booking meeting in its participant list; a booked guest carries the
    /// access code of the guest entry of the meeting.
    /// </summary>
    public class SelfBookingParticipant : ParticipantBase
    {
        public SelfBookingParticipant(SelfBookingUser user) : base(user)
        {
        }

        public SelfBookingUser SelfBookingUser => (SelfBookingUser)User;

        public string AccessCode { get; set; }

        public override object Identifier => SelfBookingUser.Identifier;

        public static SelfBookingParticipant FromMeta(SelfBookingParticipantMeta meta, string accessCode)
        {
            return new SelfBookingParticipant(SelfBookingUser.FromMeta(meta))
            {
                AccessCode = accessCode
            };
        }

        public override ParticipantMeta ToMeta()
        {
            return new ParticipantMeta(SelfBookingUser.ToMeta())
            {
                Role = MeetingRole.ToString(),
                AccessCode = AccessCode
            };
        }
    }
}
