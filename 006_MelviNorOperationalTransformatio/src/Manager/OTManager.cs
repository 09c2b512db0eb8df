using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.OperationalTransformation;
using MelviNor.OperationalTransformation.Operations;
using MelviNor.Utilities;
using MelviNor.Utilities.Runner;
using log4net;

namespace MelviNor.OperationalTransformation
{
	/// <summary>
	/// <h1>OperationalTransformation TransformManager</h1><br/>
	/// Thread safe module for managing a multiclient editing shared state (in this case application display state).
	/// The protocol is peer to peer server client symmetric and tolerant for reception delays and out of 
	/// order message receptions. Composite commands can be build by subsequent grouping of operations.<br>
	/// The bulk of the calculation is performed in the background, the dispatcher is used only for setting display 
	/// update events. this greatly reduces the burden on the UI thread.<br>
	/// There is a NOOP operation operation that can be used to avoid long waits for acknowledgment packets in the 
	/// in the case of sparse edits and is auto inserted by the ack system for long stretches of idle remote edits. 
	/// The number of messages kept in memory can be obtained using the MessageCountInMemory function.
	/// </summary>
	public class OTManager<T> : IDisposable
	{
		private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		private ConcurrentDictionary<T, TerminalInfoBase<T>> clientInfos = new ConcurrentDictionary<T, TerminalInfoBase<T>>();
		public ManualResetEvent canProcessReceiveSignal = new ManualResetEvent(true);
		private INetworkService<T> inet;
		private Dictionary<T, bool> froms = new Dictionary<T, bool>();
		protected SlotRunner slotRunner;
		private Action<Action> dispatch;
		private bool isClient;

		private const int MAX_MESSAGE_MEMORY_SIZE = 1000;
		private bool isDisposing;

		public IEnumerable<INetworkConnection<T>> GetConnections()
		{
			// The snapshot is copied so callers can dispose connections, whose disconnect handlers
			// remove entries, while iterating.
			return clientInfos.Select(c => c.Value.Connection).ToList();//ToList() is Nessecary
		}


		public int MessageCountInMemory()
		{
			return clientInfos.Values.Sum(c =>
			{
				var c2 = c as TerminalInfo<T>;
				return c2 != null ? c2.OutgoingMessages.Count : 0;
			});
		}
		public event EventHandler<OperationArgs> OnOperation;
		public event EventHandler<ReceivedArgs> OnReceived;

		/// <summary>creates an ot manager</summary>
		/// <param name="isClient">isClient nessecary to calculate transformations</param>
		public OTManager(INetworkService<T> inet, bool isClient, bool useBackgroundThread = false, Action<Action> dispatch = null)
		{
			slotRunner = new SlotRunner(1, useBackgroundThread);
			slotRunner.SetCanProcessReceiveSignal(canProcessReceiveSignal);
			slotRunner.OnReceived += FireReceivedEvent;
			this.isClient = isClient;

			if (dispatch == null)
				this.dispatch = a => a.Invoke();
			else
				this.dispatch = dispatch;

			this.inet = inet;
			this.inet.Connected += ClientConnected;
		}

		private void Enqueue(Action action)
		{
			// The disposing check runs when the work is executed, not when queued, so actions
			// queued before Dispose are skipped.
			DispatchEnqueue(() =>
			{
				if (isDisposing)
					return;
				action();
			});
		}

		private void DispatchEnqueue(Action action)
		{
			slotRunner.Enqueue(() =>
			{
				dispatch(action);
			});
		}

		private void FireApplyOperationEvent(OTOperation operation)
		{
			var handler = OnOperation;
			
			if (handler != null)
				handler(this, new OperationArgs(operation));
		}

		private void FireReceivedEvent(object sender, ReceivedArgs args)
		{
			var handler = OnReceived;
			
			if (handler != null)
				handler(this, args);
		}

		private void ClientConnected(object target, OTConnectedArgs<T> args)
		{
			args.Connection.MessageReceived += (t, a) => { MessageReceived(args.Connection.ID, a.Value); };
			args.Connection.Disconnected += (t, a) =>
			{
				TerminalInfoBase<T> info;
				if (clientInfos.TryGetValue(args.Connection.ID, out info) && info.Connection == args.Connection)
					((ICollection<KeyValuePair<T, TerminalInfoBase<T>>>)clientInfos).Remove(new KeyValuePair<T, TerminalInfoBase<T>>(args.Connection.ID, info));
			};


			// The existing entry and its version counters are kept if the same connection is
			// reported again; a new connection with the same ID gets a new entry.
			Func<T, TerminalInfoBase<T>> create = id =>
			{
				if (args.IsReadOnly)
					return new ReadonlyTerminalInfo<T>(args.Connection);
				else
					return new TerminalInfo<T>(args.Connection);
			};
			TerminalInfoBase<T> client = clientInfos.AddOrUpdate(args.Connection.ID, create, (id, existing) => existing.Connection == args.Connection ? existing : create(id));

			// Initial operations are numbered and queued exactly like later edits so the peer's
			// acknowledgements and transformations line up from version zero.
			foreach (var operation in args.InitialOperations)
			{
				var message = new OTMessage(client.LocalVersion, client.RemoteVersion, operation);

				args.Connection.SendMessage(message);
				(client as TerminalInfo<T>)?.OutgoingMessages.Enqueue(message);
				client.LocalVersion++;
			}
		}

		/// <summary>the version numbers can be compared to check if this terminal edited the correct version.</summary>
		public override string ToString()
		{
			return $"terminal({GetHashCode()})({MessageCountInMemory()})";
		}

		/// <summary>Try to send the local operation to a specific client.</summary>
		public void Send(T to, OTOperation operation)
		{
			logger.DebugFormat("OT Sending operation {0} to {1}", operation, to);
			TerminalInfoBase<T> client = clientInfos[to];
			OTMessage message;

			if (client is TerminalInfo<T>)
			{
				message = CreateMessage((TerminalInfo<T>) client, operation);
			}
			else if (client is ReadonlyTerminalInfo<T>)
			{
				message = CreateMessage((ReadonlyTerminalInfo<T>) client, operation);
			}
			else
			{
				throw new ArgumentException();
			}

			client.Connection.SendMessage(message);
		}

		private void ApplyOperationLocally(T from, OTOperation operation)
		{
			FireApplyOperationEvent(operation);

			// Sends run in parallel per peer; a failure for one peer is logged and does not stop
			// the others.
			Parallel.ForEach(clientInfos, client =>
			{

				try
				{
					// The sender already has its own edit, so it is not echoed back to it.
					if (!client.Key.Equals(from))
						Send(client.Key, operation);
				}
				catch (Exception e)
				{
					logger.Warn(e);
				}
			});
		}

		public void ApplyOperationLocallyAll(OTOperation operation)
		{
			FireApplyOperationEvent(operation);

			Parallel.ForEach(clientInfos, client =>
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
			// Set before dispatching teardown so queued message handling stops as soon as
			// possible.
			isDisposing = true;
			dispatch(() =>
			{
				foreach (var connection in GetConnections())
					connection.Dispose();

				slotRunner.OnReceived -= FireReceivedEvent;
				slotRunner.Dispose();
			});
		}

		private OTMessage CreateMessage(TerminalInfo<T> terminalInfo, OTOperation localOperation)
		{
			var message = new OTMessage(terminalInfo.LocalVersion, terminalInfo.RemoteVersion, localOperation);
			
			terminalInfo.OutgoingMessages.Enqueue(message);
			terminalInfo.LocalVersion++;
			terminalInfo.ResetAck();

			//last acknowledged change of receiving terminal or max buffer size
			if (terminalInfo.OutgoingMessages.Count > MAX_MESSAGE_MEMORY_SIZE)
			{
				logger.WarnFormat("OT creating message {0} to {1}", localOperation, terminalInfo.Connection.ID);
				logger.WarnFormat("client size {0} exceeded max size {1}", terminalInfo.OutgoingMessages.Count, MAX_MESSAGE_MEMORY_SIZE);
				logger.WarnFormat("Truncating messages!");
				logger.WarnFormat("received message before {0}", froms.ContainsKey(terminalInfo.Connection.ID));

				// Dropping the oldest unacknowledged messages means later remote edits are no
				// longer transformed against them.
				while (terminalInfo.OutgoingMessages.Count > MAX_MESSAGE_MEMORY_SIZE)
					terminalInfo.OutgoingMessages.Dequeue();
			}

			return message;
		}

		/// <summary>
		/// Read-only peers never send edits, so nothing is queued for transformation; only the
		/// version counter advances.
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
			TerminalInfoBase<T> fromInfo = clientInfos[from];
			Enqueue(() => HandleMessage(from, message, fromInfo));
		}

		private void HandleMessage(T from, OTMessage message, TerminalInfoBase<T> fromInfo)
		{
			try
			{
				logger.DebugFormat("OT handling message {0} from {1}", message, from);
				var remoteInfo = fromInfo as TerminalInfo<T>;

				if (remoteInfo != null)
				{
					// Sends a no-op purely to carry the current RemoteVersion back, so the peer
					// can trim its backlog during long stretches without local edits.
					if (remoteInfo.NeedAck())
					{
						logger.DebugFormat("OT sending Ack to {0}", from);
						Send(from, OTNoOperation.NOOPERATION);

						if (logger.IsDebugEnabled)
							logger.DebugFormat("MessageCountInMemory: {0}", MessageCountInMemory());
					}

					//remove all messages from queue that the remoteside has already recived.
					while (remoteInfo.OutgoingMessages.Count > 0 && remoteInfo.OutgoingMessages.Peek().LocalVersion < message.RemoteVersion)
						remoteInfo.OutgoingMessages.Dequeue();
				}

				var operation = message.Operation;

				// A mismatch means a gap or reordering; the message is still processed, only
				// logged.
				if (message.LocalVersion != fromInfo.RemoteVersion)
				{
					logger.WarnFormat("localversion({0}) != remoteversion({1}): {2}", message.LocalVersion, fromInfo.RemoteVersion, message);
				}

				try
				{
					logger.DebugFormat("OT received message {0} from {1}", message, from);

					if (!IsAck(message.Operation))
					{
						logger.DebugFormat("Not Ack. Spread {0}", message);
						froms[from] = true;

						if (remoteInfo != null)
						{

							// Each unacknowledged outgoing message is rewritten in place so it
							// stays valid after the remote edit; the incoming operation comes back
							// transformed against all of them in queue order.
							var transformed = Transform(remoteInfo.OutgoingMessages, operation, isClient);
							logger.DebugFormat("{0} transformed {1} -> {2}", inet, operation, transformed);

							ApplyOperationLocally(from, transformed);
						}
						else
						{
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
					// Done in finally so the count of received messages still advances when
					// applying or transforming throws; acknowledgements advance it too.
					fromInfo.RemoteVersion++;
				}
			}
			catch (Exception)
			{
				logger.WarnFormat("OT received message {0} from {1} TextId:{2}", message, from, message.TextId);
				throw;
			}
		}

		private bool IsAck(OTOperation operation)
		{
			// A composite made only of no-ops counts as an acknowledgement too, so it is not
			// applied or spread.
			if (operation is OTNoOperation)
				return true;

			var composite = operation as OTCompositeOperation;

			if (composite == null)
				return false;

			return composite.Operations.All(o => o is OTNoOperation);
		}

		private OTOperation Transform(IEnumerable<OTMessage> localMessages, OTOperation remoteOperation, bool isClientOperation)
		{
			var transformed = remoteOperation;

			// Order matters: each step transforms against the already-shifted remote operation, so
			// the queue must be walked oldest first, the order messages were sent.
			foreach (var localMessage in localMessages)
			{
				var ourOperation = localMessage.Operation;
				// The isClient flag is passed inverted for the local side so both peers break ties
				// the same way when operations collide at the same position.
				var mTransformed = ourOperation.Transform(transformed, isClientOperation);
				var ourTransformed = transformed.Transform(ourOperation, !isClientOperation);
				localMessage.Operation = ourTransformed;
				transformed = mTransformed;
			}

			return transformed;
		}
	}
}
