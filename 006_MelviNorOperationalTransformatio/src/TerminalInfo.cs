/*
 * Per-terminal state kept by OTManager: the connection and message counts in each direction.
 * Terminals that can edit also keep their sent messages awaiting confirmation and an ack counter.
 */
using System.Collections.Generic;
using log4net;

namespace MelviNor.OperationalTransformation
{
    public class TerminalInfoBase<T> 
    {
        public INetworkConnection<T> Connection { get; set; }

        public long LocalVersion { get; set; }

        public long RemoteVersion { get; set; }

        public TerminalInfoBase(INetworkConnection<T> connection)
        {
            Connection = connection;
        }
    }

    public class TerminalInfo<T> : TerminalInfoBase<T>
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const int ACK_PERIOD = 20;

        public Queue<OTMessage> OutgoingMessages { get; set; }

        private int AckCount { get; set; }

        public TerminalInfo(INetworkConnection<T> connection) : base(connection)
        {
            OutgoingMessages = new Queue<OTMessage>();
            RemoteVersion = 0;
            LocalVersion = 0;
        }

        public void ResetAck()
        {
            AckCount = 0;
        }

        public bool NeedAck()
        {
            logger.DebugFormat("NeedAck {0}", AckCount);

            // AckCount cycles from 0 to 19, so after ResetAck the 20th call returns true, and then
            // every 20th call after that.
            AckCount = (AckCount + 1) % ACK_PERIOD;
            return AckCount == 0;
        }
    }

    /// <summary>
    /// Has no queue, so the manager neither keeps its sent messages nor transforms what it receives
    /// from it, and never sends it acks.
    /// </summary>
    public class ReadonlyTerminalInfo<T> : TerminalInfoBase<T>
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ReadonlyTerminalInfo(INetworkConnection<T> connection):base(connection)
        {

        }
    }
}
