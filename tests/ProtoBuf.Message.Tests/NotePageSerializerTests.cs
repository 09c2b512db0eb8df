using System.IO;
using ProtoBuf.Message;
using ProtoBufMessages.Serializers;
using Xunit;

namespace ProtoBuf.Message.Tests
{
    public class NotePageSerializerTests
    {
        private static NoteItemCollection Page()
        {
            var page = new NoteItemCollection();
            // One stroke and one text item, so both item kinds must round-trip in order.
            page.Items.Add(MeetingMessageTests.StrokeUpdate().NoteOperation[0].NoteItem);
            page.Items.Add(new NoteItem { Type = NoteItem.NoteItemType.Text, NoteText = new NoteTextItem { Text = "note", FontSize = 12 } });
            return page;
        }

        private static void AssertPage(NoteItemCollection read)
        {
            Assert.Equal(2, read.Items.Count);
            Assert.Equal(NoteItem.NoteItemType.Stroke, read.Items[0].Type);
            Assert.Equal(NoteItem.NoteItemType.Text, read.Items[1].Type);
            Assert.Equal(2, read.Items[0].NoteStroke.StylusPoints.Count);
            Assert.Equal("note", read.Items[1].NoteText.Text);
            Assert.Equal(12, read.Items[1].NoteText.FontSize);
        }

        [Fact]
        public void Base64Stream_RoundTrip_KeepsTheItems()
        {
            // The cast throws if the serializer returns another stream type; ToArray needs a
            // MemoryStream.
            var stream = (MemoryStream)NotePageSerializer.ConvertNotePageProtobufToStream(Page());
            // The stream's bytes are what the base64 reader takes back.
            AssertPage(NotePageSerializer.ConvertBase64EncodedByteArrayToNotePageProtobuf(stream.ToArray()));
        }

        [Theory]
        [InlineData(null)]
        public void Deserialize_NoBytes_GivesAnEmptyPage(byte[] bytes)
        {
            Assert.Empty(NotePageSerializer.Deserialize(bytes).Items);
        }
    }
}
