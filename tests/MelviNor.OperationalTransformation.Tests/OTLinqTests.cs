using System.Linq;
using MelviNor.OperationalTransformation.Operations;
using Xunit;

namespace MelviNor.OperationalTransformation.Tests
{
    public class OTLinqTests
    {
        [Theory]
        [InlineData("abcde", "acbdeX")]
        [InlineData("abcd", "dcba")]
        [InlineData("abc", "")]
        [InlineData("", "ab")]
        [InlineData("abcdef", "xbdfy")]
        public void CompareToGivesOperationsThatTurnOriginalIntoChanged(string original, string changed)
        {
            // Apply edits this list in place; the assertion reads it back.
            var list = original.ToList();

            new OTCompositeOperation(list.CompareTo(changed.ToList())).Apply(list);

            Assert.Equal(changed, new string(list.ToArray()));
        }

        [Fact]
        public void MergeKeepsBothSidesChanges()
        {
            // Base "abcd": one side swaps b and c, the other drops 'a' and appends 'x'. "cbdx"
            // keeps both sides' changes.
            var merged = "abcd".ToList().Merge("acbd".ToList(), "abcdx".ToList().Where(c => c != 'a').ToList());

            Assert.Equal("cbdx", new string(merged.ToArray()));
        }
    }
}
