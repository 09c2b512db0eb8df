/*
 * Base for all operations. Each subclass's Transform returns the remote operation rewritten to run
 * after this one. Apply changes a target and by default does nothing, and Clone makes a shallow
 * memberwise copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MelviNor.OperationalTransformation.Operations
{
    public abstract class OTOperation : ICloneable
    {
        #region Public Methods - Transform

        public abstract OTOperation Transform(OTOperation remoteOperation, bool isClientOperation);

        public OTOperation Transform(OTCompositeOperation remoteOperation, bool isClientOperation)
        {
            ReadOnlyCollection<OTOperation> subOperations = remoteOperation.Operations;
            var result = new List<OTOperation>();
            OTOperation localOperation = this;
            foreach (OTOperation subOp in subOperations)
            {
                // Each remote sub-operation is transformed against the current local operation.
                // The local operation is then advanced past that sub-operation with the role flag
                // inverted, so later sub-operations are transformed against a local operation that
                // already includes the earlier ones.
                OTOperation transformOp = localOperation.Transform(subOp, isClientOperation);
                localOperation = subOp.Transform(localOperation, !isClientOperation);
                result.Add(transformOp);
            }
            return new OTCompositeOperation(result);
        }

        #endregion
        #region Public Methods - Apply

        public virtual void Apply(object target)
        {
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
