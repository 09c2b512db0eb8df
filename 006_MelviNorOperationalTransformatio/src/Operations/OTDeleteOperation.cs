/*
 * Removes one keyed element at an index of an IList and adjusts other list operations so they can
 * run after it.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.OperationalTransformation.Operations
{
    public class OTDeleteOperation<TKey, TValue> : OTPositionOperation<TKey, TValue>
    {
        public override string ToString()
        {
            return string.Format("D:{0}({1})", Position, Key);
        }

        public OTDeleteOperation(int position, TKey key, TValue value, bool isUnique = true) : base(position, key, value, isUnique)
        {
        }

        /// <summary>
        /// Returns the remote operation rebased to run after this delete. Example: when this
        /// deletes index 2, a remote insert or delete at 5 becomes the same at 4, one at 1 is
        /// unchanged, an insert at 2 keeps index 2 and a delete at 2 becomes a no-op.
        /// </summary>
        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            if (remoteOperation is OTCompositeOperation)
            {
                return Transform((OTCompositeOperation)remoteOperation, isClientOperation);
            }
            if (remoteOperation is OTNoOperation)
            {
                return remoteOperation;
            }
            if (remoteOperation is OTMoveOperation<TKey, TValue>)
            {
                var moveOp = (OTMoveOperation<TKey, TValue>)remoteOperation;
                // The element the move would take has already been deleted, so nothing is left to
                // do.
                if (moveOp.OriginalPosition == this.Position)
                {
                    return OTNoOperation.NOOPERATION;
                }
                // Other moves are transformed in their composite form and then adjusted with the
                // uniqueness flag.
                return GetAdjustedOperation(this.Transform(moveOp.ToComposite(), isClientOperation), IsUnique);
            }
            if (remoteOperation is OTPositionOperation<TValue>)
            {
                var operation = (OTPositionOperation<TValue>) remoteOperation;
                if (operation.Position == Position)
                {
                    // just change position of insert operation.
                    if (remoteOperation is OTInsertOperation<TKey, TValue>)
                    {
                        return remoteOperation;
                    }

                    // And just remove operation.
                    return OTNoOperation.NOOPERATION;
                }
                if (operation.Position < Position)
                {
                    return remoteOperation;
                }
                return operation.Clone(operation.Position - 1);
            }

            // Operations other than composite, no-op, move and position ones are rejected.
            throw new ArgumentException();
        }

        public override void Apply(object target)
        {
            var list = target as IList<TValue>;
            if (target is IList<TValue>)
            {
                list.RemoveAt(Position);
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
