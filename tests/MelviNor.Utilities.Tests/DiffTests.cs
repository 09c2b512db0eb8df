using System.Linq;
using MelviNor.Utilities.Linq;
using Xunit;

namespace MelviNor.Utilities.Tests
{
    public class DiffTests
    {
        [Theory]
        [InlineData("abcd", "abXcd", "abcd")]   // insert
        [InlineData("abXcd", "abcd", "abcd")]   // delete
        [InlineData("abcd", "abcd", "abcd")]    // unchanged
        [InlineData("xab", "aby", "ab")]        // delete at the start, insert at the end
        [InlineData("", "ab", "")]
        public void LcsOfMyersPathKeepsCommonSymbols(string original, string revised, string expected)
        {
            // For "xab" against "aby" the common symbols are "ab". An empty original has none,
            // whatever the revision.
            var lcs = original.ToCharArray().LCS(revised.ToCharArray());

            Assert.Equal(expected, new string(lcs.ToArray()));
        }
    }
}
