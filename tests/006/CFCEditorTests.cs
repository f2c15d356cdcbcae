using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Tests.P006
{
    /// <summary>The CFC editor on a chart in a window, and the actions of its commands.</summary>
    [Collection("Projects of the engine")]
    public class CFCEditorTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "006-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Form _form = new Form();
        readonly CFCEditor _editor = new CFCEditor();
        readonly FakeImplementation _impl = new FakeImplementation();
        readonly FakePage _page;
        readonly FakeBox _first, _second, _third;

        public CFCEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Cfc.project", new Guid[0]);
            _page = _impl.AddPage("Page");
            _first = _impl.AddBox(_page, "AND", 2, 2);
            _second = _impl.AddBox(_page, "OR", 2, 8);
            _third = _impl.AddBox(_page, "XOR", 2, 14);
            _editor.Dock = DockStyle.Fill;
            _form.Controls.Add(_editor);
            _editor.Open(_project.Handle, Guid.NewGuid(), _impl, false);
            _editor.SelectedPageIds = new[] { _page.Id };
            _form.Show();
            _form.Activate();
            _editor.Adapter.Control.Focus();
            Application.DoEvents();
        }

        public void Dispose()
        {
            _form.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        long[] Order()
        {
            return _impl.Items.OfType<FakeBox>().Select(b => b.Id).ToArray();
        }

        [Fact]
        public void MoveUpByItsBatchWordsRaisesTheSelectedBoxAndUndoTakesItBack()
        {
            _editor.Adapter.Select(new[] { _third.Id }, false);
            Assert.Same(_editor, Common.FocusedCFCEditor);
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "cfc", "moveup" }, out arguments);
            Assert.True(command.Enabled);
            command.ExecuteBatch(arguments);
            Assert.Equal(new[] { _first.Id, _third.Id, _second.Id }, Order());
            _editor.Undo();
            Assert.Equal(new[] { _first.Id, _second.Id, _third.Id }, Order());
        }

        [Fact]
        public void EditParametersShowsTheBoxParametersAndTakesTheEditedValuesWhenTheViewCloses()
        {
            var parameter = new FakeParameter { Id = 1000, Identifier = "Gain", Value = "1", Origin = ParameterOrigin.Declaration };
            _second.Parameters.Add(parameter);
            _editor.Adapter.Select(new[] { _second.Id }, false);
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "cfc", "editparameters" }, out arguments);
            Assert.True(command.Enabled);
            command.ExecuteBatch(arguments);
            var dialog = Application.OpenForms.OfType<EditParametersDialog>().Single();
            DataGridView grid = dialog.Controls.OfType<DataGridView>().Single();
            Assert.Equal("Gain", grid.Rows[0].Cells["Name"].Value);
            grid.Rows[0].Cells["Value"].Value = "5";
            dialog.Close();
            Assert.Equal("5", parameter.Value);
            _editor.Undo();
            Assert.Equal("1", parameter.Value);
        }

        [Fact]
        public void OrderActionsKeepTheOrderOfTheSelectionAndStopAtTheEnds()
        {
            _editor.PerformAction(new SendToFrontAction(_editor, new[] { _third.Id, _second.Id }, _page.Id), true);
            Assert.Equal(new[] { _second.Id, _third.Id, _first.Id }, Order());
            _editor.PerformAction(new SendToBackAction(_editor, new[] { _second.Id }, _page.Id), true);
            Assert.Equal(new[] { _third.Id, _first.Id, _second.Id }, Order());
            _editor.PerformAction(new MoveDownAction(_editor, new[] { _second.Id }, _page.Id), true);
            Assert.Equal(new[] { _third.Id, _first.Id, _second.Id }, Order());
            _editor.PerformAction(new SetExecutionOrderAction(_editor, _second.Id, 0, _page.Id), true);
            Assert.Equal(new[] { _second.Id, _third.Id, _first.Id }, Order());
            Assert.Equal(0, _impl.Items.IndexOf(_page));
            while (_editor.UndoCount > 0)
                _editor.Undo();
            Assert.Equal(new[] { _first.Id, _second.Id, _third.Id }, Order());
        }

        [Fact]
        public void RemovingABoxTakesItsConnectionsAlongAndUndoPutsBothBackInPlace()
        {
            FakeConnection connection = _impl.Connect(_first, _second);
            long[] before = _impl.Items.Select(i => i.Id).ToArray();
            _editor.PerformAction(new RemoveAction(_editor, new[] { _second.Id }, true, false), true);
            Assert.Null(_impl.Find(_second.Id));
            Assert.Null(_impl.Find(connection.Id));
            Assert.NotNull(_impl.Find(_first.Id));
            _editor.PerformAction(new RemoveAction(_editor, new[] { _third.Id }, false, false), true);
            _editor.Undo();
            _editor.Undo();
            Assert.Equal(before, _impl.Items.Select(i => i.Id).ToArray());
        }

        [Fact]
        public void TextsOfABoxChangeByPinAndByTypeOrInstanceAndChangeBack()
        {
            _editor.BeginCompoundAction();
            _editor.PerformAction(new ChangeTextAction(_editor, _first.Id, 0, false, "Q", true), true);
            _editor.PerformAction(new ChangeTextAction(_editor, _first.Id, true, "inst", true), true);
            _editor.PerformAction(new ChangeTextAction(_editor, _first.Id, false, "NAND", true), true);
            _editor.EndCompoundAction();
            Assert.Equal(new[] { "IN", "Q", "NAND", "inst" }, _first.Texts.Cast<FakeText>().Select(t => t.Text));
            Assert.Equal(1, _editor.UndoCount);
            _editor.Undo();
            Assert.Equal(new[] { "IN", "OUT", "AND", string.Empty }, _first.Texts.Cast<FakeText>().Select(t => t.Text));
        }
    }
}
