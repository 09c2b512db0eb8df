/*
 * Wraps a user-directory member as a meeting participant identified by email. It is built from
 * participant metadata and written back with the role as its enum name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    internal class UserDirectoryParticipant : ParticipantBase
    {
        public UserDirectoryMember UserDirectory => (UserDirectoryMember)User;


        public UserDirectoryParticipant(UserDirectoryMember user) : base(user) { }


        public override object Identifier => UserDirectory.Email;


        public static UserDirectoryParticipant FromMeta(ParticipantMeta meta, Guid currentUserId, bool isAddingAsParticipant = false)
        {
            var participant = new UserDirectoryParticipant(UserDirectoryMember.FromMeta(meta, isAddingAsParticipant));

            // The parse result is ignored, so an unrecognized role leaves the enum's default
            // (zero) value.
            Enum.TryParse<MeetingRoleType>(meta.Role, out var parseRole);

            participant.MeetingRole = parseRole;
            // Marks the participant as the signed-in user when the member ID matches
            // currentUserId.
            participant.IsCurrentUser = participant.UserDirectory.ID == currentUserId;

            return participant;
        }

        public override ParticipantMeta ToMeta()
        {
            return new ParticipantMeta(UserDirectory.ToMeta())
            {
                Role = MeetingRole.ToString()
            };
        }
    }
}
