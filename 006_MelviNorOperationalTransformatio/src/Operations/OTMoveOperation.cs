/*
 * Represents moving one keyed element from OriginalPosition to the inherited Position. Apply
 * removes the element at the old index and inserts it at the new one. To transform remote
 * operations it mostly rewrites itself as a delete followed by an insert through ToComposite,
 * transforms through that composite, and uses GetAdjustedOperation to fold a same-key
 * delete-insert pair back into a move, or into a no-op when source and destination coincide. Three
 * cases that touch the moved element itself are handled directly: a competing move from the same
 * source index, and an update or a delete at its old index.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.OperationalTransformation.Operations
{
    /// <summary>
    /// A move (which appears only logically) operation. 
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class OTMoveOperation<TKey, TValue> : OTPositionOperation<TKey, TValue>
    {
        #region Public Properties

        /// <summary>
        /// Gets the original position of the moved object
        /// </summary>
        public int OriginalPosition { get; private set; }

        #endregion
        #region Constructors

        /// <summary>
        /// newPosition becomes the inherited Position. As Apply shows, it is read against the list
        /// after the element has been removed.
        /// </summary>
        public OTMoveOperation(int originalPosition, int newPosition, TKey key, TValue value, bool isUnique = true)
            : base(newPosition, key, value, isUnique)
        {
            OriginalPosition = originalPosition;
        }

        #endregion

        #region Transform Methods

        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            #region MoveQueueResource - Template

            if (remoteOperation is OTCompositeOperation)
                return Transform((OTCompositeOperation)remoteOperation, isClientOperation);

            if (remoteOperation is OTNoOperation)
                return remoteOperation;

            if (remoteOperation is OTMoveOperation<TKey, TValue>)
            {
                var remoteMove = (OTMoveOperation<TKey, TValue>)remoteOperation;

                #endregion
				#region MoveQueueResource - CustomProcess

                // Both sites moved the element from the same source index. A client follows the
                // remote destination by moving from its own destination to the remote one.
                if (remoteMove.OriginalPosition == OriginalPosition)
                {
                    if (isClientOperation)
                        return new OTMoveOperation<TKey, TValue>(Position, remoteMove.Position, remoteMove.Key, remoteMove.Value, IsUnique);
                    else
                        return OTNoOperation.NOOPERATION; // we dont do here any move, another site did that already
                }

                #endregion
                #region MoveQueueResource - ReusableProcess

                // For any other move, the remote is split into a delete and an insert, and this
                // move is transformed against each half in turn by the base composite transform.
                return GetAdjustedOperation(Transform(remoteMove.ToComposite(), isClientOperation), IsUnique);
            }

            if (remoteOperation is OTUpdateOperation<TKey, TValue>)
            {
                var remoteUpdate = (OTUpdateOperation<TKey, TValue>)remoteOperation;

                #endregion
				#region MoveQueueResource - CustomProcess

                // An update aimed at the element's old index follows it to the new one, keeping
                // the remote key and value: M:2->5 turns U:2 into U:5.
                if (OriginalPosition == remoteUpdate.Position)
                    return new OTUpdateOperation<TKey, TValue>(Position, remoteUpdate.Key, remoteUpdate.Value, IsUnique);

                #endregion
                #region MoveQueueResource - ReusableProcess

                // Other updates are passed through the delete half and then the insert half of
                // this move.
                return GetAdjustedOperation(ToComposite().Transform(remoteUpdate, isClientOperation), IsUnique);
            }
       
            if (remoteOperation is OTDeleteOperation<TKey, TValue>)
            {
                var remoteDelete = (OTDeleteOperation<TKey, TValue>)remoteOperation;

                #endregion
				#region MoveQueueResource - CustomProcess

                // A delete of the old index now removes the element at its new index: M:2->5 turns
                // D:2 into D:5.
                if (OriginalPosition == remoteDelete.Position)
                    return new OTDeleteOperation<TKey, TValue>(Position, remoteDelete.Key, remoteDelete.Value, IsUnique);

                #endregion
                #region MoveQueueResource - ReusableProcess

                // Deletes of other indexes are shifted by the delete half and then the insert half
                // of this move.
                return GetAdjustedOperation(ToComposite().Transform(remoteDelete, isClientOperation), IsUnique);
            }

            if (remoteOperation is OTInsertOperation<TKey, TValue>)
            {
                var remoteInsert = (OTInsertOperation<TKey, TValue>)remoteOperation;
                // Inserts go through both halves in order, so an insert at the move's destination
                // is ordered by the insert half's isClientOperation tie-break.
                return GetAdjustedOperation(ToComposite().Transform(remoteInsert, isClientOperation), IsUnique);
            }

            throw new ArgumentException();
        }

        #endregion

        #endregion

        public override string ToString()
        {
            return string.Format("M:{0}->{1}({2})", OriginalPosition, Position, Key);
        }

        /// <summary>
        /// Expresses the move as a delete at OriginalPosition followed by an insert at Position,
        /// which is exactly the shape AsMove turns back into a move.
        /// </summary>
        public OTCompositeOperation ToComposite()
        {
            return new OTCompositeOperation(new List<OTOperation>
            {
                new OTDeleteOperation<TKey, TValue>(OriginalPosition, Key, Value, IsUnique),
                new OTInsertOperation<TKey, TValue>(Position, Key, Value, IsUnique)
            });
        }

        public override void Apply(object target)
        {
            // Throws unless the target is an IList of TValue. RemoveAt runs first, so Position is
            // read against the shortened list: [a,b,c] with M:0->2 gives [b,c,a].
            var targetList = target as IList<TValue>;
            if (!(target is IList<TValue>))
                throw new ArgumentException();
            targetList.RemoveAt(OriginalPosition);
            targetList.Insert(Position, Value);
        }
    }
}
