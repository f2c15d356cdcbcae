/*
 * Drives a real CFCEditor hosted in a form over a chart with one page and three boxes, placed at y
 * 2, 8 and 14 in that item order. The constructor creates a project in a unique temporary folder,
 * opens the editor on the chart, selects the page and gives the editor focus. Commands then run by
 * their batch words through Run, or as actions through PerformAction. Tests read the box order
 * from the chart's item list and check that Undo restores it. Dispose closes the form, then the
 * project, then deletes the folder. The collection attribute keeps these tests from running in
 * parallel with others in the same xUnit collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using Tests.P089;
using Xunit;

namespace Tests.P006
{
    /// <summary>The CFC editor on a chart in a window, and the actions of its commands.</summary>
    [Collection("Projects of the engine")]
    public class CFCEditorTests : IDisposable
    {
        /// <summary>
        /// A new guid per test instance, so every test gets its own folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "006-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Form _form = new Form();
        readonly CFCEditor _editor = new CFCEditor();
        readonly CFCImplementationObject _impl = new CFCImplementationObject();
        readonly CFCPage _page;
        readonly CFCBoxElement _first, _second, _third;

        public CFCEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Cfc.project", new Guid[0]);
            _page = AddPage(_impl);
            _first = AddBox(_impl, _page, "AND", 2);
            _second = AddBox(_impl, _page, "OR", 8);
            _third = AddBox(_impl, _page, "XOR", 14);
            _editor.Dock = DockStyle.Fill;
            _form.Controls.Add(_editor);
            // The chart is built before Open so the editor shows the boxes from the start.
            _editor.Open(_project.Handle, Guid.NewGuid(), _impl, false);
            _editor.SelectedPageIds = new[] { _page.Id };
            _form.Show();
            _form.Activate();
            // Focus, followed by DoEvents to process pending messages, is what lets batch commands
            // find this editor as the focused one.
            _editor.Adapter.Control.Focus();
            Application.DoEvents();
        }

        public void Dispose()
        {
            _form.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>A page of the chart, its texts numbered after the chart's items.</summary>
        static CFCPage AddPage(CFCImplementationObject impl)
        {
            // On an empty chart DefaultIfEmpty gives 0, so the page gets id 1, its name 2 and its
            // description 3.
            long nId = impl.AllItems.Select(i => i.Id).DefaultIfEmpty().Max();
            var page = new CFCPage { Id = nId + 1, Bounds = new System.Drawing.Rectangle(0, 0, 40, 50) };
            page.Name.Id = nId + 2;
            page.Name.Text = "Page";
            page.Description.Id = nId + 3;
            impl.Items.Add(page);
            return page;
        }

        /// <summary>A box with an input and an output: their texts, its type and instance texts.</summary>
        static CFCBoxElement AddBox(CFCImplementationObject impl, CFCPage page, string stType, int y)
        {
            // Max throws on an empty sequence, so a box can only be added once the chart has an
            // item, such as a page from AddPage.
            long nId = impl.AllItems.Select(i => i.Id).Max();
            // Each new id is one above the previous, starting after the chart's largest id: box,
            // input pin, output pin, then the four texts.
            var box = new CFCBoxElement { Id = ++nId, OwningPage = page, Bounds = new System.Drawing.Rectangle(2, y, 4, 3) };
            box.Inputs.Add(new CFCInputPin { Id = ++nId });
            box.Outputs.Add(new CFCOutputPin { Id = ++nId });
            // Text positions are fixed: 0 is the input pin, 1 the output pin, 2 the type and 3 the
            // instance, which starts empty. Later tests rely on these indexes.
            foreach (string stText in new[] { "IN", "OUT", stType, string.Empty })
                box.Texts.Add(new CFCText { Id = ++nId, Text = stText });
            impl.Items.Add(box);
            return box;
        }

        static void Run(string stWords)
        {
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
            // The command's words are used as the assertion message, so a failure names the
            // command that was not enabled.
            Assert.True(command.Enabled, stWords);
            command.ExecuteBatch(arguments);
        }

        long[] Order()
        {
            // Only boxes are kept, so the page and connections don't shift the positions compared
            // by the tests.
            return _impl.Items.OfType<CFCBoxElement>().Select(b => b.Id).ToArray();
        }

        [Fact]
        public void MoveUpByItsBatchWordsRaisesTheSelectedBoxAndUndoTakesItBack()
        {
            _editor.Adapter.Select(new[] { _third.Id }, false);
            Assert.Same(_editor, PELTELOR.ElreVia.CFCEditor.Common.FocusedCFCEditor);
            Run("cfc moveup");
            // Moving the third box up swaps it with the second: 1,2,3 becomes 1,3,2.
            Assert.Equal(new[] { _first.Id, _third.Id, _second.Id }, Order());
            _editor.Undo();
            Assert.Equal(new[] { _first.Id, _second.Id, _third.Id }, Order());
        }

        [Fact]
        public void SendToBackActsOnlyOnTheBoxSelectedLast()
        {
            // As a click on another box: the selection is dropped, then the box selected.
            _editor.Adapter.Select(new[] { _first.Id }, false);
            _editor.Adapter.DeselectAll();
            _editor.Adapter.Select(new[] { _second.Id }, false);
            // Focus is set again after the selection change, so the command sees this editor and
            // its current selection.
            _editor.Adapter.Control.Focus();
            Application.DoEvents();
            Run("cfc sendtoback");
            // Only the second box goes to the end, giving 1,3,2. The first box keeps its place
            // even though it was selected earlier.
            Assert.Equal(new[] { _first.Id, _third.Id, _second.Id }, Order());
        }

        [Fact]
        public void EditParametersShowsTheBoxParametersAndTakesTheEditedValuesWhenTheViewCloses()
        {
            // Id 1000 is far above the ids the chart was built with.
            var parameter = new CFCParameter { Id = 1000, Identifier = "Gain", Value = "1", Origin = ParameterOrigin.Declaration };
            _second.Parameters.Add(parameter);
            _editor.Adapter.Select(new[] { _second.Id }, false);
            Run("cfc editparameters");
            // Run returns while the dialog is still open, so the test can find it among the open
            // forms and edit it.
            var dialog = Application.OpenForms.OfType<EditParametersDialog>().Single();
            DataGridView grid = dialog.Controls.OfType<DataGridView>().Single();
            Assert.Equal("Gain", grid.Rows[0].Cells["Name"].Value);
            grid.Rows[0].Cells["Value"].Value = "5";
            // The edited value reaches the parameter only when the dialog closes, and as an
            // undoable step.
            dialog.Close();
            Assert.Equal("5", parameter.Value);
            _editor.Undo();
            Assert.Equal("1", parameter.Value);
        }

        [Fact]
        public void OrderActionsKeepTheOrderOfTheSelectionAndStopAtTheEnds()
        {
            _editor.PerformAction(new SendToFrontAction(_editor, new[] { _third.Id, _second.Id }, _page.Id), true);
            // Both boxes move to the front but keep their relative chart order, second before
            // third, whatever the order of the ids passed in.
            Assert.Equal(new[] { _second.Id, _third.Id, _first.Id }, Order());
            _editor.PerformAction(new SendToBackAction(_editor, new[] { _second.Id }, _page.Id), true);
            Assert.Equal(new[] { _third.Id, _first.Id, _second.Id }, Order());
            _editor.PerformAction(new MoveDownAction(_editor, new[] { _second.Id }, _page.Id), true);
            // The second box is already last, so moving it down changes nothing.
            Assert.Equal(new[] { _third.Id, _first.Id, _second.Id }, Order());
            _editor.PerformAction(new SetExecutionOrderAction(_editor, _second.Id, 0, _page.Id), true);
            // Position 0 counts among the boxes only. The second box becomes the first box while
            // the page stays at item index 0.
            Assert.Equal(new[] { _second.Id, _third.Id, _first.Id }, Order());
            Assert.Equal(0, _impl.Items.IndexOf(_page));
            // Each of the four actions is undone in turn, leading back to the order of the
            // constructor.
            while (_editor.UndoCount > 0)
                _editor.Undo();
            Assert.Equal(new[] { _first.Id, _second.Id, _third.Id }, Order());
        }

        [Fact]
        public void ABoxInsertedAboveARowGoesBeforeTheLeftmostBoxOfThatRow()
        {
            CFCBoxElement right = AddBox(_impl, _page, "AND", 20), left = AddBox(_impl, _page, "OR", 20);
            // Both new boxes are on row y=20. Moving this one to x=12 leaves the other as the
            // leftmost box of the row, at x=2, even though it comes later in the list.
            right.Bounds = new System.Drawing.Rectangle(12, 20, 4, 3);
            CFCBoxElement box = AddBox(_impl, _page, "XOR", 17);
            // The box is removed right after creation; AddBox is used only to give it ids and
            // texts. The insert action then places it.
            _impl.Items.Remove(box);
            _editor.PerformAction(new TopologicalInsertAction(_editor, box), true);
            // A box at y=17 with height 3 ends at row 20. It goes just before the leftmost box of
            // that row and after the box to its right.
            Assert.Equal(new[] { _first.Id, _second.Id, _third.Id, right.Id, box.Id, left.Id }, Order());
        }

        [Fact]
        public void RemovingABoxTakesItsConnectionsAlongAndUndoPutsBothBackInPlace()
        {
            var connection = new CFCConnection { Id = 100, SourcePin = (ICFCPin)_first.Outputs[0], DestinationPin = (ICFCPin)_second.Inputs[0] };
            _impl.Items.Add(connection);
            // The ids are captured in list order, so after both undos the check covers the
            // positions as well as the presence of every item.
            long[] before = _impl.Items.Select(i => i.Id).ToArray();
            _editor.PerformAction(new RemoveAction(_editor, new[] { _second.Id }, true, false), true);
            Assert.Null(_impl.Find(_second.Id));
            // The connection between the first and second boxes is gone along with the second box.
            Assert.Null(_impl.Find(connection.Id));
            Assert.NotNull(_impl.Find(_first.Id));
            _editor.PerformAction(new RemoveAction(_editor, new[] { _third.Id }, false, false), true);
            _editor.Undo();
            // Each Undo reverses one removal, the last one first.
            _editor.Undo();
            Assert.Equal(before, _impl.Items.Select(i => i.Id).ToArray());
        }

        [Fact]
        public void InlineMonitoringIsRebuiltWhenTheEditorWentOnlineSinceTheLastRefill()
        {
            long nId = _impl.AllItems.Select(i => i.Id).Max();
            var input = new CFCInputElement { Id = ++nId, OwningPage = _page, Bounds = new System.Drawing.Rectangle(20, 2, 4, 1) };
            input.Outputs.Add(new CFCOutputPin { Id = ++nId });
            input.Texts.Add(new CFCText { Id = ++nId, Text = "TRUE" });
            _impl.Items.Add(input);
            // Input element and connection take the next free ids, so the connection's id is the
            // final nId.
            _impl.Items.Add(new CFCConnection { Id = ++nId, SourcePin = (ICFCPin)input.Outputs[0], DestinationPin = (ICFCPin)_first.Inputs[0] });
            using (var monitoring = new InlineMonitoring(_editor.Adapter, _editor))
            {
                // The editor goes online only after the monitoring is built, so the refill has to
                // notice the change and rebuild.
                _editor.SetOnlineState(new PELTELOR.ElreVia.OnlineUI.OnlineState { OnlineApplication = Guid.NewGuid(), InstancePath = "App.P" });
                monitoring.Refill(_editor, false);
                // Exactly one connection is monitored, the only one on the chart.
                Assert.Equal(nId, monitoring.MonitoredConnections.Single().ConnectionId);
            }
        }

        /// <summary>
        /// Two pin texts' watch boxes placed on each other: the first is dropped from the monitoring,
        /// and each watch created is released by the time the monitoring is disposed.
        /// </summary>
        [Fact]
        public void AnOverlappingPinTextWatchBoxThatIsDroppedHasItsWatchReleased()
        {
            int nReleased = 0;
            // The environment type is looked up by name, so its providers can be replaced here.
            Type environment = typeof(InlineMonitoring).Assembly.GetType("PELTELOR.ElreVia.CFCEditor.APEnvironment");
            var varRef = Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.IVarRef>("WatchExpression", Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.IExpression>("Type",
                Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ICompiledType>("Class", PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Int)));
            // Each CreateWatch call returns a new watch that reports Unreachable and counts each
            // Release call.
            var online = Fake.Of<PELTELOR.ElreVia.Core.Online.IOnlineManager>("CreateWatch", (Func<object[], object>)(x => Fake.Of<PELTELOR.ElreVia.Core.Online.IOnlineVarRef>(
                "State", PELTELOR.ElreVia.Core.Online.VarRefState.Unreachable, "Release", (Func<object[], object>)(y => { nReleased++; return null; }))));
            // The fakes are installed as the environment's language model and online manager
            // providers while these using blocks run.
            using (Bag.Set(environment, "LanguageModelMgrProvider", Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager27>>(
                "Value", Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager27>("GetVarReference", varRef))))
            using (Bag.Set(environment, "OnlineMgrProvider", Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager>>("Value", online)))
            using (var monitoring = new InlineMonitoring(_editor.Adapter, _editor))
            {
                // Watch boxes for the first box's input pin text and output pin text.
                WatchBox first = monitoring.GetParameterWatchBox(_first.Texts[0], "a"), second = monitoring.GetParameterWatchBox(_first.Texts[1], "b");
                monitoring.SetMonitoringArea(new System.Drawing.Rectangle(0, 0, 40, 50));
                using (var bitmap = new System.Drawing.Bitmap(10, 10))
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    first.Paint(graphics, 10, System.Drawing.Color.White);   // measures the boxes' text size
                // Both boxes are put at the same point so that they overlap.
                first.Location = second.Location = new System.Drawing.Point(5, 5);
                Assert.True(monitoring.CheckWatchboxOverlap(first));
                Assert.Null(monitoring.GetWatchBox(_first.Texts[0]));
                // The dropped watch box is no longer found for its text, but the other one is
                // still there.
                Assert.Same(second, monitoring.GetWatchBox(_first.Texts[1]));
            }
            // Two watches were created and both were released: the dropped one during the overlap
            // check, and the kept one when the monitoring was disposed.
            Assert.Equal(2, nReleased);
        }

        [Fact]
        public void TextsOfABoxChangeByPinAndByTypeOrInstanceAndChangeBack()
        {
            _editor.BeginCompoundAction();
            // Pin 0 with false picks the output pin text, which goes from OUT to Q.
            _editor.PerformAction(new ChangeTextAction(_editor, _first.Id, 0, false, "Q", true), true);
            // True picks the instance text, false the type text on the next line.
            _editor.PerformAction(new ChangeTextAction(_editor, _first.Id, true, "inst", true), true);
            _editor.PerformAction(new ChangeTextAction(_editor, _first.Id, false, "NAND", true), true);
            _editor.EndCompoundAction();
            Assert.Equal(new[] { "IN", "Q", "NAND", "inst" }, _first.Texts.Cast<ICFCText>().Select(t => t.Text));
            // The three changes were made inside one compound action, so a single Undo takes all
            // of them back.
            Assert.Equal(1, _editor.UndoCount);
            _editor.Undo();
            Assert.Equal(new[] { "IN", "OUT", "AND", string.Empty }, _first.Texts.Cast<ICFCText>().Select(t => t.Text));
        }

        /// <summary>
        /// A CFC POU of a project opens in the frame in its default editor (the POU editor with the
        /// CFC editor), its commands change the chart by their batch words, and the changes are
        /// stored with the project and read back.
        /// </summary>
        [Fact]
        public void ACFCPOUOpensInTheFrameAndWhatItsCommandsChangeIsSavedWithTheProject()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTests.POUFactory);
            // The created POU's implementation is used below as a CFC chart.
            var pou = (IPOUObject)factory.Create(new[] { Guid.Empty.ToString(), "{4B9E2D17-6C3A-4F58-A1E0-7D2C9B5F8E63}", "", "PROGRAM P\n", "1" });
            var chart = (CFCImplementationObject)pou.Implementation;
            CFCPage page = AddPage(chart);
            long[] boxes = { AddBox(chart, page, "AND", 2).Id, AddBox(chart, page, "OR", 8).Id };
            // The id of the first box's output pin; the set/reset command is later aimed at it.
            long nPin = ((CFCBoxElement)chart.Find(boxes[0])).Outputs[0].Id;
            using (var project = new TestProject())
            {
                IObjectManager om = SystemInstances.ObjectMgr;
                Guid guid = om.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "P", -1);
                var frame = new Frame();
                // The engine's frame is set so that opening an editor view goes through this
                // frame; the finally block clears it again.
                SystemInstances.Engine.Frame = frame;
                try
                {
                    frame.Show();
                    var view = (IPOUEditor)frame.OpenEditorView(om.GetMetaObjectStub(project.Handle, guid), Guid.Empty, null);
                    // The CFC editor sits in the second panel of the split container that is the
                    // view's first child control.
                    var editor = ((SplitContainer)((Control)view).Controls[0]).Panel2.Controls.OfType<CFCEditor>().Single();
                    editor.SelectedPageIds = new[] { page.Id };
                    editor.Adapter.Control.Focus();
                    editor.Adapter.Select(new[] { boxes[1] }, false);
                    // The second box moves up ahead of the first.
                    Run("cfc moveup");
                    // With the pin selected, the set/reset command acts on that output.
                    editor.Adapter.Select(new[] { nPin }, false);
                    Run("cfc setreset set");
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                    frame.Dispose();
                }
                // Reading back after save and reopen shows that the changes were stored with the
                // project.
                project.SaveAndReopen();
                var read = (CFCImplementationObject)((IPOUObject)om.GetObjectToRead(project.Handle, guid).Object).Implementation;
                Assert.Equal(new[] { boxes[1], boxes[0] }, read.Items.OfType<CFCBoxElement>().Select(b => b.Id));
                Assert.Equal(SetResetRef.Set, ((CFCOutputPin)read.Find(nPin)).SetResetRef);
                // Text index 2 is the type text that AddBox set to OR.
                Assert.Equal("OR", ((CFCBoxElement)read.Find(boxes[1])).GetExpression(2));
            }
        }
    }
}
