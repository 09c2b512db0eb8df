using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Meeting participant model.
    /// </summary>
    internal class Participant : ParticipantBase
    {
        /// <summary>
        /// Gets the user details of the participant.
        /// </summary>
        /// <value>
        /// The user of the participant.
        /// </value>
        public new User User
        {
            // The cast assumes the base was always built from a User; the only constructor shown
            // takes one, so base.User holds that instance.
            get => (User)base.User;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Participant"/> class.
        /// </summary>
        /// <param name="user">The user of the participant.</param>
        public Participant(User user) : base(user) 
        {
        }

        /// <summary>
        /// Gets the identifier of the <see cref="Participant"/>.
        /// </summary>
        public override object Identifier => User.Identifier;

        /// <summary>
        /// Converts the meta data to the participant model.
        /// </summary>
        /// <param name="meta">The meeting participant meta data.</param>
        /// <param name="currentUserId">Current user ID.</param>
        /// <returns>Meeting participant model.</returns>
        public static new Participant FromMeta(ParticipantMeta meta, Guid currentUserId)
        {
            var result = new Participant(User.FromMeta(meta));
            // The parse result is ignored, so a missing or unknown role string leaves
            // participantRole at the enum's default value instead of failing.
            Enum.TryParse<MeetingRoleType>(meta.Role, out var participantRole);
            result.MeetingRole = participantRole;
            // Compares by user ID, so the flag is true only for the participant whose ID matches
            // currentUserId; Guid.Empty matches only a user whose ID is also empty.
            result.IsCurrentUser = result.User.ID == currentUserId;
            
            return result;
        }

        /// <summary>
        /// Converts the meeting participant model to the meta data.
        /// </summary>
        /// <returns>Meeting participant meta data.</returns>
        public override ParticipantMeta ToMeta()
        {
            // Role is written back as the enum name, the same form that FromMeta parses.
            return new ParticipantMeta(User.ToMeta())
            {
                Role = MeetingRole.ToString()
            };
        }
    }
}
