/*
 * Inserts text at a position and rebases text inserts and deletes so they can run after it.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.OperationalTransformation.Operations
{
    public class OTTextInsertOperation : OTOperation
    {
        public int Position { get; set; }

        public string Text { get; set; }

        public OTTextInsertOperation(int position, string text)
        {
            Position = position;
            Text = text;
        }

        public override string ToString()
        {
            // Shows the inserted length, not the text.
            return string.Format("Text:insert({0}[{1}])", Position, Text.Length);
        }

        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            if (remoteOperation is OTCompositeOperation)
            {
                return Transform((OTCompositeOperation) remoteOperation, isClientOperation);
            }

            if (remoteOperation is OTTextInsertOperation)
            {
                var insertOperation = (OTTextInsertOperation) remoteOperation;
                var selfPos = Position;
                var selfLen = Text.Length;
                var remotePos = insertOperation.Position;
                var remoteLen = insertOperation.Text.Length;
                // A remote insert ending at or before this position is unchanged, as is one
                // starting before it; one starting after it moves right by this text's length.
                if (remotePos + remoteLen <= selfPos)
                {
                    return remoteOperation;
                }
                if (selfPos < remotePos)
                {
                    return new OTTextInsertOperation(remotePos + selfLen, insertOperation.Text);
                }
                if (selfPos > remotePos)
                {
                    return remoteOperation;
                }
                // At the same position the client keeps the remote text first and the server moves
                // it after this one. Example: with self inserting two characters at 4, a remote
                // insert at 4 stays at 4 when isClientOperation is true and goes to 6 otherwise.
                if (isClientOperation)
                {
                    return remoteOperation;
                }
                return new OTTextInsertOperation(remotePos + selfLen, insertOperation.Text);
            }
            if (remoteOperation is OTTextDeleteOperation)
            {
                var deleteOperation = (OTTextDeleteOperation) remoteOperation;
                var selfPos = Position;
                var selfLen = Text.Length;
                var deletePos = deleteOperation.Position;
                var deleteLen = deleteOperation.Length;

                // A delete ending at or before this position is unchanged, one starting at or
                // after it moves right by this text's length, and one straddling it is split
                // around the inserted text.
                if (deletePos + deleteLen <= selfPos)
                {
                    return remoteOperation;
                }

                if (selfPos <= deletePos)
                {
                    return new OTTextDeleteOperation(deletePos + selfLen, deleteLen);
                }

                //selfPos < deleteOperation.Position + deleteOperation.Length
                // selfPos > deletePos
                var firstDelete = new OTTextDeleteOperation(deletePos, selfPos - deletePos);
                // The second position counts after the first delete has run. Example: inserting 3
                // characters at 5 against a remote delete(3,4) gives delete(3,2) then delete(6,2),
                // removing the two original characters on each side of the inserted text.
                var secondDelete = new OTTextDeleteOperation(deletePos + selfLen, deleteLen - selfPos + deletePos);
                return new OTCompositeOperation(new List<OTOperation>() {firstDelete, secondDelete});
            }

            return remoteOperation;
        }

        public override void Apply(object target)
        {
            var t = target as string;
            // Anything but a string is rejected.
            if (target is string)
            {
                t.Insert(Position, Text);
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
