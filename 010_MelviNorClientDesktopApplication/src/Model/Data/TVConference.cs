using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A conference room device (TV conference endpoint) that takes part in a meeting. Only its
    /// ID and names are known.
    /// </summary>
    public class TVConference : NamedUserBase
    {
        public TVConference(Guid id)
        {
            ID = id;
        }

        public override object Identifier => ID;

        public override UserType UserType => UserType.TVConference;

        public override UserMeta ToMeta()
        {
            return new UserMeta
            {
                UserID = ID.ToString(),
                FirstName = FirstName,
                LastName = LastName,
                DisplayName = DisplayName,
                UserType = UserType.ToString()
            };
        }
    }
}
