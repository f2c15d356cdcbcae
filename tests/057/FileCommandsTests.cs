/*
 * Tests the file commands by running them as batch words, such as file new <path>, through the
 * engine's command manager. Command looks a command up and asserts that it exists. Run looks it up
 * and executes it with the remaining words as arguments. Each test starts from an initialized
 * engine and a new temporary folder. Dispose closes every open project, removes the LoadAndSave
 * user options and deletes the folder. Primary is the engine's primary project and is null once
 * the last project has been closed.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.OptionPages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.FileCommands;
using Tests.P078;
using Xunit;

namespace Tests.P057
{
    /// <summary>The file commands run by their batch words through the host's command manager.</summary>
    public class FileCommandsTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "057-" + Guid.NewGuid().ToString("N"));
        readonly CommandManager _commands;

        public FileCommandsTests()
        {
            SystemInstances.Engine.Initialize();
            _commands = (CommandManager)SystemInstances.Engine.CommandManager;
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The loop walks a copy of the list, so it does not depend on whether Close changes
            // the engine's collection.
            foreach (IProject project in SystemInstances.Engine.Projects.Projects.ToList())
                project.Close();
            // Removing this subkey means the next test does not begin with option values this test
            // left under LoadAndSave.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).DeleteSubKey("LoadAndSave");
            Directory.Delete(_folder, true);
        }

        IStandardCommand Command(params string[] words)
        {
            string[] arguments;
            // The returned arguments are ignored here; callers pass only the words that name the
            // command.
            IStandardCommand command = _commands.FindBatchCommand(words, out arguments);
            Assert.NotNull(command);
            return command;
        }

        void Run(params string[] words)
        {
            string[] arguments;
            // Run does not check the lookup, so it is meant only for words that name an existing
            // command.
            _commands.FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        IProject Primary
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject; }
        }

        [Fact]
        public void NewSaveCloseOpenAndSaveAsKeepTheProjectsObjects()
        {
            string stPath = Path.Combine(_folder, "Test.project");
            Run("file", "new", stPath);
            Assert.Equal(stPath, Primary.Path);
            Assert.True(File.Exists(stPath));
            // Value 7 marks the object, so the reopened copy can be told apart from a new object.
            Guid obj = SystemInstances.ObjectMgr.AddObject(Primary.Handle, Guid.Empty, Guid.NewGuid(), new TestObject { Value = 7 }, "POU", -1);
            Run("file", "save");
            Run("file", "close");
            Assert.Null(Primary);

            Run("file", "open", stPath);
            Assert.Equal(7, ((TestObject)SystemInstances.ObjectMgr.GetObjectToRead(Primary.Handle, obj).Object).Value);
            string stCopy = Path.Combine(_folder, "Copy.project");
            // Save as switches the primary project to the copy's path.
            Run("file", "saveas", stCopy);
            Assert.Equal(stCopy, Primary.Path);
            Run("file", "close");
            Run("file", "open", stCopy);
            // Besides the added object, the reopened project holds the workspace object, which is
            // listed first.
            Assert.Equal(new[] { PELTELOR.ElreVia.WorkspaceObject.WorkspaceObject.ObjectGuid, obj }, SystemInstances.ObjectMgr.GetAllObjects(Primary.Handle));

            // The recent projects list has the project opened last first.
            Assert.Equal(new[] { stCopy, stPath }, Enumerable.Range(0, OptionsHelper.PickList.Count).Select(OptionsHelper.PickList.GetPath).Take(2).ToArray());
        }

        [Fact]
        public void SavingKeepsABackupWhenTheOptionSaysSo()
        {
            string stPath = Path.Combine(_folder, "Backup.project");
            Run("file", "new", stPath);
            // Backup.backup takes the project's name with another extension, in the same folder.
            OptionsHelper.CreateBackup = true;
            Run("file", "save");
            string stBackup = Path.Combine(_folder, "Backup.backup");
            Assert.True(File.Exists(stBackup));
            File.Delete(stBackup);
            OptionsHelper.CreateBackup = false;
            Run("file", "save");
            Assert.False(File.Exists(stBackup));
        }

        [Fact]
        public void AProjectOpenedReadOnlyIsNotWrittenButSavedAsElsewhere()
        {
            string stPath = Path.Combine(_folder, "Test.project");
            Run("file", "new", stPath);
            Run("file", "close");
            byte[] before = File.ReadAllBytes(stPath);
            // The extra word true opens the project read-only.
            Run("file", "open", stPath, "true");
            Guid pou = Guid.NewGuid();
            SystemInstances.ObjectMgr.AddObject(Primary.Handle, Guid.Empty, pou, new TestObject(), "POU", -1);
            Run("file", "save");
            // Saving the read-only project leaves the file byte for byte as it was, yet save as
            // still writes the new object.
            Assert.Equal(before, File.ReadAllBytes(stPath));
            string stCopy = Path.Combine(_folder, "Copy.project");
            Run("file", "saveas", stCopy);
            Run("file", "close");
            Run("file", "open", stCopy);
            Assert.Contains(pou, SystemInstances.ObjectMgr.GetAllObjects(Primary.Handle));
        }

        [Fact]
        public void SaveAndInstallWritesTheLibraryAndInstallsItIntoTheSystemRepository()
        {
            Run("file", "new", Path.Combine(_folder, "Lib.library"));
            // The last word is a key=value setting; the next line checks that it was stored as the
            // boolean true, not as text.
            Run("project", "information", "Lib057", "1.0.0.0", "Acme", "VisuDoCodeConversion=True");
            Assert.Equal(true, ((PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject)SystemInstances.ObjectMgr.GetObjectToRead(Primary.Handle, PELTELOR.ElreVia.ProjectInfoObject.ProjectInfoObject.ObjectGuid).Object).GetValue("VisuDoCodeConversion"));
            var manager = PELTELOR.ElreVia.LibManObject.APEnvironment.ManagedLibraryMgr;
            // The system repository folder must exist before the library can be installed into it.
            Directory.CreateDirectory(manager.GetRepository(0).RootFolder);
            Run("file", "saveandinstall");
            PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository found;
            PELTELOR.ElreVia.LibManObject.IManagedLibrary library = manager.FindLibrary("Lib057, 1.0.0.0 (Acme)", out found);
            // Uninstalling before the assertion removes the library from the repository whether
            // the check passes or fails.
            manager.UninstallLibrary(found, library);
            Assert.Same(manager.GetRepository(0), found);
        }

        [Fact]
        public void ANewProjectFromATemplateStartsWithTheTemplatesObjects()
        {
            string stTemplate = Path.Combine(_folder, "Template.project");
            Run("file", "new", stTemplate);
            Guid obj = SystemInstances.ObjectMgr.AddObject(Primary.Handle, Guid.Empty, Guid.NewGuid(), new TestObject { Value = 3 }, "POU", -1);
            Run("file", "save");
            string stPath = Path.Combine(_folder, "New.project");
            // The word after the new path names the template; the new project keeps the template
            // object's GUID and value.
            Run("file", "new", stPath, stTemplate);
            Assert.Equal(stPath, Primary.Path);
            Assert.Equal(3, ((TestObject)SystemInstances.ObjectMgr.GetObjectToRead(Primary.Handle, obj).Object).Value);
        }

        [Fact]
        public void TheHostRunsWithTheInstallationsProfile()
        {
            Assert.NotNull(PELTELOR.ElreVia.FileCommands.APEnvironment.Profile);
            Run("file", "new", Path.Combine(_folder, "Lib.library"));
            // A library without its project information is refused (the message says so): nothing is written.
            Run("file", "saveascompiledlibrary", Path.Combine(_folder, "Lib.compiled-library"));
            Assert.False(File.Exists(Path.Combine(_folder, "Lib.compiled-library")));
        }

        [Fact]
        public void CommandsRefuseWrongArgumentsAndMissingProjects()
        {
            // Every type in the commands assembly that carries a TypeGuidAttribute must be created
            // by the component manager, from its GUID, as exactly that type.
            foreach (Type type in typeof(FileNewCommand).Assembly.GetTypes().Where(t => t.IsDefined(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)))
                Assert.IsType(type, PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromType(type).Guid));
            Assert.IsType<FileNewCommand>(Command("file", "new"));
            // new needs at least one argument, save and exit take none, and saveas takes at most
            // three.
            Assert.Throws<BatchTooFewArgumentsException>(() => Command("file", "new").ExecuteBatch(new string[0]));
            Assert.Throws<BatchTooManyArgumentsException>(() => Command("file", "save").ExecuteBatch(new[] { "x" }));
            Assert.Throws<BatchTooManyArgumentsException>(() => Command("file", "exit").ExecuteBatch(new[] { "x" }));
            Assert.Throws<BatchTooManyArgumentsException>(() => Command("file", "saveas").ExecuteBatch(new[] { "a", "b", "c", "d" }));
            // With no project open, save is disabled.
            Assert.False(Command("file", "save").Enabled);

            // A project file that is not there is reported to the caller and opens nothing.
            Assert.Throws<FileNotFoundException>(() => Run("file", "open", Path.Combine(_folder, "Missing.project")));
            Assert.Null(Primary);
        }
    }
}
