/*
 * Deletes a run of characters and rebases text inserts and deletes so they can run after it.
 */
using System;
using MelviNor.OperationalTransformation.Operations;

namespace MelviNor.OperationalTransformation.Operations
{
    public class OTTextDeleteOperation : OTOperation
    {
        public int Position { get; set; }

        public int Length { get; set; }

        public override string ToString()
        {
            return string.Format("Text:delete({0}, {1})", Position, Length);
        }

        public OTTextDeleteOperation(int position, int length)
        {
            Position = position;
            Length = length;
        }

        /// <summary>
        /// Remote inserts at or before the start are unchanged; later ones move left by the part of
        /// this delete before them, so an insert inside the range lands at its start. Example: with
        /// delete(2,3), an insert at 4 moves to 2 and one at 10 moves to 7.
        /// </summary>
        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            if (remoteOperation is OTCompositeOperation)
            {
                return Transform((OTCompositeOperation)remoteOperation, isClientOperation);
            }

            if (remoteOperation is OTTextInsertOperation)
            {
                var insertOperation = (OTTextInsertOperation) remoteOperation;
                var insertPosition = insertOperation.Position;

                var deletePosition = Position;
                var deleteLength = Length;
                if (insertPosition <= deletePosition)
                {
                    return insertOperation;
                }
                var gap = insertPosition - deletePosition;
                return new OTTextInsertOperation(insertPosition - (deleteLength > gap ? gap : deleteLength),
                                                 insertOperation.Text);
            }

            if (remoteOperation is OTTextDeleteOperation)
            {
                var deleteOperation = (OTTextDeleteOperation) remoteOperation;
                var deletePosition = deleteOperation.Position;
                var deleteLength = deleteOperation.Length;

                var position = Position;
                var length = Length;

                // Six overlap cases, shown for self (5,4) covering 5..8: remote (1,3) stays; (9,2)
                // becomes (5,2); (6,2) is already gone; (3,8) shrinks to (3,4); (3,4) keeps only
                // its front part as (3,2); (7,5) keeps its tail as (5,3).
                if (deletePosition + deleteLength <= position)
                {
                    return deleteOperation;
                }
                if (deletePosition >= position + length)
                {
                    return new OTTextDeleteOperation(deletePosition - length, deleteLength);
                }
                if (deletePosition >= position && deletePosition + deleteLength <= position + length) //in range
                {
                    return OTNoOperation.NOOPERATION;
                }
                if (deletePosition <= position && deletePosition + deleteLength >= position + length) // in range 2
                {
                    return new OTTextDeleteOperation(deletePosition, deleteLength - length);
                }
                if (deletePosition < position)
                {
                    return new OTTextDeleteOperation(deletePosition, position - deletePosition);
                }
                return new OTTextDeleteOperation(position, deletePosition + deleteLength - position - length);
            }
            // Anything else, including no-ops, is returned unchanged.
            return remoteOperation;
        }

        public override void Apply(object target)
        {
            var t = target as string;
            // Anything but a string is rejected.
            if (target is string)
            {
                t.Remove(Position, Length);
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
