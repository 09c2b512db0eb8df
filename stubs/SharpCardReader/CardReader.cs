// Plain stand-in for the smart card reader (the PC/SC reader the program logs in with). No
// reader is asked here: the card on the reader is the one described by the text file named by
// the environment variable SHARP_CARD_READER_CARD, else SharpCardReader.card beside the program,
// as "id:publishCount" on its first line. While the file exists a card is present; without it
// the reader is empty.
using System;
using System.IO;
using System.Linq;

namespace SharpCardReader
{
    /// <summary>
    /// What a card tells: its id and how many times it was issued.
    /// </summary>
    public sealed class Card
    {
        public Card(string id, int publishCount)
        {
            Id = id;
            PublishCount = publishCount;
        }

        public string Id { get; private set; }

        public int PublishCount { get; private set; }
    }

    public static class CardReader
    {
        /// <summary>
        /// The card on the reader, or null when there is none (or it cannot be read).
        /// </summary>
        public static Card ReadCard()
        {
            string path = Environment.GetEnvironmentVariable("SHARP_CARD_READER_CARD")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharpCardReader.card");
            if (!File.Exists(path))
            {
                return null;
            }

            string line;
            try
            {
                line = File.ReadLines(path).FirstOrDefault();
            }
            catch (IOException)
            {
                return null;
            }

            int publishCount;
            var parts = (line ?? string.Empty).Split(':');
            if (parts.Length != 2 || parts[0].Trim().Length == 0 || !int.TryParse(parts[1].Trim(), out publishCount))
            {
                return null;
            }
            return new Card(parts[0].Trim(), publishCount);
        }
    }
}
