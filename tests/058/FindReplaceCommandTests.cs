/*
 * Tests the find and replace commands and the two search matchers. Run looks up a batch command by
 * its words and executes it with the remaining words as arguments. The panel test needs a Frame
 * set on the engine, which it resets and disposes in finally. The matcher tests call NextMatch
 * directly. It searches from the offset passed by reference, moves that offset to the match, and
 * returns the match length and the replacement text.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.FindReplace;
using Xunit;

namespace Tests.P058
{
    public class FindReplaceCommandTests
    {
        internal static void Run(params string[] words)
        {
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments);
            command.ExecuteBatch(arguments);
        }

        [Fact]
        public void TheFindAndReplacePanelsOpenInPlaceOfEachOtherWithTheSearchTextAndScope()
        {
            // With no frame set, the command cannot show a panel and refuses in batch mode.
            Assert.Throws<BatchInteractiveException>(() => Run("edit", "find"));
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                Run("edit", "find", "project", "Project");
                var find = Assert.IsType<FindView>(frame.ActiveView);
                // The scope word project selects the project filter.
                Assert.Same(Common.Filter_Project, find.Filter);
                find.FindWhat = "count";
                find.Size = new Size(600, 500);
                find.Controls[0].PerformLayout(); // the find button keeps its height: it took the room left
                Assert.InRange(find.Controls[0].Controls.OfType<Button>().Single().Height, 1, 50);

                // Opening replace closes the find panel and carries over its search text and
                // scope.
                Run("edit", "replace", "FindToReplace");
                var replace = Assert.IsType<ReplaceView>(frame.ActiveView);
                Assert.Empty(frame.GetViews(FindViewFactory.TypeGuid));
                Assert.Equal("count", replace.FindWhat);
                Assert.Same(Common.Filter_Project, replace.Filter);

                // The scope word Other selects the active editor filter, and the search text still
                // carries over.
                Run("edit", "find", "Other");
                find = Assert.IsType<FindView>(frame.ActiveView);
                Assert.Empty(frame.GetViews(ReplaceViewFactory.TypeGuid));
                Assert.Equal("count", find.FindWhat);
                Assert.Same(Common.Filter_ActiveEditor, find.Filter);
                Assert.Throws<BatchTooManyArgumentsException>(() => Run("edit", "find", "a", "b"));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void PlainMatchesRespectCaseAndWholeWordsAndRegularOnesExpandTheReplacement()
        {
            int nOffset = 0, nLength;
            string stReplacement;
            // Traced on "cab ab_ AB": the ab at 1 is inside cab, and the one at 4 is followed by
            // the word character _. With the third argument false, the upper-case AB at 8 matches.
            // With it true, there is no match.
            var plain = new SimpleSearchMatcher("ab", "x", false, true, false);
            Assert.True(plain.NextMatch("cab ab_ AB", ref nOffset, out nLength, out stReplacement));
            Assert.Equal(8, nOffset);
            Assert.Equal("x", stReplacement);
            nOffset = 0;
            Assert.False(new SimpleSearchMatcher("ab", "x", true, true, false).NextMatch("cab ab_ AB", ref nOffset, out nLength, out stReplacement));

            nOffset = 2;
            // Starting at offset 2 skips a1. Then b2 matches at 3 with length 2, and $2$1 swaps
            // the groups to give 2b.
            var regex = new RegexSearchMatcher(@"(\w)(\d)", "$2$1", false, false);
            Assert.True(regex.NextMatch("a1 b2", ref nOffset, out nLength, out stReplacement));
            Assert.Equal(3, nOffset);
            Assert.Equal(2, nLength);
            Assert.Equal("2b", stReplacement);
        }

        [Fact]
        public void AWholeWordIsFoundPastManyHitsInsideLongerWords()
        {
            int nOffset = 0, nLength;
            string stReplacement;
            // 100000 copies of "ia " make 300000 characters, and every i in them is followed by a.
            // So the only whole-word i is the one at offset 300000, after every earlier hit is
            // rejected.
            string stBlock = string.Concat(Enumerable.Repeat("ia ", 100000)) + "i";
            Assert.True(new SimpleSearchMatcher("i", "x", false, true, false).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));
            Assert.Equal(300000, nOffset);
        }
    }
}
