/*
 * Converts a page's NoteItemCollection to and from protobuf-net bytes, with wrappers that carry
 * those bytes as base64 text. Deserialize turns null or empty input into an empty collection, and
 * every decode path in the class ends in it.
 */
using System;
using System.IO;
using System.Text;
using ProtoBuf;
using ProtoBuf.Message;

namespace ProtoBufMessages.Serializers
{
    public class NotePageSerializer
    {
        public static void Serialize(Stream stream, NoteItemCollection noteItems)
        {
            // Writes at the stream's current position and leaves the stream open for the caller.
            ProtoBuf.Serializer.Serialize<NoteItemCollection>(stream, noteItems);
        }

        /// <summary>
        /// Deserialize method to stream note items containing annotation.
        /// </summary>
        /// <param name="noteItemsBytes">
        /// <see cref="byte[]"/> noteItemsBytes</param>
        /// <returns>
        /// <see cref="NoteItemCollection"/>, empty if no bytes are available.</returns>
        public static NoteItemCollection Deserialize(byte[] noteItemsBytes)
        {            
            NoteItemCollection noteItems;
            // Null or zero-length input gives a new empty collection instead of an exception, so
            // an empty page round-trips as empty.
            if (noteItemsBytes != null && noteItemsBytes.Length > 0)
            {
                using (MemoryStream stream = new MemoryStream(noteItemsBytes))
                {
                    noteItems = ProtoBuf.Serializer.Deserialize<NoteItemCollection>(stream);
                }
            }
            else
            {
                noteItems = new NoteItemCollection();
            }

            return noteItems;
        }

        public static NoteItemCollection ConvertBase64StringToNotePageProtobuf(String base64String)
        {
            // Convert.FromBase64String throws FormatException on text that is not valid base64 and
            // ArgumentNullException on null.
            return Deserialize(Convert.FromBase64String(base64String));
        }

        public static NoteItemCollection ConvertBase64EncodedByteArrayToNotePageProtobuf(byte[] encodedByteArray)
        {
            // The byte array must hold the base64 text itself, encoded as UTF-8, not the raw
            // protobuf bytes.
            return ConvertBase64StringToNotePageProtobuf(System.Text.Encoding.UTF8.GetString(encodedByteArray));
        }

        public static String ConvertNotePageProtobufToBase64String(NoteItemCollection noteItemList)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serialize(stream, noteItemList);
                // ToArray copies every byte written, whatever the stream's position after
                // Serialize.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static Stream ConvertNotePageProtobufToStream(NoteItemCollection noteItemList)
        {
            // The returned stream holds the UTF-8 bytes of the base64 text, not raw protobuf, and
            // is positioned at 0. Its bytes decode back through
            // ConvertBase64EncodedByteArrayToNotePageProtobuf.
            return ConvertBase64StringToStream(ConvertNotePageProtobufToBase64String(noteItemList));
        }

        public static Stream ConvertBase64StringToStream(String base64String)
        {
            return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(base64String));
        }
    }
}
