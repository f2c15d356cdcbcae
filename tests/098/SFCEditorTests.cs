/*
 * Drives the SFC editor through the frame and the command manager, the way batch commands reach
 * it. Each test instance initializes the engine, creates a project in its own temporary folder and
 * makes a new Frame the engine's frame. Dispose clears the engine's frame before disposing it,
 * then closes the project and deletes the folder. Tests open an SFC POU in the frame, select
 * elements through the focused editor and run sfc commands found by their batch words. They then
 * check the chart read back from the object manager rather than the editor's own objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.SFCEditor;
using PELTELOR.ElreVia.SFCObject;
using Xunit;
using SFCEditorCommon = PELTELOR.ElreVia.SFCEditor.Common;

namespace Tests.P098
{
    /// <summary>The SFC editor in the frame, on an SFC POU of a project, and its commands.</summary>
    [Collection("Projects of the engine")]
    public class SFCEditorTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "098-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        /// <summary>
        /// The frame is created with the test instance; the constructor makes it the engine's
        /// frame, and Dispose clears that reference before disposing the frame.
        /// </summary>
        readonly Frame _frame = new Frame();

        public SFCEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
        }

        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        static IStandardCommand Command(string stWords)
        {
            string[] arguments;
            // The words are split on single spaces and looked up through the command manager; any
            // arguments left over are dropped. A lookup that finds nothing gives null, which the
            // cast passes on unchanged.
            return (IStandardCommand)((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
        }

        ISFCSegment Stored(Guid pou)
        {
            // Reads the POU anew from the object manager on each call, so assertions see what a
            // command stored rather than a reference taken earlier; this is why root is read again
            // after the paste.
            return ((ISFCImplementationObject)((POUObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, pou).Object).Implementation).Root;
        }

        [Fact]
        public void TheFrameOpensAnSFCPOUInTheSFCEditorAndItsCommandsEditTheChart()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(Tests.P089.POUObjectFactoryTests.POUFactory);
            // The SFC object tests expect a new SFC POU's chart to start with three elements: the
            // initial step, a transition and a jump.
            var pou = (POUObject)factory.Create(new[] { Guid.Empty.ToString(), "{BA020298-5C00-4558-8DA5-551CFF5B4AA9}", "", "PROGRAM Seq\n", ((int)POULevel.Program).ToString() });
            var elements = (ISFCElementFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{BAB5042C-F193-4f33-8783-01175F3B3267}"));
            // A branch with one empty segment goes in at index 2, so the chart reads step,
            // transition, branch, jump.
            ISFCBranch branch = elements.CreateBranch();
            branch.AppendSegment(elements.CreateSegment());
            ((ISFCImplementationObject)pou.Implementation).Root.InsertElement(2, branch);
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), pou, "Seq", -1);

            _frame.Show();
            // The POU editor that opens hosts the SFC editor as its implementation view, and
            // opening it makes that editor the focused one the sfc commands act on.
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, guid), Guid.Empty, null);
            var editor = Assert.IsType<SFCEditor>(((PELTELOR.ElreVia.POUEditor.IPOUEditor)view).ImplementationEditorView);
            Assert.Same(editor, SFCEditorCommon.FocusedSFCEditor);
            Assert.Equal("Seq", view.Caption);

            ISFCSegment root = Stored(guid);
            // Element 0 is the initial step, so the set-initial-step toggle starts checked and one
            // run clears the flag in the stored chart.
            editor.Select(root.GetElement(0).Id, 0);
            var setInit = (IToggleCommand)Command("sfc setinitstep");
            Assert.True(setInit.Checked);
            setInit.ExecuteBatch(new string[0]);
            Assert.False(((ISFCStep)Stored(guid).GetElement(0)).InitStep);
            // The command takes no arguments; a single extra one throws.
            Assert.Throws<BatchTooManyArgumentsException>(() => setInit.ExecuteBatch(new[] { "x" }));

            Assert.True(Command("sfc addentryaction").Enabled);
            Command("sfc addentryaction").ExecuteBatch(new string[0]);
            // The new entry action is named after its step, so the step Init gets Init_entry; once
            // the step has an entry action the command is disabled.
            Assert.Equal("Init_entry", ((ISFCStep)Stored(guid).GetElement(0)).EntryAction.Value.Value);
            Assert.False(Command("sfc addentryaction").Enabled);

            // The initial step is still selected, so the copy holds it.
            editor.Copy();
            Assert.True(Command("sfc pasteafter").Enabled);
            Command("sfc pasteafter").ExecuteBatch(new string[0]);
            root = Stored(guid);
            // Four elements plus the pasted copy give five: Init, its copy, transition, branch,
            // jump. The copy keeps the name Init but gets an Id of its own.
            Assert.Equal(5, root.ElementCount);
            Assert.Equal("Init", ((ISFCStep)root.GetElement(1)).Name.Value.Value);
            Assert.NotEqual(root.GetElement(0).Id, root.GetElement(1).Id);

            // The paste moved the branch from index 2 to index 3.
            editor.Select(root.GetElement(3).Id, 0);
            var alternative = (IToggleCommand)Command("sfc alternative");
            // The toggle is checked while the branch is an alternative one; running it makes the
            // branch parallel and unchecks the toggle.
            Assert.True(alternative.Checked);
            alternative.ExecuteBatch(new string[0]);
            Assert.True(((ISFCBranch)Stored(guid).GetElement(3)).Parallel);
            Assert.False(alternative.Checked);

            editor.ChangeObjectDuplicationMode(true);
            // The duplication mode is stored as the text TRUE in an attribute of the elements;
            // element 0 is the one checked here.
            Assert.Equal("TRUE", ((SFCElement)Stored(guid).GetElement(0)).GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_DUPLICATION).Value.Value);
        }

        [Fact]
        public void TheInputAssistantOnAnActionAssociationOffersTheQualifiersAndSetsTheOneChosen()
        {
            // This test needs a project with an application, because the SFCActionControl block is
            // declared there; the POU is added below that application.
            using (var project = new Tests.P089.TestProject())
            {
                Guid application = project.AddApplication();
                // Of the BOOL inputs N, R0 and S0 the test expects the qualifiers N, R and S; the
                // TIME input T gives none.
                project.AddPOU(application, "SFCActionControl", "FUNCTION_BLOCK SFCActionControl\nVAR_INPUT\n\tN, R0, S0 : BOOL;\n\tT : TIME;\nEND_VAR\n", "");
                var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(Tests.P089.POUObjectFactoryTests.POUFactory);
                var pou = (POUObject)factory.Create(new[] { Guid.Empty.ToString(), "{BA020298-5C00-4558-8DA5-551CFF5B4AA9}", "", "PROGRAM Seq\n", ((int)POULevel.Program).ToString() });
                var elements = (ISFCElementFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{BAB5042C-F193-4f33-8783-01175F3B3267}"));
                ISFCActionAssociation association = elements.CreateActionAssociation();
                association.Name.Value.Value = "A1";
                ((ISFCStep)((ISFCImplementationObject)pou.Implementation).Root.GetElement(0)).AppendActionAssociation(association);
                Guid guid = SystemInstances.ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), pou, "Seq", -1);

                _frame.Show();
                var view = (PELTELOR.ElreVia.POUEditor.IPOUEditor)_frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid), Guid.Empty, null);
                var editor = (SFCEditor)view.ImplementationEditorView;
                // Reads the association from the stored chart on each call, so the last assertion
                // sees the qualifier the dialog set.
                Func<ISFCActionAssociation> stored = () => ((ISFCStep)((ISFCImplementationObject)((POUObject)SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid).Object).Implementation).Root.GetElement(0)).GetActionAssociation(0);
                editor.Select(stored().Id, 0);
                string[] offered = null;
                Tests.P002.AutoDeclareTests.Answer<PELTELOR.ElreVia.InputAssistant.InputAssistantDialog>(() => Command("inputassistant").ExecuteBatch(new string[0]), dialog =>
                {
                    // The dialog keeps its category model in a private field, read here by
                    // reflection; renaming that field breaks the test.
                    var shown = (PELTELOR.ElreVia.InputAssistant.InputAssistantCategoryModel)typeof(PELTELOR.ElreVia.InputAssistant.InputAssistantDialog)
                        .GetField("_categoryModel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
                    offered = shown.Categories.OfType<QualifierInputAssistantCategory>().Single().GetItems(false, project.Handle, guid).Select(i => i.Name).ToArray();
                    dialog.AcceptButton.PerformClick();   // the first item taken
                });
                Assert.Equal(new[] { "N", "R", "S" }, offered);
                Assert.Equal("N", stored().Qualifier.Value.Value);
            }
        }

        [Fact]
        public void WithoutAnSFCEditorTheCommandsAreDisabledAndDoNothing()
        {
            // No editor has been opened in this test, so nothing is focused.
            Assert.Null(SFCEditorCommon.FocusedSFCEditor);
            Assert.False(Command("sfc setinitstep").Enabled);
            Assert.False(Command("sfc pasteafter").Enabled);
            // With no focused editor this command returns without effect and without an exception.
            Command("sfc alternative").ExecuteBatch(new string[0]);
            SystemInstances.Engine.Frame = null;
            // With the engine's frame cleared, the test expects this command to throw
            // BatchInteractiveException.
            Assert.Throws<BatchInteractiveException>(() => Command("sfc addexitaction").ExecuteBatch(new string[0]));
        }

        [Fact]
        public void TheActionEditorFactoryHostsAnSFCEditorInTheActionEditor()
        {
            var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{AC86D9CC-2585-48b6-B1A8-27D6FCEEDB12}"));
            // The test expects this factory not to accept POU objects with an SFC implementation,
            // though the editor it creates hosts an SFC editor.
            Assert.False(factory.AcceptsObjectType(typeof(POUObject), new[] { typeof(SFCImplementationObject) }));
            var editor = Assert.IsAssignableFrom<PELTELOR.ElreVia.ActionEditor.IActionEditor>(factory.Create());
            Assert.IsType<SFCEditor>(((PELTELOR.ElreVia.POUEditor.IPOUEditor)editor).ImplementationEditorView);
        }

        [Fact]
        public void ShowingEmbeddedObjectsIsAUserOptionThatTheCommandToggles()
        {
            IStandardCommand toggle = Command("sfc toggleshowembeddedobjects");
            string stBefore = toggle.Name;
            // The command's name changes with the option; a second run brings both the name and
            // the option back, so later tests see the option as it was.
            toggle.ExecuteBatch(new string[0]);
            Assert.NotEqual(stBefore, toggle.Name);
            toggle.ExecuteBatch(new string[0]);
            Assert.Equal(stBefore, toggle.Name);
        }
    }
}
