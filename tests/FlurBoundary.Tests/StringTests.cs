/*
 * Checks that dtReplaceWholeWords replaces only standalone occurrences of a word.
 */
using csExtensions;
using Xunit;

namespace FlurBoundary.Tests
{
    public class StringTests
    {
        [Fact]
        public void ReplaceWholeWords_ReplacesWholeWordsOnly()
        {
            // "concat" and "cats" contain "cat" and stay unchanged, while "cat" before a comma, a
            // period or the end of the string is replaced.
            Assert.Equal("Hund concat, Hund Hund. cats Hund",
                "cat concat, cat cat. cats cat".dtReplaceWholeWords("cat", "Hund"));
        }
    }
}
