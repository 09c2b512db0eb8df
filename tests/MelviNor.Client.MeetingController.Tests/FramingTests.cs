using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ProtoBuf.Message;
using Xunit;

namespace MelviNor.Client.MeetingController.Tests
{
    public class FramingTests
    {
        /// <summary>
        /// Guid.ToByteArray gives 16 bytes, the size of an AES-128 key.
        /// </summary>
        private static readonly byte[] SessionKey = new Guid("0f1e2d3c-4b5a-6978-8796-a5b4c3d2e1f0").ToByteArray();

        private static byte[] Pack(int version, byte[] key)
        {
            var message = new TextOperationMessage { LocalVersion = version };
            return new ClientMessage(message, DataType.TextOperationMessage).PackData(key);
        }

        [Theory]
        [InlineData(new int[0])]
        [InlineData(new[] { 2, 30 })]
        [InlineData(new[] { 55, 56, 57 })]
        public void MessageBufferReturnsEachMessageOnceComplete(int[] splits)
        {
            byte[] first = Pack(1, SessionKey), second = Pack(2, SessionKey);
            var stream = first.Concat(second).ToArray();
            var buffer = new MessageBuffer();
            var received = new List<ClientMessage>();

            int start = 0;
            // The split points are cut positions in the joined stream, and the stream length is
            // added as the last cut. An empty split list sends both frames in one chunk.
            foreach (int end in splits.Concat(new[] { stream.Length }))
            {
                var chunk = stream.Skip(start).Take(end - start).ToArray();
                received.AddRange(buffer.AddBuffer(chunk, chunk.Length, SessionKey));
                // The first message must come out as soon as its last byte has arrived, and not
                // before. The second message comes out only with the final chunk.
                int complete = end >= stream.Length ? 2 : end >= first.Length ? 1 : 0;
                Assert.Equal(complete, received.Count);
                start = end;
            }

            Assert.Equal(new[] { 1, 2 }, received.Select(m => ((TextOperationMessage)m.Data).LocalVersion));
        }

        [Fact]
        public void WrongKeyIsRefused()
        {
            byte[] iv = Enumerable.Repeat((byte)7, 16).ToArray();
            byte[] source = { 1, 2, 3, 4, 5 };
            byte[] otherKey = new Guid("11111111-2222-3333-4444-555555555555").ToByteArray();

            var cipher = EncryptionManager.AesEncrypt(SessionKey, iv, source);

            Assert.Equal(source, EncryptionManager.AesDecrypt(SessionKey, iv, cipher));
            Assert.Throws<CryptographicException>(() => EncryptionManager.AesDecrypt(otherKey, iv, cipher));
            var frame = Pack(1, otherKey);
            // A frame sealed with another key yields no message rather than an exception, even
            // though AesDecrypt itself throws for it.
            Assert.Empty(new MessageBuffer().AddBuffer(frame, frame.Length, SessionKey));
        }
    }
}
