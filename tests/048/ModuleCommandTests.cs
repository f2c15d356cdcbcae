/*
 * Runs composer batch commands and opens declaration editors against a test project. Each test
 * installs a new Frame on the engine before working, then clears and disposes it in finally so
 * that later tests never see a disposed frame. Run finds a command from its batch words and
 * executes it with the remaining arguments. Add places an object under a parent. Module
 * declarations are written as text with a MetaData section. Extension modules use plain MetaData,
 * while the standard declaration uses std.MetaData.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using Tests.P089;
using Xunit;

namespace Tests.P048
{
    [Collection("Projects of the engine")]
    public class ModuleCommandTests
    {
        /// <summary>
        /// Any exception from lookup or execution propagates and fails the test.
        /// </summary>
        static void Run(params string[] words)
        {
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments);
            command.ExecuteBatch(arguments);
        }

        /// <summary>
        /// Guid.Empty as the parent puts the object at the project root.
        /// </summary>
        static Guid Add(TestProject project, Guid parent, IObject obj, string stName)
        {
            return SystemInstances.ObjectMgr.AddObject(project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        [Fact]
        public void ReadModulesReadsTheExtensionModulesAndRefusesUnsignedDeclarations()
        {
            SystemInstances.Engine.Initialize();
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                using (var project = new TestProject())
                {
                    // Two extension declarations whose MetaData section gives the category
                    // 'Extension'.
                    foreach (string name in new[] { "Conveyor", "Feeder" })
                    {
                        IExtensionModuleDeclObject ext = new ExtMDeclObject();
                        ext.DeclText.Text = "MODULE " + name + "\nSEC MetaData\n    Category   := 'Extension' ;\nEND_SEC\n";
                        Add(project, Guid.Empty, ext, name);
                    }
                    // A standard declaration that the test expects to be reported as an error
                    // rather than read.
                    var std = new MDeclObject();
                    std.DeclText.Text = "MODULE Press\nSEC std.MetaData\n    Category   := 'Misc' ;\nEND_SEC\n";
                    Guid stdGuid = Add(project, Guid.Empty, std, "Press");
                    project.SaveAndReopen();

                    Run("Composer", "ReadModules");
                    // The names are sorted so the comparison does not depend on the repository's
                    // order. Only the two extension modules are expected.
                    Assert.Equal(new[] { "Conveyor", "Feeder" }, ModuleRepository.Singleton.AllModulePathes.OrderBy(n => n).ToArray());
                    // The refused declaration is matched by its object GUID among the module tree
                    // errors.
                    Assert.Contains(SystemInstances.MessageStorage.GetMessages(MessageCatModuleTree.Inst, Severity.Error), m => m.ObjectGuid == stdGuid);
                }
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
                // The repository is a singleton, so it is cleared to keep these modules out of
                // later tests.
                ModuleRepository.Singleton.Clear();
            }
        }
    
        [Fact]
        public void AFailedGenerationLeavesTheProjectAsItWasAndSoDoesUpdateAllWithoutInstances()
        {
            SystemInstances.Engine.Initialize();
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                using (var project = new TestProject())
                {
                    // A first run on the empty project. The second run then shows that a repeated
                    // failure also leaves nothing behind.
                    Run("Composer", "Generate");
                    // The standard generator fails without the module base library: the
                    // generation's transaction is undone, and the project is left as it was.
                    Run("Composer", "Generate");
                    Assert.Contains(SystemInstances.MessageStorage.GetMessages(MessageCatModuleTree.Inst, Severity.Error), m => m.Text == Strings.Err_Check_ACModuleBaseNotFoundInPool);
                    // No object from the undone generation remains.
                    Assert.Empty(SystemInstances.ObjectMgr.GetAllObjects(project.Handle));

                    // With no module instances, UpdateAll adds nothing either.
                    Run("Composer", "UpdateAll");
                    Assert.Empty(SystemInstances.ObjectMgr.GetAllObjects(project.Handle));
                }
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void TheExtensionModuleDeclarationEditorOpensInTheFrameWithItsUndoStack()
        {
            SystemInstances.Engine.Initialize();
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                using (var project = new TestProject())
                {
                    IExtensionModuleDeclObject ext = new ExtMDeclObject();
                    ext.DeclText.Text = "MODULE Conveyor\nSEC MetaData\n    Category   := 'Extension' ;\nEND_SEC\n";
                    Guid guid = Add(project, Guid.Empty, ext, "Conveyor");
                    // The frame is shown before the view is opened in it.
                    frame.Show();
                    var editor = Assert.IsType<ExtMDeclEditor>(frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid), Guid.Empty, null));
                    Assert.Equal(guid, editor.ObjectGuid);
                    // A freshly opened editor has nothing to undo.
                    Assert.False(editor.CanExecuteStandardCommand(CmdGuids.EditUndo));
                }
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void TheModuleDeclarationEditorOpensInTheFrameWithTheDeclaration()
        {
            SystemInstances.Engine.Initialize();
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                using (var project = new TestProject())
                {
                    var std = new MDeclObject();
                    std.DeclText.Text = "MODULE Press\nSEC std.MetaData\nEND_SEC\n";
                    Guid stdGuid = Add(project, Guid.Empty, std, "Press");
                    // Saved and reopened before opening, so the editor shows the stored
                    // declaration.
                    project.SaveAndReopen();

                    frame.Show();
                    var editor = Assert.IsType<MDeclEditor>(frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, stdGuid), Guid.Empty, null));
                    Assert.Equal(stdGuid, editor.ObjectGuid);
                    // The editor returns exactly the text that was set.
                    Assert.Equal(std.DeclText.Text, editor.GetDeclText());
                }
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }
    }
}
