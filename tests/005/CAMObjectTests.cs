/*
 * Tests the cam object kind through the engine's object manager. AddCam creates a library (or
 * another file) in a temporary folder and adds one cam named Cam1 from the factory found by its
 * guid. Tests then read it back or edit it, and check its point geometry and tappets, the global
 * variable list it generates, its save and reload, and its renaming. They also check where it may
 * be created, its properties page, and its editor with the generated-code command. The shared
 * collection attribute keeps these tests from running in parallel with other tests on the same
 * engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.CAMObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Refactoring;
using Tests.P089;
using Xunit;

namespace Tests.P005
{
    /// <summary>The cam object kind (005) in a library of the engine, its code and its helpers.</summary>
    [Collection("Projects of the engine")]
    public class CAMObjectTests : IDisposable
    {
        /// <summary>
        /// The component manager creates the cam factory from this guid.
        /// ACamIsCreatedOnlyAtTheTopOfALibrary uses the factory directly.
        /// </summary>
        static readonly Guid FactoryGuid = new Guid("{A1BF52EE-F3B4-40ee-BD65-F314EDCC0066}");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "005-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This field is set only by AddCam, which some tests call with a non-library file name, so
        /// Dispose closes it only when it is set.
        /// </summary>
        IProject _project;
        Guid _cam;

        public CAMObjectTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The cam is added with a Guid.Empty parent, that is, at the top of the file. The factory
        /// refuses this for a .project file, which raises AddObjectConstraintException.
        /// </summary>
        CAMObject AddCam(string stFile = "Cams.library")
        {
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, stFile, new Guid[0]);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(FactoryGuid);
            _cam = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), factory.Create(), "Cam1", -1);
            return Read();
        }

        CAMObject Read()
        {
            return (CAMObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _cam).Object;
        }

        /// <summary>
        /// The pattern is escaped so "(dX := " is counted literally instead of being read as a
        /// regex group.
        /// </summary>
        static int Count(string stText, string stPattern)
        {
            return Regex.Matches(stText, Regex.Escape(stPattern)).Count;
        }

        [Fact]
        public void ACamWithTappetsIsSavedWithTheLibraryAndReadBack()
        {
            AddCam();
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _cam);
            var cam = (CAMObject)mo.Object;
            // A new cam starts with four points (see the language model test), so this insertion
            // gives the five expected after reopening.
            Assert.True(cam.InsertPoint(60, 30, 1, 0, 0));
            Assert.True(cam.AppendTappetTrack(7));
            ((CAMTappetTrack)cam.GetTappetTrackByID(7)).AddTappet(new CAMTappet(90, CAMTappetActionType.SWITCH_ON, CAMTappetActionType.SWITCH_OFF));
            // The slave value at 100 is recorded before saving to check that the curve between
            // points survives the reload, not only the points themselves.
            double y = cam.CalcSlaveValue(100);
            // SetObject writes the modified object back; without it the project would save the cam
            // without the point and tappet.
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
            Assert.True(_project.Save());
            string path = _project.Path;
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            cam = Read();
            // Four default points plus the one inserted at X 60 make five.
            Assert.Equal(5, cam.NumberOfPoints);
            Assert.Equal(30, cam.CalcSlaveValue(60), 9);
            Assert.Equal(y, cam.CalcSlaveValue(100), 9);
            Assert.Equal(CAMTappetActionType.SWITCH_OFF, cam.GetTappetTrackByID(7).GetTappet(0).NegativePass.ActionType);
            // Points read back still join their segments.
            Assert.True(cam.InsertPoint(30, 10, 0, 0, 0));
        }

        [Fact]
        public void TheLanguageModelDeclaresTheCamTableAndItsTappets()
        {
            CAMObject cam = AddCam();
            // The model declares a list named GVL_for_ plus the cam name, holding the point array
            // Cam1_A and the MC_CAM_REF Cam1. Four default points give ARRAY[0..3], four dX
            // entries and nElements := 4. Without tappets, no Cam1_T is declared.
            string model = cam.GetLanguageModel();
            Assert.Contains("name=\"GVL_for_Cam1\"", model);
            Assert.Contains("Cam1_A: ARRAY[0..3] OF SMC_CAMXYVA", model);
            Assert.Equal(4, Count(model, "(dX := "));
            Assert.Contains("Cam1: MC_CAM_REF := (nElements := 4, byType := 3", model);
            Assert.DoesNotContain("Cam1_T", model);

            // A sampled table of five slave values, and a tappet with two actions makes two entries.
            var properties = (CAMProperty)cam.Properties;
            // Switching to V5 with Points = 5 replaces the point array with a sampled table type
            // named after its element count (SMC_CAMTable_LREAL_5_1), and byType changes from 3 to
            // 1.
            properties.CompileType = CAMCompileType.V5;
            properties.Points = 5;
            cam.AppendTappetTrack(1);
            var track = (CAMTappetTrack)cam.GetTappetTrackByID(1);
            track.AddTappet(new CAMTappet(90, CAMTappetActionType.SWITCH_ON, CAMTappetActionType.SWITCH_ON));
            track.AddTappet(new CAMTappet(180, CAMTappetActionType.SWITCH_ON, CAMTappetActionType.SWITCH_OFF));
            track.AddTappet(new CAMTappet(200, CAMTappetActionType.NO_ACTION, CAMTappetActionType.NO_ACTION));
            // GetDeclarationSnippet is read after the changes, which shows that it reflects the
            // current properties and tappets.
            model = cam.GetDeclarationSnippet();
            Assert.Contains("Cam1_A: SMC_CAMTable_LREAL_5_1", model);
            Assert.Contains("nElements := 5, byType := 1, byVarType := 6", model);
            // The three tappets give ARRAY[0..2] and nTappets := 3, including the one at 200 whose
            // two actions are both NO_ACTION.
            Assert.Contains("Cam1_T: ARRAY[0..2] OF SMC_CAMTappet", model);
            Assert.Contains("nTappets := 3", model);
            // Exactly one entry has ctt := 2, and the table reference points to the tappet array
            // through ADR.
            Assert.Equal(1, Count(model, ", ctt := 2,"));
            Assert.Contains("pt := ADR(Cam1_T)", model);
        }

        [Fact]
        public void PointsStayInsideTheAreaAndBetweenTheirNeighbours()
        {
            CAMObject cam = AddCam();
            // X −1 lies before the area and is refused. The first point cannot be deleted because
            // the curve must keep its ends.
            Assert.False(cam.InsertPoint(-1, 0, 0, 0, 0));
            Assert.False(cam.DeleteObject(cam.GetPoint(0)));
            // The move is accepted but corrected: X stays below the next point's X and Y is
            // brought to 360. The curve then passes through the corrected point exactly.
            Assert.True(cam.ModifyPoint(1, new CAMPoint(500, 1000, 0, 0, 0)));
            Assert.True(cam.GetPoint(1).X < cam.GetPoint(2).X);
            Assert.Equal(360, cam.GetPoint(1).Y);
            Assert.Equal(360, cam.CalcSlaveValue(cam.GetPoint(1).X), 9);
            // Deleting one of four points leaves three points joined by two segments; segments are
            // always one fewer than points here.
            Assert.True(cam.DeleteObject(cam.GetPoint(1)));
            Assert.Equal(3, cam.NumberOfPoints);
            Assert.Equal(2, cam.NumberOfSegments);

            // A smaller area drops the points outside it.
            cam.Dimension.dMasterEnd = 200;
            // After dMasterEnd drops to 200, only points with X up to 200 survive; the last one
            // sits at X 200 exactly, so the curve still ends at the area's edge.
            Assert.True(cam.CheckDimension());
            Assert.Equal(2, cam.NumberOfPoints);
            Assert.Equal(200, cam.GetPoint(1).X);
        }

        [Fact]
        public void AnAreaMovedPastAllPointsResetsTheCurveFromCornerToCorner()
        {
            CAMObject cam = AddCam();
            // Moving the area to 400..800 leaves no default point inside it, so the curve is
            // rebuilt as one segment from (400, …) to (800, …).
            cam.Dimension.dMasterStart = 400;
            cam.Dimension.dMasterEnd = 800;
            Assert.True(cam.CheckDimension());
            Assert.Equal(2, cam.NumberOfPoints);
            Assert.Equal(1, cam.NumberOfSegments);
            Assert.Equal(400, cam.GetPoint(0).X);
            Assert.Equal(800, cam.GetPoint(1).X);
        }

        [Fact]
        public void ACamIsCreatedOnlyAtTheTopOfALibrary()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(FactoryGuid);
            // Creating the cam in a .project file is refused. AcceptsParentObject(null), meaning
            // the top of the file, is false there and true once the open file is a library.
            Assert.Throws<AddObjectConstraintException>(() => AddCam("Cams.project"));
            Assert.False(factory.AcceptsParentObject(null));
            // The project refused above stays open and is closed before AddCam replaces it with a
            // library.
            _project.Close();
            AddCam();
            Assert.True(factory.AcceptsParentObject(null));
            // An object that is no application of a motion controller takes no cam.
            Assert.False(factory.AcceptsParentObject(Read()));
        }

        [Fact]
        public void RenamingACamRenamesItsGlobalVariableListAndVariable()
        {
            AddCam();
            // The two fake factory functions record the argument that holds the new name: argument
            // 2 for the list's signature rename, argument 3 for the variable rename.
            var names = new System.Collections.Generic.List<object>();
            Func<object[], object> signature = a => { names.Add(a[2]); return Fake.Of<IRefactoringRenameSignatureOperation>(); };
            Func<object[], object> variable = a => { names.Add(a[3]); return Fake.Of<IRefactoringRenameVariableOperation>(); };
            var factories = Fake.Of<IRefactoringFactories2>("CreateRenameSignatureOperation", signature, "CreateRenameVariableOperation", variable);
            var service = Fake.Of<IRefactoringService>("Factories", factories);
            var rename = Fake.Of<IRefactoringRenameLanguageModelProvidingObjectOperation>(typeof(IRefactoringOperation), "ObjectGuid", _cam, "OldName", "Cam1", "NewName", "Cam2");
            // This second rename concerns an object guid that is no cam in the project, so it must
            // add no operations.
            var other = Fake.Of<IRefactoringRenameLanguageModelProvidingObjectOperation>(typeof(IRefactoringOperation), "ObjectGuid", Guid.NewGuid(), "NewName", "X");
            var args = new RefactoringCollectDependingRefactoringsEventArgs(new[] { (IRefactoringOperation)rename, (IRefactoringOperation)other });
            // Bag.Set replaces the refactoring service the cam part gets from APEnvironment for
            // the span of the using block, so the created provider calls the fake factories.
            using (Bag.Set(typeof(PELTELOR.ElreVia.CAMObject.APEnvironment), "RefactoringServiceProvider", Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IRefactoringService>>("Value", service)))
                ((IProvideDependentRefactorings)ComponentManager.Singleton.CreateInstance(new Guid("{078079F7-2989-461C-B6E7-EDDDC48392E0}"))).ProvideDependentRefactorings(args);
            // Only the cam is renamed along: its list and its variable.
            Assert.Equal(new object[] { "GVL_for_Cam2", "Cam2" }, names);
            // The two operations passed in plus the two dependent ones added for the cam make
            // four.
            Assert.Equal(4, args.Operation.Count());
        }

        [Fact]
        public void RenamingACamInTheNavigatorRenamesItsListAndVariableWhereTheyAreUsed()
        {
            AddCam();
            // A program of the library that uses the cam's variable.
            const string stDeclaration = "PROGRAM Uses\nVAR\n\tpCam : POINTER TO MC_CAM_REF := ADR(GVL_for_Cam1.Cam1);\n\tCam10 : INT;\nEND_VAR\n";
            // The POU is created as an ST program in the same library so that its declaration can
            // refer to GVL_for_Cam1.Cam1.
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTests.POUFactory);
            IObject pou = factory.Create(new[] { Guid.Empty.ToString(), POUObjectFactoryTests.STFactory.ToString(), "", stDeclaration, "1" });
            Guid user = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), pou, "Uses", -1);

            var node = (ISVNode)SystemInstances.ObjectMgr.GetProjectStructure(_project.Handle).FindNode(_cam, true);
            // Renaming through the navigator node runs the whole rename, including the dependent
            // refactorings, not just the object name change.
            new PELTELOR.ElreVia.NavigatorControl.DefaultProjectModelNode(node).Rename("Cam2");
            Assert.Equal("Cam2", SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _cam).Name);
            var declaration = (PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)((PELTELOR.ElreVia.POUObject.IPOUObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, user).Object).Interface;
            // Only the qualified reference changes. Cam10 keeps its name, which shows that the
            // rename matches whole identifiers, not text prefixes.
            Assert.Equal(stDeclaration.Replace("GVL_for_Cam1.Cam1", "GVL_for_Cam2.Cam2"), declaration.TextDocument.Text);
        }

        [Fact]
        public void ThePropertiesPageSetsHowTheCamIsCompiled()
        {
            AddCam();
            // Each class with a type guid is created by the component manager.
            foreach (Type type in typeof(CAMObject).Assembly.GetTypes().Where(t => TypeGuidAttribute.FromType(t) != null))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
            // The properties editor factory must accept CAMObject. It is initialized with a fake
            // editor that hands out the same meta object for reading and modifying.
            var factory = (PELTELOR.ElreVia.Core.Views.IPropertiesEditorViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C37153FC-5EF5-4a74-8AFE-AE00ABC9A37C}"));
            Assert.True(factory.AcceptsObjectType(typeof(CAMObject), null));
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _cam);
            IPropertiesEditorView page = factory.Create(null);
            page.Initialize(Fake.Of<IEditor>("GetObjectToRead", (Func<object[], object>)(a => mo), "GetObjectToModify", (Func<object[], object>)(a => mo)));
            // Reload fills the single combo box from the object. A new cam's compile type is XYVA.
            page.Reload();
            var compileType = page.Control.Controls.OfType<System.Windows.Forms.ComboBox>().Single();
            Assert.Equal(CAMCompileType.XYVA, compileType.SelectedItem);
            compileType.SelectedItem = CAMCompileType.V4;
            // Save writes the combo's selection into the cam's Properties on the same meta object,
            // which is what the next assertion reads.
            page.Save(true);
            Assert.Equal(CAMCompileType.V4, ((CAMObject)mo.Object).Properties.CompileType);
        }

        [Fact]
        public void TheCamEditorShowsThePointsAndEnablesShowingTheGeneratedCode()
        {
            CAMObject cam = AddCam();
            // The show-generated-code command is created by its guid. It stays disabled until a
            // cam editor is the active view in the frame.
            var command = (PELTELOR.ElreVia.Core.Commands.IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{6A1E5D38-2D0D-4ed1-832E-E5CF622E38EB}"));
            var engine = (PELTELOR.ElreVia.Core.Host.Engine)SystemInstances.Engine;
            var frame = new PELTELOR.ElreVia.Core.Host.Frame();
            // The engine's frame is set here and cleared in finally, so later tests that open no
            // frame do not find this disposed one.
            engine.Frame = frame;
            try
            {
                frame.Show();
                Assert.False(command.Enabled);
                IEditorView view = frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _cam), Guid.Empty, null);
                var list = view.Control.Controls.OfType<System.Windows.Forms.ListView>().Single();
                Assert.Equal(cam.NumberOfPoints, list.Items.Count);
                // The list shows one row per point, and a cam always has at least its two ends.
                Assert.True(cam.NumberOfPoints >= 2);
                Assert.True(command.Enabled && command.IsVisible(false));

                string shown = null;
                // ExecuteBatch only returns after the GeneratedCode dialog is closed, so a
                // WinForms timer running on the same message loop polls every 50 ms for the
                // dialog, copies its text and closes it.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType().Name == "GeneratedCode");
                    if (dialog == null)
                        return;
                    timer.Stop();
                    shown = dialog.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text;
                    dialog.Close();
                };
                timer.Start();
                command.ExecuteBatch(new string[0]);
                // Line endings are made uniform first (CRLF to LF, then all LF to CRLF):
                // "a\r\nb\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc", which is the form the
                // TextBox is expected to hold.
                Assert.Equal(cam.GetDeclarationSnippet().Replace("\r\n", "\n").Replace("\n", "\r\n"), shown);
            }
            finally
            {
                engine.Frame = null;
                frame.Dispose();
            }
        }
    }
}
