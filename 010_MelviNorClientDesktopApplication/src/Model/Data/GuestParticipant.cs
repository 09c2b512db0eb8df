/*
 * Represents a guest as a meeting participant and adds a change-notifying access code to the
 * participant base. FromMeta builds the guest from participant metadata, then fills in its meeting
 * role and access code. ToMeta writes back the guest's metadata, with the role given as the enum
 * name.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    class GuestParticipant : ParticipantBase
    {
        public Guest Guest => (Guest)this.User;

        private string accessCode;
        public string AccessCode
        {
            set => SetProperty(ref this.accessCode, value);
            get => accessCode;
        }

        public GuestParticipant(Guest guest)
            : base(guest)
        {

        }

        public static GuestParticipant FromMeta(ParticipantMeta meta)
        {
            GuestParticipant gp = new GuestParticipant(Guest.FromMeta(meta));

            // If Role is null or not a known name, TryParse leaves mRole at the enum's default
            // value, which is still assigned.
            Enum.TryParse(meta.Role, out MeetingRoleType mRole);
            gp.MeetingRole = mRole;

            gp.AccessCode = meta.AccessCode;

            return gp;
        }

        public override ParticipantMeta ToMeta()
        {
            return new ParticipantMeta(this.Guest.ToMeta())
            {
                Role = MeetingRole.ToString()
            };
        }

        public override object Identifier => this.Guest.Identifier;
    }
}
