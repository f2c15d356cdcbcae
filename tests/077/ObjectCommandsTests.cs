/*
 * Tests the project commands found by their batch words, each on a fresh project in its own
 * temporary folder. That project holds an object named Plc Logic at the root and an object named
 * App below it. The constructor initializes the engine, creates the project and adds both objects
 * through Add. Dispose closes whichever project is current and deletes the folder, so tests that
 * close the project and create another keep the new one in _project. The frame test runs commands
 * as a user would: a WinForms timer answers each dialog that opens while the command's call is
 * still running.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using Xunit;

namespace Tests.P077
{
    /// <summary>The object commands on a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class ObjectCommandsTests : IDisposable
    {
        /// <summary>
        /// A new Guid makes the folder unique to this test instance, so no two tests share project
        /// files; Dispose deletes it with everything in it.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "077-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _plcLogic;
        readonly Guid _app;
        /// <summary>
        /// Not readonly, because tests replace it with a second project; Dispose closes only the
        /// one held here at the end.
        /// </summary>
        IProject _project;

        public ObjectCommandsTests()
        {
            // The engine is initialized before any project is created; xUnit runs the tests of one
            // collection one after another, so they share the engine without overlapping.
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // Plc Logic is added first at the root (Guid.Empty as parent), because App is added
            // below it and needs its Guid.
            _plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            _app = Add(_plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Creates a component by the given Guid; if it is an IObjectFactory the object is the
        /// result of Create, otherwise the instance itself is cast to IObject and the cast throws
        /// if it is not one. The object is added under a new Guid with position -1, and that Guid
        /// is returned.
        /// </summary>
        Guid Add(Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            IObject obj = created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        ISVNode Node(Guid objectGuid)
        {
            // Looks the object up in the project structure; a null result passes the cast, but a
            // node that is no ISVNode makes it throw.
            return (ISVNode)_om.GetProjectStructure(_project.Handle).FindNode(objectGuid, true);
        }

        static IStandardCommand Command(params string[] words)
        {
            string[] arguments;
            // Resolves the words through the concrete CommandManager; the arguments given back by
            // the lookup are ignored, so callers pass arguments to ExecuteBatch themselves.
            return ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments);
        }

        [Fact]
        public void SetActiveApplicationActivatesTheSelectedApplicationOnly()
        {
            // The command is enabled only for a selected application that is not yet active: with
            // Plc Logic selected it stays disabled, App enables it, and once App is active it is
            // disabled again.
            IStandardCommand command = Command("project", "setactiveappl");
            Assert.Equal(ObjectCommandCategory.Guid, command.Category);
            ((Project)_project).SelectedSVNodes = new[] { Node(_plcLogic) };
            Assert.False(command.Enabled);

            ((Project)_project).SelectedSVNodes = new[] { Node(_app) };
            Assert.True(command.Enabled);
            command.ExecuteBatch(new string[0]);
            Assert.Equal(_app, _project.ActiveApplication);
            Assert.False(command.Enabled);
            // Any argument at all makes the batch call throw BatchTooManyArgumentsException.
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }

        [Fact]
        public void AnExportedApplicationIsImportedIntoAnotherProject()
        {
            // Both commands must be registered under these words, although the test then calls
            // their static entry points directly.
            Assert.NotNull(Command("project", "export"));
            Assert.NotNull(Command("project", "import2"));
            string file = Path.Combine(_folder, "App.export");
            // Exports App's node straight into one file without a dialog; ErrorHandling.Throw is
            // passed so a failure comes back as an exception.
            ExportCommand.PerformExport(new[] { Node(_app) }, false, file, null, null, new ArchiveReporter(), ErrorHandling.Throw);
            // The file is XML holding a StructuredView element with a Guid attribute, the same
            // shape the bad-file test writes by hand.
            Assert.Contains("<StructuredView Guid=", File.ReadAllText(file));

            string path = _project.Path;
            _project.Close();
            // The second project replaces _project so that Dispose closes it; both projects live
            // in the same folder under different names.
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Other.project", new Guid[0]);
            Guid plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            // The file is read against the new project; the exported App comes back as exactly one
            // entry whose object is an ApplicationObject.
            IPSObjectStreamEntry[] entries = ImportCommand2.ReadEntries(_project.Handle, new[] { file });
            Assert.Equal(new[] { "ApplicationObject" }, entries.Select(e => e.Object.GetType().Name));

            // The entries are imported below the new project's Plc Logic node; afterwards Single
            // requires exactly one child, which must be named App and hold an ApplicationObject.
            Assert.Equal(NativeXmlImportResult.Successful, ImportCommand2.DoImport(_project.Handle, _om.GetProjectStructure(_project.Handle).FindNode(plcLogic, true), entries, null, ErrorHandling.Throw));
            Guid imported = _om.GetMetaObjectStub(_project.Handle, plcLogic).SubObjectGuids.Single();
            Assert.Equal("App", _om.GetMetaObjectStub(_project.Handle, imported).Name);
            Assert.IsType<ApplicationObject>(_om.GetObjectToRead(_project.Handle, imported).Object);
        }

        /// <summary>Runs the command as the frame does, answering its dialogs: the file dialogs with the file, the others with answer.</summary>
        static void RunAnswering(string[] words, string[] arguments, string stFile, Action<Form> answer)
        {
            // The timer ticks on the UI thread while the command's dialogs run their message loop,
            // which is how the test reaches dialogs opened inside the call to ExecuteBatch; each
            // tick looks at the open forms every 50 ms.
            var timer = new Timer { Interval = 50 };
            // HashSet.Add returns false for a form already seen, so each form is answered once
            // even if it stays open across several ticks.
            var answered = new System.Collections.Generic.HashSet<Form>();
            timer.Tick += delegate
            {
                // ToList takes a snapshot first, because clicking a button can close forms and
                // change Application.OpenForms during the loop; the main Frame and hidden forms
                // are skipped.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is Frame) && answered.Add(f)).ToList())
                {
                    // Forms whose type is named DialogForm are treated as file dialogs; every
                    // other form goes to the caller's answer.
                    if (form.GetType().Name != "DialogForm")
                    {
                        answer(form);
                        continue;
                    }
                    Control[] controls = All(form).ToArray();
                    // The file name goes into the first ComboBox of exactly that type, not a
                    // subclass, that accepts typed text; then Save or Open is clicked. First
                    // throws if either control is missing.
                    controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = stFile;
                    controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                }
            };
            timer.Start();
            try
            {
                // Exceptions from the command propagate, and the finally block only disposes the
                // timer, so a failing command does not leave it ticking into later tests.
                Command(words).ExecuteBatch(arguments);
            }
            finally
            {
                timer.Dispose();
            }
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            // Flattens the control tree depth-first, each control before its descendants; the
            // control passed in is not included.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        static void Click(Form form, string stButton)
        {
            // Single needs exactly one button with that text anywhere in the form, else it throws.
            All(form).OfType<Button>().Single(b => b.Text == stButton).PerformClick();
        }

        [Fact]
        public void TwoObjectsExportedInTheFrameAreImportedIntoAnotherProject()
        {
            // A program in CFC, as the POU wizard adds it: its chart holds its canvas size.
            var pou = ((IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}")))
                .Create(new[] { Guid.Empty.ToString(), "{4B9E2D17-6C3A-4F58-A1E0-7D2C9B5F8E63}", "", "PROGRAM PLC_PRG\n", "0" });
            // PLC_PRG is added at the root next to Plc Logic, so the project has two top-level
            // objects to export.
            _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), pou, "PLC_PRG", -1);
            string file = Path.Combine(_folder, "Two.export");
            // A real Frame is shown and set as the engine's frame so that the commands open their
            // dialogs; the finally block clears the engine's frame before disposing it.
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                frame.Show();
                // The export dialog: both objects at the top checked, into one file.
                RunAnswering(new[] { "project", "export" }, new[] { "false" }, file, dialog =>
                {
                    // Checks every root node of the dialog's only TreeView, which are the two
                    // top-level objects, then confirms with OK.
                    foreach (TreeNode node in All(dialog).OfType<TreeView>().Single().Nodes)
                        node.Checked = true;
                    Click(dialog, "OK");
                });
                _project.Close();
                _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Other.project", new Guid[0]);

                // The import dialog (modeless) lists what the file holds, all checked; it goes to the top.
                string[] listed = null;
                // The import dialog's tree, found by the control name _entries, is read before OK;
                // its root texts must be Plc Logic then PLC_PRG, in that order.
                RunAnswering(new[] { "project", "import2" }, new string[0], file, dialog =>
                {
                    listed = ((TreeView)dialog.Controls.Find("_entries", true).Single()).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    Click(dialog, "OK");
                });
                Assert.Equal(new[] { "Plc Logic", "PLC_PRG" }, listed);
                // Top-level objects are those whose parent is Guid.Empty. The names are sorted
                // ordinally, so PLC_PRG comes before Plc Logic ('L' is below 'l') whatever order
                // the manager returns them in.
                IMetaObjectStub[] top = _om.GetAllObjects(_project.Handle).Select(g => _om.GetMetaObjectStub(_project.Handle, g)).Where(m => m.ParentObjectGuid == Guid.Empty).ToArray();
                Assert.Equal(new[] { "PLC_PRG", "Plc Logic" }, top.Select(m => m.Name).OrderBy(n => n, StringComparer.Ordinal));
                // App came along as the only child of Plc Logic.
                Assert.Equal(new[] { "App" }, top.Single(m => m.Name == "Plc Logic").SubObjectGuids.Select(g => _om.GetMetaObjectStub(_project.Handle, g).Name));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void ReadingAFileThatIsNoExportGivesNoEntries()
        {
            string file = Path.Combine(_folder, "Bad.export");
            // The file has the StructuredView element but plain text in place of an archive;
            // ReadEntries returns null for it rather than throwing.
            File.WriteAllText(file, "<ExportFile><StructuredView Guid=\"{" + Guid.NewGuid() + "}\">no archive</StructuredView></ExportFile>");
            Assert.Null(ImportCommand2.ReadEntries(_project.Handle, new[] { file }));
        }
    }
}
