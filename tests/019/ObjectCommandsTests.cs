/*
 * Drives the object and edit commands of a project through their batch form, just as a user would
 * run them in the frame. Each test gets its own project in a fresh temporary folder, with a shown
 * frame set as the engine's frame. Every step goes through Run, which looks a command up by its
 * words and executes it with the remaining arguments. Results are read back from the navigator
 * view that "view" makes active, or from the editor view in front. The Collection attribute makes
 * xUnit run these tests one after another with the other engine tests, because they all share the
 * SystemInstances engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.POUEditor;
using Tests.P028;
using Common = PELTELOR.ElreVia.DefaultNavigators.Common;
using Xunit;

namespace Tests.P019
{
    /// <summary>The object and edit commands a user runs on the navigators of a project in the frame.</summary>
    [Collection("Projects of the engine")]
    public class ObjectCommandsTests : IDisposable
    {
        const string POU_FACTORY = "{39C4ED2B-903C-464c-9041-7DF4ECEE9609}";
        /// <summary>
        /// A new GUID per instance gives every test its own folder, so projects of earlier or
        /// parallel runs never collide.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "019o-" + Guid.NewGuid().ToString("N"));
        readonly Frame _frame = new Frame();
        readonly IProject _project;

        public ObjectCommandsTests()
        {
            SystemInstances.Engine.Initialize();
            SystemInstances.Engine.Frame = _frame;
            _frame.Show();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // The engine is detached from the frame before the frame is disposed, and the project
            // is closed before its folder is deleted, because the folder holds the project's
            // files.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// FindBatchCommand splits the words into the command's own words and its arguments. Unlike
        /// the Run of the communication tests, this one doesn't check Enabled first, so a refused
        /// command shows up as the exception ExecuteBatch throws.
        /// </summary>
        static void Run(params string[] words)
        {
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        /// <summary>A structured text program of 089's factory, by its batch arguments.</summary>
        static void AddProgram(string stName)
        {
            // The second word after the factory names the parent, as "Ctrl" does for "Module" in
            // the device test; an empty parent places the program at the top of the tree.
            Run("object", "add", POU_FACTORY, "", stName, Guid.Empty.ToString(), "{cc393387-a21c-4f68-a3e3-84c36951965d}", "", "PROGRAM " + stName + "\nVAR\nEND_VAR\n", "1");
        }

        INavigatorControl Open(string stView)
        {
            Run("view", stView);
            // The cast throws if the view the command opened isn't a navigator.
            return (INavigatorControl)_frame.ActiveView;
        }

        static string[] Names(INavigatorControl navigator)
        {
            // Sorting makes the comparisons independent of the order the navigator lists its nodes
            // in.
            return navigator.AllSVNodes.Select(n => n.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void AnAddedProgramOpensInItsEditorOnTheDefaultActionOfThePousView()
        {
            AddProgram("PLC_PRG");
            INavigatorControl navigator = Open("pous");
            ISVNode node = navigator.AllSVNodes.Single();
            Assert.Equal("PLC_PRG", node.Name);
            navigator.SelectedSVNodes = new[] { node };

            Common.OnPerformAction(navigator, EventArgs.Empty);
            Assert.Equal(node.ObjectGuid, _frame.EditorViewInFront.Editor.ObjectGuid);
            // The shorter argument list, asking for an object below the program, is refused with
            // BatchExecutionException. An unknown object name given to "edit" is refused with the
            // other exception type.
            Assert.Throws<BatchExecutionException>(() => Run("object", "add", POU_FACTORY, "PLC_PRG", "Inner"));
            Assert.Throws<BatchWrongArgumentTypeException>(() => Run("object", "edit", "Missing"));
        }

        [Fact]
        public void ADeviceOfTheRepositoryIsAddedBelowAnotherAndOpensInTheDeviceEditor()
        {
            string[] files = new[] { "Ctrl019", "Module019" }.Select(stId => Repository.Describe(_folder, stId + ".devdesc.xml", stId, "1.0.0.0", stId)).ToArray();
            // The controller allows direct communication: its editor shows the communication pages.
            System.IO.File.WriteAllText(files[0], System.IO.File.ReadAllText(files[0]).Replace("<Connector", "<Attributes><Attribute name='allows-direct-communication'>true</Attribute></Attributes><Connector"));
            var devices = files.Select(stPath => Repository.Instance.ImportDevice(stPath, null)).ToList();
            try
            {
                INavigatorControl navigator = Open("devices");
                Run("object", "add", "Device", "", "Ctrl", "4096", "Ctrl019", "1.0.0.0");
                Run("object", "add", "Device", "Ctrl", "Module", "4096", "Module019", "1.0.0.0");

                // Besides the two added devices, the navigator also lists a "Plc Logic" node.
                Assert.Equal(new[] { "Ctrl", "Module", "Plc Logic" }, Names(navigator));
                Run("object", "edit", "Ctrl/Module");
                Assert.Equal("Module", SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _frame.EditorViewInFront.Editor.ObjectGuid).Name);
                Run("object", "edit", "Ctrl");
                Assert.NotNull(((PELTELOR.ElreVia.DeviceEditor.DeviceEditorView)_frame.EditorViewInFront).CommunicationEditor);
            }
            finally
            {
                // The repository outlives the project folder, so the imported devices are removed
                // from it even when an assertion fails.
                devices.ForEach(device => Repository.Instance.RemoveDevice(device, null));
            }
        }

        [Fact]
        public void TheEditCommandsCopyPasteDeleteAndUndoTheObjectsSelectedInTheNavigator()
        {
            AddProgram("PLC_PRG");
            INavigatorControl navigator = Open("pous");
            Run("edit", "copy", "PLC_PRG");
            Run("edit", "paste", "");
            // The pasted copy is a second node beside the original, so the count goes from 1 to 2.
            Assert.Equal(2, navigator.AllSVNodes.Length);

            Run("edit", "delete", "PLC_PRG");
            Assert.DoesNotContain("PLC_PRG", Names(navigator));
            Run("edit", "undo");
            Assert.Equal(2, navigator.AllSVNodes.Length);
            Assert.Contains("PLC_PRG", Names(navigator));
        }

        [Fact]
        public void CutAndPasteMoveAnObjectAndRedoRepeatsTheUndonePaste()
        {
            AddProgram("PLC_PRG");
            AddProgram("FB_A");
            INavigatorControl navigator = Open("pous");
            Run("edit", "cut", "PLC_PRG");
            Assert.Equal(new[] { "FB_A" }, Names(navigator));
            Run("edit", "paste", "");
            // Undo takes back only the paste, not the cut, so PLC_PRG stays gone until redo runs
            // the paste again.
            Run("edit", "undo");
            Assert.Equal(new[] { "FB_A" }, Names(navigator));
            Run("edit", "redo");
            Assert.Equal(new[] { "FB_A", "PLC_PRG" }, Names(navigator));
        }

        [Fact]
        public void TheEditCommandsGoToTheTextEditorInFront()
        {
            AddProgram("PLC_PRG");
            Run("object", "edit", "PLC_PRG");
            var editor = (IECTextEditor)((IPOUEditor)_frame.EditorViewInFront).ImplementationEditorView;
            Assert.Equal(DockStyle.Fill, editor.SynEdControl.Dock);
            // The system clipboard is shared state, so the test fills it itself before pasting.
            // With no argument, "edit paste" acts on the text editor in front rather than on a
            // navigator.
            Clipboard.SetText("x := 1;");
            Run("edit", "paste");
            Run("edit", "selectall");
            Run("edit", "cut");
            // Select all followed by cut empties the document and puts its whole text back on the
            // clipboard.
            Assert.Equal(string.Empty, editor.GetTextDocument(true).Text);
            Assert.Equal("x := 1;", Clipboard.GetText());

            Run("edit", "undo");
            Assert.Equal("x := 1;", editor.GetTextDocument(true).Text);
        }
    }
}
