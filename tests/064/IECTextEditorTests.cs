using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using OptionsHelper = PELTELOR.ElreVia.IECTextEditor.OptionsHelper;
using Tests.P089;
using Xunit;

namespace Tests.P064
{
    /// <summary>
    /// The IEC text editor as an implementation editor creates it: from its type guid, initialized
    /// with the editor of the POU and the provider of its text, shown, edited; its option pages and
    /// its toggle command.
    /// </summary>
    [Collection("Projects of the engine")]
    public class IECTextEditorTests
    {
        /// <summary>
        /// The type guid from which the component manager creates the editor in each test.
        /// </summary>
        static readonly Guid EditorGuid = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");

        public IECTextEditorTests()
        {
            // Initializes the engine before each test creates projects, editors or commands
            // through it.
            SystemInstances.Engine.Initialize();
        }

        /// <summary>The POU's editor that the implementation editor belongs to: it holds the object it modifies.</summary>
        static IEditor Editor(int nProjectHandle, Guid pou)
        {
            // Shared by both lambdas: the first GetObjectToModify result is kept here, and after
            // it GetObjectToRead returns that same object instead of a fresh read.
            IMetaObject toModify = null;
            return Fake.Of<IEditor>("ProjectHandle", nProjectHandle, "ObjectGuid", pou,
                "GetObjectToRead", (Func<object[], object>)(x => toModify ?? SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, pou)),
                "GetObjectToModify", (Func<object[], object>)(x => toModify = toModify ?? SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, pou)));
        }

        /// <summary>
        /// The provider's lambda takes the POU object as its first argument and returns the text
        /// document of its structured text implementation.
        /// </summary>
        static readonly ITextDocumentProvider Implementation = Fake.Of<ITextDocumentProvider>("GetTextDocument",
            (Func<object[], object>)(x => ((ISTImplementationObject)((POUObject)x[0]).Implementation).TextDocument));

        [Fact]
        public void TheEditorOpensOnThePOUsTextAndWritesEachEditBackIntoIt()
        {
            using (var project = new TestProject())
            using (var form = new Form())
            {
                POUObject created = POUObjectTests.CreatePOU("PROGRAM P\nVAR\n\tx : INT;\nEND_VAR\n", POULevel.Program);
                ((ISTImplementationObject)created.Implementation).TextDocument.Text = "x := 1;\nx := x + 1;";
                Guid pou = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), created, "P", -1);

                var editor = (IECTextEditor)ComponentManager.Singleton.CreateInstance(EditorGuid);
                // The two null arguments are left empty; the fake editor gives the project handle
                // and the POU guid.
                editor.Initialize(Editor(project.Handle, pou), null, null, Implementation, MonitoringMode.InlineMonitoring, false);
                form.Controls.Add(editor.Control);
                form.Show();
                // After the form shows the control, Reload loads the POU's implementation text
                // into it: two lines.
                editor.Reload();
                Assert.Equal("x := 1;\nx := x + 1;", editor.SynEdControl.Text);
                Assert.Equal(2, editor.SynEdControl.Buffer.LineCount);

                editor.SynEdControl.Buffer.Insert(editor.SynEdControl.Buffer.GetLineEndOffset(0), " (* one *)");
                // Appends a comment to the first line, then removes the first five characters of
                // the second, so "x := x + 1;" becomes "x + 1;".
                editor.SynEdControl.Buffer.Remove(editor.SynEdControl.Buffer.GetLineStartOffset(1), 5);
                Assert.Equal("x := 1; (* one *)\nx + 1;", editor.GetTextDocument(false).Text);
                // The control's text and the document match, so each buffer edit was written back
                // at once.
                Assert.Equal(editor.GetTextDocument(false).Text, editor.SynEdControl.Text);
            }
        }

        /// <summary>
        /// Reads a private instance field by name, for parts of the dialog that have no public
        /// access.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void TheInputAssistantOfTheSTEditorOffersThePOUsOfTheProjectAndTheKeywords()
        {
            var frame = new Frame();
            // The frame becomes the engine's frame so the command and the editor view use it; the
            // finally block resets it and disposes the frame.
            SystemInstances.Engine.Frame = frame;
            try
            {
                using (var project = new TestProject())
                {
                    Func<string, string, Guid> add = (name, declaration) => SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(),
                        POUObjectTests.CreatePOU(declaration, POULevel.Program), name, -1);
                    Guid prg = add("PLC_PRG", "PROGRAM PLC_PRG\nVAR\n\tx : INT;\nEND_VAR\n");
                    add("FB_Motor", "FUNCTION_BLOCK FB_Motor\n");
                    add("F_Scale", "FUNCTION F_Scale : INT\n");
                    frame.Show();
                    frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, prg), Guid.Empty, null);   // the focus in its ST text
                    // Lets the frame process its pending messages so the opened editor is in place
                    // before the command runs.
                    Application.DoEvents();

                    IInputAssistantCategory[] categories = null;
                    string[] found = null;
                    // Polls every 50 ms until an InputAssistantDialog is open, then stops, stores
                    // its categories, searches for F_Scale, stores the category names of the hits
                    // and closes the dialog; the asserts after the command use these values.
                    var timer = new Timer { Interval = 50 };
                    timer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<InputAssistantDialog>().FirstOrDefault();
                        if (dialog == null)
                            return;
                        timer.Stop();
                        categories = Field<InputAssistantCategoryModel>(dialog, "_categoryModel").Categories.ToArray();
                        Field<TextBox>(dialog, "_findWhatTextBox").Text = "F_Scale";
                        var hits = Field<TextSearchItemModel>(dialog, "_textSearchModel").Sentinel;
                        found = Enumerable.Range(0, hits.ChildCount).Select(i => ((TextSearchItemNode)hits.GetChild(i)).Category.Name).ToArray();
                        dialog.Close();
                    };
                    timer.Start();
                    string[] arguments;
                    ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "inputassistant" }, out arguments).ExecuteBatch(arguments);

                    IInputAssistantCategory pous = categories.OfType<IPOUsInputAssistantCategory>().Single();
                    // Ordinal order puts FB_Motor before F_Scale because 'B' sorts before '_'; the
                    // program being edited is listed too.
                    Assert.Equal(new[] { "FB_Motor", "F_Scale", "PLC_PRG" }, pous.GetItems(false, project.Handle, prg).Select(i => i.Name).OrderBy(n => n, StringComparer.Ordinal));
                    Assert.Contains(pous.Name, found);
                    IInputAssistantCategory blocks = categories.OfType<IStructuredTypesInputAssistantCategory>().Single();   // the editor's kinds: FBDECL, ...
                    // Of the three POUs only the function block is offered as a structured type.
                    Assert.Equal(new[] { "FB_Motor" }, blocks.GetItems(false, project.Handle, prg).Select(i => i.Name));
                    Assert.Contains("IF", categories.OfType<ISTImplementationKeywordsInputAssistantCategory>().Single().GetItems(false, project.Handle, prg).Select(i => i.Name));
                    Assert.Contains("INT_TO_REAL", categories.OfType<IConversionOperatorsInputAssistantCategory>().Single().GetItems(false, project.Handle, prg).Select(i => i.Name));
                }
            }
            finally
            {
                // Reset before the dispose so no later test runs with a disposed frame as the
                // engine's frame.
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void AnEditIsCancelledWhileTheEditorIsReadOnly()
        {
            using (var project = new TestProject())
            {
                POUObject created = POUObjectTests.CreatePOU("PROGRAM P\n", POULevel.Program);
                ((ISTImplementationObject)created.Implementation).TextDocument.Text = "x := 1;";
                Guid pou = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), created, "P", -1);
                var editor = (IECTextEditor)ComponentManager.Singleton.CreateInstance(EditorGuid);
                editor.Initialize(Editor(project.Handle, pou), null, null, Implementation, MonitoringMode.InlineMonitoring, false);
                editor.Reload();
                // With the buffer read-only the insert is cancelled: neither the control nor the
                // document changes.
                editor.SynEdControl.Buffer.ReadOnly = true;
                editor.SynEdControl.Buffer.Insert(0, "y := 2;\n");
                Assert.Equal("x := 1;", editor.SynEdControl.Text);
                Assert.Equal("x := 1;", editor.GetTextDocument(false).Text);
            }
        }

        [Fact]
        public void EditsInTheSTEditorOfAPOUInTheFrameAreKeptThroughSaveAndReopen()
        {
            using (var project = new TestProject())
            using (var frame = new Frame())
            {
                POUObject created = POUObjectTests.CreatePOU("PROGRAM P\n", POULevel.Program);
                ((ISTImplementationObject)created.Implementation).TextDocument.Text = "x := 1;";
                Guid pou = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), created, "P", -1);
                // The frame is set only for opening and saving, and reset in finally before the
                // using block disposes it.
                SystemInstances.Engine.Frame = frame;
                try
                {
                    frame.Show();
                    // Opening the POU in the frame gives its POU editor, whose implementation view
                    // is the IEC text editor.
                    var view = (PELTELOR.ElreVia.POUEditor.POUEditor)frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, pou), Guid.Empty, null);
                    var editor = (IECTextEditor)view.ImplementationEditorView;
                    editor.SynEdControl.Buffer.Insert(0, "y := 2;\n");
                    // Inserting at the buffer's length appends the line at the end.
                    editor.SynEdControl.Buffer.Insert(editor.SynEdControl.Buffer.Length, "\nz := 3;");
                    project.SaveAndReopen();
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
                // Read from the reopened project, so the assert checks both inserts as they were
                // persisted.
                var read = (POUObject)SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, pou).Object;
                Assert.Equal("y := 2;\nx := 1;\nz := 3;", ((ISTImplementationObject)read.Implementation).TextDocument.Text);
            }
        }

        [Fact]
        public void TheOptionPageShowsTheStoredOptionsAndSavesWhatWasChanged()
        {
            // The type guid comes from the TypeGuidAttribute of a new OptionEditor, and the
            // component manager then creates the page's editor by it.
            var optionEditor = (IOptionEditor)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromObject(new OptionEditor()).Guid);
            // The stored tab size is kept to restore it in finally, as options are shared by all
            // tests.
            int nTabSize = OptionsHelper.TabSize;
            try
            {
                using (var form = new Form())
                {
                    Control control = optionEditor.CreateControl();
                    form.Controls.Add(control);
                    form.Show();
                    var upDown = (NumericUpDown)control.Controls.Find("_tabSizeUpDown", true)[0];
                    Assert.Equal(nTabSize, (int)upDown.Value);
                    // Picks a value that differs from the stored one: 7, or 5 when 7 is already
                    // stored.
                    upDown.Value = nTabSize == 7 ? 5 : 7;
                    string stMessage = null;
                    Control failed = null;
                    Assert.True(optionEditor.Save(control, ref stMessage, ref failed));
                    Assert.Equal(nTabSize == 7 ? 5 : 7, OptionsHelper.TabSize);
                }
            }
            finally
            {
                OptionsHelper.TabSize = nTabSize;
            }
        }

        [Fact]
        public void ARegionPragmaIsPairedWithItsEndRegion()
        {
            BracketNode region = BracketNode.Get(AbstractTokenMarker.REGION_PRAGMA, "{region}");
            Assert.Equal(new[] { "{ENDREGION}" }, region.ForwardNodes.Select(n => n.Text));
        }

        [Fact]
        public void TheToggleCommandSwitchesInlineMonitoringOnAndOff()
        {
            string[] arguments;
            var command = (IToggleCommand)((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "text_editor_base", "toggle_inline_monitoring" }, out arguments);
            // The command's checked state follows the option; two runs turn it on and off again,
            // leaving the option as it was for other tests.
            bool bBefore = OptionsHelper.EnableInlineMonitoring;
            Assert.Equal(bBefore, command.Checked);
            command.ExecuteBatch(arguments);
            Assert.Equal(!bBefore, command.Checked);
            command.ExecuteBatch(arguments);
            Assert.Equal(bBefore, OptionsHelper.EnableInlineMonitoring);
            Assert.False(command.Enabled);
        }
    }
}
