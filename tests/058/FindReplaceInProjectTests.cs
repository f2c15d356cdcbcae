/*
 * Runs the find-and-replace search over a project's global variable lists, both directly and
 * through the frame's find panel and edit commands. Each test builds its lists through the
 * declaration fixture, which the class disposes afterwards. The search singleton and the engine's
 * frame are set inside a test and reset in finally blocks, since other tests of the collection
 * reuse them.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.FindReplace;
using Tests.P037;
using Xunit;

namespace Tests.P058
{
    /// <summary>The search through the objects of the primary project (global variable lists, which search their declarations).</summary>
    [Collection("Projects of the engine")]
    public class FindReplaceInProjectTests : IDisposable
    {
        /// <summary>
        /// Supplies the project, AddList and Declaration; xUnit creates the class anew for each
        /// test, so each test gets its own fixture.
        /// </summary>
        readonly DeclarationInProjectTests _project = new DeclarationInProjectTests();

        public void Dispose()
        {
            _project.Dispose();
        }

        [Fact]
        public void MatchesAreFoundInTurnAroundTheProjectAndReplacedThroughTheObjectManager()
        {
            Guid first = _project.AddList("A", "VAR\n\tcount : INT;\nEND_VAR");
            Guid second = _project.AddList("B", "VAR\n\tCount : INT; (* count_2 *)\nEND_VAR");
            var search = new PELTELOR.ElreVia.FindReplace.FindReplace { Filter = Common.Filter_Project, FindWhat = "count" };

            // Names each match by its list and offset; in list A the tab after "VAR\n" puts the
            // first name at offset 5.
            Func<string> where = () => search.LastMatch.ObjectGuid == first ? "A" + search.LastMatch.Offset : "B" + search.LastMatch.Offset;
            // Matches come in project order and wrap around: A5, then B5 ("Count", as case is
            // ignored), then B21 (the "count" of "count_2" in the comment), then A5 again;
            // searching up from A5 wraps back to B21.
            Assert.True(search.FindNext());
            Assert.Equal("A5", where());
            search.FindNext();
            Assert.Equal("B5", where());
            search.FindNext();
            Assert.Equal("B21", where());
            search.FindNext();
            Assert.Equal("A5", where());
            search.SearchUp = true;
            search.FindNext();
            Assert.Equal("B21", where());

            search.SearchUp = false;
            search.MatchWholeWord = true;
            search.MatchCase = true;
            search.ReplaceWith = "total";
            // Only A's "count" is replaced: B's "Count" differs in case, and "count_2" is no whole
            // word because the underscore is a word character.
            Assert.Equal(1, search.ReplaceAll());
            Assert.Equal("VAR\n\ttotal : INT;\nEND_VAR", _project.Declaration(first).TextDocument.Text);

            search.MatchCase = false;
            search.UseRegularExpressions = true;
            search.FindWhat = @"count(_\d)?";
            Assert.True(search.FindNext());
            // Replace swaps the current match, B's "Count", and moves on to the next one; "total"
            // has the same length as "Count", so the comment's match keeps offset 21.
            Assert.True(search.Replace());
            Assert.Equal("B21", where());
            Assert.Equal("VAR\n\ttotal : INT; (* count_2 *)\nEND_VAR", _project.Declaration(second).TextDocument.Text);
            search.FindWhat = "missing";
            Assert.False(search.FindNext());
        }

        [Fact]
        public void TheFindPanelInFrontSearchesTheEditorThatWasInFrontBeforeIt()
        {
            Guid list = _project.AddList("A", "VAR\n\tcounter : INT;\nEND_VAR");
            var frame = new PELTELOR.ElreVia.Core.Host.Frame();
            SystemInstances.Engine.Frame = frame;
            PELTELOR.ElreVia.FindReplace.FindReplace search = PELTELOR.ElreVia.FindReplace.FindReplace.Singleton;
            try
            {
                frame.Show();
                frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Project.Handle, list), Guid.Empty, null);
                FindReplaceCommandTests.Run("edit", "find", "ActiveEditor");
                var find = Assert.IsType<FindView>(frame.ActiveView);
                find.FindWhat = "counter";
                // The panel's first control holds a single button, and clicking it starts the
                // search.
                find.Controls[0].Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                Assert.Equal(list, search.LastMatch.ObjectGuid);
                // "counter" follows "VAR\n\t", so it starts at offset 5.
                Assert.Equal(5, search.LastMatch.Offset);
            }
            finally
            {
                search.FindWhat = null;
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void FindNextAndPreviousCommandsShowTheMatchInTheEditorOfItsObject()
        {
            Guid list = _project.AddList("A", "VAR\n\tcount : INT;\n\tcounter : INT;\nEND_VAR");
            var frame = new PELTELOR.ElreVia.Core.Host.Frame();
            SystemInstances.Engine.Frame = frame;
            PELTELOR.ElreVia.FindReplace.FindReplace search = PELTELOR.ElreVia.FindReplace.FindReplace.Singleton;
            try
            {
                search.Filter = Common.Filter_Project;
                search.FindWhat = "count";
                FindReplaceCommandTests.Run("edit", "findnext");
                FindReplaceCommandTests.Run("edit", "findnext");
                // "count" matches at 5 and again inside "counter" at 19: two finds reach 19, and
                // findprevious goes back to 5.
                FindReplaceCommandTests.Run("edit", "findprevious");
                Assert.False(search.SearchUp);
                Assert.Equal(5, search.LastMatch.Offset);
                // The commands open the matched object's editor and bring it to the front.
                Assert.Equal(list, frame.EditorViewInFront.Editor.ObjectGuid);
            }
            finally
            {
                // Restores the singleton's filter and text so that later tests search the active
                // editor again.
                search.Filter = Common.Filter_ActiveEditor;
                search.FindWhat = null;
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }
    }
}
