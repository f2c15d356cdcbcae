/*
 * Exercises the library manager editor in several ways: creating its classes by type guid, running
 * its batch commands with and without a frame, and editing through the control directly. Tests
 * that need a frame create one, install it as the engine's frame and show it. Commands run by
 * their batch words through the engine's command manager, the same path a batch script takes.
 * Edits are checked by saving, closing and reopening the project. Dispose clears the engine's
 * frame before disposing it and closes the project before the base class removes the repository
 * and the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using Tests.P072;
using Xunit;

namespace Tests.P071
{
    /// <summary>The library manager's editor in the frame and its commands, run by their batch words.</summary>
    public class LibManEditorTests : RepositoryTests
    {
        readonly CommandManager _commands;
        Frame _frame;
        IProject _project;

        public LibManEditorTests()
        {
            // The cast to the concrete manager gives access to FindBatchCommand.
            _commands = (CommandManager)SystemInstances.Engine.CommandManager;
        }

        public override void Dispose()
        {
            // The engine's reference is cleared first, so the engine never holds a frame that has
            // been disposed.
            if (_frame != null)
            {
                SystemInstances.Engine.Frame = null;
                _frame.Dispose();
            }
            if (_project != null)
                _project.Close();
            base.Dispose();
        }

        /// <summary>
        /// FindBatchCommand picks the command from the words and hands back the remaining words as
        /// arguments, which ExecuteBatch then receives.
        /// </summary>
        void Run(params string[] words)
        {
            string[] arguments;
            _commands.FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void TheHostCreatesEveryClassOfTheLibraryManagerByItsTypeGuid()
        {
            var assembly = typeof(LibManEditorFactory).Assembly;
            // Every type in the editor's assembly that carries a type guid attribute must be
            // creatable by that guid and come back as exactly that type.
            foreach (Type type in assembly.GetTypes().Where(t => PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromType(t) != null))
                Assert.IsType(type, PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromType(type).Guid));
            Assert.NotNull(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<IReloadedSourceLibraries>());
        }

        [Fact]
        public void WithoutAFrameTheEditorsCommandsRefuseToRun()
        {
            // With no frame set, each of these commands, including the installation command, must
            // throw BatchInteractiveException instead of running.
            foreach (string[] words in new[] { new[] { "libman", "add" }, new[] { "libman", "placeholders" }, new[] { "libman", "export" }, new[] { "installation", "libraryrepository" } })
                Assert.Throws<BatchInteractiveException>(() => Run(words));
        }

        [Fact]
        public void TheEditorOpensInTheFrameAndItsAddCommandAddsALibrary()
        {
            // The library is installed in the test repository before any command names it.
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new LibManObject(), "Library Manager", -1);
            _frame = new Frame();
            SystemInstances.Engine.Frame = _frame;
            _frame.Show();

            // Opening the object's stub must give the library manager control, so it is the editor
            // in front when the command runs.
            Assert.IsType<LibManControl>(_frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, guid), Guid.Empty, null));
            // After the command words come the info kind, the library name and the namespace, as
            // the assertions on item 0 below show.
            Run("libman", "add", "AddLibraryInfo", "Util, 1.0.0.0 (Acme)", "Utilities");

            var libMan = (ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
            Assert.Equal("Util, 1.0.0.0 (Acme)", libMan[0].Name);
            Assert.Equal("Utilities", libMan[0].Namespace);
        }

        [Fact]
        public void ThePlaceholderThatTheAddCommandAddsIsKeptThroughSaveAndOpen()
        {
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new LibManObject(), "Library Manager", -1);
            _frame = new Frame();
            SystemInstances.Engine.Frame = _frame;
            _frame.Show();
            _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, guid), Guid.Empty, null);
            // Only the placeholder name of the first item is checked after the save, close and
            // reopen cycle.
            Run("libman", "add", "AddPlaceholderInfo", "Ph", "Util, 1.0.0.0 (Acme)", "", "Ph");
            _project.Save();
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(Path.Combine(Folder, "Test.project"));
            var libMan = (ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
            Assert.Equal("Ph", ((IPlaceholderLibManItem)libMan[0]).PlaceholderName);
        }

        [Fact]
        public void WithNoLibraryManagerInFrontTheEditorsCommandsDoNothing()
        {
            // A frame is shown but no editor is open. Each command, including add with full
            // arguments, must return without throwing.
            _frame = new Frame();
            SystemInstances.Engine.Frame = _frame;
            _frame.Show();

            foreach (string[] words in new[] { new[] { "libman", "reload" }, new[] { "libman", "placeholders" }, new[] { "libman", "properties" }, new[] { "libman", "export" }, new[] { "libman", "add", "AddLibraryInfo", "Util, 1.0.0.0 (Acme)", "Utilities" } })
                Run(words);
        }

        [Fact]
        public void TheLibrariesPastedIntoTheEditorAreKeptThroughSaveAndOpen()
        {
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new LibManObject(), "Library Manager", -1);
            // The editor is made through its factory and bound with SetObject, with no frame
            // involved.
            var factory = (IModelessEditorViewFactory)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(LibManEditorFactory.TypeGuid);
            using (var editor = (LibManControl)factory.Create())
            {
                editor.SetObject(_project.Handle, guid);
                // The clipboard data is the byte array LibManItemsToByteArray makes from one
                // managed item, stored under the format string given. The standard command below
                // is expected to take it into the object, which the check after reopening
                // confirms.
                System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject("{2BC0D0C9-9E9A-478d-8E0C-D8BD5002E134}",
                    PELTELOR.ElreVia.LibManEditor.Common.LibManItemsToByteArray(new[] { new LibManObject().CreateManagedLibManItem("Util, 1.0.0.0 (Acme)", -1) })));

                editor.ExecuteStandardCommand(new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}"));
            }
            _project.Save();
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(Path.Combine(Folder, "Test.project"));
            Assert.Equal(new[] { "Util, 1.0.0.0 (Acme)" }, ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object).GetAllLibraries(false).Select(l => l.Name));
        }

        [Fact]
        public void TheEditorTakesBackTheLibraryItAdded()
        {
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new LibManObject(), "Library Manager", -1);
            var factory = (IModelessEditorViewFactory)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(LibManEditorFactory.TypeGuid);
            using (var editor = (LibManControl)factory.Create())
            {
                editor.SetObject(_project.Handle, guid);
                // One id comes back per library added, and Find with that id reaches the item and
                // its namespace.
                long[] ids = editor.AddManagedLibraries(new[] { "Util, 1.0.0.0 (Acme)" }, new[] { "Utilities" }, false);
                Assert.Equal("Utilities", ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object).Find(ids.Single()).Namespace);

                // After this standard command the object must hold no libraries, so the added
                // library has been taken back.
                editor.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                Assert.Empty(((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object).GetAllLibraries(false));
            }
        }
    }
}
