/*
 * Contracts for a network layer: a service raises Connected with a typed argument, and each
 * connection carries an ID, receives and sends OTMessage values and reports when it is
 * disconnected.
 */
using System;
using MelviNor.Utilities;
using MelviNor.OperationalTransformation;

namespace MelviNor.OperationalTransformation
{
    public interface INetworkService<T>
    {
        event EventHandler<OTConnectedArgs<T>> Connected;
    }

    public interface INetworkConnection<T> : IDisposable
    {
        T ID { get; }
        event EventHandler<Utilities.EventArgs<OTMessage>> MessageReceived;
        void SendMessage(OTMessage message);
        event EventHandler Disconnected;
    }
}
