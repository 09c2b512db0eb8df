/*
 * Carries a newly reported network connection to the manager's Connected handler, along with
 * operations to send to it at once and a flag choosing a read-only terminal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelviNor.OperationalTransformation.Operations;


namespace MelviNor.OperationalTransformation
{
    public class OTConnectedArgs<T> : EventArgs
    {
        public bool IsReadOnly { get; set; }
        public INetworkConnection<T> Connection { get; private set; }

        public ReadOnlyCollection<OTOperation> InitialOperations { get; private set; }

        public OTConnectedArgs(INetworkConnection<T> connection):this(connection, new List<OTOperation>())
        {
            
        }

        public OTConnectedArgs(INetworkConnection<T> connection, IList<OTOperation> initialOperations)
        {
            IsReadOnly = false;
            Connection = connection;
            // ReadOnlyCollection wraps the given list rather than copying it, so later changes to
            // that list still show through.
            InitialOperations = new ReadOnlyCollection<OTOperation>(initialOperations);
        }
    }
}
