using System;
using System.IO;
using System.Linq;
using ProtoBuf.Message;
using ProtoBufMessages.Helpers;
using Xunit;
using BclGuid = ProtoBuf.Message.bcl.Guid;

namespace ProtoBuf.Message.Tests
{
    /// <summary>
    /// Each meeting job's messages go through protobuf-net the way the meeting controller client
    /// sends them (Serializer.Serialize of the message class) and must arrive with their fields.
    /// </summary>
    public class MeetingMessageTests
    {
        internal static T RoundTrip<T>(T message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                stream.Position = 0;
                return Serializer.Deserialize<T>(stream);
            }
        }

        private static readonly BclGuid Id1 = new BclGuid { lo = 1, hi = 2 };
        private static readonly BclGuid Id2 = new BclGuid { lo = 3, hi = 4 };

        [Fact]
        public void Join_RequestResponseAndNotification_KeepTheirFields()
        {
            var join = new JoinData { ClientID = "client-1", MeetingId = Id1, EnableDesktopCapture = true, MachineName = "PC-1" };
            join.Features.Add(Feature.OperationalTransformation);
            var joinRead = RoundTrip(join);
            Assert.Equal("client-1", joinRead.ClientID);
            Assert.Equal(Id1.hi, joinRead.MeetingId.hi);
            Assert.Equal(Feature.OperationalTransformation, Assert.Single(joinRead.Features));
            Assert.True(joinRead.EnableDesktopCapture);
            Assert.Equal("PC-1", joinRead.MachineName);

            var participant = new Participant
            {
                ParticipantGuid = Id2,
                UserID = "user-2",
                VideoUserStatus = new VideoUserStatus { CameraOn = true, JoinVideoMeeting = true },
                ParticipantRules = new ParticipantRules { ControlVideoMicAndCamera = true }
            };
            participant.ClientInfoList.Add(new ClientInfo { ClientId = Id1, MachineName = "PC-2", EnableDesktopCapture = true });
            var response = new JoinResponseData
            {
                StatusCode = JoinStatus.JoinSuccess,
                BasicDetails = new BasicDetails { MeetingGuid = Id1, MeetingTitle = "Weekly", Organizer = "user-2", GuestAutoJoin = true },
                RecordNotification = new RecordNotification { IsRecording = false, Cause = RecordNotification.RecordStoppedCause.StreamingServerMaintenece, Profile = "hd" }
            };
            response.ParticipantList.Add(participant);
            var read = RoundTrip(response);
            Assert.Equal(JoinStatus.JoinSuccess, read.StatusCode);
            Assert.Equal("Weekly", read.BasicDetails.MeetingTitle);
            Assert.Equal("user-2", read.BasicDetails.Organizer);
            Assert.True(read.BasicDetails.GuestAutoJoin);
            Assert.Equal(RecordNotification.RecordStoppedCause.StreamingServerMaintenece, read.RecordNotification.Cause);
            Assert.Equal("hd", read.RecordNotification.Profile);
            var p = Assert.Single(read.ParticipantList);
            Assert.True(p.VideoUserStatus.CameraOn);
            Assert.False(p.VideoUserStatus.MicOn);
            Assert.True(p.ParticipantRules.ControlVideoMicAndCamera);
            Assert.Equal("PC-2", Assert.Single(p.ClientInfoList).MachineName);

            var notify = new JoinNotifyData { SenderUserId = Id2, EnablePhotoshoot = true };
            notify.ClientInfoList.Add(new ClientInfo { ClientId = Id2, MachineName = "PC-3" });
            var notifyRead = RoundTrip(notify);
            Assert.Equal(Id2.lo, notifyRead.SenderUserId.lo);
            Assert.Equal(Id2.hi, Assert.Single(notifyRead.ClientInfoList).ClientId.hi);
        }

        [Fact]
        public void ChatMessage_RequestAndNotification_KeepTheirFields()
        {
            var request = RoundTrip(new ChatSendMessageRequest { MessageNo = 7, ChatId = Id1, Message = "hello" });
            Assert.Equal(7u, request.MessageNo);
            Assert.Equal("hello", request.Message);

            var notification = RoundTrip(new ChatMessageNotification
            {
                ChatId = Id1,
                Message = new ChatMessageInfo { MessageId = Id2, Message = "hello", Sender = new ChatParticipant { ParticipantId = Id2, FirstName = "Ann" } }
            });
            Assert.Equal(Id1.hi, notification.ChatId.hi);
            Assert.Equal("hello", notification.Message.Message);
            Assert.Equal("Ann", notification.Message.Sender.FirstName);
        }

        internal static UpdateNotePageItems StrokeUpdate()
        {
            var stroke = new NoteStrokeItem
            {
                DrawingAttributes = new DrawingAttributes { Width = 3, Height = 4, Color = new Color { A = 255, R = 10, G = 20, B = 30 } }
            };
            stroke.StylusPoints.Add(new NoteStylusPoint { X = 1.5, Y = 2.5, PressureFactor = 0.5f });
            stroke.StylusPoints.Add(new NoteStylusPoint { X = 3, Y = 4, PressureFactor = 1 });
            var update = new UpdateNotePageItems { MessageNo = 3, NoteId = Id1, NotePageId = Id2 };
            update.NoteOperation.Add(new NoteOperation
            {
                Type = NoteOperation.OperationType.Insert,
                NoteItem = new NoteItem { Type = NoteItem.NoteItemType.Stroke, Id = Id1, NoteStroke = stroke }
            });
            return update;
        }

        [Fact]
        public void NotePageItems_StrokeOperation_KeepsPointsAndAttributes()
        {
            var read = RoundTrip(StrokeUpdate());
            var operation = Assert.Single(read.NoteOperation);
            Assert.Equal(NoteOperation.OperationType.Insert, operation.Type);
            Assert.Equal(NoteItem.NoteItemType.Stroke, operation.NoteItem.Type);
            var stroke = operation.NoteItem.NoteStroke;
            Assert.Equal(new[] { 1.5, 3 }, stroke.StylusPoints.Select(p => p.X));
            Assert.Equal(new[] { 0.5f, 1f }, stroke.StylusPoints.Select(p => p.PressureFactor));
            Assert.Equal(4, stroke.DrawingAttributes.Height);
            Assert.Equal(30u, stroke.DrawingAttributes.Color.B);
        }

        [WindowsFact]
        public void NotePageItems_StrokeHelper_GivesTheInkStroke()
        {
            var stroke = RoundTrip(StrokeUpdate()).NoteOperation[0].NoteItem.NoteStroke.ToInkStroke();
            Assert.Equal(2, stroke.StylusPoints.Count);
            Assert.Equal(2.5, stroke.StylusPoints[0].Y);
            Assert.Equal(0.5f, stroke.StylusPoints[0].PressureFactor);
            Assert.Equal(3, stroke.DrawingAttributes.Width);
            Assert.Equal(System.Windows.Media.Color.FromArgb(255, 10, 20, 30), stroke.DrawingAttributes.Color);
        }

        [Fact]
        public void RaiseHand_RequestResponseNotificationAndApproval_KeepTheirFields()
        {
            Assert.Equal(5u, RoundTrip(new PresenterRaiseHand { MessageNo = 5 }).MessageNo);
            var response = RoundTrip(new RaiseHandResponse { MessageNo = 5, OperationResult = RaiseHandResult.HasExistingRaiseHandRequest });
            Assert.Equal(RaiseHandResult.HasExistingRaiseHandRequest, response.OperationResult);
            var notification = RoundTrip(new RaiseHandNotification { ParticipantID = Id1, ClientID = Id2 });
            Assert.Equal(Id1.lo, notification.ParticipantID.lo);
            Assert.Equal(Id2.lo, notification.ClientID.lo);
            var approve = RoundTrip(new ApproveRaiseHand { MessageNo = 6, ParticipantID = Id1, ClientID = Id2 });
            Assert.Equal(Id2.hi, approve.ClientID.hi);
            var approved = RoundTrip(new ApproveRaiseHandResponse { OperationResult = ApproveRaiseHandResult.Success });
            Assert.Equal(ApproveRaiseHandResult.Success, approved.OperationResult);
        }
    }

    /// <summary>
    /// WPF's PresentationCore loads on Windows only; elsewhere the test is reported as skipped.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                Skip = "needs WPF's PresentationCore, which loads on Windows only";
            }
        }
    }
}
