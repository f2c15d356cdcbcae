/*
 * Tests for the auto-declare service, the ST and CFC editors' auto declaration, the instance-name
 * proposal, and the array and init-value dialogs, each run against a test project of the shared
 * engine. Answer runs a call that opens modal dialogs. Meanwhile a Windows Forms timer, ticking
 * inside the dialog's own message loop, answers the dialogs of the expected type and closes any
 * other modal form. Declaration reads the POU's declaration text back, and the tests use it to
 * check what was written. Tests that need the frame set the engine's Frame and reset it to null in
 * finally, so no later test of the collection finds it still set.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Tests.P089;
using Xunit;

namespace Tests.P002
{
    /// <summary>
    /// The auto declaration as the editors call it: the service asks the language model for the
    /// unknown identifiers of a text, opens the dialog for each and declares it in the POU. The
    /// dialogs are answered by a timer of the dialog's own message loop.
    /// </summary>
    [Collection("Projects of the engine")]
    public class AutoDeclareTests
    {
        /// <summary>
        /// xUnit constructs the class once per test, so the engine is initialized before every
        /// test.
        /// </summary>
        public AutoDeclareTests()
        {
            SystemInstances.Engine.Initialize();
        }

        static Func<object[], object> F(Func<object[], object> f) { return f; }

        /// <summary>
        /// Opens the POU for reading through the object manager of the primary project and returns
        /// the text of its declaration document; the casts throw if the object is no POUObject.
        /// </summary>
        static string Declaration(Guid pou)
        {
            var read = (POUObject)SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, pou).Object;
            return ((ITextVarDeclObject)read.Interface).TextDocument.Text;
        }

        /// <summary>Runs the call while a timer answers each dialog of type T it opens (and closes any other form).</summary>
        internal static void Answer<T>(Action call, Action<T> answer) where T : Form
        {
            // Counts the answered dialogs; the final assertion fails when the call opened none of
            // type T, so a dialog that never appeared cannot pass unnoticed.
            int nAnswered = 0;
            // A Windows Forms timer raises Tick through the message loop of the UI thread, so it
            // keeps ticking while call() blocks inside a modal dialog's loop, here every 50 ms.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToArray takes a snapshot because answering or closing a form changes
                    // Application.OpenForms; only modal forms are touched, so a shown frame stays
                    // open.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        // Any modal form of another type is closed, so an unexpected dialog cannot
                        // keep the call from returning.
                        if (form is T)
                        {
                            nAnswered++;
                            // The answer runs on every tick while the dialog is still open, so an
                            // answer that does not close it is repeated and counted again.
                            answer((T)form);
                        }
                        else
                            form.Close();
                    }
                };
                // Started before the call, because the call returns only after its dialogs are
                // closed.
                timer.Start();
                // Leaving the using block disposes the timer, so no tick arrives after the call
                // has returned.
                call();
            }
            Assert.True(nAnswered > 0, "no dialog opened");
        }

        [Fact]
        public void TheServiceDeclaresTheUnknownNamesOfATextInThePOUAndNoDeclaredOne()
        {
            using (var project = new TestProject())
            using (var frame = new Frame())
            {
                // The language model knows x from the POU, gCount from the application's list, P itself.
                Guid application = project.AddApplication();
                // The POU declares x, so x is a known name.
                Guid pou = project.AddPOU(application, "P", "PROGRAM P\nVAR\n\tx : INT;\nEND_VAR\n", "");
                // A global variable list created by its component GUID declares gCount.
                var gvl = (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{ffbfa93a-b94d-45fc-a329-229860183b1d}"));
                ((ITextVarDeclObject)((PELTELOR.ElreVia.GVLObject.IGVLObject)gvl).Interface).TextDocument.Text = "VAR_GLOBAL\n\tgCount : INT;\nEND_VAR\n";
                // Added under the application, so the language model sees gCount as a global.
                SystemInstances.ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), gvl, "GVL", -1);
                var service = (IAutoDeclareService4)ComponentManager.Singleton.CreateInstance(new Guid("{6E2568C1-9E75-4f9e-891B-A13CEE274F51}"));
                // Reset in finally.
                SystemInstances.Engine.Frame = frame;
                try
                {
                    IAutoDeclare[] declared = null;
                    // In the text, x comes from the POU and gCount from the list, and z stands
                    // only in a comment, so y is the single unknown name; the "BOOL" argument
                    // becomes its type.
                    Answer<AutoDeclareDialog>(() => declared = service.Invoke2(project.Handle, pou, "x := y + gCount; // z", false, "BOOL", null),
                        dialog => dialog.AcceptButton.PerformClick());
                    Assert.Equal(new[] { "y" }, declared.Select(d => d.Name));
                    // The new line is written as "y: BOOL;" while the existing "x : INT;" is left
                    // as it was.
                    Assert.Contains("y: BOOL;", Declaration(pou));
                    Assert.Contains("x : INT;", Declaration(pou));
                    // Called without Answer: once y is declared, no name is unknown, so no dialog
                    // opens and the result is null.
                    Assert.Null(service.Invoke2(project.Handle, pou, "x := y + gCount;", false, "BOOL", null));
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
            }
        }

        [Fact]
        public void ALineLeftInTheSTEditorOfAPOUInTheFrameDeclaresItsUnknownName()
        {
            using (var project = new TestProject())
            using (var frame = new Frame())
            {
                Guid pou = project.AddPOU(project.AddApplication(), "P", "PROGRAM P\nVAR\n\tx : INT;\nEND_VAR\n", "");
                SystemInstances.Engine.Frame = frame;
                try
                {
                    frame.Show();
                    // Opening the POU in the shown frame gives the POU editor, whose
                    // implementation view is the IEC text editor.
                    var view = (PELTELOR.ElreVia.POUEditor.POUEditor)frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, pou), Guid.Empty, null);
                    var text = ((PELTELOR.ElreVia.IECTextEditor.IECTextEditor)view.ImplementationEditorView).SynEdControl;
                    // The line is typed first; the dialog opens only when the Enter below leaves
                    // it.
                    text.SelectedText = "x := y;";
                    // Enter takes the caret to the next line: the line is committed.
                    Answer<AutoDeclareDialog>(() => text.SelectedText = "\n", dialog => dialog.AcceptButton.PerformClick());
                    // The pattern accepts any spacing before the colon and leaves the type
                    // unchecked.
                    Assert.Matches(@"\by\s*:", Declaration(pou));
                    Assert.Contains("x : INT;", Declaration(pou));
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
            }
        }

        [Fact]
        public void ANameThatIsNoIdentifierIsRefusedAndNothingIsDeclared()
        {
            using (var project = new TestProject())
            {
                // The POU is added at the project root (parent Guid.Empty), with no application.
                Guid pou = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(),
                    POUObjectTests.CreatePOU("PROGRAM P\nVAR\nEND_VAR\n", POULevel.Program), "P", -1);
                // The auto-declare model is used directly, without the dialog or the service.
                var autoDeclare = (AutoDeclare)ComponentManager.Singleton.CreateInstance(new Guid("{3974FBFC-65D3-4183-9827-3F1CBDDA5FA2}"));
                // The fake declaration info gives the name "1y", which starts with a digit, and
                // the POU's GUID; "INT" is the type.
                autoDeclare.Initialize(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, pou),
                    Fake.Of<IDeclarationInfo>("Name", "1y", "ObjectGuid", pou), "INT");
                Assert.Equal(pou, autoDeclare.SelectedObject.ObjectGuid);
                // The name item reports an error before anything is applied.
                Assert.NotNull(autoDeclare.GetItemError(AutoDeclareItems.ADI_Name));
                // Applying with that error throws, and the declaration below stays without "1y".
                Assert.Throws<PELTELOR.ElreVia.AutoDeclare.AutoDeclareException>(() => autoDeclare.Apply());
                Assert.DoesNotContain("1y", Declaration(pou));
            }
        }

        [Fact]
        public void TheNameProposalOfABoxIsTheFirstSuffixNotDeclared()
        {
            var provider = (IAutoNameServiceProvider)ComponentManager.Singleton.CreateInstance(new Guid("{7D4E44DB-A645-453F-B444-6B8B29A12843}"));
            using (var project = new TestProject())
            {
                Guid application = project.AddApplication();
                project.AddPOU(application, "Motor", "FUNCTION_BLOCK Motor\n", "");
                // Motor_0, Motor_1 and Motor_3 are declared; Motorx has no numeric suffix.
                Guid pou = project.AddPOU(application, "P", "PROGRAM P\nVAR\n\tMotor_0, Motor_1 : Motor;\n\tMotor_3 : Motor;\n\tMotorx : INT;\nEND_VAR\n", "");
                // Suffixes are tried from 0: 0 and 1 are taken and 2 is free, so the proposal is
                // Motor_2 although Motor_3 exists.
                Assert.Equal("Motor_2", provider.AutoNameSerice.GetNameProposal(project.Handle, pou, "Motor"));
                // No POU of that name: the first suffix.
                Assert.Equal("CTU_0", provider.AutoNameSerice.GetNameProposal(project.Handle, pou, "CTU"));
            }
        }

        [Fact]
        public void ABoxTypedInTheCFCEditorOfAPOUInTheFrameGetsTheFirstInstanceNameNotDeclared()
        {
            using (var project = new TestProject())
            using (var frame = new Frame())
            {
                Guid application = project.AddApplication();
                // The function block TON is declared, so a box of that type can be typed.
                project.AddPOU(application, "TON", "FUNCTION_BLOCK TON\nVAR_INPUT\n\tIN : BOOL;\nEND_VAR\n", "");
                var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTests.POUFactory);
                // The factory creates the POU from its argument array; the declaration already
                // holds TON_0 and TON_1.
                var created = (IPOUObject)factory.Create(new[] { Guid.Empty.ToString(), "{4B9E2D17-6C3A-4F58-A1E0-7D2C9B5F8E63}", "",
                    "PROGRAM P\nVAR\n\tTON_0, TON_1 : TON;\nEND_VAR\n", "1" });
                var chart = (CFCImplementationObject)created.Implementation;
                // Ids 1 to 6 are all distinct; the box is later found by id 4 and its type text by
                // id 5.
                var page = new CFCPage { Id = 1, Bounds = new System.Drawing.Rectangle(0, 0, 40, 50) };
                page.Name.Id = 2;
                page.Description.Id = 3;
                chart.Items.Add(page);
                // The box gets two empty texts: the first (5) takes its type, and the last (6)
                // ends up holding the instance name.
                var box = new CFCBoxElement { Id = 4, OwningPage = page, Bounds = new System.Drawing.Rectangle(2, 2, 4, 3) };
                box.Texts.Add(new CFCText { Id = 5, Text = string.Empty });
                box.Texts.Add(new CFCText { Id = 6, Text = string.Empty });
                chart.Items.Add(box);
                // Added under the application, so TON resolves.
                Guid pou = SystemInstances.ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), (IObject)created, "P", -1);
                SystemInstances.Engine.Frame = frame;
                try
                {
                    frame.Show();
                    var view = (Control)frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, pou), Guid.Empty, null);
                    // The CFC editor sits in the second panel of the view's split container.
                    var editor = ((SplitContainer)view.Controls[0]).Panel2.Controls.OfType<CFCEditor>().Single();
                    editor.SelectedPageIds = new[] { page.Id };
                    // The box's type typed into its type text and taken.
                    ((CFCTextCell)editor.Adapter.GetCellForItem(5)).DoEdit("TON");
                    // TON_0 and TON_1 are declared, so the box's last text receives TON_2.
                    Assert.Equal("TON_2", ((ICFCElement)editor.ImplementationObject.Find(4)).Texts.Cast<ICFCText>().Last().Text);
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
            }
        }

        [Fact]
        public void TheArrayDialogWritesTheDimensionsAndBaseTypeItStartedFrom()
        {
            using (var project = new TestProject())
            {
                var service = (ArrayTypeDialogService)ComponentManager.Singleton.CreateInstance(new Guid("{97E98211-CB1D-4607-9030-DF4499C7FB6B}"));
                string stResult = null;
                // The input "array[1..3,0 .. 9] of BOOL" is accepted as it is and written back
                // with upper-case keywords, no spaces inside a range and ", " between the
                // dimensions.
                Answer<ArrayTypeDialog>(() => stResult = service.Invoke(null, "array[1..3,0 .. 9] of BOOL"), dialog => dialog.AcceptButton.PerformClick());
                Assert.Equal("ARRAY [1..3, 0..9] OF BOOL", stResult);
                // A dialog constructed directly and never shown.
                var plain = new ArrayTypeDialog();
                plain.Initialize("INT", project.Handle, Guid.Empty);
                // Take gives a value while Result stays null, because the dialog was never
                // accepted.
                Assert.NotNull(plain.Take());
                Assert.Null(plain.Result);
            }
        }

        [Fact]
        public void TheInitValueDialogHandsBackTheValueOrNullWhenCancelled()
        {
            var service = (InitValueDialogService)ComponentManager.Singleton.CreateInstance(new Guid("{B099B507-CD99-4274-BB21-10BFDDF19A05}"));
            // Starts non-null, so the Assert.Null after the cancelled call proves that the call
            // returned null.
            string stResult = "";
            // The initial value " 5 " comes back trimmed as "5".
            Answer<InitValueDialog>(() => stResult = service.Invoke(null, "x", "INT", " 5 ", null), dialog => dialog.AcceptButton.PerformClick());
            Assert.Equal("5", stResult);
            Answer<InitValueDialog>(() => stResult = service.Invoke(null, "x", "INT", "5", null), dialog => dialog.CancelButton.PerformClick());
            Assert.Null(stResult);
        }
    }
}
