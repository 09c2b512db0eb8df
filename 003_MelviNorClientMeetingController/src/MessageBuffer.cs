/*
 * Reassembles length-prefixed frames from byte chunks that arrive in arbitrary pieces. AddBuffer
 * appends each chunk to an internal MemoryStream and reads a 4-byte size header with
 * GetMessageSize. Once the whole frame has arrived, it passes the frame, header included, to
 * ClientMessage.Create with the session key. Restructure then moves any trailing bytes into a
 * fresh stream through NewBuffer, so every frame starts at offset 0. The stream and
 * nextMessageSize carry over between calls, so one frame can span several chunks.
 */
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace MelviNor.Client.MeetingController
{
    internal class MessageBuffer
    {
        private const int INITIAL_BUFFER_SIZE = 512000;

        private readonly object ioLock;
        private MemoryStream bufferedStream;
        /// <summary>
        /// Full length of the pending frame, counting its 4-byte header; 0 means the header has not
        /// been parsed yet.
        /// </summary>
        private int nextMessageSize;

        public MessageBuffer()
        {
            this.ioLock = new object();
            this.bufferedStream = new MemoryStream();
        }

        /// <summary>
        /// As an iterator, nothing is written or parsed until the caller enumerates. Frames that
        /// Create rejects or that throw are dropped, but an invalid size header throws out of the
        /// enumeration.
        /// </summary>
        public IEnumerable<ClientMessage> AddBuffer(byte[] data, int dataSize, byte[] sessionKey)
        {
            lock (this.ioLock)
            {
                // Position is always left at the end of the buffered data, so each chunk is
                // appended.
                this.bufferedStream.Write(data, 0, dataSize);

                while (true)
                {
                    if (this.nextMessageSize == 0)
                    {
                        int currentPosition = (int)this.bufferedStream.Position;

                        // The header is always at offset 0; the position is restored afterwards so
                        // later writes still append.
                        this.bufferedStream.Seek(0, SeekOrigin.Begin);

                        var messageSize = this.GetMessageSize();
                        if (messageSize < 0)
                        {
                            this.bufferedStream.Seek(currentPosition, SeekOrigin.Begin);

                            break;
                        }

                        this.bufferedStream.Seek(currentPosition, SeekOrigin.Begin);

                        this.nextMessageSize = messageSize;
                    }


                    // For example, a 100-byte frame with 60 bytes buffered waits here for more
                    // chunks.
                    if (this.bufferedStream.Length < this.nextMessageSize)
                    {
                        break;
                    }

                    // Reading from offset 0 leaves Position just past the frame, which is how
                    // Restructure finds the leftover bytes.
                    this.bufferedStream.Seek(0, SeekOrigin.Begin);

                    var messageBytes = this.ReadBytes(this.bufferedStream, this.nextMessageSize);

                    var message = new ClientMessage();
                    bool returnFlag = false;
                    try
                    {
                        if (!message.Create(messageBytes, this.nextMessageSize, sessionKey))
                        {
                            returnFlag = true;
                        }
                    }
                    catch (Exception)
                    {
                        returnFlag = true;
                    }
                    if (!returnFlag)
                    {
                        yield return message;
                    }

                    // Returns true when nothing is left. Otherwise, taking a 6-byte frame from 10
                    // buffered bytes leaves 4, and the next pass parses them as a new header.
                    if (this.Restructure()) 
                        break;
                }
            }
        }


        private bool Restructure() {

            int unprocessedSize = (int)(this.bufferedStream.Length - this.bufferedStream.Position);

            if (unprocessedSize > 0)
            {
                byte[] backup = new byte[unprocessedSize];
                Buffer.BlockCopy(this.bufferedStream.ToArray(), (int)this.bufferedStream.Position, backup, 0, unprocessedSize);

                this.NewBuffer();
                this.bufferedStream.Write(backup, 0, unprocessedSize);

                return false;
            }
            else
            {
                this.NewBuffer();
                return true;
            }
        }

        private void NewBuffer()
        {
            this.bufferedStream.Dispose();
            this.bufferedStream = null;
            // The new stream starts at position 0. Clearing nextMessageSize forces the next header
            // to be parsed.
            this.bufferedStream = new MemoryStream(MessageBuffer.INITIAL_BUFFER_SIZE);
            this.nextMessageSize = 0;
        }

        /// <summary>
        /// Reads from the current position, so callers seek to 0 first. It returns -1 until 4 bytes
        /// exist and uses machine byte order. Sizes below 4 throw, because the size includes the
        /// header itself.
        /// </summary>
        protected int GetMessageSize()
        {
            if (this.bufferedStream.Length < 4)
                return -1;

            var sizeBytes = this.ReadBytes(this.bufferedStream, 4);

            if(sizeBytes.Length != 4)
            {
                throw new Exception();
            }

            var messageSize = BitConverter.ToInt32(sizeBytes, 0);
            if (messageSize < sizeBytes.Length)
            {
                throw new InvalidDataException("Invalid message size: " + messageSize);
            }

            return messageSize;
        }

        public byte[] ReadBytes(MemoryStream stream, int readSize)
        {
            var data = new byte[readSize];

            stream.Read(data, 0, readSize);

            return data;
        }
    }
}
