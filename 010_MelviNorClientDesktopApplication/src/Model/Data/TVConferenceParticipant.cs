using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A conference room device in the participant list. It tracks the state of its four media
    /// channels; IsTVMediaChannelStatusOK holds while every channel is up.
    /// </summary>
    public class TVConferenceParticipant : ParticipantBase
    {
        private InterObservable<MediaChannelStatus> tvMediaChannelStatusList;

        public TVConference TVConference => (TVConference)User;

        public TVConferenceParticipant(TVConference tvConference) : base(tvConference)
        {
            // Every channel starts up, so a new participant counts as OK until a channel reports
            // otherwise.
            var channels = new InterObservable<MediaChannelStatus>();
            channels.Add(new MediaChannelStatus(MediaChannelStatus.MediaChannelType.AudioIn, true));
            channels.Add(new MediaChannelStatus(MediaChannelStatus.MediaChannelType.AudioOut, true));
            channels.Add(new MediaChannelStatus(MediaChannelStatus.MediaChannelType.VideoIn, true));
            channels.Add(new MediaChannelStatus(MediaChannelStatus.MediaChannelType.VideoOut, true));
            // Set through the property, not the field, so that IsTVMediaChannelStatusOK is worked
            // out at once.
            TVMediaChannelStatusList = channels;
        }

        public override object Identifier => TVConference.Identifier;

        public InterObservable<MediaChannelStatus> TVMediaChannelStatusList
        {
            get => tvMediaChannelStatusList;
            set
            {
                SetProperty(ref tvMediaChannelStatusList, value, "TVMediaChannelStatusList");
                // Runs after the new list is in place, so the status reflects that list.
                RefreshMediaChannelStatus();
            }
        }

        /// <summary>
        /// Sets the status of one channel; a channel type the list doesn't hold is added.
        /// </summary>
        public void UpdateMediaChannelStatus(MediaChannelStatus.MediaChannelType channelType, bool status)
        {
            var channel = TVMediaChannelStatusList.FirstOrDefault(c => c.ChannelType == channelType);
            if (channel == null)
            {
                TVMediaChannelStatusList.Add(new MediaChannelStatus(channelType, status));
            }
            else
            {
                // A status changed on a channel object directly, bypassing this method, is not
                // picked up until the next refresh.
                channel.Status = status;
            }
            RefreshMediaChannelStatus();
        }

        private void RefreshMediaChannelStatus()
        {
            // A null list counts as OK, and so does an empty one, because All is true on no
            // elements.
            IsTVMediaChannelStatusOK = TVMediaChannelStatusList == null || TVMediaChannelStatusList.All(c => c.Status);
        }

        public override ParticipantMeta ToMeta()
        {
            return new ParticipantMeta(TVConference.ToMeta())
            {
                Role = MeetingRole.ToString()
            };
        }
    }
}
