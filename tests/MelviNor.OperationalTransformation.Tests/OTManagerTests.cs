using System.Collections.Generic;
using System.Linq;
using MelviNor.OperationalTransformation.Operations;
using MelviNor.Utilities.Runner;
using Xunit;

namespace MelviNor.OperationalTransformation.Tests
{
    public class OTManagerTests
    {
        /// <summary>
        /// Strings cannot be edited in place, so each operation returns a new text. A composite
        /// applies its parts in order, each to the text the previous one left. Other operation
        /// types leave the text unchanged.
        /// </summary>
        private static object ApplyText(object document, OTOperation operation)
        {
            var text = (string)document;
            var insert = operation as OTTextInsertOperation;
            var delete = operation as OTTextDeleteOperation;
            var composite = operation as OTCompositeOperation;
            if (insert != null) return text.Insert(insert.Position, insert.Text);
            if (delete != null) return text.Remove(delete.Position, delete.Length);
            if (composite != null) return composite.Operations.Aggregate((object)text, ApplyText);
            return text;
        }

        /// <summary>
        /// Both terminals start from the same list instance, so Apply works on a copy. Editing that
        /// list in place would change the other terminal's document too.
        /// </summary>
        private static object ApplyList(object document, OTOperation operation)
        {
            var list = new List<string>((List<string>)document);
            operation.Apply(list);
            return list;
        }

        private static OTOperation Ins(int position, string text) { return new OTTextInsertOperation(position, text); }
        private static OTOperation Del(int position, int length) { return new OTTextDeleteOperation(position, length); }
        private static OTOperation Comp(params OTOperation[] operations) { return new OTCompositeOperation(operations.ToList()); }

        public static IEnumerable<object[]> TextEdits()
        {
            // Inserts at the same position: the server's text ends up before the client's on both
            // sides.
            yield return new object[] { "xy", Ins(0, "a"), Ins(0, "b"), "baxy" };
            // The insert lies inside the deleted range "cde" and survives it, giving "abXf".
            yield return new object[] { "abcdef", Ins(3, "X"), Del(2, 3), "abXf" };
            // Overlapping deletes remove their union, "bcde".
            yield return new object[] { "abcdef", Del(1, 3), Del(2, 3), "af" };
            // When one delete lies inside the other, only the outer range is removed.
            yield return new object[] { "abcdef", Del(2, 2), Del(1, 4), "af" };
            yield return new object[] { "hello world", Comp(Del(0, 5), Ins(0, "HELLO")), Comp(Ins(11, "!"), Del(5, 1)), "HELLOworld!" };
        }

        [Theory]
        [MemberData(nameof(TextEdits))]
        public void ConcurrentTextEditsConverge(string initial, OTOperation clientEdit, OTOperation serverEdit, string expected)
        {
            using (var link = new TwoTerminals(initial, ApplyText))
            {
                link.Client.Edit(Comp(clientEdit));
                // Both edits are made before Deliver, so each side receives an operation
                // concurrent with its own.
                link.Server.Edit(Comp(serverEdit));
                link.Deliver();

                Assert.Equal(expected, link.Client.Document);
                Assert.Equal(expected, link.Server.Document);
            }
        }

        public static IEnumerable<object[]> ListEdits()
        {
            yield return new object[] { new OTMoveOperation<string, string>(0, 3, "a", "a"), new OTInsertOperation<string, string>(2, "x", "x"), "b x c d a" };
            // Both sides move "a"; the server's target wins.
            yield return new object[] { new OTMoveOperation<string, string>(0, 3, "a", "a"), new OTMoveOperation<string, string>(0, 1, "a", "a"), "b a c d" };
            // Moving an item the other side deleted leaves it deleted.
            yield return new object[] { new OTMoveOperation<string, string>(3, 0, "d", "d"), new OTDeleteOperation<string, string>(3, "d", "d"), "a b c" };
            yield return new object[] { new OTUpdateOperation<string, string>(1, "b", "B"), new OTMoveOperation<string, string>(1, 3, "b", "b"), "a c d B" };
        }

        [Theory]
        [MemberData(nameof(ListEdits))]
        public void ConcurrentListEditsConverge(OTOperation clientEdit, OTOperation serverEdit, string expected)
        {
            using (var link = new TwoTerminals(new List<string> { "a", "b", "c", "d" }, ApplyList))
            {
                link.Client.Edit(clientEdit);
                link.Server.Edit(serverEdit);
                link.Deliver();

                Assert.Equal(expected, string.Join(" ", (List<string>)link.Client.Document));
                Assert.Equal(expected, string.Join(" ", (List<string>)link.Server.Document));
            }
        }

        [Fact]
        public void ReceivedOperationsWaitWhileTheReceiveSignalIsReset()
        {
            using (var link = new TwoTerminals("ab", ApplyText))
            {
                // While the signal is reset, received operations are held: nothing may be applied
                // within 300 ms, until Set is called.
                link.Client.Manager.canProcessReceiveSignal.Reset();
                link.Server.Edit(Ins(2, "c"));
                link.Client.Pipe.Deliver();

                Assert.False(link.Client.AppliedWithin(300));
                link.Client.Manager.canProcessReceiveSignal.Set();
                link.Client.WaitApplied(1);
                Assert.Equal("abc", link.Client.Document);
            }
        }

        [Fact]
        public void SlotRunnerWithoutReceiveSignalRunsItsWork()
        {
            // As the note export queue uses it: no receive signal is ever set.
            using (var runner = new SlotRunner(1))
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                runner.Enqueue(() => done.Set());
                Assert.True(done.Wait(5000));
            }
        }
    }
}
