/*
 * Event data carrying one operation to the manager's OnOperation subscribers.
 */
using System;
using MelviNor.OperationalTransformation.Operations;

namespace MelviNor.OperationalTransformation
{
    public class OperationArgs : EventArgs
    {
        public OTOperation Operation { get; private set; }

        public OperationArgs(OTOperation operation)
        {
            Operation = operation;
        }
    }
}
