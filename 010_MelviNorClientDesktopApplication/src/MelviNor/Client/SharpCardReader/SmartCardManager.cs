using System;
using System.Threading;
using log4net;
using SharpCardReader;

namespace MelviNor.Client.SharpCardReader
{
    /// <summary>
    /// Watches the smart card reader while the login screen is shown: each card put on the
    /// reader is announced once through CardInfoUpdated; taking it off lets the same card be
    /// announced again.
    /// </summary>
    public class SmartCardManager
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SmartCardManager));
        private const int POLLING_INTERVAL_MS = 500;

        private readonly object timerLock = new object();
        private Timer pollingTimer;
        private string currentCardId;

        public event EventHandler<CardInfo> CardInfoUpdated;

        public void StartCardManager()
        {
            lock (timerLock)
            {
                if (pollingTimer == null)
                {
                    currentCardId = null;
                    // A due time of zero polls at once; with currentCardId cleared, a card already
                    // on the reader is announced.
                    pollingTimer = new Timer(PollReader, null, 0, POLLING_INTERVAL_MS);
                }
            }
        }

        public void StopCardManager()
        {
            lock (timerLock)
            {
                if (pollingTimer != null)
                {
                    pollingTimer.Dispose();
                    pollingTimer = null;
                }
            }
        }

        /// <summary>
        /// The read runs outside the lock, so a slow reader does not hold up Start and Stop.
        /// </summary>
        private void PollReader(object state)
        {
            Card card;
            try
            {
                card = CardReader.ReadCard();
            }
            catch (Exception ex)
            {
                // currentCardId is left as it was; the next tick retries.
                logger.Error("Failed to read the smart card", ex);
                return;
            }

            lock (timerLock)
            {
                // Ends a tick that was already running when StopCardManager disposed the timer.
                if (pollingTimer == null)
                {
                    return;
                }
                if (card == null)
                {
                    currentCardId = null;
                    return;
                }
                if (card.Id == currentCardId)
                {
                    return;
                }
                currentCardId = card.Id;
            }

            // Raised outside the lock on a thread-pool thread; a handler may still run just after
            // StopCardManager returns.
            CardInfoUpdated?.Invoke(this, new CardInfo(card.Id, card.PublishCount));
        }
    }
}
