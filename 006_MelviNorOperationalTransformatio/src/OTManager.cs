/*
 * Keeps one operational-transformation channel per connected terminal, keyed by its ID, and relays
 * operations between them. When the network service reports a connection, ClientConnected
 * registers a terminal and hooks its message and disconnect events. Each received message is
 * queued on one slot runner, through the optional dispatch delegate, and handled by
 * MessageReceived. That handler trims acknowledged outgoing messages, transforms the remote
 * operation against those still pending, raises OnOperation and forwards the result to every other
 * terminal through Send. Send stamps each message with the terminal's local and remote versions
 * and, for full terminals, keeps it until the peer confirms it has seen it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.OperationalTransformation.Operations;
using MelviNor.Utilities;
using MelviNor.Utilities.Runner;
using log4net;
using System.Reflection;

namespace MelviNor.OperationalTransformation
{
    public class OTManager<T> : IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Upper bound on queued outgoing messages per terminal; CreateMessage drops the oldest
        /// beyond it.
        /// </summary>
        private const int MAX_MESSAGE_MEMORY_SIZE = 1000;

        private ConcurrentDictionary<T, TerminalInfoBase<T>> clientInfos = new ConcurrentDictionary<T, TerminalInfoBase<T>>();
        /// <summary>
        /// Records IDs that have sent at least one non-ack operation; it is read only for a warning
        /// logged when truncating.
        /// </summary>
        private Dictionary<T, bool> froms = new Dictionary<T, bool>(); 

        private INetworkService<T> inet;
        protected SlotRunner slotRunner;
        /// <summary>
        /// Wraps every queued action; by default it runs the action inline on the slot runner's
        /// thread.
        /// </summary>
        private Action<Action> dispatch;

        public IEnumerable<INetworkConnection<T>> GetConnections()
        {
            // Copies to a list, so callers get a snapshot while terminals keep connecting and
            // disconnecting.
            return clientInfos.Select(c => c.Value.Connection).ToList();
        }

        public int MessageCountInMemory()
        {
            // Counts only messages kept for full terminals; read-only terminals keep none and add
            // zero.
            return clientInfos.Values.Sum(c =>
                {
                    if (c is TerminalInfo<T>)
                    {
                        return ((TerminalInfo<T>) c).OutgoingMessages.Count;
                    }
                    return 0;
                });
        }

        public event EventHandler<OperationArgs> OnOperation;

        private bool isClient;
        private bool isDisposing;

        /// <summary>
        /// isClient becomes the isClientOperation argument of every transform; for inserts at the
        /// same position it decides which one ends up first.
        /// </summary>
        public OTManager(INetworkService<T> inet, bool isClient, bool useBackgroundThread = false, Action<Action> dispatch = null)
        {
            slotRunner = new SlotRunner(1, useBackgroundThread);
            this.isClient = isClient;

            if (dispatch == null)
            {
                this.dispatch = (a)=>
                    {
                        a();
                    };
            }
            else
            {
                this.dispatch = dispatch;
            }

            this.inet = inet;
            this.inet.Connected+=ClientConnected;
        }

        /// <summary>
        /// Work queued here becomes a no-op once Dispose has set isDisposing, even if it was queued
        /// earlier.
        /// </summary>
        private void Enqueue(Action action)
        {
            DispatchEnqueue(
                () =>
                {
                    if (isDisposing)
                    {
                        return;
                    }

                    action();
                });
        }

        private void DispatchEnqueue(Action action)
        {
            // The slot runner orders the work; dispatch only decides where each step runs.
            slotRunner.Enqueue(
                () =>
                {
                    dispatch(action);
                });
        }

        private void FireApplyOperationEvent(OTOperation operation)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from leaving a null
            // between the check and the call.
            var onoperation = OnOperation;
            if (onoperation != null)
            {
                onoperation(this, new OperationArgs(operation));
            }
        }

        private void ClientConnected(object target, OTConnectedArgs<T> args)
        {
            // Received messages go straight to MessageReceived on the network's thread, which then
            // queues the real handling.
            args.Connection.MessageReceived +=
                (t, a) =>
                {
                    MessageReceived(args.Connection.ID, a.Value);
                };
            args.Connection.Disconnected += (t, a) =>
                {
                    TerminalInfoBase<T> tt;
                    // Removal through the collection interface succeeds only when both key and
                    // value match, so a disconnect of an old connection cannot remove a newer
                    // terminal registered under the same ID.
                    if (clientInfos.TryGetValue(args.Connection.ID, out tt) && tt.Connection == args.Connection)
                    {
                        ((ICollection<KeyValuePair<T, TerminalInfoBase<T>>>)clientInfos).Remove(
                            new KeyValuePair<T, TerminalInfoBase<T>>(args.Connection.ID, tt));
                    }
                };

            // An existing terminal is kept if the same connection is reported again, so its versions
            // and queue carry on; a new connection with the same ID gets a new terminal.
            Func<T, TerminalInfoBase<T>> create = id =>
                                                    {
                                                        if (args.IsReadOnly)
                                                        {
                                                            return new ReadonlyTerminalInfo<T>(args.Connection);
                                                        }
                                                        return new TerminalInfo<T>(args.Connection);
                                                    };
            var terminal = clientInfos.AddOrUpdate(args.Connection.ID, create,
                                                (id, existing) => existing.Connection == args.Connection ? existing : create(id));
            
            // Initial operations go out stamped with the terminal's versions, one local version
            // apiece, and full terminals queue them so that later incoming operations are
            // transformed against them. Example: after three initial operations a new full
            // terminal has LocalVersion 3 and queued messages tagged l0, l1 and l2.
            foreach (var o in args.InitialOperations)
            {
                var m = new OTMessage(terminal.LocalVersion, terminal.RemoteVersion, o);
                args.Connection.SendMessage(m);
                if (terminal is TerminalInfo<T>)
                {
                    ((TerminalInfo<T>)terminal).OutgoingMessages.Enqueue(m);
                }
                terminal.LocalVersion++;
            }
        }

        public override string ToString()
        {
            return string.Format("terminal({0})({1})", this.GetHashCode(), this.MessageCountInMemory());
        }

        public void Send(T to, OTOperation operation)
        {
            logger.DebugFormat("OT Sending operation {0} to {1}", operation, to);
            // Throws KeyNotFoundException for an unknown ID; the broadcast loops catch and log it.
            var terminalInfo = clientInfos[to];
            OTMessage message;
            if (terminalInfo is TerminalInfo<T>)
            {
                message = CreateMessage((TerminalInfo<T>) terminalInfo, operation);
            }
            else if (terminalInfo is ReadonlyTerminalInfo<T>)
            {
                message = CreateMessage((ReadonlyTerminalInfo<T>)terminalInfo, operation);
            }
            else
            {
                // Only the two known terminal types can be sent to.
                throw new ArgumentException();
            }
            terminalInfo.Connection.SendMessage(message);
        }

        /// <summary>
        /// Raises OnOperation once, then forwards the operation in parallel to every terminal
        /// except the sender; a failure for one terminal is logged and does not stop the others.
        /// </summary>
        private void ApplyOperationLocally(T from, OTOperation operation)
        {
            FireApplyOperationEvent(operation);
            Parallel.ForEach(clientInfos,
                client =>
                {
                    try
                    {
                        if (!client.Key.Equals(from))
                        {
                            Send(client.Key, operation);
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Warn(e);
                    }
                });
        }

        /// <summary>
        /// Entry point for an operation made on this side: it is raised locally and sent to every
        /// terminal, with none excluded.
        /// </summary>
        public void ApplyOperationLocallyAll(OTOperation operation)
        {
            FireApplyOperationEvent(operation);
            Parallel.ForEach(clientInfos,
                client =>
                {
                    try
                    {
                        Send(client.Key, operation);
                    }
                    catch (Exception e)
                    {
                        logger.Warn(e);
                    }
                });
        }

        public void Dispose()
        {
            logger.Debug("disposing otmanager");
            isDisposing = true;
            // Bypasses the slot runner queue; messages still waiting there have already been
            // turned into no-ops by the flag.
            dispatch(() =>
                {
                    foreach (var client in this.GetConnections())
                    {
                        client.Dispose();
                    }
                    slotRunner.Dispose();
                });
        }

        private OTMessage CreateMessage(TerminalInfo<T> terminalInfo, OTOperation localOperation)
        {
            // The message carries how many messages this side has sent to the terminal and how
            // many it has received from it.
            var message = new OTMessage(terminalInfo.LocalVersion, terminalInfo.RemoteVersion, localOperation);

            terminalInfo.OutgoingMessages.Enqueue(message);
            terminalInfo.LocalVersion++;
            // Any outgoing message restarts the ack count, so a bare acknowledgement is sent only
            // after 20 received messages with nothing sent in between.
            terminalInfo.ResetAck();
            if (terminalInfo.OutgoingMessages.Count > MAX_MESSAGE_MEMORY_SIZE)
            {
                logger.WarnFormat("OT creating message {0} to {1}", localOperation, terminalInfo.Connection.ID);
                logger.WarnFormat("client size {0} exceeded max size {1}", terminalInfo.OutgoingMessages.Count, MAX_MESSAGE_MEMORY_SIZE);
                logger.WarnFormat("Truncating messages!");
                logger.WarnFormat("received message before {0}", froms.ContainsKey(terminalInfo.Connection.ID));
                // Dropping from the front removes the oldest pending messages, which are then no
                // longer transformed against.
                while (terminalInfo.OutgoingMessages.Count > MAX_MESSAGE_MEMORY_SIZE)
                {
                    terminalInfo.OutgoingMessages.Dequeue();
                }
            }

            return message;
        }

        /// <summary>
        /// Read-only terminals keep no copy of what was sent, so only the version advances.
        /// </summary>
        private OTMessage CreateMessage(ReadonlyTerminalInfo<T> terminalInfo, OTOperation localOperation)
        {
            var message = new OTMessage(terminalInfo.LocalVersion, terminalInfo.RemoteVersion, localOperation);
            terminalInfo.LocalVersion++;
            return message;
        }

        private void MessageReceived(T from, OTMessage message)
        {
            logger.DebugFormat("OT received message {0} from {1}", message, from);
            // Looked up before queueing, so a message from an ID with no terminal throws here on
            // the network thread instead of being logged by the handler.
            var fromInfo = clientInfos[from];
            Enqueue(
                () =>
                    {
                        try
                        {
                            logger.DebugFormat("OT handling message {0} from {1}", message, from);
                            var info = fromInfo as TerminalInfo<T>;
                            if (info != null)
                            {
                                // Every 20th received message gets a no-op reply when nothing was
                                // sent back meanwhile, which lets the peer trim its own queue of
                                // outgoing messages.
                                if (info.NeedAck())
                                {
                                    logger.DebugFormat("OT sending Ack to {0}", from);
                                    Send(from, OTNoOperation.NOOPERATION);

                                    if (logger.IsDebugEnabled)
                                    {
                                        logger.DebugFormat("MessageCountInMemory: {0}", MessageCountInMemory());
                                    }
                                }

                                // Client Remove Messages
                                while (info.OutgoingMessages.Count > 0 &&
                                       info.OutgoingMessages.Peek().LocalVersion < message.RemoteVersion)
                                {
                                    // The peer's RemoteVersion tells how many of our messages it
                                    // had received when it sent this one, so queued messages below
                                    // it are confirmed. Example: the queue holds l3, l4 and l5 and
                                    // the message carries r5; l3 and l4 are dropped and l5 stays
                                    // pending.
                                    info.OutgoingMessages.Dequeue();
                                }
                            }

                            var operation = message.Operation;
                            // A gap in versions is only logged; the message is still processed and
                            // the counter still advances by one.
                            if (message.LocalVersion != fromInfo.RemoteVersion)
                            {
                                logger.WarnFormat("localversion({0}) != remoteversion({1}): {2}",
                                                 message.LocalVersion, fromInfo.RemoteVersion, message);
                            }

                            try
                            {
                                logger.DebugFormat("OT received message {0} from {1}", message, from);
                                // Acks, either a plain no-op or a composite made only of no-ops,
                                // just advance the remote version.
                                if (!IsAck(message.Operation))
                                {
                                    logger.DebugFormat("Not Ack. Spread {0}", message);

                                    froms[from] = true;
                                    if (info != null)
                                    {
                                        // Transforming also rewrites the queued messages, so the
                                        // next incoming operation is transformed against versions
                                        // already adjusted for this one.
                                        var transformed = Transform(info.OutgoingMessages, operation, isClient);
                                        logger.DebugFormat("{0} transformed {1} -> {2}",
                                            inet, operation, transformed);
                                        ApplyOperationLocally(from, transformed);
                                    }
                                    else
                                    {
                                       // Read-only terminals keep no pending messages, so their
                                       // operations are applied as received.
                                       ApplyOperationLocally(from, operation);
                                    }
                                }
                                else
                                {
                                    logger.DebugFormat("Ack. Through");
                                }
                            }
                            finally
                            {
                                // Sits in finally so the count of received messages advances even
                                // when transforming or forwarding throws.
                                fromInfo.RemoteVersion++;
                            }
                        }
                        catch (Exception e)
                        {
                            logger.WarnFormat("OT received message {0} from {1} TextId:{2} exception:{3}",
                                message, from, message.TextId, e);
                        }
                    });
        }

        /// <summary>
        /// Treats a no-op, or a composite whose parts are all no-ops, as an acknowledgement; an
        /// empty composite counts too, since All is true on an empty sequence.
        /// </summary>
        private bool IsAck(OTOperation operation)
        {
            if (operation is OTNoOperation)
            {
                return true;
            }
            var composite = operation as OTCompositeOperation;
            if (composite == null)
            {
                return false;
            }

            return composite.Operations.All(o => o is OTNoOperation);
        } 

        /// <summary>
        /// Walks the pending local messages in order. At each step the remote operation is moved
        /// past the local one and the local one past the remote, with the flag flipped for the
        /// second so the two transforms take opposite tie-breaking roles. The adjusted local
        /// operation replaces the stored one.
        /// </summary>
        private OTOperation Transform(IEnumerable<OTMessage> localMessages, OTOperation remoteOperation, bool isClientOperation)
        {
            var transformedOperation = remoteOperation;
            foreach (var localMessage in localMessages)
            {
                var localOperation = localMessage.Operation;
                // a.Transform(b) returns b adjusted to run after a; both results are computed from
                // the previous transformedOperation, which is why it is replaced only afterwards.
                var newRemoteOperation = localOperation.Transform(transformedOperation, isClientOperation);
                var newLocalOperation = transformedOperation.Transform(localOperation, !isClientOperation);

                localMessage.Operation = newLocalOperation;
                transformedOperation = newRemoteOperation;
            }

            return transformedOperation;
        }
    }
}
