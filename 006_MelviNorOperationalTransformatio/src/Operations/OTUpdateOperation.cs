/*
 * Replaces the value at one list index, and rewrites remote operations to run after that
 * replacement. Apply writes Value into the IList at Position. An update changes neither the length
 * nor the order of the list, so remote inserts, deletes and updates at other indexes pass through
 * unchanged. Only a move of the same key and an update of the same index are handled specially.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.OperationalTransformation.Operations
{
    public class OTUpdateOperation<TKey, TValue> : OTPositionOperation<TKey, TValue>
    {
        #region Constructors

        public OTUpdateOperation(int position, TKey key, TValue value, bool isUnique = true) : base(position, key, value, isUnique)
        {
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return string.Format("U:{0}({1})", Position, Key);
        }
        
        #endregion

        #region Transform Methods

        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            #region UpdateQueueResource - Template

            if (remoteOperation is OTCompositeOperation)
                return Transform((OTCompositeOperation)remoteOperation, isClientOperation);

            if (remoteOperation is OTNoOperation)
                return remoteOperation;

            if (remoteOperation is OTMoveOperation<TKey, TValue>)
            {
                var remoteMove = (OTMoveOperation<TKey, TValue>)remoteOperation;
                // A remote move of the updated element is rebuilt to carry this update's value
                // rather than the value the move held. The rebuilt move takes the default IsUnique
                // of true.
                if (remoteMove.Key.Equals(Key))
                	return new OTMoveOperation<TKey, TValue>(remoteMove.OriginalPosition, remoteMove.Position, remoteMove.Key, Value);
                else
                    return remoteOperation;
            }

            if (remoteOperation is OTUpdateOperation<TKey, TValue>)
            {
                var remoteUpdate = (OTUpdateOperation<TKey, TValue>)remoteOperation;

                #endregion
 	 			#region UpdateQueueResource - CustomProcess
                	
                // Two updates of one index conflict: a client keeps the remote update, and the
                // server returns this local update in its place.
                if (remoteUpdate.Position == Position)
                {
                	if (isClientOperation)
                    	return remoteOperation;
                	else
                    	return this;
                }
                
                #endregion

				#region UpdateQueueResource - ReusableProcess

                return remoteOperation;
            }

            // Deletes and inserts are returned unchanged because an update does not shift any
            // index.
            if (remoteOperation is OTDeleteOperation<TKey, TValue>)
                return remoteOperation;

            if (remoteOperation is OTInsertOperation<TKey, TValue>)
                return remoteOperation;

            throw new ArgumentException();
        }

        #endregion

        #endregion

        public override void Apply(object target)
        {
            var targetList = target as IList<TValue>;
            if (!(target is IList<TValue>))
                throw new ArgumentException();
            // The index must already exist, because the indexer replaces an element without
            // changing Count.
            targetList[Position] = Value;
        }
    }
}
