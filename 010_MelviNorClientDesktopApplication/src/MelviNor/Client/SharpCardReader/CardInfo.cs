using System;

namespace MelviNor.Client.SharpCardReader
{
    /// <summary>
    /// The login card put on the reader: its id and its issue count, which together make the
    /// card's credential.
    /// </summary>
    public class CardInfo : EventArgs
    {
        public CardInfo(string id, int publishCount)
        {
            ID = id;
            PublishCount = publishCount;
        }

        public string ID { get; private set; }

        public int PublishCount { get; private set; }
    }
}
