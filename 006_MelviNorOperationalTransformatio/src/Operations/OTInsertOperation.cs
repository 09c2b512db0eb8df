/*
 * Represents inserting a keyed value into a list at a position, and rewrites concurrent remote
 * operations to run after that insertion. Apply inserts the value into an IList of the value type.
 * In Transform, remote deletes, updates and inserts at or after the insert point shift up by one
 * index. Remote moves are split into a delete and an insert and then folded back together. When
 * IsUnique is set, two inserts of the same key merge into a no-op or a move.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.OperationalTransformation.Operations
{
    public class OTInsertOperation<TKey, TValue> : OTPositionOperation<TKey, TValue>
    {
        #region Constructors

        public OTInsertOperation(int position, TKey key, TValue value , bool isUnique = true)
            : base(position, key, value, isUnique)
        {
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return string.Format("I:{0}({1})", Position, Key);
        }

        #endregion

        #region Transform Methods

        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            #region InsertQueueResource - Template

            if (remoteOperation is OTCompositeOperation)
                return Transform((OTCompositeOperation)remoteOperation, isClientOperation);

            if (remoteOperation is OTNoOperation)
                return remoteOperation;

            if (remoteOperation is OTMoveOperation<TKey, TValue>)
            {
                var remoteMove = (OTMoveOperation<TKey, TValue>)remoteOperation;
                // The move is split into a delete and an insert, and this insert is transformed
                // against each in sequence by the base composite transform. The result becomes a
                // move or no-op again if it still has that shape.
                return GetAdjustedOperation(Transform(remoteMove.ToComposite(), isClientOperation), IsUnique);
            }

            if (remoteOperation is OTDeleteOperation<TKey, TValue>)
            {
                var remoteDelete = (OTDeleteOperation<TKey, TValue>)remoteOperation;
                // A delete or update at the same index as this insert targets the element that was
                // pushed one place right, so ties shift too: an insert at 2 turns D:2 into D:3 and
                // leaves D:1 alone.
                if (remoteDelete.Position < Position)
                    return remoteOperation;
                else
                    return remoteDelete.Clone(remoteDelete.Position + 1);
            }

            if (remoteOperation is OTUpdateOperation<TKey, TValue>)
            {
                var remoteUpdate = (OTUpdateOperation<TKey, TValue>)remoteOperation;
                if (remoteUpdate.Position < Position)
                    return remoteOperation;
                else
                    return remoteUpdate.Clone(remoteUpdate.Position + 1);
            }

            if (remoteOperation is OTInsertOperation<TKey, TValue>)
            {
                var remoteInsert = (OTInsertOperation<TKey, TValue>)remoteOperation;

                #endregion
				#region InsertQueueResource - CustomProcess

                if (IsUnique)
                {
                	// With unique keys, the same key inserted on both sides is one item. The
                	// server, or a client whose insert is at the same index, discards the remote
                	// insert; any other client turns it into a move from this insert's index to
                	// the remote one.
                	if (remoteInsert.Key.Equals(Key))
                	{
                    	if (Position == remoteInsert.Position || !isClientOperation)
                    	    return OTNoOperation.NOOPERATION;
                    	return new OTMoveOperation<TKey, TValue>(Position, remoteInsert.Position, remoteInsert.Key, remoteInsert.Value);
                	}
				}
				
                #endregion
 				#region InsertQueueResource - ReusableProcess

                // For different keys the insert at the higher index shifts by one. Equal indexes
                // are broken by isClientOperation: with both at 3, a client moves the remote to 4
                // while the server keeps it at 3.
                if (Position < remoteInsert.Position)
                    return remoteInsert.Clone(remoteInsert.Position + 1);

                if (Position > remoteInsert.Position)
                    return remoteOperation;

                if (isClientOperation)
                    return remoteInsert.Clone(remoteInsert.Position + 1);
                return remoteOperation;
            }


            // Any operation type not handled above is rejected.
            throw new ArgumentException();
        }

        #endregion

		#endregion

        public override void Apply(object target)
        {
            var targetList = target as IList<TValue>;
            // Throws ArgumentException unless the target is an IList of TValue. IList.Insert also
            // accepts Position equal to Count, which appends.
            if (!(target is IList<TValue>))
                throw new ArgumentException();
            targetList.Insert(Position, Value);
        }
    }
}
