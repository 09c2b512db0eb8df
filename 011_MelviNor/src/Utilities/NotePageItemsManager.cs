using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Owns the page's item list plus undo and redo histories; every applied batch pushes its
    /// inverse batch onto the opposite history so undo and redo mirror each other.
    /// </summary>
    public class NotePageItemsManager
    {
        public NoteItemCollection NoteItemCollection { get; private set; }

        public History<List<NoteOperation>> UndoStack { get; private set; }

        public History<List<NoteOperation>> RedoStack { get; private set; }

        /// <summary>
        /// Counts batches that changed something, minus undone ones; it never drops below zero.
        /// </summary>
        public int updateCount { get; private set; }

        public NotePageItemsManager(NoteItemCollection noteItems, int cacheSize)
        {
            if (noteItems != null)
            {
                NoteItemCollection = noteItems;
            }
            else
            {
                NoteItemCollection = new NoteItemCollection();
            }

            // Both histories share the same capacity; what happens when a history exceeds it is up
            // to History.
            UndoStack = new History<List<NoteOperation>>(cacheSize);
            RedoStack = new History<List<NoteOperation>>(cacheSize);
            updateCount = 0;
        }

        /// <summary>
        /// Update the NotePage with notes operation performed. Clears out Redo stack. 
        /// If undo command comes after performing the update page command, undo the given updates. 
        /// If undo comes after multiple update page commands, undo all sets of updates in chronological sequence
        /// Redo after undo brings back the updates.
        /// Undo after multiple undo, undo all sets of updates in chronological sequence until undo stack is empty.
        /// Update in between redos- clears out the redo stack and no more redos are possible.
        /// </summary>
        /// <param name="notesOperation">Items operation map from the frontend.
        /// Contains Action for each noteitem that needs to be modified.</param>
        /// <returns>Modified List of item.</returns>
        public List<NoteOperation> DoUpdateNotePageItems(List<NoteOperation> notesOperation)
        {
            // Result is what has exact update operations applied
            List<NoteOperation> result = new List<NoteOperation>();

            // undoOperation is the reverse operation of what was done.
            List<NoteOperation> undoOperation = new List<NoteOperation>();
            result.AddRange(UpdateNotePageItems(notesOperation, out undoOperation));

            // If there were any updates, the reverse set of updates are stored so we can undo.
            if (undoOperation != null && undoOperation.Count > 0)
            {
                // The inverse operations are reversed so they replay last-change-first, which
                // keeps z-indexes consistent when the batch is undone.
                undoOperation.Reverse();
                PushUndo(undoOperation);
            }

            // Any new update, even one that changed nothing, discards the redo history.
            ClearRedoStack();
            if (result.Count > 0)
            {
                ++updateCount;
            }

            return result;
        }

        /// <summary>
        /// Peeks into Undo Stack with UndoNotePageItem operation.
        /// </summary>
        /// <returns>True if there is a set of operations that can be undone.</returns>
        public bool TryPeekUndoNotePageItems(out List<NoteOperation> undoOperations)
        {
            return UndoStack.TryPeek(out undoOperations);
        }

        /// <summary>
        /// Redo NotePage Items, This redos the last undo operation.
        /// </summary>
        public List<NoteOperation> RedoNotePageItems()
        {
            // Result is what has exact update operations applied
            List<NoteOperation> result = new List<NoteOperation>();

            // undoOperation is the reverse operation of what was done.
            List<NoteOperation> undoOperation = new List<NoteOperation>();
            // An empty redo history yields an empty list, so this call then changes nothing and
            // returns an empty result.
            List<NoteOperation> redoOps = PopRedo();
            // Applying the redo batch produces its own inverse, which goes back onto the undo
            // history without clearing redo.
            result.AddRange(UpdateNotePageItems(redoOps, out undoOperation));

            // If there were any updates, the reverse set of updates are stored so we can undo.
            if (undoOperation != null && undoOperation.Count > 0)
            {
                undoOperation.Reverse();
                PushUndo(undoOperation);
            }

            if (result.Count > 0)
            {
                ++updateCount;
            }

            return result;
        }

        /// <summary>
        /// Undo NotePage Items, This undoes the last set of updates performed.
        /// </summary>
        public List<NoteOperation> UndoNotePageItems()
        {
            // Result is what has exact undo operations applied
            List<NoteOperation> result = new List<NoteOperation>();

            // redoOperation is the reverse operation of what was done in undo. which is a redo.
            List<NoteOperation> redoOperation = new List<NoteOperation>();

            // An empty undo history yields an empty list, so undo with nothing to undo is a no-op.
            List<NoteOperation> undoOps = PopUndo();
            result.AddRange(UpdateNotePageItems(undoOps, out redoOperation));

            // If there were any updates present in undo stack.
            if (redoOperation != null && redoOperation.Count > 0)
            {
                redoOperation.Reverse();
                PushRedo(redoOperation);
            }

            // The guard keeps the counter from going negative when undo runs after
            // EraseAllModifications or on a preloaded page.
            if (result.Count > 0 && updateCount != 0)
            {
                --updateCount;
            }

            return result;
        }

        /// <summary>
        /// Resets history and the counter but leaves the current items as they are.
        /// </summary>
        public void EraseAllModifications()
        {
            UndoStack.Clear();
            RedoStack.Clear();
            updateCount = 0;
        }

        /// <summary>
        /// Update the Page with Notes operation.
        /// </summary>
        /// <param name="notesOperation">Basket of notes to be updated.</param>
        /// <param name="undoRedoOperations">runtime generated reverse operation.</param>
        /// <returns>Modified List of items.</returns>
        private List<NoteOperation> UpdateNotePageItems(List<NoteOperation> notesOperation, out List<NoteOperation> undoRedoOperations)
        {
            // Create a blank list in case no tasks match criteria.
            List<NoteOperation> updatedOperation = new List<NoteOperation>();
            undoRedoOperations = new List<NoteOperation>();
            // Null or empty input returns an empty result and an empty inverse list.
            if (notesOperation == null || notesOperation.Count == 0)
            {
                return updatedOperation;
            }

            // If the action is not sent, copy the action from server copy of the item.
            foreach (NoteOperation op in notesOperation)
            {
                // Operations without an action inherit it from the stored item with the same id;
                // new items keep a null action.
                NoteItem item = op.NoteItem;
                if (item.Action == null)
                {
                    NoteItem refItem = NoteItemCollection.Items.FirstOrDefault(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
                    if (refItem != null)
                    {
                        item.Action = refItem.Action;
                    }
                }
            }

            // If the Font Name is not present, copy the font and other attributes from server copy of the item.
            foreach (NoteOperation os in notesOperation)
            {
                NoteItem item = os.NoteItem;
                // Missing font or a non-positive line spacing is filled from the stored item, so
                // partial text updates keep those attributes.
                if (item.NoteText != null)
                {
                    NoteItem refItem = NoteItemCollection.Items.FirstOrDefault(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
                    if (refItem != null && refItem.NoteText != null)
                    {
                        if (string.IsNullOrEmpty(item.NoteText.Font))
                        {
                            item.NoteText.Font = refItem.NoteText.Font;
                        }

                        if (item.NoteText.LineSpacingRate <= 0d)
                        {
                            item.NoteText.LineSpacingRate = refItem.NoteText.LineSpacingRate;
                        }
                    }
                }
            }

            // Operations are applied in list order, and each one sees the collection as left by
            // the previous ones.
            foreach (NoteOperation operation in notesOperation)
            {
                NoteOperation undo = null;
                switch (operation.Type)
                {
                    case NoteOperation.OperationType.Insert:
                        if (AddItem(operation.NoteItem, operation.ZIndex, out undo))
                        {
                            // The reported z-index is the item's real position after the insert,
                            // which can differ from the requested one after clamping.
                            operation.ZIndex = NoteItemCollection.Items.FindIndex(x => x.Id.GetSystemGuid() == operation.NoteItem.Id.GetSystemGuid());
                            updatedOperation.Add(operation);
                            undoRedoOperations.Add(undo);
                        }

                        break;
                    case NoteOperation.OperationType.Delete:
                        if (DeleteItem(operation.NoteItem, out undo))
                        {
                            updatedOperation.Add(operation);
                            undoRedoOperations.Add(undo);
                        }

                        break;
                    case NoteOperation.OperationType.Modify:
                        if (ModifyItem(operation.NoteItem, out undo))
                        {
                            updatedOperation.Add(operation);
                            undoRedoOperations.Add(undo);
                        }

                        break;
                    case NoteOperation.OperationType.MoveZIndex:
                        if (MoveItem(operation.NoteItem, operation.ZIndex, out undo))
                        {
                            operation.ZIndex = NoteItemCollection.Items.FindIndex(x => x.Id.GetSystemGuid() == operation.NoteItem.Id.GetSystemGuid());
                            updatedOperation.Add(operation);
                            undoRedoOperations.Add(undo);
                        }

                        break;
                }
            }

            return updatedOperation;
        }

        /// <summary>
        /// Acts as an upsert: an existing item with the same id is replaced in its old place, and
        /// the requested position is ignored.
        /// </summary>
        private bool AddItem(NoteItem item, int position, out NoteOperation undo)
        {
            Guid itemId = item.Id.GetSystemGuid();
            int index = NoteItemCollection.Items.FindIndex(x => x.Id.GetSystemGuid() == itemId);
            NoteItem originalItem = index == -1 ? null : NoteItemCollection.Items[index];
            // Removal happens before the position is clamped, so the valid range is counted
            // without the old copy.
            NoteItemCollection.Items.RemoveAll(x => x.Id.GetSystemGuid() == itemId);

            // if the item does not exist in the collection, position is from the frontend
            if (index == -1)
            {
                position = GetValidPosition(position);
            }
            else
            {
                position = index;
            }

            // The inverse of an add is a delete of the same item, or, when an existing item was
            // replaced, a modify that puts the replaced item back.
            undo = originalItem == null ? GetUndoRedoOperation(NoteOperation.OperationType.Insert, item)
                : GetUndoRedoOperation(NoteOperation.OperationType.Modify, item, originalItem);
            NoteItemCollection.Items.Insert(position, item);
            return true;
        }

        private bool ModifyItem(NoteItem item, out NoteOperation undo)
        {
            undo = null;
            NoteItem originalItem = NoteItemCollection.Items.FirstOrDefault(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
            if (originalItem == null)
            {
                return false;
            }

            // The inverse is computed before the swap so it records the original item and its
            // index.
            undo = GetUndoRedoOperation(NoteOperation.OperationType.Modify, item, originalItem);
            int index = NoteItemCollection.Items.IndexOf(originalItem);
            NoteItemCollection.Items.Remove(originalItem);
            NoteItemCollection.Items.Insert(index, item);

            return true;
        }

        private bool DeleteItem(NoteItem item, out NoteOperation undo)
        {
            undo = null;

            NoteItem refItem = NoteItemCollection.Items.FirstOrDefault(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
            if (refItem == null)
            {
                return false;
            }

            // The inverse must be built before removal; afterwards the original's index would be
            // -1.
            undo = GetUndoRedoOperation(NoteOperation.OperationType.Delete, item, refItem);
            NoteItemCollection.Items.RemoveAll(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
            return true;
        }

        private bool MoveItem(NoteItem item, int position, out NoteOperation undo)
        {
            undo = null;
            NoteItem refItem = this.NoteItemCollection.Items.FirstOrDefault(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
            if (refItem == null)
            {
                return false;
            }

            undo = GetUndoRedoOperation(NoteOperation.OperationType.MoveZIndex, item, refItem);
            NoteItemCollection.Items.RemoveAll(x => x.Id.GetSystemGuid() == item.Id.GetSystemGuid());
            // The position is clamped against the count without the moved item, so it stays
            // within the list.
            position = GetValidPosition(position);
            // The stored instance is reinserted, so other fields sent with the move are not
            // applied.
            NoteItemCollection.Items.Insert(position, refItem);
            return true;
        }

        /// <summary>
        /// Clamps to 0..Count; for example, with 3 items, -2 becomes 0 and 7 becomes 3.
        /// </summary>
        private int GetValidPosition(int position)
        {
            int minPosition = 0;
            int maxPosition = 0;
            if (NoteItemCollection.Items.Count > 0)
            {
                maxPosition = NoteItemCollection.Items.Count;
            }

            if (position <= 0)
            {
                return minPosition;
            }
            else if (position > maxPosition)
            {
                return maxPosition;
            }
            else
            {
                return position;
            }            
        }

        private void PushUndo(List<NoteOperation> undoSetOperation)
        {
            UndoStack.Push(undoSetOperation);
        }

        private List<NoteOperation> PopUndo()
        {
            if (UndoStack.Count == 0)
            {
                return new List<NoteOperation>();
            }

            return UndoStack.Pop();
        }

        private void PushRedo(List<NoteOperation> redoSetOperation)
        {
            RedoStack.Push(redoSetOperation);
        }

        private List<NoteOperation> PopRedo()
        {
            if (RedoStack.Count == 0)
            {
                return new List<NoteOperation>();
            }

            return RedoStack.Pop();
        }

        private void ClearRedoStack()
        {
           RedoStack.Clear();
        }

        /// <summary>
        /// Builds the operation that reverses the given one, capturing the original item's current
        /// index as its z-index.
        /// </summary>
        private NoteOperation GetUndoRedoOperation(NoteOperation.OperationType operationType, NoteItem newNoteItem, NoteItem originalNoteItem = null)
        {
            int position = 0;
            if (originalNoteItem != null)
            {
                position = NoteItemCollection.Items.FindIndex(x => x.Id.GetSystemGuid() == originalNoteItem.Id.GetSystemGuid());
            }

            switch (operationType)
            {
                case NoteOperation.OperationType.Insert:
                    return new NoteOperation() { NoteItem = newNoteItem, Type = NoteOperation.OperationType.Delete };

                case NoteOperation.OperationType.Modify:
                    if (originalNoteItem == null)
                    {
                        throw new System.InvalidOperationException();
                    }

                    return new NoteOperation() { NoteItem = originalNoteItem, Type = NoteOperation.OperationType.Modify };

                case NoteOperation.OperationType.Delete:
                    if (originalNoteItem == null)
                    {
                        throw new System.InvalidOperationException();
                    }

                    // The restored item goes back to the index it had before the delete.
                    NoteOperation op = new NoteOperation() { NoteItem = originalNoteItem, Type = NoteOperation.OperationType.Insert, ZIndex = position };
                    if (newNoteItem.Type == NoteItem.NoteItemType.Text && newNoteItem.NoteText != null)
                    {
                        // For text items, the text sent with the delete request is written into
                        // the restored item; a request without a text block keeps the stored text.
                        op.NoteItem.NoteText.Text = newNoteItem.NoteText.Text;
                    }

                    return op;

                case NoteOperation.OperationType.MoveZIndex:
                    if (originalNoteItem == null)
                    {
                        throw new System.InvalidOperationException();
                    }

                    return new NoteOperation() { NoteItem = originalNoteItem, Type = NoteOperation.OperationType.MoveZIndex, ZIndex = position };
            }

            // Reached only for an operation type not handled above.
            throw new System.NotSupportedException();
        }
    }
}
