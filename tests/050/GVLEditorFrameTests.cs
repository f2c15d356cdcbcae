/*
 * Drives the GVL editor inside a shown frame. The project is built from a logic node, an
 * application under it and a variable list under that. The constructor initializes the engine,
 * creates the project in a temporary folder and installs the frame; Dispose undoes this in reverse
 * order. Tests open the list in the frame, focus the editor and pump messages so that
 * focus-dependent state and commands see it. They then run batch commands, compile, or save and
 * reopen, and read the list's stored declaration text.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;
using Tests.P089;
using Xunit;

namespace Tests.P050
{
    /// <summary>The GVL editor in the frame, on a list of a project.</summary>
    [Collection("Projects of the engine")]
    public class GVLEditorFrameTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "050-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Not readonly because one test closes and reopens the project, so Dispose closes the
        /// reopened one.
        /// </summary>
        IProject _project;
        /// <summary>
        /// Created with the test instance and disposed in Dispose.
        /// </summary>
        readonly Frame _frame = new Frame();

        public GVLEditorFrameTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
        }

        public void Dispose()
        {
            // The frame is detached from the engine before it is disposed.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Creates the object from a component type GUID string and adds it under parent.
        /// </summary>
        Guid Add(Guid parent, string stName, string stTypeGuid)
        {
            var obj = (IObject)ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid));
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        [Fact]
        public void TheListCommandsOnTheFocusedEditorAndTheUsersEditAreKeptThroughSaveAndReopen()
        {
            // Each object is added under the previous one: logic node, then application, then
            // list.
            Guid plc = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            Guid app = Add(plc, "App", "{639B491F-5557-464c-AF91-1471BAC9F549}");
            Guid list = Add(app, "PersistentVars", "{261bd6e6-249c-4232-bb6f-84c2fbeef430}");
            _frame.Show();
            var editor = (GVLEditor)_frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, list), Guid.Empty, null);
            _frame.Activate();
            editor.Focus();
            // Pumps pending window messages so the focus change is processed before commands run.
            Application.DoEvents();
            // Types the declaration into the single text editor control, as a user's edit.
            editor.Controls.OfType<PELTELOR.ElreVia.TabularDeclarationEditor.DeclarationTextEditor>().Single().Text = "VAR_GLOBAL PERSISTENT\n\tnCount : INT;\nEND_VAR\n";
            // Restore values reports that it failed (no controller is logged in); both take the list to modify.
            Run("Restore", "values");
            Run("Clear");

            // The path is kept because the project reference is replaced below.
            string stPath = _project.Path;
            Assert.True(_project.Save());
            // The view is closed before its project is closed.
            _frame.CloseView(editor);
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(stPath);
            var read = (PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)((PELTELOR.ElreVia.GVLObject.IGVLObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, list).Object).Interface;
            // Exactly the typed text must come back, so neither Restore values nor Clear removed
            // the edit.
            Assert.Equal("VAR_GLOBAL PERSISTENT\n\tnCount : INT;\nEND_VAR\n", read.TextDocument.Text);
        }

        /// <summary>
        /// Looks up a command by its batch words and runs it with the remaining arguments.
        /// </summary>
        static void Run(params string[] words)
        {
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void TheFrameOpensAListInTheGVLEditorAndItsCommandsFollowTheFocus()
        {
            Guid plc = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            Guid app = Add(plc, "App", "{639B491F-5557-464c-AF91-1471BAC9F549}");
            Guid gvl = Add(app, "GVL", "{ffbfa93a-b94d-45fc-a329-229860183b1d}");
            _frame.Show();
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, gvl), Guid.Empty, null);
            var editor = Assert.IsType<GVLEditor>(view);
            Assert.Equal("GVL", editor.Caption);
            Assert.Equal(gvl, editor.GetObjectToRead().ObjectGuid);
            _frame.Activate();
            editor.Focus();
            Application.DoEvents();
            // The focused editor is tracked through Common once focus messages are processed.
            Assert.Same(editor, Common.FocusedGVLEditor);
            // This plain list is not reported as a persistent object being edited.
            Assert.False(Common.IsPersistentObjectEdited);
            string[] arguments;
            var command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "var_config", "addallinstpaths" }, out arguments);
            // The command is enabled while this editor has focus.
            Assert.True(command.Enabled);
        }

        [Fact]
        public void AddAllInstancePathsDeclaresThePersistentVariablesOfTheInstancesOnceCompiled()
        {
            Guid plc = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            Guid app = Add(plc, "App", "{639B491F-5557-464c-AF91-1471BAC9F549}");
            // Motor has one persistent and one plain variable. PLC_PRG holds two Motor instances
            // and its own persistent nCycles.
            foreach (var pou in new[] { Tuple.Create("Motor", "FUNCTION_BLOCK Motor\nVAR PERSISTENT\n\tnRuns : DINT;\nEND_VAR\nVAR\n\tbOn : BOOL;\nEND_VAR\n"),
                Tuple.Create("PLC_PRG", "PROGRAM PLC_PRG\nVAR\n\tMotor_0, Motor_1 : Motor;\nEND_VAR\nVAR PERSISTENT\n\tnCycles : INT;\nEND_VAR\n") })
                SystemInstances.ObjectMgr.AddObject(_project.Handle, app, Guid.NewGuid(), POUObjectTests.CreatePOU(pou.Item2, PELTELOR.ElreVia.POUObject.POULevel.Program), pou.Item1, -1);
            Guid list = Add(app, "PersistentVars", "{261bd6e6-249c-4232-bb6f-84c2fbeef430}");
            // The application is made active before the command runs; the compile below also
            // targets it.
            _project.ActiveApplication = app;
            _frame.Show();
            var editor = (GVLEditor)_frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, list), Guid.Empty, null);
            _frame.Activate();
            editor.Focus();
            Application.DoEvents();
            // The console is redirected to capture the command's output, and the original writer
            // is restored in finally.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            string[] arguments;
            var command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "var_persistent", "addallinstpaths" }, out arguments);
            try
            {
                Console.SetOut(output);
                // Not compiled yet: the command asks for a compile and declares nothing.
                command.ExecuteBatch(arguments);
                Assert.Contains("Query project needs to be compiled", output.ToString());
                // After a successful compile, the same command is run again, this time expected to
                // declare the variables.
                Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));
                command.ExecuteBatch(arguments);
            }
            finally
            {
                Console.SetOut(console);
                // The compile context for the application is removed so later tests start
                // uncompiled.
                PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext.Remove(app);
            }
            string stDeclaration = ((ITextVarDeclObject)((PELTELOR.ElreVia.GVLObject.IGVLObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, list).Object).Interface).TextDocument.Text;
            // Three paths are expected: nRuns for each of the two Motor instances, plus the
            // program's own nCycles.
            foreach (string stPath in new[] { "PLC_PRG.Motor_0.nRuns", "PLC_PRG.Motor_1.nRuns", "PLC_PRG.nCycles" })
                Assert.Contains(stPath, stDeclaration);
            // The non-persistent variable bOn must not be declared.
            Assert.DoesNotContain("bOn", stDeclaration);
        }
    }
}
