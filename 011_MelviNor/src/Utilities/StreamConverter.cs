/*
 * Wraps strings or byte arrays in readable MemoryStreams positioned at the start.
 */
using System.Text;
using System.IO;


namespace MelviNor.Utilities
{
    public static class StreamConverter
    {
        public static Stream ToStream(this string value)
        {
            // A null string produces an empty stream.
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? ""));
        }

        public static Stream ToStream(this byte[] value)
        {
            return new MemoryStream(value);
        }
    }
}
