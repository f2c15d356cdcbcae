/*
 * Builds a navigator control over a new engine project and checks what it shows and how it reacts.
 * The constructor initializes the engine, gives it a frame and creates the project in a temporary
 * folder; Dispose undoes these steps in reverse. Add places test objects through the object
 * manager. Show creates the control through the component manager, points it at the SVPOUS
 * structured view and refills it. Shown, View and Row read the result back. The collection name
 * groups this class with other engine tests, which xUnit never runs in parallel with each other,
 * since they share engine state.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using Tests.P078;
using Xunit;

namespace Tests.P053
{
    /// <summary>The navigator control as the navigator factories create it, over a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class NavigatorControlTests : IDisposable
    {
        /// <summary>
        /// The structured view the control shows; it is internal so other test classes can reuse
        /// it.
        /// </summary>
        internal static readonly Guid SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        /// <summary>
        /// Standard command identifier passed to CanExecuteStandardCommand and
        /// ExecuteStandardCommand for deleting.
        /// </summary>
        static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "053-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        IProject _project;
        NavigatorControl _control;
        Frame _frame = new Frame();

        public NavigatorControlTests()
        {
            SystemInstances.Engine.Initialize();
            SystemInstances.Engine.Frame = _frame;
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // The control exists only when the test called Show.
            if (_control != null)
                _control.Dispose();
            // The frame is detached from the engine before it is disposed.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Every object manager call needs this project handle.
        /// </summary>
        int H { get { return _project.Handle; } }

        Guid Add(Guid parent, string name, TestObject obj = null)
        {
            // Each call uses a new GUID and a TestObject unless one is given; Guid.Empty as parent
            // places the object at top level.
            return _om.AddObject(H, parent, Guid.NewGuid(), obj ?? new TestObject(), name, -1);
        }

        NavigatorControl Show(NavigatorControlFilterCallback filter = null)
        {
            _control = (NavigatorControl)ComponentManager.Singleton.CreateInstance(new Guid("{37311807-6228-42fd-8258-23B4C2669F54}"));
            // A null filter lets every object through, as the tests calling Show() without a
            // filter show.
            _control.SetContent(-1, SVPOUS, filter, null);
            _control.Refill();
            return _control;
        }

        Guid[] Shown()
        {
            return _control.AllSVNodes.Select(n => n.ObjectGuid).ToArray();
        }

        TreeTableView View()
        {
            // Single throws unless the control has exactly one tree table view among its child
            // controls.
            return _control.Controls.OfType<TreeTableView>().Single();
        }

        TreeTableViewNode Row(Guid objectGuid)
        {
            // Maps an object GUID to its model node, then to the row that displays it.
            return View().GetViewNode(_control.Model.GetObjectNode(objectGuid));
        }

        [Fact]
        public void ShowsThePrimaryProjectsObjectsThatTheFilterLetsUnderTheProjectRow()
        {
            Guid b = Add(Guid.Empty, "B");
            Guid a = Add(Guid.Empty, "a");
            Guid child = Add(b, "Child");
            Add(Guid.Empty, "Hidden");
            // The filter receives each stub and drops the one named "Hidden".
            Show((c, mos, data) => mos.Name != "Hidden");

            // "a" sorts before "B", so names compare without regard to case, and a child follows
            // its parent.
            Assert.Equal(new[] { a, b, child }, Shown());
            // The top row is named after the project file "Test.project" without its extension.
            Assert.Equal("Test", ((INavigatorControlObjectNodeData)_control.Model.TopLevelNode.GetValue(0)).Text);
            Assert.Equal(H, _control.ProjectHandle);
        }

        [Fact]
        public void SortsByTypeThenNameAndDescendingReversesTheOrder()
        {
            Guid top = Add(Guid.Empty, "a", new TopLevelObject());
            Guid obj = Add(Guid.Empty, "b");
            Show();
            // When sorting by type, the TopLevelObject comes after the plain object, although its
            // name "a" comes first.
            Assert.Equal(new[] { obj, top }, Shown());

            _control.SortByType = false;
            Assert.Equal(new[] { top, obj }, Shown());

            _control.SortAscending = false;
            Assert.Equal(new[] { obj, top }, Shown());
        }

        [Fact]
        public void FollowsTheProjectAsObjectsAreAddedRenamedAndRemoved()
        {
            Guid b = Add(Guid.Empty, "b");
            Show();
            Guid c = Add(Guid.Empty, "c");
            Guid child = Add(b, "child");
            // Objects added after Show appear without a refill, each child right after its parent.
            Assert.Equal(new[] { b, child, c }, Shown());

            // A rename sorts its row at the end of the compound action that holds it.
            IUndoManager undo = _om.GetUndoManager(H);
            undo.BeginCompoundAction("rename");
            _om.RenameObject(H, c, "a");
            // Inside the compound action the renamed row keeps its old place.
            Assert.Equal(new[] { b, child, c }, Shown());
            undo.EndCompoundAction();
            // Only after the action ends does "a" move to the front.
            Assert.Equal(new[] { c, b, child }, Shown());

            _om.RemoveObject(H, b);
            // Removing b also removes its child's row.
            Assert.Equal(new[] { c }, Shown());
        }

        [Fact]
        public void RenamingARowInPlaceRenamesItsObjectButNotTheProjectRow()
        {
            Guid obj = Add(Guid.Empty, "Old");
            Show();
            TreeTableViewNode row = Row(obj);

            bool bComplete = false;
            // BeginEdit returns a text box over the name cell's content area that holds the
            // current name.
            Control box = ObjectNodeEditor.Singleton.BeginEdit(row, 0, '\0', ref bComplete);
            Assert.Equal("Old", box.Text);
            Assert.Equal(row.GetBounds(0, CellBoundsPortion.Content).Location, box.Location);
            box.Text = " New ";
            // Storing AcceptEdit's result in the node commits the rename; the padded " New " is
            // stored as "New".
            _control.Model.GetObjectNode(obj).SetValue(0, ObjectNodeEditor.Singleton.AcceptEdit(row, box));

            Assert.Equal("New", _om.GetMetaObjectStub(H, obj).Name);
            // The project row is not editable, so BeginEdit returns null for it.
            Assert.Null(ObjectNodeEditor.Singleton.BeginEdit(View().GetViewNode(_control.Model.TopLevelNode), 0, '\0', ref bComplete));
        }

        [Fact]
        public void DeleteRemovesTheSelectedObjectsUnlessTheNavigatorIsReadOnly()
        {
            Guid keep = Add(Guid.Empty, "Keep");
            Guid gone = Add(Guid.Empty, "Gone");
            Show();
            // Delete is not available while nothing is selected.
            Assert.False(_control.CanExecuteStandardCommand(GUID_EDITDELETE));

            int nSelectionChanges = 0;
            _control.SelectionChanged += delegate { nSelectionChanges++; };
            // Selection is set through nodes of the structured view, and at least one
            // SelectionChanged event follows.
            _control.SelectedSVNodes = new[] { _om.GetStructuredView(H, SVPOUS).GetNode(gone) };
            Assert.Equal(new[] { gone }, _control.SelectedSVNodes.Select(n => n.ObjectGuid));
            Assert.True(nSelectionChanges > 0);

            _control.ReadOnly = true;
            Assert.False(_control.CanExecuteStandardCommand(GUID_EDITDELETE));
            // While read-only, executing delete leaves the object in place.
            _control.ExecuteStandardCommand(GUID_EDITDELETE);
            Assert.True(_om.ExistsObject(H, gone));

            _control.ReadOnly = false;
            Assert.True(_control.CanExecuteStandardCommand(GUID_EDITDELETE));
            _control.ExecuteStandardCommand(GUID_EDITDELETE);
            Assert.False(_om.ExistsObject(H, gone));
            Assert.Equal(new[] { keep }, Shown());
        }

        [Fact]
        public void DraggedRowsDroppedOnAnotherRowMoveTheirObjectsThere()
        {
            Guid target = Add(Guid.Empty, "Target");
            Guid moved = Add(Guid.Empty, "Moved");
            Show();
            TreeTableModel model = _control.Model;

            // NodesDrag packs the dragged nodes into a data object; DragOver then reports that a
            // move is possible and that the data comes from this navigator.
            IDataObject data = model.NodesDrag(new[] { model.GetObjectNode(moved) });
            bool bMove, bCopy, bForeign;
            model.DragOver(model.GetObjectNode(target), data, out bMove, out bCopy, out bForeign);
            Assert.True(bMove);
            Assert.False(bForeign);

            bool bEffective;
            model.DragDrop(model.GetObjectNode(target), data, true, out bEffective);
            Assert.True(bEffective);
            // The dropped object is found again by its name, so the test does not rely on it
            // keeping its old GUID.
            Guid dropped = _om.GetAllObjects(H, "Moved").Single();
            Assert.Equal(target, _om.GetMetaObjectStub(H, dropped).ParentObjectGuid);
            Assert.Equal(new[] { target, dropped }, Shown());
        }

        /// <summary>
        /// Minimal message carrying text, severity, object and project; its length and position
        /// values are always zero.
        /// </summary>
        class Message : IMessage
        {
            public string Text { get; set; }
            public Severity Severity { get; set; }
            public short Length { get { return 0; } }
            public short PositionOffset { get { return 0; } }
            public long Position { get { return 0; } }
            public Guid ObjectGuid { get; set; }
            public int ProjectHandle { get; set; }
        }

        [Fact]
        public void ErrorsAndWarningsOfAnObjectShowOnItsRowAndOnItsParentsRow()
        {
            Guid parent = Add(Guid.Empty, "Parent");
            Guid child = Add(parent, "Child");
            Show();
            var category = new PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompilerMessageCategory();
            SystemInstances.MessageStorage.AddMessage(category, new Message { Text = "info", Severity = Severity.Information, ObjectGuid = child, ProjectHandle = H });
            // An information message leaves the row without associated messages.
            Assert.Null(_control.Model.GetAssociatedMessages(child));

            var error = new Message { Text = "wrong", Severity = Severity.Error, ObjectGuid = child, ProjectHandle = H };
            SystemInstances.MessageStorage.AddMessage(category, error);
            try
            {
                var row = (ObjectNodeData)_control.Model.GetObjectNode(child).GetValue(0);
                Assert.Same(error, row.AssociatedMessages.Single().Message);
                var parentRow = (ObjectNodeData)_control.Model.GetObjectNode(parent).GetValue(0);
                // The parent's row points to the child's error through its reference sub-message.
                Assert.Same(error, parentRow.ReferenceSubMessage.Message);
            }
            finally
            {
                // Clearing in finally keeps these messages out of the shared storage that later
                // tests use.
                SystemInstances.MessageStorage.ClearMessages(category);
            }
            // Once cleared, the child reports an empty list rather than null.
            Assert.Empty(_control.Model.GetAssociatedMessages(child));
        }
    }
}
