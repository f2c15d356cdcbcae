/*
 * Exercises the visual editor as a user would. Each test opens a visualization in an editor hosted
 * by a real Frame, drives it through the command manager's batch words, and checks the result in
 * the editor or in the object manager. Some tests also check the project after it is saved, closed
 * and reopened. VisualEditorFrameTests builds a temporary project with one visualization for each
 * test and removes it in Dispose. Its static helpers InEditor, Run and HotkeysView are shared with
 * VisualEditorElementTests, which gets its project and its Install, AddVisu and ReadVisu from its
 * base class. Modal dialogs are answered by Windows Forms timers whose ticks run while the dialog
 * pumps messages. Both classes share one xUnit collection, so their tests never run in parallel on
 * the engine's global frame and profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace Tests.P113
{
    /// <summary>A visualization of a project (the visual object stand-in), in the editor in the frame and saved.</summary>
    [Collection("Projects of the engine")]
    public class VisualEditorFrameTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own fresh folder, and
        /// Dispose deletes it again.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "113-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Not readonly, because tests close the project and reopen it from its path. Dispose then
        /// closes whichever project is current.
        /// </summary>
        IProject _project;
        /// <summary>
        /// The visualization's Guid is chosen here, and it is still valid after a save and reopen,
        /// which the reopening tests depend on.
        /// </summary>
        readonly Guid _visu = Guid.NewGuid();

        public VisualEditorFrameTests()
        {
            // Runs for every test instance, before any project is created.
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            // Passes no project attributes, unlike FromALibrary, which creates a Primary project.
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Visu.project", new Guid[0]);
            // The factory is created through the component manager from the Guid that the
            // TypeGuidAttribute of VisualObjectFactory carries. Other tests here simply construct
            // it with new.
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(VisualObjectFactory)).Guid);
            // Guid.Empty as the parent puts the visualization at the top level of the project,
            // under the name "Visu".
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, _visu, factory.Create(), "Visu", -1);
        }

        public void Dispose()
        {
            // Closes the current project, which may be one reopened by the test, before its folder
            // and everything in it are deleted recursively.
            _project.Close();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheFrameOpensAVisualizationInTheEditorAndTheVisualCommandsRunOnIt()
        {
            InEditor(_project, _visu, editor =>
            {
                var visualEditor = (VisualEditor)editor.VisualEditor;
                // Assert.Same proves that the editor works on the very instance the object manager
                // hands out for reading, not on a copy.
                Assert.Same(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _visu).Object, visualEditor.CurrentVisualObject);
                // Forces a paint of the shown editor into an offscreen bitmap. The test only needs
                // this not to throw.
                using (var bitmap = new Bitmap(100, 100))
                    visualEditor.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 100));
                // Lets pending window messages, such as queued paints and layout, run before the
                // tab state is checked.
                Application.DoEvents();

                // The element list tab starts hidden. Only the showelementlist command, run after
                // selectall, makes it appear.
                Assert.False(editor.IsTabPageShown(CompoundEditorTabPages.VisualElemList));
                Run("visual selectall", "visual showelementlist");
                Assert.True(editor.IsTabPageShown(CompoundEditorTabPages.VisualElemList));
            });
        }

        [Fact]
        public void AClosedProjectTakesItsEditorsAlongAndTheCommandsRunOnTheReopenedOne()
        {
            InEditor(_project, _visu, editor =>
            {
                // Saved first, so that the reopened project still contains the visualization.
                Assert.True(_project.Save());
                string stPath = _project.Path;
                _project.Close();
                // Closing the project also closes its editor in the frame, so the frame lists no
                // editor views afterwards.
                Assert.Empty(SystemInstances.Engine.Frame.GetEditorViews());
                // Reassigned so that Dispose closes the reopened project and not the closed one.
                _project = SystemInstances.Engine.Projects.OpenProject(stPath);
                // Opens the visualization again in the same frame that InEditor created. InEditor
                // disposes that frame at the end.
                SystemInstances.Engine.Frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, _visu), Guid.Empty, null);
                Run("visual selectall");
            });
        }

        /// <summary>Opens the visualization of the project in the editor in a frame and hands the editor to the test.</summary>
        internal static void InEditor(IProject project, Guid visu, Action<CompoundVisualEditor> test, bool bShow = true)
        {
            // A new frame for every call, installed as the engine's frame so that OpenEditorView
            // and the commands run through it.
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            // The finally block disposes the frame and clears the engine's frame even when the
            // test's assertions throw, so later tests never find a disposed frame.
            try
            {
                // Callers pass false where painting cannot succeed; see the comment in the
                // alignment test.
                if (bShow)
                    frame.Show();
                IEditorView view = frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, visu), Guid.Empty, null);
                // Assert.IsType requires exactly CompoundVisualEditor, not a derived type, and
                // hands the view to the test cast to that type.
                test(Assert.IsType<CompoundVisualEditor>(view));
            }
            finally
            {
                frame.Dispose();
                SystemInstances.Engine.Frame = null;
            }
        }

        /// <summary>Runs the commands by their batch words.</summary>
        internal static void Run(params string[] commands)
        {
            // Each string holds a command's words separated by single spaces. For example, "visual
            // selectall" is split into "visual" and "selectall".
            foreach (string stWords in commands)
            {
                string[] arguments;
                // FindBatchCommand is a member of the concrete CommandManager, hence the cast. It
                // returns the command and, through arguments, what ExecuteBatch is then given.
                IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
                command.ExecuteBatch(arguments);
            }
        }

        /// <summary>The hotkeys table the editor shows after `visual showhotkeys`.</summary>
        internal static TreeTableView HotkeysView(Control editor)
        {
            // The command must open the hotkeys table before the control tree is searched for it.
            Run("visual showhotkeys");
            // Declared as null first so that the lambda can call itself. It yields each child
            // before that child's descendants.
            Func<Control, IEnumerable<Control>> all = null;
            all = c => c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(all(child)));
            // Single fails unless exactly one TreeTableView in the whole tree has a HotkeysModel.
            return all(editor).OfType<TreeTableView>().Single(v => v.Model is HotkeysModel);
        }

        [Fact]
        public void TheActionOfEachKindOpensInItsPanelOverTheHotkeysTableWithScrollBarsWhereItIsLarger()
        {
            InEditor(_project, _visu, editor =>
            {
                TreeTableView view = HotkeysView(editor);
                var model = (HotkeysModel)view.Model;
                // Maps a logical column to its index in the table's current column layout.
                Func<HotkeysModelLogicalColumn, int> column = model.ColumnCalculator.GetColumnIndex;
                // The ActionType column takes a kind's index in this list, so position i selects
                // kinds[i].
                InputActionFactoryInfo[] kinds = model.FactoriesInfoMap.AllInputActionFactoryInfos.Cast<InputActionFactoryInfo>().ToArray();
                for (int i = 0; i < kinds.Length; i++)
                {
                    // The blank row where a new hotkey is entered. It is reused for every kind.
                    HotkeysNode row = model.GetEmptyNode();
                    row.SetValue(column(HotkeysModelLogicalColumn.ActionType), i);
                    // Starts editing the Action cell, with no typed character, which opens the
                    // kind's panel over the table.
                    view.BeginEditCell(view.GetViewNode(row), column(HotkeysModelLogicalColumn.Action), '\0');
                    Panel panel = view.Controls.OfType<Panel>().Single();
                    // Passes when the panel does not scroll, or its content fits, or the vertical
                    // scroll bar shows. For example, with AutoScroll on, content 300 high in a
                    // client area 200 high needs VerticalScroll.Visible. The message names the
                    // failing kind.
                    Assert.True(!panel.AutoScroll || panel.DisplayRectangle.Height <= panel.ClientSize.Height || panel.VerticalScroll.Visible, kinds[i].ToString());
                    // Ends the edit so that the panel closes before the next kind, and the Single
                    // search finds just one panel again.
                    view.EndEditCell(true);
                }
            });
        }

        [Fact]
        public void AVisualizationIsSavedWithTheProjectAndReadBack()
        {
            // Changes go to the object taken for modification and take effect only when SetObject
            // commits it.
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _visu);
            var visu = (VisualObject)mo.Object;
            visu.ProfileCompatibilityId = 5;
            // Inserted at offset 0 of the empty interface, so its second line, index 1, is the
            // pValue declaration read back later.
            visu.Interface.Insert(0, "VAR_IN_OUT\n\tpValue : POINTER TO INT;\nEND_VAR\n");
            // Each read of UniqueId hands out the next number: first 0, then 1.
            Assert.Equal(new[] { 0, 1 }, new[] { visu.UniqueId, visu.UniqueId });
            // UniqueIdentifier also differs between two reads.
            Assert.NotEqual(visu.UniqueIdentifier, visu.UniqueIdentifier);
            // Commits the modified object to the object manager before the project is saved.
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
            Assert.True(_project.Save());
            string path = _project.Path;
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var read = Assert.IsType<VisualObject>(SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _visu).Object);
            Assert.Equal(5, read.ProfileCompatibilityId);
            // The counter was saved and read back: after the two reads above, the next id is 2.
            Assert.Equal(2, read.UniqueId);
            Assert.IsType<VisualElemList>(read.VisualElemList);
            Assert.Equal("\tpValue : POINTER TO INT;", read.Interface.GetLineText(1));
            // This visualization sits at the top level, not under an application, and reads back
            // Guid.Empty as its application.
            Assert.Equal(Guid.Empty, read.ApplicationGuid);
        }
    }

    /// <summary>Two elements of the active profile in a visualization open in the editor.</summary>
    [Collection("Projects of the engine")]
    public class VisualEditorElementTests : Tests.P114.ElementProject
    {
        /// <summary>A visualization of lamps (installed in the active profile) at these places.</summary>
        Guid Lamps(params Rectangle[] places)
        {
            // Installs the lamp type before the creator factory is created, so that the factory
            // can create lamps.
            Install(new[] { "VisuFbElemLamp" }, Tests.P115.ElementLibrary.Lamp);
            var factory = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}"));
            // Each rectangle becomes one lamp named Lamp0, Lamp1 and so on, in order. Places later
            // returns the rectangles in this same order.
            return AddVisu(places.Select((r, i) =>
            {
                var creator = factory.CreateInstance("VisuFbElemLamp");
                ((IRectangularElementCreator)creator).Position = r;
                return creator.CreateVisualElement("Lamp" + i);
            }).ToArray());
        }

        static Rectangle[] Places(IVisualElemList elements)
        {
            // GetRect fills the rectangle passed by ref. The two false flags are the same in every
            // call in this file.
            return elements.Cast<IVisualElem>().Select(e => { var r = Rectangle.Empty; e.GetRect(ref r, false, false); return r; }).ToArray();
        }

        [Fact]
        public void TheAlignmentCommandsAlignTheSelectedElementsOfTheOpenVisualization()
        {
            // The expected places fit each edge command moving the selection to its outermost such
            // edge. alignright to 110 leaves the first lamp at X 20, and alignbottom to 170 leaves
            // the second at Y 130. After centering, alignleft and aligntop take those smallest
            // values, 20 and 130, for all three lamps.
            Guid visu = Lamps(new Rectangle(10, 20, 90, 30), new Rectangle(60, 80, 50, 40), new Rectangle(30, 150, 20, 20));
            // Pairs each command word with the coordinate it must make equal. The centers use
            // integer division, so a width of 45 gives a half width of 22.
            var edges = new (string, Func<Rectangle, int>)[] { ("alignright", r => r.Right), ("alignbottom", r => r.Bottom), ("alignhorizontalcenter", r => r.X + r.Width / 2),
                ("alignverticalcenter", r => r.Y + r.Height / 2), ("alignleft", r => r.X), ("aligntop", r => r.Y) };

            // The frame is not shown: painting an element needs its generated code, and the placeholder for it the
            // platform's paint commands, neither here. The commands reach the editor through its element list tab.
            VisualEditorFrameTests.InEditor(_project, visu, editor =>
            {
                // The selection made once here stays in place for all six commands that follow.
                VisualEditorFrameTests.Run("visual showelementlist", "visual selectall");
                foreach (var (stCommand, edge) in edges)
                {
                    VisualEditorFrameTests.Run("visual " + stCommand);
                    // A single distinct value means every element now shares that edge in the
                    // editor's own element list, before any save.
                    Assert.Single(Places(((VisualEditor)editor.VisualEditor).CurrentVisualElemList).Select(edge).Distinct());
                }
            }, false);
            // Read after the frame is disposed: the editor's changes reached the object manager.
            Assert.Equal(new[] { new Rectangle(20, 130, 90, 30), new Rectangle(20, 130, 50, 40), new Rectangle(20, 130, 20, 20) }, Places(ReadVisu(visu).VisualElemList));
        }

        [Fact]
        public void TheSizeCommandsGiveTheSelectedElementsTheSizeOfTheFirst()
        {
            Guid visu = Lamps(new Rectangle(10, 20, 90, 30), new Rectangle(60, 80, 50, 40));
            // The first lamp is 90 by 30, so the second takes that size and keeps its position
            // (60, 80).
            VisualEditorFrameTests.InEditor(_project, visu, editor => VisualEditorFrameTests.Run("visual showelementlist", "visual selectall", "visual makesamewidth", "visual makesameheigth"), false);
            Assert.Equal(new[] { new Rectangle(10, 20, 90, 30), new Rectangle(60, 80, 90, 30) }, Places(ReadVisu(visu).VisualElemList));
        }

        [Fact]
        public void TheInputAssistantListsTheVisualizationsOfTheProject()
        {
            Guid visu = Lamps(new Rectangle(10, 20, 90, 30), new Rectangle(60, 80, 50, 40));
            // Adds a second, empty top-level visualization named "Main".
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new VisualObjectFactory().Create(), "Main", -1);
            var category = (IInputAssistantCategory)ComponentManager.Singleton.CreateInstance(new Guid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}"));
            // "Main" is listed before "Visu" although it was added after it, so the order is not
            // the order of insertion.
            Assert.Equal(new[] { "Main", "Visu" }, category.GetItems(false, _project.Handle, visu).Select(i => i.Name));
        }

        [Fact]
        public void TheLanguageModelOfTheVisualizationsIsUpdatedWithoutError()
        {
            Guid visu = Lamps(new Rectangle(10, 20, 90, 30), new Rectangle(60, 80, 50, 40));
            var output = new StringWriter();
            TextWriter console = Console.Out;
            // Captures console output. The finally block restores the original writer, even when
            // the editor throws.
            Console.SetOut(output);
            try
            {
                VisualEditorFrameTests.InEditor(_project, visu, editor => VisualEditorFrameTests.Run("visual showelementlist", "visual updatelanguagemodel"), false);
            }
            finally
            {
                Console.SetOut(console);
            }
            // A case-sensitive substring test on everything written to the console while the
            // command ran.
            Assert.DoesNotContain("Error", output.ToString());
        }

        [Fact]
        public void OnATargetVisuLightTheMembersOfElementsItDoesNotSupportAreRemoved()
        {
            // The simple element comes from Declaration, so its only input is nValue.
            Install(new[] { "VisuFbElemLamp", "VisuFbElemSimple" }, Tests.P115.ElementLibrary.Lamp, Declaration("VisuFbElemSimple"));
            string stDescription = Path.Combine(_folder, "light.devdesc.xml");
            // A minimal device description written into the test folder. Its identification is the
            // key under which the target settings are looked up next.
            File.WriteAllText(stDescription, "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 4711</Id><Version>3.5.16.0</Version>" +
                "</DeviceIdentification><DeviceInfo><Name>Light</Name></DeviceInfo></Device></DeviceDescription>");
            var device = PELTELOR.ElreVia.DeviceObject.GenericDeviceObject.FromDescription(stDescription);
            var settings = (PELTELOR.ElreVia.Core.TargetSettings.TargetSettings)SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            // Switches the target to light mode and lists only "Lamp" as an available element.
            settings.SetValue("visualization\\TargetConstraints\\TargetVisuLight", true);
            settings.SetValue("visualization\\TargetConstraints\\TargetVisualElements\\AvailableElements", "Lamp");
            // The device sits at the top level, and the visualization is added under it, so that
            // the device's settings apply to it.
            Guid gdDevice = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), device, "Light", -1);
            var factory = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}"));
            // The visualization is built in memory, elements included, before the object manager
            // receives it.
            var visuObject = new VisualObjectFactory().Create() as VisualObject;
            foreach (string stType in new[] { "VisuFbElemLamp", "VisuFbElemSimple" })
            {
                var creator = factory.CreateInstance(stType);
                ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 90, 30);
                IVisualElem elem = creator.CreateVisualElement(stType);
                ((IVisualElem6)elem).Id = visuObject.UniqueId;
                visuObject.VisualElemList.Add(elem);
            }
            // Member counts are recorded before the command, for comparison with the counts read
            // back after it.
            int[] before = visuObject.VisualElemList.Cast<IVisualElem5>().Select(e => e.MemberList.Count).ToArray();
            Guid visu = SystemInstances.ObjectMgr.AddObject(_project.Handle, gdDevice, Guid.NewGuid(), visuObject, "Visu", -1);

            VisualEditorFrameTests.InEditor(_project, visu, editor => VisualEditorFrameTests.Run("visual showelementlist", "visual removenotsupportedtargetvisulightproperties"), false);
            int[] after = ReadVisu(visu).VisualElemList.Cast<IVisualElem5>().Select(e => e.MemberList.Count).ToArray();
            // The lamp is listed as available and keeps its members; the simple element is
            // stripped to none.
            Assert.Equal(before[0], after[0]);
            Assert.Equal(0, after[1]);
        }

        /// <summary>
        /// Installs the lamp from a library as the repository does it (its code converted into the profile's content
        /// assembly), in a primary project that it activates the profile in, and runs the test on a visualization of two lamps.
        /// </summary>
        void WithLampsFromALibrary(Action<Guid> test)
        {
            // The same two places as in the other lamp tests, named Lamp0 and Lamp1.
            WithElementsFromALibrary(new[] { "VisuFbElemLamp" }, new[] { Tests.P115.ElementLibrary.Lamp }, factory => new[] { new Rectangle(10, 20, 90, 30), new Rectangle(60, 80, 50, 40) }.Select((r, i) =>
            {
                var creator = factory.CreateInstance("VisuFbElemLamp");
                ((IRectangularElementCreator)creator).Position = r;
                return creator.CreateVisualElement("Lamp" + i);
            }).ToArray(), test);
        }

        /// <summary>As WithLampsFromALibrary, the elements of these types installed from the library with these POUs.</summary>
        void WithElementsFromALibrary(string[] types, string[] declarations, Func<IVisualElemCreatorFactory, IVisualElem[]> elements, Action<Guid> test, string stProfile = "Tests", string[] baseDeclarations = null)
        {
            // The visualization is added only once the library elements are installed, inside
            // FromALibrary's try, so the cleanup there always follows it.
            FromALibrary(types, declarations, factory => test(AddVisu(elements(factory))), stProfile, baseDeclarations);
        }

        /// <summary>
        /// Installs the elements of these types from a library with the POUs into the profile, as WithLampsFromALibrary, and runs
        /// the test with the creator factory (the editor keeps the generated assembly of a profile name for the process).
        /// </summary>
        void FromALibrary(string[] types, string[] declarations, Action<IVisualElemCreatorFactory> test, string stProfile = "Tests", string[] baseDeclarations = null)
        {
            // The same library name is passed as both library arguments to InstallElement below.
            const string stLibrary = "VisuElems, 4.0.0.0 (System)";
            var libraries = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager11>();
            // The repository is inserted at index 0 and placed in the test folder. The finally
            // block removes it again.
            PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository = libraries.InsertRepository(0, _folder, "Tests113");
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests113.project", new[] { ProjectAttributes.Primary });
            // Describe writes a device description to the folder. The next line rewrites its Type
            // element before the device is imported.
            string stConverterDevice = Tests.P028.Repository.Describe(_folder, "converter.devdesc.xml", "0000 0004", "3.3.2.0", "Converter");
            File.WriteAllText(stConverterDevice, File.ReadAllText(stConverterDevice).Replace("<Type>4096<", "<Type>4097<"));
            var converterDevice = Tests.P028.Repository.Instance.ImportDevice(stConverterDevice, null);
            // The finally block removes the device and the repository in reverse order of
            // creation, even when the test fails.
            try
            {
                // When base declarations are given, a base library is installed first, in its own
                // "base" subfolder, and the main library is installed referring to it.
                if (baseDeclarations != null)
                    Tests.P115.ElementLibrary.Install(repository, Directory.CreateDirectory(Path.Combine(_folder, "base")).FullName, Tests.P115.ElementLibrary.stBase, baseDeclarations);
                // The interface declaration is always first, followed by the element declarations.
                Tests.P115.ElementLibrary.Install(repository, _folder, stLibrary, new[] { Tests.P115.ElementLibrary.Interface }.Concat(declarations).ToArray(),
                    baseDeclarations != null ? new[] { Tests.P115.ElementLibrary.stBase } : new string[0]);
                // Installed under stProfile. Tests with other element sets pass their own profile
                // name, because a profile's generated assembly is kept for the whole process.
                foreach (string stType in types)
                    _repository.InstallElement(_source, stProfile, stLibrary, stLibrary, stType);
                // Single requires the source to offer exactly one profile, which becomes the
                // active one.
                PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton.ActiveProfile = _source.AvailableProfiles.Single().Profile;
                // The creator factory is created only after the profile is active.
                test((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}")));
            }
            finally
            {
                Tests.P028.Repository.Instance.RemoveDevice(converterDevice, null);
                libraries.RemoveRepository(repository, false);
            }
        }

        [Fact]
        public void TheProjectSavedWithTheEditorOpenStoresItsEditOfElementsInstalledFromALibrary()
        {
            WithLampsFromALibrary(visu =>
            {
                // The project's save stores what the open editor changed (the editor is not saved itself).
                VisualEditorFrameTests.InEditor(_project, visu, editor =>
                {
                    // The rights are 100 and 110, so aligning both to 110 moves the first lamp to
                    // X 20, as read back after the reopen.
                    VisualEditorFrameTests.Run("visual showelementlist", "visual selectall", "visual alignright");
                    // Saved while the editor is still open.
                    Assert.True(_project.Save());
                }, false);
                string stPath = _project.Path;
                _project.Close();
                _project = SystemInstances.Engine.Projects.OpenProject(stPath);
                Assert.Equal(new[] { new Rectangle(20, 20, 90, 30), new Rectangle(60, 80, 50, 40) }, Places(ReadVisu(visu).VisualElemList));
                // The converted elements know no static state: the editor marks them dynamic.
                Assert.All(ReadVisu(visu).VisualElemList.Cast<IVisualElem8>(), e => Assert.Equal(false, e.GetVisualElemMember("__StaticElementMember").Value));
            });
        }

        [Fact]
        public void AHotkeyAddedInTheHotkeysEditorIsSavedWithTheProjectAndReadBack()
        {
            WithLampsFromALibrary(visu =>
            {
                VisualEditorFrameTests.InEditor(_project, visu, editor =>
                {
                    var model = (HotkeysModel)VisualEditorFrameTests.HotkeysView(editor).Model;
                    Func<HotkeysModelLogicalColumn, int> column = model.ColumnCalculator.GetColumnIndex;
                    // The blank row, as the user fills it: a key, a modifier, a kind of standard action and a new action of it.
                    HotkeysNode row = model.GetEmptyNode();
                    row.SetValue(column(HotkeysModelLogicalColumn.Key), "HEK_F2");
                    row.SetValue(column(HotkeysModelLogicalColumn.Ctrl), true);
                    // TakeWhile counts the kinds before the first one with a
                    // StandardInputActionFactoryWrapper, which gives that kind's index. For
                    // example, if two other kinds come first, the value is 2.
                    row.SetValue(column(HotkeysModelLogicalColumn.ActionType), model.FactoriesInfoMap.AllInputActionFactoryInfos.Cast<InputActionFactoryInfo>()
                        .TakeWhile(f => !(f.FactoryWrapper is StandardInputActionFactoryWrapper)).Count());
                    // Once the kind is set, the Action cell holds cell data whose Label is the
                    // InputActionData of that kind.
                    var data = (PELTELOR.ElreVia.VisualEditor.Hotkeys.InputActionData)((IconLabelTreeTableViewCellData)row.GetValue(column(HotkeysModelLogicalColumn.Action))).Label;
                    // A new action created from the kind's factory is set back into the cell,
                    // which completes the row.
                    data.ActionWrapper = data.FactoryInfo.FactoryWrapper.CreateNewActionWrapper();
                    row.SetValue(column(HotkeysModelLogicalColumn.Action), data);
                    Assert.True(_project.Save());
                });
                string stPath = _project.Path;
                _project.Close();
                _project = SystemInstances.Engine.Projects.OpenProject(stPath);
                // Exactly one hotkey must have been configured.
                IHotkeyInput hotkey = Assert.Single(((IVisualObject4)ReadVisu(visu)).Hotkeys.ConfiguredHotkeys);
                // The Ctrl column's true value is read back as the Control modifier.
                Assert.Equal(("HEK_F2", HotkeyModifiers.Control), (hotkey.Hotkey.CanonicalKeyName, hotkey.Hotkey.Modifiers));
                Assert.NotNull(Assert.IsAssignableFrom<IExecuteStandardAction>(hotkey.InputAction).InputAction);
            });
        }

        [Fact]
        public void TheElementListOfTheOpenEditorListsTheElementsOfItsVisualization()
        {
            // The element list nodes follow the order of the visualization's elements.
            WithLampsFromALibrary(visu => VisualEditorFrameTests.InEditor(_project, visu, editor =>
                Assert.Equal(new[] { "Lamp0", "Lamp1" }, ((VisualEditor)editor.VisualEditor).VisualElemListNodes.Select(n => n.Item.Name)), false));
        }

        [Fact]
        public void AVisualizationOfElementsInstalledFromALibraryIsPaintedInTheShownFrame()
        {
            WithLampsFromALibrary(visu => VisualEditorFrameTests.InEditor(_project, visu, editor =>
            {
                // Lets the shown frame lay out and paint before its content is captured.
                Application.DoEvents();
                var visualEditor = (VisualEditor)editor.VisualEditor;
                using (var bitmap = new Bitmap(visualEditor.Width, visualEditor.Height))
                {
                    visualEditor.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    // Each element paints its bounds (at 100 %): the left edges of both, the inside of the first.
                    Assert.Equal(new[] { Color.Black.ToArgb(), Color.Black.ToArgb() }, new[] { bitmap.GetPixel(10, 35), bitmap.GetPixel(60, 100) }.Select(c => c.ToArgb()));
                    // Point (50, 35) lies inside the first lamp, away from its edges.
                    Assert.NotEqual(Color.Black.ToArgb(), bitmap.GetPixel(50, 35).ToArgb());
                }
            }));
        }

        [Fact]
        public void TheListOfElementsAddsTheNamedElementToTheOpenVisualization()
        {
            // Both types are installed directly rather than from a library, and AddVisu with no
            // elements gives an empty visualization.
            Install(new[] { "VisuFbElemLamp", "VisuFbElemSimple" }, Tests.P115.ElementLibrary.Lamp, Declaration("VisuFbElemSimple"));
            Guid visu = AddVisu();
            VisualEditorFrameTests.InEditor(_project, visu, editor =>
            {
                // A list command on the visual editor that has the focus: its subcommands are the elements, its batch
                // words take one of them.
                // The editor in the shown frame paints nothing with a profile active (see the README): its errors are let go.
                System.Threading.ThreadExceptionEventHandler paintError = (sender, e) => { };
                // The handler swallows exceptions raised on the UI thread while the command runs,
                // and it is removed after the command.
                Application.ThreadException += paintError;
                ((Control)editor.VisualEditor).Focus();
                // Processes the focus change before the command is looked up.
                Application.DoEvents();
                string[] arguments;
                // The third word names the element to add and ends up in arguments.
                var command = (IListCommand)((CommandManager)SystemInstances.Engine.CommandManager).FindCommand(new[] { "visual", "addelement", "Lamp" }, out arguments);
                // Declaration gives the simple element its type name as its Name, which is why it
                // is listed as VisuFbElemSimple. The sort keeps the comparison independent of the
                // list's order.
                Assert.Equal(new[] { "Lamp", "VisuFbElemSimple" }, command.Subcommands.OrderBy(n => n));
                command.ExecuteBatch(arguments);
                Application.ThreadException -= paintError;
                IVisualObject edited = ((VisualEditor)editor.VisualEditor).CurrentVisualObject;
                // The word "Lamp" has been resolved to the lamp's type name.
                Assert.Equal(new[] { "VisuFbElemLamp" }, edited.VisualElemList.Cast<IVisualElem>().Select(e => e.TypeName));
            });
        }

        /// <summary>A frame element: its references, a structure holding a dynamic array of visualization references.</summary>
        const string Frame = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Frame'}\n{attribute 'ElementType' := 'FrameType'}\n" +
            "FUNCTION_BLOCK VisuFbElemFrame IMPLEMENTS IVisualElement\nVAR_INPUT\n\tm_References : VisuStructFrameReferences;\nEND_VAR\n";
        /// <summary>
        /// The structure pairs a pointer to an array of strings with its count, nCount, and is
        /// marked with the DynamicArray attribute.
        /// </summary>
        const string References = "{attribute 'DynamicArray'}\nTYPE VisuStructFrameReferences :\nSTRUCT\n\tpReferences : POINTER TO ARRAY [0..0] OF STRING;\n\tnCount : INT;\nEND_STRUCT\nEND_TYPE\n";

        [Fact]
        public void TheFrameSelectionReferencesTheChosenVisualizationAndGivesTheFrameItsSize()
        {
            FromALibrary(new[] { "VisuFbElemFrame", "VisuFbElemLamp" }, new[] { Frame, References, Tests.P115.ElementLibrary.Lamp }, factory =>
            {
                var creator = factory.CreateInstance("VisuFbElemFrame");
                ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 90, 30);
                IVisualElem frameElem = creator.CreateVisualElement("Frame");
                // A frame of the fixed scale takes the size of what it shows.
                ((IVisualElem6)frameElem).GetVisualElemMember("m_nIsotropicType").Value = "FIXED";
                Guid visu = AddVisu(frameElem);
                // Main is built in memory holding one lamp at (50, 40), 150 wide and 80 high, with
                // its id taken from Main's counter.
                var main = (VisualObject)new VisualObjectFactory().Create();
                var lamp = factory.CreateInstance("VisuFbElemLamp");
                ((IRectangularElementCreator)lamp).Position = new Rectangle(50, 40, 150, 80);
                IVisualElem lampElem = lamp.CreateVisualElement("Lamp");
                ((IVisualElem6)lampElem).Id = main.UniqueId;
                main.VisualElemList.Add(lampElem);
                Guid gdMain = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), main, "Main", -1);

                // The dialog is modal: a timer chooses "Main" among the available visualizations, inserts it and clicks OK.
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.OfType<PELTELOR.ElreVia.VisualEditor.Frameselection.FrameSelectionEditor>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    // Stopped before anything else, so that the next tick cannot enter the dialog
                    // again while it is being answered.
                    timer.Stop();
                    // Uses the first visible navigator control in the dialog and the single tree
                    // table inside it.
                    TreeTableView view = Descendants(dialog).OfType<PELTELOR.ElreVia.VisualEditor.VisuNavigator.VisuNavigatorControl>().First(c => c.Visible).Controls.OfType<TreeTableView>().Single();
                    // All flattens every node. Node kinds other than visualization nodes give
                    // null, which never equals gdMain.
                    view.Nodes.Cast<TreeTableViewNode>().SelectMany(All).Single(n => (view.GetModelNode(n) as PELTELOR.ElreVia.VisualEditor.VisuNavigator.IVisuNavigatorVisuNode)?.ObjectGuid == gdMain).Selected = true;
                    // Inserts the selected visualization with the button named "_insertSelection",
                    // then confirms with OK.
                    Descendants(dialog).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripButton>()).Single(b => b.Name == "_insertSelection").PerformClick();
                    Descendants(dialog).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
                };
                timer.Start();
                VisualEditorFrameTests.InEditor(_project, visu, editor =>
                {
                    // As a user works in the editor: it has the focus, and the property view (its timer) shows its properties.
                    ((Control)editor.VisualEditor).Focus();
                    // Twenty rounds of message processing with 50 ms pauses, about one second, let
                    // the property view's timer run.
                    for (int i = 0; i < 20; i++, System.Threading.Thread.Sleep(50))
                        Application.DoEvents();
                    VisualEditorFrameTests.Run("visual showelementlist", "visual selectall", "visual frameselection");
                });
                // Disposed only after the editor has closed, by which point the timer has already
                // stopped.
                timer.Dispose();

                IVisualElem6 frame = (IVisualElem6)ReadVisu(visu).VisualElemList.Cast<IVisualElem>().Single();
                Assert.Equal(new[] { "Main" }, frame.FrameInformation.ContainedVisualizations);
                // The position (10, 20) is kept, and the FIXED frame takes the size of Main's
                // content: 50 + 150 = 200 wide and 40 + 80 = 120 high.
                Assert.Equal(new Rectangle(10, 20, 200, 120), Places(ReadVisu(visu).VisualElemList).Single());
            }, "Frames");
        }

        [Fact]
        public void TheFramesInputAssistantListsAFrameThatShowsItsOwnVisualization()
        {
            FromALibrary(new[] { "VisuFbElemFrame" }, new[] { Frame, References }, factory =>
            {
                // An application object is placed under a "Plc Logic" object, and both
                // visualizations are placed under the application.
                var application = ((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"))).Create();
                Guid logic = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")), "Plc Logic", -1);
                Guid app = SystemInstances.ObjectMgr.AddObject(_project.Handle, logic, Guid.NewGuid(), application, "App", -1);
                var main = (VisualObject)new VisualObjectFactory().Create();
                IVisualElem frame = factory.CreateInstance("VisuFbElemFrame").CreateVisualElement("Frame");
                ((IVisualElem6)frame).Id = main.UniqueId;
                // The frame in Main shows Main itself as well as Other.
                frame.FrameInformation.ContainedVisualizations = new[] { "Main", "Other" };
                main.VisualElemList.Add(frame);
                Guid gdMain = SystemInstances.ObjectMgr.AddObject(_project.Handle, app, Guid.NewGuid(), main, "Main", -1);
                SystemInstances.ObjectMgr.AddObject(_project.Handle, app, Guid.NewGuid(), new VisualObjectFactory().Create(), "Other", -1);

                var category = (IInputAssistantCategory)ComponentManager.Singleton.CreateInstance(new Guid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}"));
                // The frames category must list items for Main, even though its frame shows Main
                // itself.
                Assert.NotEmpty(category.GetItems(false, _project.Handle, gdMain));
            }, "FrameCycle");
        }

        /// <summary>
        /// Yields every control below the given one, each before its own children.
        /// </summary>
        static IEnumerable<Control> Descendants(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// Yields the node and then all of its descendants, depth first.
        /// </summary>
        static IEnumerable<TreeTableViewNode> All(TreeTableViewNode node) => new[] { node }.Concat(node.Nodes.Cast<TreeTableViewNode>().SelectMany(All));

        /// <summary>
        /// Builds an element declaration named after its type, in the Special category, with a
        /// single INT input, nValue.
        /// </summary>
        static string Declaration(string stType) => "{attribute 'VisualElement'}\n{attribute 'Name' := '" + stType + "'}\n{attribute 'Category' := 'Special'}\n" +
            "FUNCTION_BLOCK " + stType + " IMPLEMENTS IVisualElement\nVAR_INPUT\n\tnValue : INT;\nEND_VAR\n";

        [Fact]
        public void TheTraceWizardDeclaresTheChosenVariableBindsItToTheSelectedTraceAndAddsItsTextField()
        {
            // Both elements come from Declaration, so each has only the nValue input.
            Install(new[] { "VisuFbElemRuntimeTrace", "VisuFbElemSimple" }, Declaration("VisuFbElemRuntimeTrace"), Declaration("VisuFbElemSimple"));
            var creator = ((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}"))).CreateInstance("VisuFbElemRuntimeTrace");
            ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 300, 100);
            Guid visu = AddVisu(creator.CreateVisualElement("Trace"));
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, visu);
            ((IVisualObject)mo.Object).Interface.Text = "VAR_INPUT\n\tnMode : INT := 2;\nEND_VAR\nVAR\n\tsLast : STRING(80);\nEND_VAR\n";
            SystemInstances.ObjectMgr.SetObject(mo, true, null);

            // The wizard's view is modal: a timer answers it with only the store file name checked (the buttons need
            // the platform's complex input creators, not here).
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form view = Application.OpenForms.OfType<PELTELOR.ElreVia.VisualEditor.Wizards.Trace.TraceWizardView>().FirstOrDefault();
                if (view == null)
                    return;
                timer.Stop();
                ITreeTableModel model = view.Controls.OfType<TreeTableView>().Single().Model;
                // Unchecks column 0 of every leaf. A row without children counts as a leaf itself.
                foreach (ITreeTableNode row in Enumerable.Range(0, model.Sentinel.ChildCount).Select(model.Sentinel.GetChild))
                    foreach (ITreeTableNode leaf in row.ChildCount == 0 ? new[] { row } : Enumerable.Range(0, row.ChildCount).Select(row.GetChild))
                        leaf.SetValue(0, false);
                // Checks the one option the test keeps, the second child of the fourth row, which
                // yields the sStoreFilename variable asserted below.
                model.Sentinel.GetChild(3).GetChild(1).SetValue(0, true);
                view.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            };
            timer.Start();
            VisualEditorFrameTests.InEditor(_project, visu, editor => VisualEditorFrameTests.Run("visual showelementlist", "visual selectall", "visual tracewizard"), false);
            timer.Dispose();

            IVisualObject read = ReadVisu(visu);
            // Carriage returns are removed, so line endings do not affect the comparison.
            Assert.Equal("VAR_INPUT\n\tnMode : INT := 2;\nEND_VAR\nVAR\n\tsLast : STRING(80);\n\tsStoreFilename : STRING;\nEND_VAR\n", read.Interface.Text.Replace("\r", ""));
            IVisualElem[] elems = read.VisualElemList.Cast<IVisualElem>().ToArray();
            // The trace element is bound to the new variable by its name.
            Assert.Equal("sStoreFilename", elems[0].GetVisualElemMember("ControlVariables.saveConfiguration.pVarSaveTraceFilename").Value);
            Assert.Equal(new[] { "VisuFbElemRuntimeTrace", "VisuFbElemSimple" }, elems.Select(e => e.TypeName));
            // The new element keeps the trace's X of 10 and sits below it: Y = 20 + 100 + 10 =
            // 130.
            Assert.Equal(new object[] { 10, 20 + 100 + 10 }, new[] { "m_StaticPosition.iX", "m_StaticPosition.iY" }.Select(m => elems[1].GetVisualElemMember(m).Value));
        }

        [Fact]
        public void TheTrendWizardAddsTheChosenDateRangeSelectorBelowTheSelectedTrend()
        {
            const string Selector = "{attribute 'VisualElement'}\n{attribute 'Name' := 'DateRange'}\nFUNCTION_BLOCK VisuFbElemDateRangeSelector IMPLEMENTS IVisualElement, IDateRangeSelector\n" +
                "VAR_INPUT\n\tAttachedElementInstanceName : STRING;\nEND_VAR\n";
            // Set inside the callback so that the visualization can be read after FromALibrary's
            // cleanup has run.
            Guid visu = Guid.Empty;
            // The declarations are the trend element, an empty IDateRangeSelector interface, and
            // the selector that implements it.
            WithElementsFromALibrary(new[] { "VisuFbElemTrend", "VisuFbElemDateRangeSelector" }, new[] { Declaration("VisuFbElemTrend"), "INTERFACE IDateRangeSelector\n", Selector }, factory =>
            {
                var creator = factory.CreateInstance("VisuFbElemTrend");
                ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 300, 100);
                return new[] { creator.CreateVisualElement("Trend") };
            }, trend =>
            {
                visu = trend;

            // The modal view is answered by a timer: the date range selector alone (the profile holds no time selector or legend).
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form view = Application.OpenForms.OfType<PELTELOR.ElreVia.VisualEditor.Wizards.Trend.TrendWizardView>().FirstOrDefault();
                if (view == null)
                    return;
                timer.Stop();
                ITreeTableModel model = view.Controls.OfType<TreeTableView>().Single().Model;
                // Unchecks the second and third rows, leaving only the first, the date range
                // selector, checked.
                model.Sentinel.GetChild(1).SetValue(0, false);
                model.Sentinel.GetChild(2).SetValue(0, false);
                view.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            };
            timer.Start();
            VisualEditorFrameTests.InEditor(_project, visu, editor => VisualEditorFrameTests.Run("visual showelementlist", "visual selectall", "visual trendwizard"), false);
            timer.Dispose();
            }, "Trend"); // a profile of its own: the editor keeps a profile's converted elements loaded for the process

            IVisualElem[] elems = ReadVisu(visu).VisualElemList.Cast<IVisualElem>().ToArray();
            Assert.Equal(new[] { "VisuFbElemTrend", "VisuFbElemDateRangeSelector" }, elems.Select(e => e.TypeName));
            // The trend records the selector's generated instance name, and the selector records
            // the trend's name, "Trend".
            Assert.Equal("Trend1DateRangeSelector", elems[0].GetVisualElemMember("m_AttachedElementInstances.m_sDateRangeSelectorInstanceName").Value);
            Assert.Equal("Trend", elems[1].GetVisualElemMember("AttachedElementInstanceName").Value);
            // The selector takes the trend's X and width, 10 and 300, and sits one unit below it:
            // Y = 20 + 100 + 1 = 121. Its height is 45.
            Assert.Equal(new object[] { 10, 20 + 100 + 1, 300, 45 }, new[] { "iX", "iY", "iWidth", "iHeight" }.Select(m => elems[1].GetVisualElemMember("m_StaticPosition." + m).Value));
        }

        [Fact]
        public void TheAlarmTableWizardOnItsDefaultsAddsARowOfButtonsEachTogglingItsVariableThroughTheInputOfTheBaseLibrary()
        {
            const string Button = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Button'}\nFUNCTION_BLOCK VisuFbElemButton IMPLEMENTS IVisualElement\nVAR_INPUT\n" +
                "\t{attribute 'Input'}\n\t{attribute 'ComplexInputs' := 'Visu_ToggleInput'}\n\tInput : DINT;\nEND_VAR\n";
            // The toggle input is declared in the base library, which is passed through
            // baseDeclarations.
            const string ToggleInput = "{attribute 'ComplexInput'}\nFUNCTION_BLOCK Visu_ToggleInput\nVAR_INPUT\n\t{attribute 'ExpressionAllowed'}\n\tVariable : BOOL;\nEND_VAR\n";
            // Created before the library is installed, but started only once the visualization
            // exists. It accepts the wizard's defaults with OK.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form view = Application.OpenForms.OfType<PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable.AlarmTableWizardView>().FirstOrDefault();
                if (view == null)
                    return;
                timer.Stop();
                view.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            };
            Guid visu = Guid.Empty;
            WithElementsFromALibrary(new[] { "VisuFbElemAlarmTable", "VisuFbElemButton" }, new[] { Declaration("VisuFbElemAlarmTable"), Button }, factory =>
            {
                var creator = factory.CreateInstance("VisuFbElemAlarmTable");
                ((IRectangularElementCreator)creator).Position = new Rectangle(10, 20, 300, 100);
                return new[] { creator.CreateVisualElement("Table") };
            }, table =>
            {
                visu = table;
                timer.Start();
                VisualEditorFrameTests.InEditor(_project, visu, editor =>
                {
                    // The second selectall also selects the new buttons, so the property view
                    // shows their properties.
                    VisualEditorFrameTests.Run("visual showelementlist", "visual selectall", "visual alarmtablewizard", "visual selectall");
                    Assert.Equal(5, ((VisualEditor)editor.VisualEditor).PropertyRootNodes.Length); // what the property view shows of a click
                }, false);
                timer.Dispose();
            }, "AlarmTable", new[] { ToggleInput });

            // Skips the alarm table, which is first, and leaves the buttons the wizard added.
            IVisualElem[] buttons = ReadVisu(visu).VisualElemList.Cast<IVisualElem>().Skip(1).ToArray();
            Assert.Equal(4, buttons.Length);
            // Each button's toggle input has a Variable node whose value names the variable it
            // toggles, in the order the buttons were added.
            Assert.Equal(new[] { "bAckSel", "bAckVisible", "bHistory", "bFreezeScrlPos" }, buttons.Select(b =>
                ((IBasicTypeNode)b.InputConfiguration.ComplexInputs.Single(c => c.ImplementationName == "Visu_ToggleInput").DescriptionTree.TypeNodes.Single(n => n.Name == "Variable")).Value));
        }
    }
}
