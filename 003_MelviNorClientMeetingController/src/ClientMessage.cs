/*
 * Builds and parses framed messages whose content is a 4-byte type code followed by a
 * protobuf-serialized body. PackData and PackJoinData prefix the type, AES-encrypt it under a
 * fresh IV, lay out a size field, the IV (join frames also carry a meeting GUID) and the
 * ciphertext, then append an HMAC over that frame. Create reverses the non-join layout, checking
 * sizes and the HMAC before it decrypts. The IV is a static property shared by all instances, so
 * each pack method generates, uses and reads it while holding one static lock. WebSocketPayload
 * and ConvertWebSocketResponse use a plain size, type, body frame with no encryption.
 */
using System;
using System.IO;

using ProtoBuf;
using Message = ProtoBuf.Message;

using MelviNor.Client.MeetingController.Helper;

namespace MelviNor.Client.MeetingController
{
    internal class ClientMessage
    {
        /// <summary>
        /// Serializes IV generation, encryption and packet building across all instances, because
        /// CreatePacket and CreateJoinPacket read the shared static IV instead of taking it as an
        /// argument; without the lock two threads could frame one message with the other's IV.
        /// </summary>
        private static readonly object ivLock = new object();

        // size      4 bytes
        // IV       16 bytes
        // encdtyped data
        // hmac      20 bytes
        public const int PKTHEAD_SIZE = 4;
        /// <summary>
        /// Width of the type code at the start of the decrypted plaintext, not a field of the outer
        /// frame.
        /// </summary>
        public const int PKTHEAD_TYPE = 4;
        public const int PKTHEAD_IV = 16;
        /// <summary>
        /// Width of the meeting GUID, which only join frames carry, between the size field and the
        /// IV.
        /// </summary>
        public const int PKTHEAD_GUID = 16;
        public const int PKTHEAD_HMAC = 20;

        private static byte[] InitialVectorKey { get; set; }

        /// <summary>
        /// Gets or sets the type being serialized or deserialized.
        /// </summary>
        public Message.DataType Type { get; private set; }

        /// <summary>
        /// Stays null until the two-argument constructor, Create or ConvertWebSocketResponse sets
        /// it.
        /// </summary>
        public object Data { get; private set; } = null;

        public ClientMessage() { }

        public ClientMessage(object data, Message.DataType type)
        {
            Data = data;
            Type = type;
        }

        /// <summary>
        /// Returns the complete frame (size, IV, ciphertext, HMAC), encrypted and signed with
        /// sessionKey, or null if any step throws, including a failed serialization.
        /// </summary>
        public byte[] PackData(byte[] sessionKey)
        {
            try
            {
                byte[] plainPayload = CreatePlainPayload();

                lock (ivLock)
                {
                    InitialVectorKey = EncryptionManager.GenerateRandomInitialVector();

                    byte[] encryptedData = EncryptionManager.AesEncrypt(sessionKey, InitialVectorKey, plainPayload);
                    if (encryptedData == null)
                        throw new Exception("encrypted data is null!");

                    byte[] packet = CreatePacket(encryptedData);
                    // The HMAC covers the size field, IV and ciphertext and is appended after
                    // them; Create recomputes it over the same leading bytes.
                    byte[] hmac = HashHelper.ComputeHmac(sessionKey, packet);

                    byte[] response = new byte[packet.Length + hmac.Length];
                    Buffer.BlockCopy(packet, 0, response, 0, packet.Length);
                    Buffer.BlockCopy(hmac, 0, response, packet.Length, hmac.Length);

                    Buffer.BlockCopy(response, response.Length - ClientMessage.PKTHEAD_IV, InitialVectorKey, 0, ClientMessage.PKTHEAD_IV);

                    return response;
                }
            }
            catch (Exception) { return null; }
        }


        /// <summary>
        /// Follows the PackData flow, but is keyed by encryptionKey and framed with the meeting
        /// GUID; a non-Join Type throws InvalidOperationException outside the try, while every
        /// later failure returns null.
        /// </summary>
        public byte[] PackJoinData(Guid meetingId, byte[] encryptionKey)
        {
            if (Type != Message.DataType.Join)
                throw new InvalidOperationException("this message isn't join.");

            try
            {
                byte[] plainPayload = CreatePlainPayload();

                lock (ivLock)
                {
                    InitialVectorKey = EncryptionManager.GenerateRandomInitialVector();

                    byte[] encryptedData = EncryptionManager.AesEncrypt(encryptionKey, InitialVectorKey, plainPayload);
                    if (encryptedData == null)
                        throw new Exception("encrypted data is null!");

                    byte[] packet = CreateJoinPacket(encryptedData, meetingId);
                    byte[] hmac = HashHelper.ComputeHmac(encryptionKey, packet);

                    byte[] response = new byte[packet.Length + hmac.Length];
                    Buffer.BlockCopy(packet, 0, response, 0, packet.Length);
                    Buffer.BlockCopy(hmac, 0, response, packet.Length, hmac.Length);

                    Buffer.BlockCopy(response, response.Length - (ClientMessage.PKTHEAD_IV), InitialVectorKey, 0, (ClientMessage.PKTHEAD_IV));
                    return response;
                }
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Writes the type as a 4-byte integer in the platform's byte order ahead of the protobuf
        /// body; this is the plaintext that gets encrypted and that Create splits again at offset
        /// 4.
        /// </summary>
        private byte[] CreatePlainPayload()
        {
            byte[] serializeData = ToSerializeArray(Data);
            byte[] typeArray = BitConverter.GetBytes((int)Type);

            byte[] plainPayload;
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(typeArray, 0, typeArray.Length);
                ms.Write(serializeData, 0, serializeData.Length);
                ms.Flush();
                plainPayload = ms.ToArray();
            }

            return plainPayload;
        }
        private static byte[] CreatePacket(byte[] serializedBuffer)
        {
            byte[] packetPayload = null;

            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    // The size field counts the whole frame including the trailing HMAC; the first
                    // 20 equals the 4-byte size plus the 16-byte IV, so 32 bytes of ciphertext
                    // give 20 + 32 + 20 = 72, the 52-byte packet plus a 20-byte HMAC.
                    long totalSize = PKTHEAD_HMAC + serializedBuffer.Length + PKTHEAD_HMAC;
                    ms.Write(BitConverter.GetBytes((int)totalSize), 0, ClientMessage.PKTHEAD_SIZE);
                    ms.Write(InitialVectorKey, 0, (ClientMessage.PKTHEAD_IV));
                    ms.Write(serializedBuffer, 0, serializedBuffer.Length);

                    packetPayload = ms.ToArray();
                }
                catch (Exception)
                {
                    packetPayload = null;
                }
            }

            return packetPayload;
        }
        private static byte[] CreateJoinPacket(byte[] serializedBuffer, Guid meetingId)
        {
            byte[] packetPayload = null;

            var meetingArray = meetingId.ToByteArray();
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    // Also counts the GUID, so 32 bytes of ciphertext give 4 + 16 + 16 + 32 + 20 =
                    // 88.
                    long totalSize = PKTHEAD_SIZE + PKTHEAD_GUID + PKTHEAD_IV + serializedBuffer.Length + PKTHEAD_HMAC;
                    ms.Write(BitConverter.GetBytes((int)totalSize), 0, ClientMessage.PKTHEAD_SIZE);

                    ms.Write(meetingArray, 0, (ClientMessage.PKTHEAD_GUID));
                    ms.Write(InitialVectorKey, 0, (ClientMessage.PKTHEAD_IV));
                    ms.Write(serializedBuffer, 0, serializedBuffer.Length);
                    ms.Flush();

                    packetPayload = ms.ToArray();
                }
                catch (Exception)
                {
                    packetPayload = null;
                }
            }

            return packetPayload;
        }

        /// <summary>
        /// Returns null instead of throwing when the protobuf serializer fails.
        /// </summary>
        private static byte[] ToSerializeArray(object data)
        {
            byte[] serializeArray = null;
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    ProtoBufMessageUtility.SerializeMessage(ms, data);
                    serializeArray = ms.ToArray();
                }
                catch (Exception)
                {
                    serializeArray = null;
                }
            }

            return serializeArray;
        }

        /// <summary>
        /// Parses a non-join frame of size bytes, using hashKey for both the HMAC and AES. Size
        /// problems throw ArgumentException, an HMAC mismatch throws, and a decryption result
        /// shorter than the type code returns false; on success it sets Type and Data and returns
        /// true.
        /// </summary>
        public bool Create(byte[] data, int size, byte[] hashKey)
        {
            int messageSize = BitConverter.ToInt32(data, 0);
            if (messageSize <= 0)
                throw new ArgumentException("messageSize is " + messageSize);

            if (messageSize != size)
                throw new ArgumentException("data size isn't same size");

            // 40 bytes is the smallest frame, size field plus IV plus HMAC with empty ciphertext;
            // the upper bound keeps the copies below inside data.
            if (size < ClientMessage.PKTHEAD_SIZE + ClientMessage.PKTHEAD_IV + ClientMessage.PKTHEAD_HMAC || size > data.Length)
                throw new ArgumentException("data size is out of range");

            // A 72-byte frame leaves 72 - 16 - 20 - 4 = 32 bytes of ciphertext.
            int payloadSize = size - ClientMessage.PKTHEAD_IV - ClientMessage.PKTHEAD_HMAC - ClientMessage.PKTHEAD_SIZE;
            byte[] initVector = new byte[ClientMessage.PKTHEAD_IV];
            byte[] payloadbuffer = new byte[payloadSize];
            byte[] hmacBuffer = new byte[ClientMessage.PKTHEAD_HMAC];

            Buffer.BlockCopy(data, ClientMessage.PKTHEAD_SIZE, initVector, 0, ClientMessage.PKTHEAD_IV);
            // The offset 20 equals the 4-byte size field plus the 16-byte IV, so the ciphertext
            // starts right after the IV and the HMAC right after the ciphertext.
            Buffer.BlockCopy(data, ClientMessage.PKTHEAD_HMAC, payloadbuffer, 0, payloadSize);
            Buffer.BlockCopy(data, ClientMessage.PKTHEAD_HMAC + payloadSize, hmacBuffer, 0, ClientMessage.PKTHEAD_HMAC);

            // The verified span is every byte before the HMAC, the same bytes PackData signed: 20
            // + 32 = 52 for a 72-byte frame.
            int verifySize = ClientMessage.PKTHEAD_HMAC + payloadSize;
            byte[] hashData = new byte[verifySize];
            Buffer.BlockCopy(data, 0, hashData, 0, verifySize);

            // The HMAC is checked first, so a frame that fails it is never decrypted.
            if (!HashHelper.VerifyHash(hashKey, hashData, hmacBuffer))
                throw new Exception();

            byte[] decryptedData = EncryptionManager.AesDecrypt(hashKey, initVector, payloadbuffer);
            if (decryptedData == null || decryptedData.Length < ClientMessage.PKTHEAD_TYPE)
                return false;

            // The first four plaintext bytes give the type, which picks the protobuf type the
            // remaining bytes are deserialized into.
            Type = (Message.DataType)(BitConverter.ToInt32(decryptedData, 0));

            using (var stm = new MemoryStream())
            {
                if (!stm.CanWrite)
                    return false;

                stm.Write(decryptedData, ClientMessage.PKTHEAD_TYPE, decryptedData.Length - ClientMessage.PKTHEAD_TYPE);
                stm.Seek(0, SeekOrigin.Begin);

                object outObj = ProtoBufMessageUtility.DeserializeMessage(stm, Type);
                Data = outObj;
            }

            return true;
        }

        /// <summary>
        /// Builds an unencrypted frame of size, type and body, where the size counts all three, so
        /// a 10-byte body gives 18.
        /// </summary>
        public byte[] WebSocketPayload()
        {
            byte[] serializeData = ToSerializeArray(Data);
            byte[] typeArray = BitConverter.GetBytes((int)Type);

            byte[] totalSize = BitConverter.GetBytes(serializeData.Length + typeArray.Length + ClientMessage.PKTHEAD_SIZE);
            byte[] plainPayload;
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(totalSize, 0, totalSize.Length);
                ms.Write(typeArray, 0, typeArray.Length);
                ms.Write(serializeData, 0, serializeData.Length);
                ms.Flush();
                plainPayload = ms.ToArray();
            }

            return plainPayload;
        }

        public bool ConvertWebSocketResponse(byte[] data)
        {
            try
            {
                int messageSize = BitConverter.ToInt32(data, 0);
                // 8 covers the size field and the type, and the size must fit inside data; any
                // exception, including a malformed body, returns false.
                if (messageSize < 8 || messageSize > data.Length)
                    return false;

                Type = (Message.DataType)(BitConverter.ToInt32(data, ClientMessage.PKTHEAD_SIZE));

                using (var stm = new MemoryStream())
                {
                    if (!stm.CanWrite)
                        return false;

                    // For a size of 18 this deserializes the 10 bytes from offset 8; bytes of data
                    // past messageSize are ignored.
                    stm.Write(data, 8, messageSize - 8);
                    stm.Seek(0, SeekOrigin.Begin);

                    object outObj = ProtoBufMessageUtility.DeserializeMessage(stm, Type);
                    Data = outObj;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
