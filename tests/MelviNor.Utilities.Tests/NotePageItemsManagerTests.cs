/*
 * Exercises NotePageItemsManager's history of item batches. Each DoUpdateNotePageItems call
 * applies a list of insert, modify, delete or z-index operations and records it as one batch.
 * UndoNotePageItems and RedoNotePageItems step back and forth one batch at a time, and each
 * returns the operations it applied, or an empty list when there is nothing to step to. The
 * helpers build text items and operations. Texts reads the page back as its item texts joined by
 * commas in collection order, so "" means an empty page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf.Message;
using Xunit;

namespace MelviNor.Utilities.Tests
{
    public class NotePageItemsManagerTests
    {
        /// <summary>
        /// Builds a text item whose id is the given Guid turned by GetBclGuid; the tests rely on
        /// two items built from one Guid naming the same page item, which is how Modify, Delete and
        /// a repeated Insert find their target.
        /// </summary>
        private static NoteItem Text(Guid id, string text)
        {
            return new NoteItem { Id = id.GetBclGuid(), Type = NoteItem.NoteItemType.Text, NoteText = new NoteTextItem { Text = text, Font = "Arial" } };
        }

        /// <summary>
        /// z defaults to 0; the inserts here give each item the next index, so 0, 1, 2 lay out a,
        /// b, c in that order.
        /// </summary>
        private static NoteOperation Op(NoteOperation.OperationType type, NoteItem item, int z = 0)
        {
            return new NoteOperation { Type = type, NoteItem = item, ZIndex = z };
        }

        private static string Texts(NotePageItemsManager manager)
        {
            return string.Join(",", manager.NoteItemCollection.Items.Select(i => i.NoteText.Text));
        }

        [Fact]
        public void UndoAndRedoReplayTheHistory()
        {
            // The second argument is the history depth, which the last test sets to 1.
            var manager = new NotePageItemsManager(null, 10);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();

            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(a, "a")), Op(NoteOperation.OperationType.Insert, Text(b, "b"), 1) });
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Modify, Text(a, "a2")) });
            Assert.Equal("a2,b", Texts(manager));

            // Each undo reverts a whole batch: the first takes back the Modify, the second both
            // inserts of the first batch, and a third finds nothing and returns an empty list.
            manager.UndoNotePageItems();
            Assert.Equal("a,b", Texts(manager));
            manager.UndoNotePageItems();
            Assert.Equal("", Texts(manager));
            Assert.Empty(manager.UndoNotePageItems());

            manager.RedoNotePageItems();
            Assert.Equal("a,b", Texts(manager));
            manager.RedoNotePageItems();
            Assert.Equal("a2,b", Texts(manager));
            // After two updates, two undos and two redos, the count is expected back at 2.
            Assert.Equal(2, manager.updateCount);
        }

        [Fact]
        public void DeleteIsUndoneAtItsPlaceAndANewUpdateClearsRedo()
        {
            var manager = new NotePageItemsManager(null, 10);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(a, "a")), Op(NoteOperation.OperationType.Insert, Text(b, "b"), 1), Op(NoteOperation.OperationType.Insert, Text(c, "c"), 2) });

            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Delete, Text(b, "b")) });
            Assert.Equal("a,c", Texts(manager));
            // Undo puts b back between a and c, at its former place, not at the end.
            manager.UndoNotePageItems();
            Assert.Equal("a,b,c", Texts(manager));

            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Modify, Text(c, "c2")) });
            // The Modify after an undo drops the undone delete from the redo side, so redo returns
            // nothing and the page keeps c2.
            Assert.Empty(manager.RedoNotePageItems());
            Assert.Equal("a,b,c2", Texts(manager));
        }

        [Fact]
        public void UndoOfAnInsertOverAnExistingItemBringsTheOldItemBack()
        {
            var manager = new NotePageItemsManager(null, 10);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(a, "a")), Op(NoteOperation.OperationType.Insert, Text(b, "b"), 1) });

            // An Insert whose id already exists replaces that item's text in place; undo must
            // restore the earlier a rather than remove the item.
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(a, "a2"), 1) });
            Assert.Equal("a2,b", Texts(manager));
            manager.UndoNotePageItems();
            Assert.Equal("a,b", Texts(manager));
        }

        [Fact]
        public void DeleteOfATextItemSentWithoutItsTextIsUndoneWithTheStoredText()
        {
            var manager = new NotePageItemsManager(null, 10);
            Guid a = Guid.NewGuid();
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(a, "a")) });

            // The delete carries only the id and type, with no NoteText, so undo has to bring back
            // the text the manager held, "a".
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Delete, new NoteItem { Id = a.GetBclGuid(), Type = NoteItem.NoteItemType.Text }) });
            Assert.Equal("", Texts(manager));
            manager.UndoNotePageItems();
            Assert.Equal("a", Texts(manager));
        }

        [Fact]
        public void MoveBeyondTheTopPutsTheItemLastAndUndoRestoresIt()
        {
            var manager = new NotePageItemsManager(null, 10);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(a, "a")), Op(NoteOperation.OperationType.Insert, Text(b, "b"), 1), Op(NoteOperation.OperationType.Insert, Text(c, "c"), 2) });

            // Index 7 lies beyond the three items, so a is placed last; the returned operation
            // reports the index used, 2, the highest for three items, and undo returns a to index
            // 0.
            var result = manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.MoveZIndex, Text(a, "a"), 7) });

            Assert.Equal("b,c,a", Texts(manager));
            Assert.Equal(2, result.Single().ZIndex);
            manager.UndoNotePageItems();
            Assert.Equal("a,b,c", Texts(manager));
        }

        [Fact]
        public void HistoryKeepsOnlyTheNewestBatches()
        {
            // With a history of one batch, the second undo finds the first batch already dropped,
            // so a stays.
            var manager = new NotePageItemsManager(null, 1);
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(Guid.NewGuid(), "a")) });
            manager.DoUpdateNotePageItems(new List<NoteOperation> { Op(NoteOperation.OperationType.Insert, Text(Guid.NewGuid(), "b"), 1) });

            manager.UndoNotePageItems();
            manager.UndoNotePageItems();

            Assert.Equal("a", Texts(manager));
        }
    }
}
