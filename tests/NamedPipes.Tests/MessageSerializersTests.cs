/*
 * Checks MessageSerializers' round trip of a GenericMessage. SerializeMessage turns a message into
 * bytes in which neither the payload text nor the member names can be read, and DeserializeMessage
 * rebuilds each asserted field. Two serializations of one message differ, yet both decode. Bytes
 * that were altered, or that never came from SerializeMessage, decode to null rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Messages;
using NamedPipes;
using Xunit;

namespace NamedPipes.Tests
{
    public class MessageSerializersTests
    {
        /// <summary>
        /// A fixed date and roadmap keep the expected values stable; the payload text is what the
        /// wire must not show.
        /// </summary>
        private static GenericMessage NewMessage()
        {
            return new GenericMessage(Guid.NewGuid(), "root\\user\\client\\app\\1", null, new DateTime(2021, 5, 4, 3, 2, 1),
                new Dictionary<string, string> { { "0#202105040302010000", "root\\user\\client\\app\\1" } },
                "DataSet", Encoding.UTF8.GetBytes("payload-bytes"), true, new List<Exception>(), true, "retval", true);
        }

        [Fact]
        public void MessageWithPayloadTravelsEncryptedAndComesBackWhole()
        {
            GenericMessage sent = NewMessage();

            byte[] wire = MessageSerializers.SerializeMessage(sent);
            IMessage received = MessageSerializers.DeserializeMessage(wire);

            // IsEncrypted is on by default: neither the payload nor the names show on the wire.
            string text = Encoding.UTF8.GetString(wire);
            Assert.DoesNotContain("payload-bytes", text);
            Assert.DoesNotContain("Origin", text);
            Assert.Equal(sent.MessageId, received.MessageId);
            Assert.Equal(sent.Origin, received.Origin);
            Assert.Null(received.Target);
            Assert.Equal(sent.MessageDateTime, received.MessageDateTime);
            Assert.Equal(sent.RoadMap, received.RoadMap);
            Assert.Equal(sent.Payload, received.Payload);
            Assert.Equal("retval", received.Retval);
            Assert.True(received.IsCustomInvoker && received.IsSync && received.IsRetvalSet);
        }

        [Fact]
        public void SameMessageSentTwiceGivesDifferentBytes()
        {
            GenericMessage sent = NewMessage();

            byte[] first = MessageSerializers.SerializeMessage(sent);
            byte[] second = MessageSerializers.SerializeMessage(sent);

            // Differing bytes for one message show that each serialization adds something of its
            // own, while both still carry the same MessageId.
            Assert.NotEqual(first, second);
            Assert.Equal(sent.MessageId, MessageSerializers.DeserializeMessage(first).MessageId);
            Assert.Equal(sent.MessageId, MessageSerializers.DeserializeMessage(second).MessageId);
        }

        [Fact]
        public void TamperedOrForeignBytesGiveNoMessage()
        {
            byte[] wire = MessageSerializers.SerializeMessage(NewMessage());
            // XOR with 0xFF flips all eight bits of the middle byte; for a 200-byte wire that is
            // index 100.
            wire[wire.Length / 2] ^= 0xFF;

            Assert.Null(MessageSerializers.DeserializeMessage(wire));
            // Plain XML naming the type also gives null, so input must be what SerializeMessage
            // produced.
            Assert.Null(MessageSerializers.DeserializeMessage(Encoding.UTF8.GetBytes("<GenericMessage/>")));
        }
    }
}
