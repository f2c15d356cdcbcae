/*
 * Tests the project compare: a compare command run against a saved copy of the project, the diff
 * views it opens, and accepting differences and committing them into the current project. It also
 * tests the diff engine on sequences of single letters. Each test gets a fresh instance, so the
 * constructor and Dispose set up and tear down the frame, a temporary folder and the projects.
 * CreateProjects saves the current project, copies its file as the base, then changes B, removes C
 * and adds D, so each compare sees one change, one deletion and one addition. The last test covers
 * a message service that answers filtered prompts itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

namespace Tests.P090
{
    /// <summary>An object kind whose archived values are its text and an extent (a drawing struct, as the graphical bodies hold).</summary>
    [TypeGuid("{C1F0A3B2-5D64-4E7F-8A9B-0C1D2E3F4A5B}")]
    public class TextObject : GenericObject2, IObject
    {
        /// <summary>
        /// The names under which the two fields are archived, with the extent starting at 40 by 20.
        /// </summary>
        [DefaultSerialization("Text")]
        public string Text;

        [DefaultSerialization("Extent")]
        public System.Drawing.Size Extent = new System.Drawing.Size(40, 20);

        /// <summary>
        /// The remaining IObject members give neutral answers: no namespace, no embedded objects or
        /// id generator, any parent or child accepted, every name valid, no content text.
        /// </summary>
        public Guid Namespace { get { return Guid.Empty; } }
        public IMetaObject MetaObject { get; set; }
        public IEmbeddedObject[] EmbeddedObjects { get { return null; } }
        public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }
        public bool CanRename { get { return true; } }
        public bool CheckName(string stName) { return true; }
        public void HandleRenamed() { }
        public bool AcceptsParentObject(IObject parentObject) { return true; }
        public bool AcceptsChildObject(Type childObjectType) { return true; }
        public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return 0; }
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return null; }
        public string GetPositionText(long nPosition) { return null; }
    }

    /// <summary>The project compare: its commands by their batch words, its views in the frame, its diff engine.</summary>
    public class ProjectCompareTests : IDisposable
    {
        /// <summary>
        /// A folder unique to each test instance, so no two instances share project files.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "090-" + Guid.NewGuid().ToString("N"));
        readonly CommandManager _commands;
        readonly Frame _frame = new Frame();
        /// <summary>
        /// Fixed ids for A to D: the base file is a copy of the current project, so the same id
        /// names the same object on both sides of the compare.
        /// </summary>
        readonly Guid _a = Guid.NewGuid(), _b = Guid.NewGuid(), _c = Guid.NewGuid(), _d = Guid.NewGuid();
        IProject _current;
        string _stBasePath;

        /// <summary>
        /// The frame is set for every test, since the compare command refuses to run without one,
        /// as CompareRefusesWrongArgumentsAndRunsOnlyWithTheFrame shows.
        /// </summary>
        public ProjectCompareTests()
        {
            SystemInstances.Engine.Initialize();
            _commands = (CommandManager)SystemInstances.Engine.CommandManager;
            SystemInstances.Engine.Frame = _frame;
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// Closes every view and clears the diff view manager before the frame is detached and
        /// disposed, then closes the projects, removes the user option key and deletes the folder.
        /// </summary>
        public void Dispose()
        {
            foreach (var view in _frame.GetViews())
                _frame.CloseView(view);
            DiffViewManager.Instance.Clear();
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            // The primary project closes last, so no other project becomes primary on the way.
            foreach (IProject project in SystemInstances.Engine.Projects.Projects.OrderBy(p => p.Primary).ToList())
                project.Close();
            // Deletes the user option sub key named by OptionsHelper.SUB_KEY, so options stored
            // during one test are gone for the next.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).DeleteSubKey(OptionsHelper.SUB_KEY);
            Directory.Delete(_folder, true);
        }

        void Run(params string[] words)
        {
            string[] arguments;
            _commands.FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        IObjectManager Om
        {
            get { return SystemInstances.ObjectMgr; }
        }

        /// <summary>
        /// The parent defaults to the empty Guid, which adds the object at the top of the project.
        /// </summary>
        Guid Add(IProject project, Guid guid, string stName, string stText, Guid parent = default(Guid))
        {
            return Om.AddObject(project.Handle, parent, guid, new TextObject { Text = stText }, stName, -1);
        }

        string Text(Guid guid)
        {
            // Reads from the current project only, which is the side the commit changes.
            return ((TextObject)Om.GetObjectToRead(_current.Handle, guid).Object).Text;
        }

        void SetText(Guid guid, string stText)
        {
            // Changes go through the object taken for modification and are written back by
            // SetObject.
            IMetaObject mo = Om.GetObjectToModify(_current.Handle, guid);
            ((TextObject)mo.Object).Text = stText;
            Om.SetObject(mo, true);
        }

        /// <summary>
        /// The base project on disk holds A, B (with a child B1) and C; the current project then
        /// changes B's text, removes C and adds D.
        /// </summary>
        void CreateProjects()
        {
            // The current project is created first and saved before the copy, so the base file
            // holds A, B, B1 and C under the same ids.
            _current = SystemInstances.Engine.Projects.CreateProject(_folder, "Current.project", new Guid[0]);
            Add(_current, _a, "A", "a");
            Add(_current, _b, "B", "b");
            Add(_current, Guid.NewGuid(), "B1", "b1", _b);
            Add(_current, _c, "C", "c");
            _current.Save();
            _stBasePath = Path.Combine(_folder, "Base.project");
            // The copy becomes the base, and every change after this line exists only in the
            // current project.
            File.Copy(_current.Path, _stBasePath);
            SetText(_b, "b2");
            Om.RemoveObject(_current.Handle, _c);
            Add(_current, _d, "D", "d");
        }

        DiffView CompareWithBase()
        {
            // Compares with the file at _stBasePath; the command takes three boolean words after
            // the path, here all False.
            Run("project", "compare", "FILE", _stBasePath, "False", "False", "False");
            // Exactly one view of this type id must be open after the compare, since Single throws
            // otherwise.
            return (DiffView)_frame.GetViews(new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}")).Single();
        }

        [Fact]
        public void CompareShowsTheDifferencesAndCommitTakesTheAcceptedOnesIntoTheCurrentProject()
        {
            CreateProjects();
            DiffView view = CompareWithBase();
            var viewer = (ProjectDiffView)view.CurrentEmbeddedDiffViewer;
            // Counts in order additions, deletions, changes: D added, C deleted, B changed, while
            // A and B1 are equal.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount });
            // The roots keep the current project's order A, B, D, and C, present only in the base,
            // follows them; B1 is B's child, not a root.
            Assert.Equal(new[] { "A", "B", "D", "C" }, viewer.Roots.Select(n => n.Name));
            Assert.Equal(new[] { DiffState.Equal, DiffState.DifferentContent, DiffState.Added, DiffState.Deleted }, viewer.Roots.Select(n => n.DiffState).ToArray());
            // The right side is the base, labelled by its file name and folder.
            Assert.Equal("Base.project (" + _folder + ")", viewer.RightLabel);

            // The accept buttons of the view do this: take the right to modify, accept the selected object.
            Assert.True(DiffViewManager.Instance.RequestModification(view));
            // Accepting takes the base's side: B gets its old text back, C returns and D goes
            // away, as the assertions after the commit show.
            foreach (Guid guid in new[] { _b, _c, _d })
            {
                viewer.SelectedObjectGuid = guid;
                viewer.AcceptSingle();
            }
            // Accepted differences are held in the view, not yet in the project, until the commit.
            Assert.True(view.IsDirty());
            Run("project", "commit_accepted_changes");

            Assert.Equal("b", Text(_b));
            Assert.Equal("c", Text(_c));
            Assert.False(Om.ExistsObject(_current.Handle, _d));
            // After the commit nothing differs any more and no view holds the right to modify.
            Assert.False(view.IsDirty());
            Assert.Equal(new[] { 0, 0, 0 }, new[] { viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount });
            Assert.Null(DiffViewManager.Instance.ModifiableDiffView);
        }

        [Fact]
        public void AnObjectOpensInItsOwnViewWhoseAcceptedDifferenceIsCommitted()
        {
            CreateProjects();
            DiffView projectView = CompareWithBase();
            var projectViewer = (ProjectDiffView)projectView.CurrentEmbeddedDiffViewer;
            // Selecting B lets the project viewer give the handles and ids of B on both sides,
            // which the next call opens as a pair.
            projectViewer.SelectedObjectGuid = _b;
            int nLeft, nRight;
            Guid left, right;
            AcceptState accept;
            Assert.True(projectViewer.GetForwardToObjectTarget(out nLeft, out left, out nRight, out right, out accept));
            // The last two strings are the captions of the two sides, and the pair opens in an
            // object diff view of its own.
            projectView.DisplayTwoObjectsNonExclusive(nLeft, left, nRight, right, false, false, false, false, "B @ current", "B @ base");

            DiffView objectView = DiffViewManager.Instance.GetObjectDiffViews().Single();
            var viewer = (GenericDiffViewer)objectView.CurrentEmbeddedDiffViewer;
            // Without opposing changes the changed line of the archive is one addition and one deletion.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount });
            // The left side is the current project, whose archive line holds b2, while the base's
            // line holds b.
            Assert.Contains(">b2<", (string)viewer.DiffItems.Single(i => i.DiffState == DiffState.LeftOnly).LeftItem);
            Assert.Contains(">b<", (string)viewer.DiffItems.Single(i => i.DiffState == DiffState.RightOnly).RightItem);
            // The project view stays read-only while the object view holds accepted changes.
            Assert.True(DiffViewManager.Instance.RequestModification(objectView));
            Assert.False(DiffViewManager.Instance.RequestModification(projectView));
            // Accepting the block takes the base's text, so after the commit B reads b again and
            // the project view counts no change.
            viewer.AcceptBlock();
            Run("project", "commit_accepted_changes");
            Assert.Equal("b", Text(_b));
            Assert.Equal(0, projectViewer.ChangesCount);
        }

        [Fact]
        public void CompareRefusesWrongArgumentsAndRunsOnlyWithTheFrame()
        {
            CreateProjects();
            // DISK is not a source kind the command accepts; a FILE compare needs the path and
            // three booleans, and every boolean word must parse.
            Assert.Throws<BatchWrongArgumentTypeException>(() => Run("project", "compare", "DISK", _stBasePath));
            Assert.Throws<BatchTooFewArgumentsException>(() => Run("project", "compare", "FILE", _stBasePath, "False"));
            Assert.Throws<BatchWrongArgumentTypeException>(() => Run("project", "compare", "FILE", _stBasePath, "no", "False", "False"));
            // Arguments that parse can still fail when the command runs: the SC form with host,
            // port and path throws during execution.
            Assert.Throws<BatchExecutionException>(() => Run("project", "compare", "SC", "host", "3690", "/p", "False", "False", "False"));
            SystemInstances.Engine.Frame = null;
            // With the frame removed the command refuses to run and throws
            // BatchInteractiveException.
            Assert.Throws<BatchInteractiveException>(() => Run("project", "compare", "FILE", _stBasePath, "False", "False", "False"));
        }

        /// <summary>
        /// Splits a string into one-letter strings, so each letter becomes one row of the diff.
        /// </summary>
        static string[] Letters(string st)
        {
            return st.Select(c => c.ToString()).ToArray();
        }

        static string Rows(IEnumerable<IDiffItem> items)
        {
            // Writes each row as left item, right item and state, with - for a missing side, so a
            // deleted b reads "b-:LeftOnly".
            return string.Join(" ", items.Select(i => (i.LeftItem ?? "-") + "" + (i.RightItem ?? "-") + ":" + i.DiffState));
        }

        [Fact]
        public void TheDiffEngineFindsAdditionsDeletionsAndOpposedChanges()
        {
            var engine = new DiffEngine();
            var comparer = LineComparer.Singleton;
            // abc against acd: a and c match, b exists only on the left, d only on the right.
            Assert.Equal("aa:Equal b-:LeftOnly cc:Equal -d:RightOnly",
                Rows(engine.Compare(Letters("abc"), Letters("acd"), comparer, false, false, false, false)));
            // With the last flag set the unmatched rows are paired: b against x and y against
            // nothing both come out Different instead of one-sided.
            Assert.Equal("aa:Equal bx:Different -y:Different",
                Rows(engine.Compare(Letters("ab"), Letters("axy"), comparer, false, false, false, true)));
            // With the first flag set, strings that differ only in spaces compare Equal.
            Assert.Equal(DiffState.Equal, engine.CompareObject(" a  b", "a b", comparer, true, false, false, false).DiffState);

            // Ten equal rows around one change keep one row of context on each side.
            string[] left = Letters("0123456789x0123456789"), right = Letters("01234567890123456789");
            // The left has 21 rows (0 to 9, x, 0 to 9) and the right 20, so x is the single
            // LeftOnly row, at index 10. With one row of context the compact form keeps 9 and 0
            // around it and replaces the nine equal rows on each side by one Skipped row with
            // SkipCount 9.
            IList<IDiffItem> diff = engine.Compare(left, right, comparer, false, false, false, false);
            IList<ICompactDiffItem> compact = engine.CompactDiff(diff, 1, false);
            Assert.Equal(new[] { DiffState.Skipped, DiffState.Equal, DiffState.LeftOnly, DiffState.Equal, DiffState.Skipped }, compact.Select(c => c.DiffState).ToArray());
            Assert.Equal(new[] { 9, 9 }, new[] { compact[0].SkipCount, compact[4].SkipCount });
            // Given the left sequence, expanding fills the skipped rows again and gives back every
            // left row.
            Assert.Equal(left, engine.ExpandDiff(compact, left).Select(i => i.LeftItem).ToArray());
            // Reversing swaps the sides, so the x row, index 2 of the compact form, now holds x on
            // the right.
            Assert.Equal("x", engine.ReverseDiff(compact)[2].RightItems.Single());
            Assert.Equal(DiffState.RightOnly, engine.ReverseDiff(diff)[10].DiffState);
            // With its last flag set, compacting a diff that has no differences gives no rows at
            // all.
            Assert.Empty(engine.CompactDiff(engine.Compare(Letters("ab"), Letters("ab"), comparer, false, false, false, false), 1, true));
        }

        [Fact]
        public void AnExpandedCompactDiffGivesBackTheComparedRows()
        {
            var engine = new DiffEngine();
            IList<IDiffItem> diff = engine.Compare(Letters("abc"), Letters("acd"), LineComparer.Singleton, false, false, false, false);
            // With a context of -1 the compact form expands, without the source sequence, to the
            // same rows, for plain and paired diffs alike.
            Assert.Equal(Rows(diff), Rows(engine.ExpandDiff(engine.CompactDiff(diff, -1, false))));
            diff = engine.Compare(Letters("ab"), Letters("axy"), LineComparer.Singleton, false, false, false, true);
            Assert.Equal(Rows(diff), Rows(engine.ExpandDiff(engine.CompactDiff(diff, -1, false))));
            // Reversing before or after the compact round trip gives the same rows.
            Assert.Equal(Rows(engine.ReverseDiff(diff)), Rows(engine.ExpandDiff(engine.ReverseDiff(engine.CompactDiff(diff, -1, false)))));
        }

        [Fact]
        public void AThreeWayMergeTakesOneSidedChangesAndFormatsConflicts()
        {
            var engine = new DiffEngine();
            // The four strings mark the start of a conflict, the switch to the base, the switch to
            // the other side and the end, as the second merge shows.
            ConflictFormatter conflicts = engine.CreateSimpleConflictFormatter("<", "|", ">", "=");
            // The middle sequence is the base: the first side changes b to B and the third adds d,
            // and since the changes do not overlap both are taken, giving aBcd.
            var merged = engine.Merge(engine.Compare3Way(Letters("aBc"), Letters("abc"), Letters("abcd"), LineComparer.Singleton, DiffFlags.None), conflicts);
            Assert.Equal("aBcd", string.Concat(merged.Cast<object>()));
            // Both sides change b, to X and to Y, so the merge writes a conflict: X, the base b
            // and Y, each between markers.
            merged = engine.Merge(engine.Compare3Way(Letters("aXc"), Letters("abc"), Letters("aYc"), LineComparer.Singleton, DiffFlags.None), conflicts);
            Assert.Equal("a<X|b>Y=c", string.Concat(merged.Cast<object>()));
        }

        [Fact]
        public void FilteredPromptsGetTheirNonCommittalAnswer()
        {
            // Prompts carrying the key Save are answered by the filter without asking, while
            // others reach the wrapped console service.
            var filtering = new FilteringMessageService(new ConsoleMessageService(), new[] { "Save" });
            // Filtered answers ignore the given default: No for yes or no, Cancel for retry or
            // cancel, OK with an empty selection for a list, and 0 for a multiple choice.
            Assert.Equal(PromptResult.No, filtering.Prompt("Save?", PromptChoice.YesNo, PromptResult.Yes, "Save"));
            Assert.Equal(PromptResult.Cancel, filtering.Prompt("Retry?", PromptChoice.RetryCancel, PromptResult.Retry, "Save"));
            // The key Other is not filtered, and here the wrapped service answers Yes.
            Assert.Equal(PromptResult.Yes, filtering.Prompt("Other?", PromptChoice.YesNo, PromptResult.Yes, "Other"));
            bool[] selection;
            Assert.Equal(PromptResult.OK, filtering.Prompt("Pick", new object[] { 1, 2 }, PromptChoice.OKCancel, PromptResult.Cancel, out selection, "Save"));
            Assert.Empty(selection);
            Assert.Equal(0, filtering.MultipleChoicePrompt("Which?", new[] { "x", "y" }, 1, true, "Save"));
        }
    }
}
