/*
 * A versioned operation sent between terminals: LocalVersion counts the messages the sender had
 * sent before this one, and RemoteVersion the messages it had received from the receiver.
 */
using System;
using MelviNor.OperationalTransformation.Operations;

namespace MelviNor.OperationalTransformation
{
    public class OTMessage : ICloneable
    {
        public long LocalVersion { get; set; }

        public long RemoteVersion { get; set; }

        public OTOperation Operation { get; set; }
        public Guid TextId { get; set; }

        public OTMessage(long localVersion, long remoteVersion, OTOperation operation)
        {
            LocalVersion = localVersion;
            RemoteVersion = remoteVersion;
            Operation = operation;
            TextId = Guid.Empty;
        }

        public object Clone()
        {
            // Copies the versions and TextId, then clones the operation so the copy can be
            // transformed separately.
            var message = (OTMessage)MemberwiseClone();
            message.Operation = (OTOperation) message.Operation.Clone();
            return message;
        }

        public override string ToString()
        {
            return string.Format("(l{0},r{1}){2}", LocalVersion, RemoteVersion, Operation);
        }
    }
}
