/*
 * Base classes for operations on a single list index. The first holds the index, the value and the
 * IsUnique flag. The second adds a key that identifies the same element across operations.
 * GetAdjustedOperation post-processes transform results: a composite that is a same-key
 * delete-insert pair becomes a move, and a move that would leave the element in place becomes a
 * no-op.
 */
namespace MelviNor.OperationalTransformation.Operations
{
    public abstract class OTPositionOperation<TValue> : OTOperation
    {
        #region Public Properties

        public int Position { get; set; }
        public TValue Value { get; set; }
        /// <summary>
        /// True if the values of this type are unique and can be equated, otherwise - false
        /// </summary>
        public bool IsUnique { get; set; }

        #endregion

        #region Constructors

        protected OTPositionOperation(int position, TValue value, bool isUnique)
        {
            Position = position;
            Value = value;
            IsUnique = isUnique;
        }

        #endregion

        /// <summary>
        /// Copies this operation with only the index changed. The memberwise copy shares the Value
        /// and Key references with the source.
        /// </summary>
        public virtual OTPositionOperation<TValue> Clone(int newObjectPosition)
        {
            var result = (OTPositionOperation<TValue>)base.MemberwiseClone();
            result.Position = newObjectPosition;
            return result;
        }
    }

    public abstract class OTPositionOperation<TKey, TValue>: OTPositionOperation<TValue>
    {
        #region Public Properties

        public TKey Key { get; set; }

        #endregion

        #region Constructors

        protected OTPositionOperation(int position, TKey key, TValue value, bool isUnique)
            : base(position, value, isUnique)
        {
            Key = key;
        }

        #endregion

        protected static OTOperation GetAdjustedOperation(OTOperation operation, bool isUnique)
        {
            var composite = operation as OTCompositeOperation;
            if (composite == null)
                return operation;

            var move = composite.AsMove<TKey, TValue>(isUnique);
            if (move == null)
                return operation;

            // A move whose source and destination are equal, e.g. M:3->3, leaves the list
            // unchanged, so it collapses to the no-op singleton.
            if (move.OriginalPosition == move.Position)
                return OTNoOperation.NOOPERATION;

            return move;
        }

    }
}
