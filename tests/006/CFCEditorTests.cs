using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using Xunit;

namespace Tests.P006
{
    /// <summary>The CFC editor on a chart, and its commands by their batch words.</summary>
    public class CFCEditorTests : IDisposable
    {
        readonly Form _form = new Form();
        readonly CFCEditor _editor = new CFCEditor();
        readonly FakeImplementation _impl = new FakeImplementation();
        readonly FakePage _page;
        readonly FakeBox _first, _second, _third;

        public CFCEditorTests()
        {
            SystemInstances.Engine.Initialize();
            _page = _impl.AddPage("Page");
            _first = _impl.AddBox(_page, "AND", 2, 2);
            _second = _impl.AddBox(_page, "OR", 2, 8);
            _third = _impl.AddBox(_page, "XOR", 2, 14);
            _editor.Dock = DockStyle.Fill;
            _form.Controls.Add(_editor);
            _editor.Open(0, Guid.NewGuid(), _impl, false);
            _editor.SelectedPageIds = new[] { _page.Id };
            _form.Show();
            _form.Activate();
            _editor.Adapter.Control.Focus();
            Application.DoEvents();
        }

        public void Dispose()
        {
            _form.Dispose();
        }

        static IStandardCommand Command(params string[] words)
        {
            string[] arguments;
            return ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments);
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
            IStandardCommand command = Command("cfc", "moveup");
            Assert.True(command.Enabled);
            command.ExecuteBatch(new string[0]);
            Assert.Equal(new[] { _first.Id, _third.Id, _second.Id }, Order());
            _editor.Undo();
            Assert.Equal(new[] { _first.Id, _second.Id, _third.Id }, Order());
        }
    }
}
