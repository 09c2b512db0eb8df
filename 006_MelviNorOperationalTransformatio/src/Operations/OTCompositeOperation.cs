/*
 * Groups an ordered list of operations so they act as one operation. Applying it applies each
 * child to the same target in list order. Transforming a remote operation against it passes the
 * remote through each child in turn, while a composite remote goes to the base class's
 * element-wise transform instead. AsMove recognises a delete followed by an insert of the same key
 * and rebuilds the pair as a single move, which GetAdjustedOperation in the position operations
 * uses to collapse transform results.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace MelviNor.OperationalTransformation.Operations
{
    public class OTCompositeOperation : OTOperation
    {
        #region Private Fields

        private ReadOnlyCollection<OTOperation> operations;

        #endregion
        #region Public Properties

        public ReadOnlyCollection<OTOperation> Operations
        {
            get { return operations; }
        }

        #endregion
        #region Cloning

        /// <summary>
        /// Overrides the base Clone to deep-copy the sub-operations so a clone shares no children with
        /// the source.
        /// </summary>
        public override object Clone()
        {
            var result = (OTCompositeOperation)base.MemberwiseClone();
            result.operations = new ReadOnlyCollection<OTOperation>(operations.Select(o => (OTOperation)o.Clone()).ToList());
            return result;
        }

        #endregion

        #region Constructors

        public OTCompositeOperation(IList<OTOperation> operations)
        {
            // ReadOnlyCollection wraps the passed list rather than copying it, so later changes to
            // that list show through Operations.
            this.operations = new ReadOnlyCollection<OTOperation>(operations);
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Produces text such as "C{I:3(k) D:1(k) }", with a space after every child including
            // the last.
            var builder = new StringBuilder("C{");
            foreach (var suboperation in operations)
                builder.Append(suboperation).Append(" ");
            builder.Append("}");
            return builder.ToString();
        }

        #endregion

        #region Transform Methods

        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            if (remoteOperation is OTCompositeOperation)
                return Transform((OTCompositeOperation)remoteOperation, isClientOperation);
            
            // Each child receives the output of the previous child, so the returned remote is
            // adjusted for every child in list order.
            foreach (var suboperation in Operations)
                remoteOperation = suboperation.Transform(remoteOperation, isClientOperation);
            return remoteOperation;
        }

        #endregion
        #region Apply

        public override void Apply(object target)
        {
            foreach (var suboperation in Operations)
                suboperation.Apply(target);
        }

        #endregion

        /// <summary>
        /// If operation was a move (delete then insert same element) - return move operation, otherwise return null
        /// </summary>
        /// <returns></returns>
        public OTMoveOperation<TKey, TValue> AsMove<TKey, TValue>(bool isUnique)
        {
            // Only an exactly two-element composite qualifies, with the delete first and the
            // insert second, and the two keys must match by Equals.
            if (Operations.Count != 2)
                return null;

            var delete = Operations[0] as OTDeleteOperation<TKey, TValue>;
            if (delete == null)
                return null;

            var insert = Operations[1] as OTInsertOperation<TKey, TValue>;
            if (insert == null)
                return null;

            if (!delete.Key.Equals(insert.Key))
                return null;

            // The move runs from the delete's index to the insert's index and carries the inserted
            // value, e.g. [D:1(k), I:4(k)] becomes M:1->4(k).
            return new OTMoveOperation<TKey, TValue>(delete.Position, insert.Position, insert.Key, insert.Value, isUnique);
        }
    }
}
