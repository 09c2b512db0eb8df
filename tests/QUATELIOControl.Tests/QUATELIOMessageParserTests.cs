using System.Collections.Generic;
using MelviNor.Client.QUATELIOControl.Model;
using Xunit;

namespace QUATELIOControl.Tests
{
    public class QUATELIOMessageParserTests
    {
        /// <summary>
        /// Well-formed GUID strings; the malformed cases use "no-guid" instead.
        /// </summary>
        private const string Meeting = "0f8fad5b-d9cb-469f-a165-70867728950e";
        private const string User = "7c9e6679-7425-40de-944b-e07fc1f90ae7";

        /// <summary>
        /// Messages are newline-separated "Key: value" lines led by Event, or a Guid or result
        /// line, or JSON. ActiveUserList lines after the event are guid,number pairs. Each
        /// malformed case keeps its event type but is marked invalid. An unknown event falls back
        /// to the JSON type.
        /// </summary>
        [Theory]
        [InlineData("Event: ConfbridgeStart\nConference: " + Meeting, QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGESTART, true)]
        [InlineData("Event: ConfbridgeEnd\nConference: " + Meeting, QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGEEND, true)]
        [InlineData("Event: ConfbridgeJoin\nConference: " + Meeting + "\nChannel: " + User, QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGEJOIN, true)]
        [InlineData("Event: ConfbridgeLeave\nConference: " + Meeting + "\nChannel: " + User, QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGELEAVE, true)]
        [InlineData("Event: ConfbridgeTalking\nConference: " + Meeting + "\nChannel: " + User + "\nTalkingStatus: on", QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGETALKING, true)]
        [InlineData("Event: ActiveUserList\n" + User + ",1\n" + Meeting + ",0", QUATELIOEventType.QUATELIO_EVENT_ACTIVEUSERLIST, true)]
        [InlineData("Event: GoingKickall\nReason: maintenance", QUATELIOEventType.QUATELIO_EVENT_GOINGKICKALL, true)]
        [InlineData("Guid: " + User + " 42 1", QUATELIOEventType.QUATELIO_EVEMT_PGUID, true)]
        [InlineData("Auto_ec_result: true|120", QUATELIOEventType.QUATELIO_EVEMT_EC_RESULT, true)]
        // no delay part: the delay stays 0
        [InlineData("Auto_ec_result: true", QUATELIOEventType.QUATELIO_EVEMT_EC_RESULT, true)]
        [InlineData("ScreenSharingError: 0x00120a", QUATELIOEventType.QUATELIO_EVENT_SCREEN_SHARING_ERROR, true)]
        [InlineData("{\"update\":{\"upstream\":{\"max_bandwidth\":800000,\"max_video_size\":\"1280x720\",\"max_framerate\":15},\"video_count\":4}}", QUATELIOEventType.QUATELIO_EVENT_JSON, true)]
        // a recognised Event replaces what an earlier Guid line gave
        [InlineData("Guid: " + User + " 42 1\nEvent: ConfbridgeStart\nConference: " + Meeting, QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGESTART, true)]
        // malformed: a bad guid, a missing talking status, a bad list entry, an unknown event that is no JSON
        [InlineData("Event: ConfbridgeStart\nConference: no-guid", QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGESTART, false)]
        [InlineData("Event: ConfbridgeTalking\nConference: " + Meeting + "\nChannel: " + User, QUATELIOEventType.QUATELIO_EVENT_CONFBRIDGETALKING, false)]
        [InlineData("Event: ActiveUserList\nno-guid,1", QUATELIOEventType.QUATELIO_EVENT_ACTIVEUSERLIST, false)]
        [InlineData("Event: ConfbridgeUnknown\nConference: " + Meeting, QUATELIOEventType.QUATELIO_EVENT_JSON, false)]
        public void ParseMessage_GivesTheKindAndWhetherItIsValid(string message, QUATELIOEventType type, bool valid)
        {
            // No callback is passed: these cases must parse without one.
            QUATELIOMessageBase parsed = QUATELIOMessageParser.ParseMessage(message, null);

            Assert.Equal(type, parsed.EventType);
            Assert.Equal(valid, parsed.ValidateMessage);
        }

        [Fact]
        public void ParseMessage_ReportsAMalformedPeerLineToTheCallback()
        {
            var reported = new List<string>();

            // The callback gets one line quoting the text after "Guid: ".
            var peer = QUATELIOMessageParser.ParseMessage("Guid: no-guid 42 1", reported.Add);

            Assert.False(peer.ValidateMessage);
            Assert.Equal(new[] { "[VideoViewModel] Invalid message \"no-guid 42 1\" from linphone" }, reported);
        }
    }
}
