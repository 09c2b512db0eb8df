// Stand-in meeting controller: the client's wire format (ClientMessage, MessageBuffer) from the
// server's side. A frame is size(4, the whole frame) [+ meeting Guid(16), join only] + IV(16) +
// AES-CBC(key, type(4) + protobuf body) + HMAC-SHA1(key, everything before it)(20). A join is
// sealed with the meeting's encryption key, every later frame with the session key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ProtoBuf;
using ProtoBuf.Message;

namespace MeetingControllerServer
{
    internal static class Frame
    {
        private const int SizeLength = 4;
        private const int GuidLength = 16;
        private const int IvLength = 16;
        private const int HmacLength = 20;

        /// <summary>
        /// The messages the stand-in reads (and those it relays); their kind is found by name, as
        /// the enum names them.
        /// </summary>
        private static readonly Dictionary<DataType, Type> readable = new[]
        {
            typeof(JoinData), typeof(LeaveData), typeof(PingResponseData), typeof(RequestNavigate),
            typeof(UpdateNotePageItems), typeof(ChatCreateRequest), typeof(ChatSendMessageRequest),
            typeof(PresenterRaiseHand), typeof(ApproveRaiseHand), typeof(RequestChangeMeetingMode),
            typeof(StartLocalRecordRequest), typeof(StopLocalRecordRequest), typeof(AddNotePage), typeof(DeleteNotePage),
        }.Concat(MeetingControllerServer.Relays.Keys).ToDictionary(KindOf);

        /// <summary>
        /// The kind of a message class: its own name, or for JoinData, LeaveNotifyData and the
        /// like the name without "Data" (the enum has Join, LeaveNotify, ...).
        /// </summary>
        public static DataType KindOf(Type type)
        {
            DataType kind;
            if (Enum.TryParse(type.Name, out kind))
            {
                return kind;
            }
            return (DataType)Enum.Parse(typeof(DataType), type.Name.Substring(0, type.Name.Length - "Data".Length));
        }

        /// <summary>
        /// Reads one whole frame; null when the peer has closed the connection.
        /// </summary>
        public static byte[] Read(Stream stream)
        {
            var size = ReadExactly(stream, new byte[SizeLength], 0);
            if (size == null)
            {
                return null;
            }
            int length = BitConverter.ToInt32(size, 0);
            if (length < SizeLength + IvLength + HmacLength)
            {
                throw new InvalidDataException("frame size " + length);
            }
            var frame = new byte[length];
            Buffer.BlockCopy(size, 0, frame, 0, SizeLength);
            if (ReadExactly(stream, frame, SizeLength) == null)
            {
                throw new EndOfStreamException();
            }
            return frame;
        }

        public static Guid MeetingIdOf(byte[] joinFrame)
        {
            return new Guid(joinFrame.Skip(SizeLength).Take(GuidLength).ToArray());
        }

        /// <summary>
        /// Checks the HMAC, decrypts and deserializes a frame; null for a kind the stand-in does
        /// not read.
        /// </summary>
        public static object Open(byte[] frame, byte[] key, bool isJoin)
        {
            int signedLength = frame.Length - HmacLength;
            using (var hmac = new HMACSHA1(key))
            {
                if (!hmac.ComputeHash(frame, 0, signedLength).SequenceEqual(frame.Skip(signedLength)))
                {
                    throw new InvalidDataException("HMAC does not match");
                }
            }

            int ivOffset = SizeLength + (isJoin ? GuidLength : 0);
            byte[] plain;
            using (var aes = new AesManaged { Key = key, IV = frame.Skip(ivOffset).Take(IvLength).ToArray() })
            using (var decryptor = aes.CreateDecryptor())
            {
                plain = decryptor.TransformFinalBlock(frame, ivOffset + IvLength, signedLength - ivOffset - IvLength);
            }

            var kind = (DataType)BitConverter.ToInt32(plain, 0);
            Type type;
            if (!readable.TryGetValue(kind, out type))
            {
                return null;
            }
            using (var body = new MemoryStream(plain, 4, plain.Length - 4))
            {
                return Serializer.NonGeneric.Deserialize(type, body);
            }
        }

        public static byte[] Seal(object message, byte[] key)
        {
            byte[] plain;
            using (var body = new MemoryStream())
            {
                body.Write(BitConverter.GetBytes((int)KindOf(message.GetType())), 0, 4);
                Serializer.NonGeneric.Serialize(body, message);
                plain = body.ToArray();
            }

            using (var aes = new AesManaged { Key = key })
            using (var encryptor = aes.CreateEncryptor())
            using (var hmac = new HMACSHA1(key))
            {
                var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                var frame = new byte[SizeLength + IvLength + cipher.Length + HmacLength];
                Buffer.BlockCopy(BitConverter.GetBytes(frame.Length), 0, frame, 0, SizeLength);
                Buffer.BlockCopy(aes.IV, 0, frame, SizeLength, IvLength);
                Buffer.BlockCopy(cipher, 0, frame, SizeLength + IvLength, cipher.Length);
                var signature = hmac.ComputeHash(frame, 0, frame.Length - HmacLength);
                Buffer.BlockCopy(signature, 0, frame, frame.Length - HmacLength, HmacLength);
                return frame;
            }
        }

        private static byte[] ReadExactly(Stream stream, byte[] buffer, int offset)
        {
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0)
                {
                    return null;
                }
                offset += read;
            }
            return buffer;
        }
    }
}
