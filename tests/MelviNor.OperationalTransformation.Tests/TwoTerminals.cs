using System;
using System.Collections.Generic;
using System.Threading;
using MelviNor.OperationalTransformation;
using MelviNor.OperationalTransformation.Operations;
using MelviNor.Utilities;

namespace MelviNor.OperationalTransformation.Tests
{
    /// <summary>
    /// Test link: two OTManagers (client and server side) joined by an in-memory pipe whose
    /// messages wait until Deliver, so edits made before it are concurrent.
    /// </summary>
    internal sealed class TwoTerminals : IDisposable
    {
        public readonly Terminal Client, Server;

        public TwoTerminals(object document, Func<object, OTOperation, object> apply)
        {
            // Each terminal holds the pipe named after its remote end. Sending enqueues into the
            // peer pipe's inbox, which the receiving terminal drains on Deliver.
            var toServer = new Pipe("client");
            var toClient = new Pipe("server");
            toServer.Peer = toClient;
            toClient.Peer = toServer;
            Client = new Terminal(true, toClient, document, apply);
            Server = new Terminal(false, toServer, document, apply);
        }

        public void Deliver()
        {
            // Counted before Deliver empties the inboxes. Each delivered message is then expected
            // to yield one applied operation.
            int c = Client.Pipe.Inbox.Count, s = Server.Pipe.Inbox.Count;
            Client.Pipe.Deliver();
            Server.Pipe.Deliver();
            Client.WaitApplied(c);
            Server.WaitApplied(s);
        }

        public void Dispose()
        {
            Client.Manager.Dispose();
            Server.Manager.Dispose();
        }

        internal sealed class Terminal : INetworkService<string>
        {
            public readonly OTManager<string> Manager;
            public readonly Pipe Pipe;
            public object Document;
            private readonly Func<object, OTOperation, object> apply;
            private readonly SemaphoreSlim applied = new SemaphoreSlim(0);

            public event EventHandler<OTConnectedArgs<string>> Connected;

            public Terminal(bool isClient, Pipe pipe, object document, Func<object, OTOperation, object> apply)
            {
                Pipe = pipe;
                Document = document;
                this.apply = apply;
                Manager = new OTManager<string>(this, isClient);
                // Released once per applied operation; WaitApplied and AppliedWithin count these
                // releases.
                Manager.OnOperation += (s, e) => { Document = apply(Document, e.Operation); applied.Release(); };
                // Invoked without a null check, so a handler must be attached by now. It is raised
                // only after the manager is built.
                Connected(this, new OTConnectedArgs<string>(pipe));
            }

            public void Edit(OTOperation operation)
            {
                // The local edit is applied first; its message then waits in the peer inbox until
                // delivered.
                Document = apply(Document, operation);
                Manager.Send(Pipe.ID, operation);
            }

            public void WaitApplied(int count)
            {
                // Each operation gets up to 5 s; a missing one throws instead of hanging the test.
                for (int i = 0; i < count; i++)
                    if (!applied.Wait(5000)) throw new TimeoutException("operation not applied");
            }

            public bool AppliedWithin(int milliseconds)
            {
                // Takes a release if one comes, so after a true result WaitApplied needs one
                // fewer.
                return applied.Wait(milliseconds);
            }
        }

        internal sealed class Pipe : INetworkConnection<string>
        {
            public Pipe Peer;
            public readonly Queue<OTMessage> Inbox = new Queue<OTMessage>();

            public Pipe(string id) { ID = id; }

            public string ID { get; private set; }
            public event EventHandler<EventArgs<OTMessage>> MessageReceived;
            public event EventHandler Disconnected;

            // Cloned as a wire would copy it: the sender rewrites its queued messages in place.
            public void SendMessage(OTMessage message) { Peer.Inbox.Enqueue((OTMessage)message.Clone()); }

            public void Deliver()
            {
                while (Inbox.Count > 0)
                    MessageReceived(this, new EventArgs<OTMessage>(Inbox.Dequeue()));
            }

            public void Dispose() { }
        }
    }
}
