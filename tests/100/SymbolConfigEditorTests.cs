/*
 * Tests the symbol configuration editor, opened through the frame on a configuration stored in a
 * temporary project. The constructor stores a configuration that selects PLC_PRG with x read-write
 * and y read-only, then opens it. Most tests feed the editor's models signatures through Compiled,
 * as a compile would hand them, and then drive check states, saving and undo. Stored reads the
 * object back after each step, so the assertions see what reached the object manager, not just the
 * model. Further tests cover a compiled application, the settings menu, library id updates and the
 * type editor for a structured variable's members.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.SymbolConfigEditor;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using Xunit;
using Editor = PELTELOR.ElreVia.SymbolConfigEditor.SymbolConfigEditor;
using ConfigObject = PELTELOR.ElreVia.SymbolConfigObject.SymbolConfigObject;

namespace Tests.P100
{
    /// <summary>The symbol configuration editor on a symbol configuration in a project.</summary>
    [Collection("Projects of the engine")]
    public class SymbolConfigEditorTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, project, frame and editor, and Dispose removes
        /// them.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "100-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly IProject _project;
        readonly Guid _config;
        readonly Frame _frame = new Frame();
        readonly Editor _editor;

        public SymbolConfigEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // The configuration comes from the factory whose id the P101 tests keep, and it is
            // filled before it is added, so the editor finds the selection already stored.
            var config = (ConfigObject)((IObjectFactory)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid(Tests.P101.SymbolConfigObjectTests.FACTORY))).Create();
            config.SelectedSignatures.Add(Sig("PLC_PRG", null, Var("x", SymbolAccess.ReadWrite), Var("y", SymbolAccess.Read)));
            // Guid.Empty as parent puts the configuration at the top of the project, outside any
            // application.
            _config = _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), config, "Symbols", -1);

            // The frame opens the object in the editor of the factory that accepts it.
            SystemInstances.Engine.Frame = _frame;
            // The frame is shown before the editor is opened in it.
            _frame.Show();
            _editor = Assert.IsType<Editor>(_frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, _config), Guid.Empty, null));
            // DoEvents handles the window messages queued by opening the view, and Reload then has
            // the editor read the stored configuration again.
            Application.DoEvents();
            _editor.Reload();
        }

        /// <summary>
        /// The frame is detached and disposed, closing the editor, before the project the editor
        /// works on is closed and its folder deleted.
        /// </summary>
        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Every signature gets a new Guid, and the library id stays null for signatures outside a
        /// library.
        /// </summary>
        static SymbolConfigSignature Sig(string stName, string stLibraryId, params ISymbolConfigVariable[] variables)
        {
            return new SymbolConfigSignature(stName, Guid.NewGuid(), stLibraryId, variables);
        }

        /// <summary>
        /// Stored selections pass the chosen access, while the compiler's signatures in these tests
        /// pass 0 and state through maximal how much access the compiler allows, read-write unless
        /// given.
        /// </summary>
        static SymbolConfigVariable Var(string stName, SymbolAccess access, SymbolAccess maximal = SymbolAccess.ReadWrite, string stType = "INT")
        {
            return new SymbolConfigVariable(stName, stType, access, maximal, default(Operator));
        }

        ConfigObject Stored
        {
            // Read anew on each use, so it shows what the editor last stored.
            get { return (ConfigObject)_om.GetObjectToRead(_project.Handle, _config).Object; }
        }

        static AbstractSymbolConfigPouContainerTreeTableNode Root(SymbolConfigEditorBaseModel model)
        {
            // The model's sentinel is the root node below which namespaces and POUs are filed.
            return (AbstractSymbolConfigPouContainerTreeTableNode)((ITreeTableModel)model).Sentinel;
        }

        /// <summary>The compiler's signatures, as a compile of the application hands them to a model.</summary>
        static void Compiled(SymbolConfigEditorBaseModel model, params ISymbolConfigSignature[] sigs)
        {
            // Builds one entry per distinct, non-null library id, using the namespace the model
            // gives for the first signature of that library; Timer in library Standard thus gives
            // one entry. The four root calls then run in this order: prepare for compiler
            // signatures, refresh with them, finish the update and recompute which rows are
            // visible.
            var root = (SymbolConfigRootTreeTableNode)Root(model);
            var libraries = new LDictionary<string, LibrarySymbolInfo>();
            foreach (var lib in sigs.Select(s => s.LibraryId).Where(l => l != null).Distinct())
                libraries.Add(lib, new LibrarySymbolInfo(model.GetNameSpace(sigs.First(s => s.LibraryId == lib)), -1));
            root.PrepareForUpdate(SignatureType.FromCompiler);
            root.RefreshSignaturesHierarchically(SignatureType.FromCompiler, sigs, libraries);
            root.AfterUpdateSignature();
            root.UpdateVisibility();
        }

        [Fact]
        public void TheEditorShowsTheStoredSelectionAndAClickStoresAndUndoes()
        {
            // The editor's caption is the object's name.
            Assert.Equal("Symbols", _frame.GetEditorViews().Single().Caption);
            var pou = _editor.PouModel.GetPouNode("PLC_PRG", null);
            // The POU is the first node below the root and holds both stored variables, all of
            // them selected, so its box is checked.
            Assert.Same(pou, ((ITreeTableModel)_editor.PouModel).Sentinel.GetChild(0));
            Assert.Equal(2, pou.ChildCount);
            Assert.Equal(CheckState.Checked, pou.CheckState);
            // The compiler does not know it (the application is not compiled): a cleanup candidate.
            Assert.Contains(pou, _editor.PouModel.NodesNotPresentInCompileContext);

            // A click on the POU's check box, as the editor handles it.
            Assert.NotNull(_editor.GetObjectToModify());
            // HandleCheckBoxClick gives the state a click would set, here unchecked since the box
            // was checked, and saving then drops the whole signature from the stored selection.
            _editor.PouModel.SetCheckStateAction(new LList<AbstractSymbolConfigTreeTableNode> { pou }, pou.HandleCheckBoxClick());
            _editor.Save(true);
            Assert.Empty(Stored.SelectedSignatures);

            // Running this standard command puts the signature back with its earlier accesses,
            // undoing the click and the save.
            _editor.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
            var restored = Stored.SelectedSignatures.Single();
            Assert.Equal("PLC_PRG", restored.Name);
            Assert.Equal(new[] { (int)SymbolAccess.ReadWrite, (int)SymbolAccess.Read }, restored.Variables.Select(v => (int)v.Access));
            // A second standard command is executable after the undo.
            Assert.True(_editor.CanExecuteStandardCommand(new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}")));
        }

        /// <summary>
        /// A configuration below an application, the application compiled: the editor lists each
        /// variable of its program, the unselected one too, and a click on the program's check box checks all.
        /// </summary>
        [Fact]
        public void TheCompiledApplicationsVariablesAreListedAndAClickChecksThemAll()
        {
            // An application below a PLC logic object holds PLC_PRG with three variables, and the
            // configuration below it selects two of them (count read-write, flag read) and leaves
            // spare unselected.
            Guid logic = _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), (IObject)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")), "Plc Logic", -1);
            Guid app = _om.AddObject(_project.Handle, logic, Guid.NewGuid(), ((IObjectFactory)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"))).Create(), "App", -1);
            _om.AddObject(_project.Handle, app, Guid.NewGuid(), Tests.P089.POUObjectTests.CreatePOU("PROGRAM PLC_PRG\nVAR\n\tcount : INT;\n\tflag : BOOL;\n\tspare : DINT;\nEND_VAR\n", POULevel.Program), "PLC_PRG", -1);
            var config = (ConfigObject)((IObjectFactory)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid(Tests.P101.SymbolConfigObjectTests.FACTORY))).Create();
            config.SelectedSignatures.Add(Sig("PLC_PRG", null, Var("count", SymbolAccess.ReadWrite), Var("flag", SymbolAccess.Read)));
            Guid guid = _om.AddObject(_project.Handle, app, Guid.NewGuid(), config, "Symbols", -1);
            _project.ActiveApplication = app;
            // The application is made active before it is compiled, and the compile must succeed;
            // the editor opened afterwards lists the compiler's variables.
            Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));

            var editor = Assert.IsType<Editor>(_frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, guid), Guid.Empty, null));
            Application.DoEvents();
            var pou = editor.PouModel.GetPouNode("PLC_PRG", null);
            // All three variables show in declaration order, and with only two of three selected
            // the program's box is indeterminate.
            Assert.Equal(new[] { "count", "flag", "spare" }, Enumerable.Range(0, pou.ChildCount).Select(i => ((AbstractSymbolConfigTreeTableNode)pou.GetChild(i)).Name));
            Assert.Equal(CheckState.Indeterminate, pou.CheckState);

            // A left click on the row's check box, as the frame hands it to the editor's tree.
            var bounds = editor.TreeTableView.GetViewNode(pou).GetBounds(0, CellBoundsPortion.ContentBounds);
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(editor.TreeTableView, new object[] { new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 5, bounds.Y + bounds.Height / 2, 0) });
            // The click is stored at once, without a Save, and selects all three variables.
            var stored = (ConfigObject)_om.GetObjectToRead(_project.Handle, guid).Object;
            Assert.Equal(new[] { "count", "flag", "spare" }, stored.SelectedSignatures.Single().Variables.Select(v => v.Name));
        }

        [Fact]
        public void TheSettingsMenuChangesTheObjectAndUndoTakesItBack()
        {
            // Checking a menu item changes the stored object directly.
            _editor._supportOPCUAMenuItem.Checked = true;
            Assert.True(Stored.SupportOPCUA);
            _editor._includeNodeFlagsInXMLToolStripMenuItem.Checked = true;
            Assert.True(Stored.EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.UseConfigurableNodeFlags));

            // Two undos, one per menu change, take both back: OPC UA support off and content
            // feature flags 0.
            _editor.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
            _editor.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
            Assert.False(Stored.SupportOPCUA);
            Assert.Equal(0, Stored.ContentFeatureFlags);
        }

        [Fact]
        public void SignaturesAreFiledUnderTheirNamespacesAndFoundByEitherName()
        {
            var model = _editor.PouModel;
            // Three compiled signatures: a POU in library Lib, Timer in library Standard, and
            // App.Sub.Prog outside any library.
            Compiled(model, Sig("Lib.FB_Lib", "Lib, 1.0.0.0 (Maker)"), Sig("Timer", "Standard, 3.5.9.0 (System)", Var("q", 0)), Sig("App.Sub.Prog", null, Var("v", 0)));

            // The second argument is searched too, so Timer is found by Standard.Timer although
            // the first name matches nothing.
            Assert.Equal("Timer", model.GetPouNode("nothing", "Standard.Timer").Name);
            // The lookup ignores case, and the node is named by the last part of the dotted name.
            Assert.Equal("Prog", model.GetPouNode("app.sub.prog", null).Name);
            Assert.NotNull(Root(model).NameSpaceChildren["Lib"].POUChildren["FB_Lib"]);
            // The full path is needed: App.Prog leaves out Sub and finds nothing.
            Assert.Null(model.GetPouNode("App.Prog", null));
            // Known, not exported: shown only with the option to show what is not configured.
            Assert.False(model.ShowUnusedFromLibs);
            Assert.False(model.GetPouNode("Standard.Timer", null).HasChildren);
            // Setting the first show flag gives Timer its row, while App.Sub.Prog, outside a
            // library, still has none.
            model.SetShowFlags(true, false, false);
            Assert.True(model.GetPouNode("Standard.Timer", null).HasChildren);
            Assert.False(model.GetPouNode("App.Sub.Prog", null).HasChildren);
        }

        [Fact]
        public void CheckingTakesTheMostTheCompilerAllowsAndMarksWhatExceedsIt()
        {
            var model = _editor.PouModel;
            // The compiler allows x and z reading only and y read-write, while the stored
            // selection has x read-write and y read, with z unselected.
            Compiled(model, Sig("PLC_PRG", null, Var("x", 0, SymbolAccess.Read), Var("y", 0, SymbolAccess.ReadWrite), Var("z", 0, SymbolAccess.Read)));
            var pou = model.GetPouNode("PLC_PRG", null);
            var x = pou.GetVariable("x");
            // Stored read-write, the compiler allows reading only: invalid.
            Assert.Equal(PELTELOR.ElreVia.SymbolConfigObject.NodeColor.Invalid, x.Color);
            // The compiler now knows PLC_PRG, so it is no longer a cleanup candidate.
            Assert.DoesNotContain(pou, model.NodesNotPresentInCompileContext);

            Assert.NotNull(_editor.GetObjectToModify());
            // Checking the unselected z grants the most the compiler allows, Read, and with all
            // three rows holding access the POU is checked.
            model.SetCheckStateAction(new LList<AbstractSymbolConfigTreeTableNode> { pou.GetVariable("z") }, CheckState.Checked);
            Assert.Equal(SymbolAccess.Read, pou.GetVariable("z").CurrentAccessValue);
            Assert.Equal(CheckState.Checked, pou.CheckState);
            // Unchecking a checked row only takes its access away; the other rows keep theirs.
            model.SetCheckStateAction(new LList<AbstractSymbolConfigTreeTableNode> { x }, CheckState.Unchecked);
            // x drops to None while y keeps its stored Read, so the POU becomes indeterminate.
            Assert.Equal(SymbolAccess.None, x.CurrentAccessValue);
            Assert.Equal(SymbolAccess.Read, pou.GetVariable("y").CurrentAccessValue);
            Assert.Equal(CheckState.Indeterminate, pou.CheckState);
        }

        [Fact]
        public void CheckingAgainGivesBackTheStoredAccess()
        {
            var model = _editor.PouModel;
            // Both compiled variables allow read-write, and y is stored as read.
            Compiled(model, Sig("PLC_PRG", null, Var("x", 0), Var("y", 0)));
            var y = model.GetPouNode("PLC_PRG", null).GetVariable("y");
            Assert.NotNull(_editor.GetObjectToModify());
            model.SetCheckStateAction(new LList<AbstractSymbolConfigTreeTableNode> { y }, CheckState.Unchecked);
            model.SetCheckStateAction(new LList<AbstractSymbolConfigTreeTableNode> { y }, CheckState.Checked);
            // Checking y again restores its stored Read, not the read-write the compiler allows;
            // the unstored z in the test above got the maximum instead.
            Assert.Equal(SymbolAccess.Read, y.CurrentAccessValue);
        }

        [Fact]
        public void AnOutputDiffersFromAPlainVariableOfTheSameNameAndType()
        {
            // Name, type and accesses match and only the operator differs, output against plain
            // variable, and that alone makes IsEqual false.
            var output = SymbolItem.CreateVariableSymbolItem(null, new SymbolConfigVariable("x", "INT", SymbolAccess.Read, SymbolAccess.ReadWrite, Operator.VarOutput));
            bool bChildrenDiffer;
            Assert.False(output.IsEqual(SymbolItem.CreateVariableSymbolItem(null, new SymbolConfigVariable("x", "INT", SymbolAccess.Read, SymbolAccess.ReadWrite, Operator.Var)), false, out bChildrenDiffer));
        }

        [Fact]
        public void AnOutdatedLibraryVersionIsUpdatedToTheCompilersAndUndone()
        {
            // A Timer signature with an older library id is added to the stored configuration, and
            // the editor reloads before the compile reports the newer id.
            var mo = _om.GetObjectToModify(_project.Handle, _config);
            ((ConfigObject)mo.Object).SelectedSignatures.Add(Sig("Timer", "Standard, 3.5.8.0 (System)", Var("q", SymbolAccess.Read)));
            _om.SetObject(mo, true);
            _editor.Reload();
            var model = _editor.PouModel;
            Compiled(model, Sig("Timer", "Standard, 3.5.9.0 (System)", Var("q", 0)));
            var timer = model.GetPouNode("Standard.Timer", null);
            // A stored library id that differs from the compiler's puts the node into
            // NodesWithChangedLibraryPath.
            Assert.Contains(timer, model.NodesWithChangedLibraryPath);

            // The action is built on a copy of that collection, since Redo removes the node from
            // it.
            var action = new UpdateLibraryIdsAction(_editor, model.NodesWithChangedLibraryPath.ToList());
            // Redo writes the compiler's id into the stored signature, and Undo writes the old one
            // back.
            action.Redo();
            Assert.Equal("Standard, 3.5.9.0 (System)", Stored.SelectedSignatures.Single(s => s.Name == "Timer").LibraryId);
            Assert.DoesNotContain(timer, model.NodesWithChangedLibraryPath);
            action.Undo();
            Assert.Equal("Standard, 3.5.8.0 (System)", Stored.SelectedSignatures.Single(s => s.Name == "Timer").LibraryId);
        }

        [Fact]
        public void TheTypeEditorConfiguresTheMembersOfAVariablesType()
        {
            // The type model learns ST_Point with px and py, and the POU model learns PLC_PRG,
            // whose x is of that type and y an INT.
            var point = Sig("ST_Point", null, Var("px", 0), Var("py", 0));
            Compiled(_editor.TypeModel, point);
            Compiled(_editor.PouModel, Sig("PLC_PRG", null, Var("x", 0, stType: "ST_Point"), Var("y", 0)));
            var x = _editor.PouModel.GetPouNode("PLC_PRG", null).GetVariable("x");
            // Only a variable whose type the type model knows has members to configure.
            Assert.True(x.TypeHasDetails);
            Assert.False(_editor.PouModel.GetPouNode("PLC_PRG", null).GetVariable("y").TypeHasDetails);

            Assert.NotNull(_editor.GetObjectToModify());
            // The type editor works on the type model for x's type, and its changes reach the
            // stored object only through SaveResultToTypeTreeModel.
            using (var typeEditor = new SymbolConfigTypeEditor(x, _editor.TypeModel, _editor))
            {
                var type = typeEditor.Model.TypeNode;
                Assert.Equal(new[] { "px", "py" }, type.Variables.Select(v => v.Name));
                typeEditor.Model.SetCheckStateAction(new LList<AbstractSymbolConfigTreeTableNode> { type.GetVariable("py") }, CheckState.Checked);
                Assert.Empty(Stored.SelectedTypes);
                typeEditor.SaveResultToTypeTreeModel();
            }
            // The stored type lists only the checked member py.
            var stored = Stored.SelectedTypes.Single();
            Assert.Equal("ST_Point", stored.Name);
            Assert.Equal(new[] { "py" }, stored.Variables.Select(v => v.Name));
        }
    }
}
