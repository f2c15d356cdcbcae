/*
 * Tests the visual element repository: repository sources, their profiles and elements, installing
 * elements from libraries, storing the active profile, and exporting texts. Each test gets a new
 * class instance, so the constructor registers a fresh temporary folder as the source "Tests115"
 * and Dispose removes that source and deletes the folder. The WriteProfile overloads chain from an
 * element type name to an identification, then to profile information with the main library, and
 * finally write the profile's folder and files through an undo manager. ElementLibrary builds
 * library projects from structured-text declarations for the tests that install or identify
 * elements. Most asserts read back what the repository lists after such writes or installs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using IManagedLibraryRepository = PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Xunit;
using ProfileInformation = PELTELOR.ElreVia.VisualElemRepository.ProfileInformation;
using UndoManager = PELTELOR.ElreVia.VisualElemRepository.UndoManager;

namespace Tests.P115
{
    /// <summary>
    /// The visual element repository as the host creates it, with a repository source of its own
    /// in a temporary folder (removed again at the end).
    /// </summary>
    [Collection("Projects of the engine")]
    public class VisualElementRepositoryTests : IDisposable
    {
        /// <summary>
        /// Display name in the form "TITLE, VERSION (COMPANY)", as ElementLibrary.Create splits it.
        /// </summary>
        const string MainLibrary = "VisuElems, 4.0.0.0 (System)";
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder under the temporary path.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "115-" + Guid.NewGuid().ToString("N"));
        readonly IVisualElementRepository4 _repository;
        readonly RepositorySource _source;

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with its own source and
        /// an empty folder.
        /// </summary>
        public VisualElementRepositoryTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _repository = (IVisualElementRepository4)ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
            _repository.Sources.AddRepositorySource("Tests115", _folder, false);
            // Single fails if the added source is missing or if the name occurs twice.
            _source = (RepositorySource)_repository.Sources.Single(s => s.Name == "Tests115");
        }

        public void Dispose()
        {
            // The source is unregistered before its folder is deleted recursively.
            _repository.Sources.RemoveRepositorySource(_source, false);
            Directory.Delete(_folder, true);
        }

        /// <summary>Writes a profile with one element (no description tree) into the source as an installation leaves it.</summary>
        internal static void WriteProfile(RepositorySource src, string stProfile, string stElementType, string stInterface = null)
        {
            // Every list is an empty array rather than null; an interface name is stored
            // lower-cased as a key, e.g. "IVisualElement" becomes "ivisualelement".
            WriteProfile(src, stProfile, new VisualElementIdentification
            {
                ForPersistency = new VisualElementPersistentInfo
                {
                    Name = "Lamp", TypeName = stElementType, Category = "Lamps/Switches", LibDisplayName = MainLibrary,
                    Type = VisualElementType.Rectangle, Inputs = new string[0], SubTypes = new string[0],
                    AdditionalLibraries = new string[0], AvailableEvents = new AvailableInputEvent[0],
                    Attributes = new Hashtable(), Interfaces = stInterface == null ? new Hashtable() : new Hashtable { { stInterface.ToLowerInvariant(), null } }, Visible = true,
                }
            });
        }

        /// <summary>Writes a profile with these elements (e.g. ones that ElementLibrary.Identify made) into the source as an installation leaves it.</summary>
        internal static void WriteProfile(RepositorySource src, string stProfile, params VisualElementIdentification[] elements)
        {
            var libraries = new LibrariesInformation();
            // The profile lists only the main library, marked as its main element library.
            libraries.Add(new SingleLibraryInformation(MainLibrary, VisuLibraryUsage.MainElementLibrary));
            WriteProfile(src, stProfile, new ProfileInformation(libraries, null, null), elements);
        }

        /// <summary>Writes a profile with this information (its libraries and updates) and these elements.</summary>
        internal static void WriteProfile(RepositorySource src, string stProfile, ProfileInformation info, params VisualElementIdentification[] elements)
        {
            // Computes the profile's folder relative to the source and collects the inputs of all
            // elements into one content object that the info files are written from.
            var profile = new VisualizationProfile(stProfile, src);
            string root = FileSystemRepositorySourceProfileWrapper.ProfileRelativePath(src, profile, "");
            var content = new RepositoryContent(src, elements, elements.SelectMany(e => e.AvailableInputs).ToArray());
            var undo = new UndoManager();
            // The folder is created first, then one element folder per element and then the info
            // files; Finish ends the undo manager's sequence once all actions have run.
            undo.DoAction(new CreateFolderAction(root));
            foreach (var element in elements)
                undo.DoAction(new WriteElementFolderAction(root, element, undo));
            undo.DoAction(new WriteRepositoryInfoAction(Path.Combine(root, "repositoryinfo"), content, true));
            undo.DoAction(new WriteInputInformationAction(Path.Combine(root, "inputs"), content));
            undo.DoAction(new WriteProfileInfoFileAction(Path.Combine(root, "profileinfo"), info));
            undo.DoAction(new WriteFormatInfoFileAction(Path.Combine(root, "formatinfo"), 3, 3));
            undo.DoAction(new WriteTimeStampFileAction(Path.Combine(root, "timestamp"), DateTime.Now.Ticks));
            // This format file goes to the source's root folder, not into the profile folder like
            // the files before it.
            undo.DoAction(new WriteFormatInfoFileAction(Path.Combine(src.RootFolder, "formatinfo"), 1, 0));
            undo.Finish();
        }

        [Fact]
        public void SourceInAFolderListsItsProfilesAndTheirElements()
        {
            // The source added in the constructor is also found in the stored options, with the
            // same folder.
            Assert.Contains(OptionsHelper.LoadRepositorySources(), s => s.Name == "Tests115" && s.RootFolder == _folder);
            WriteProfile(_source, "Tests", "VisuFbElemLamp");

            IRepositoryProfile profile = _source.AvailableProfiles.Single();
            Assert.Equal("Tests", profile.Profile.Name);
            // The display name is rebuilt from the profile library's title and version plus the
            // literal company part to compare with MainLibrary.
            Assert.Equal(MainLibrary, profile.Profile.Libraries.Single().Title + ", " + profile.Profile.Libraries.Single().Version + " (System)");
            IVisualElementIdentification element = profile.Content.Elements.Single();
            Assert.Equal("VisuFbElemLamp", element.TypeName);
            Assert.Equal("Lamp", element.Name);
            Assert.Equal(MainLibrary, element.InstallationLibrary);
            Assert.Same(_source, element.Source);
            // The repository-wide list of installed elements includes the element from this source
            // as well.
            Assert.Contains(((VisualElementRepository)_repository).GetAllInstalledElements(true), e => e.TypeName == "VisuFbElemLamp");
        }

        [Fact]
        public void ActiveProfileIsStoredWithTheProjectOptionsAndReadBack()
        {
            WriteProfile(_source, "Tests", "VisuFbElemLamp");
            var profile = (VisualizationProfile)_source.AvailableProfiles.Single().Profile;
            // A primary project is needed to hold the workspace object that the options are stored
            // in.
            IProject project = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests115.project", new[] { ProjectAttributes.Primary });
            try
            {
                var workspaceGuid = PELTELOR.ElreVia.WorkspaceObject.WorkspaceObject.ObjectGuid;
                // The options object is fetched for modification, given the active profile and
                // written back with SetObject before ActiveProfile is read.
                var workspace = OptionsHelper.GetOptionsObjectToModify();
                OptionsHelper.SetActiveProfile(profile, workspace);
                SystemInstances.ObjectMgr.SetObject(workspace, true, null);

                var read = (VisualizationProfile)OptionsHelper.ActiveProfile;
                // Reading gives a new profile object that equals the stored one and points to the
                // same source.
                Assert.NotSame(profile, read);
                Assert.True(read.IsEqual(profile));
                Assert.Same(_source, read.ContainingSource);
                Assert.Equal(MainLibrary, PELTELOR.ElreVia.VisualElemRepository.Utilities.GetMainLibraryDisplayNameFromProfile(read));
                // The compatibility duplicate does not count as equal to the profile it came from.
                Assert.False(read.IsEqual(read.DuplicateForCompatibility()));
                // The workspace object of the project now holds option data.
                Assert.NotNull(((IWorkspaceObject)SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, workspaceGuid).Object).OptionData);
            }
            finally
            {
                project.Close();
            }
        }

        [Fact]
        public void AnElementOfALibraryIsInstalledIntoAProfileOfTheSourceWithItsDescription()
        {
            var libraries = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager11>();
            // Registers the temporary folder as a managed library repository at index 0, so the
            // libraries installed below land in it.
            IManagedLibraryRepository repository = libraries.InsertRepository(0, _folder, "Tests115");
            var installed = new List<IVisualElementIdentification>();
            // Collects every element the source reports as installed, so the test can check that
            // failed installs add none.
            RepositoryElementEventHandler handler = (sender, e) => installed.Add(e.Element);
            _source.ElementInstalled += handler;
            IProject primary = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests115.project", new[] { ProjectAttributes.Primary });
            // The description of the converter device that the conversion application is built on.
            string stConverterDevice = Tests.P028.Repository.Describe(_folder, "converter.devdesc.xml", "0000 0004", "3.3.2.0", "Converter");
            // Changes the device type in the written description before it is imported.
            File.WriteAllText(stConverterDevice, File.ReadAllText(stConverterDevice).Replace("<Type>4096<", "<Type>4097<"));
            IDeviceIdentification converterDevice = Tests.P028.Repository.Instance.ImportDevice(stConverterDevice, null);
            try
            {
                // The library holds the interface, the lamp element and a plain function block
                // without the VisualElement attribute.
                ElementLibrary.Install(repository, _folder, MainLibrary, ElementLibrary.Interface, ElementLibrary.Lamp, "FUNCTION_BLOCK VisuFbPlain\nVAR_INPUT\n\tx : BOOL;\nEND_VAR\n");

                _repository.InstallElement(_source, "Tests", MainLibrary, MainLibrary, "VisuFbElemLamp");
                IVisualElementIdentification element = installed.Single();
                Assert.Equal("Lamp", element.Name);
                Assert.Equal("Lamps/Switches", element.Category);
                // Only the VAR_INPUT members xState and nColor become nodes; nCount, declared
                // under VAR, does not.
                Assert.Equal(new[] { "xState", "nColor" }, element.GenericElementTree.TypeNodes.Select(n => n.Name));
                Assert.Equal("VisuFbElemLamp", _source.AvailableProfiles.Single(p => p.Profile.Name == "Tests").Content.Elements.Single().TypeName);
                Assert.True(File.Exists(Path.Combine(_folder, "profiles", "Tests", "profileinfo")));
                // The converted code of the profile's elements is its content assembly.
                Assert.Equal(Path.Combine(_folder, "profiles", "Tests", "VisualElements.dll"), _source.AvailableProfiles.Single(p => p.Profile.Name == "Tests").Content.ContentAssembly);

                // The plain block exists but is not a visual element, while VisuFbElemNone does
                // not exist at all; the two cases raise different exceptions.
                Assert.Throws<VisualElementRepositoryNoVisuElementException>(() => _repository.InstallElement(_source, "Tests", MainLibrary, MainLibrary, "VisuFbPlain"));
                Assert.Throws<VisualElementRepositoryElementNotFoundException>(() => _repository.InstallElement(_source, "Tests", MainLibrary, MainLibrary, "VisuFbElemNone"));
                // Neither failed install raised ElementInstalled.
                Assert.Single(installed);
            }
            finally
            {
                // Cleanup unhooks the handler, closes the project, removes the device and then the
                // library repository, even when an assert has failed.
                _source.ElementInstalled -= handler;
                primary.Close();
                Tests.P028.Repository.Instance.RemoveDevice(converterDevice, null);
                libraries.RemoveRepository(repository, false);
            }
            // The library loaded into the conversion application is closed with the primary project.
            Assert.DoesNotContain(SystemInstances.Engine.Projects.Projects, p => p.Id == MainLibrary);
        }

        [Fact]
        public void AnElementIdentifiedFromItsSignatureIsListedWithItsDescriptionFromTheProfile()
        {
            // The element is identified from its signature in a library project, then written into
            // a profile.
            WriteProfile(_source, "Tests", ElementLibrary.Identify(_folder, MainLibrary, "VisuFbElemLamp", ElementLibrary.Interface, ElementLibrary.Lamp));

            IVisualElementIdentification element = _source.AvailableProfiles.Single().Content.Elements.Single();
            Assert.Equal("VisuFbElemLamp", element.GenericElementTree.Name);
            Assert.Equal(new[] { "xState", "nColor" }, element.GenericElementTree.TypeNodes.Select(n => n.Name));
            Assert.True(element.GenericElementTree.TypeNodes[0].Attributes.HasAttribute("ExpressionAllowed"));
        }

        [Fact]
        public void AnElementIsIdentifiedWhenOnlyALaterSubTypeHasATranslatedText()
        {
            // LampKinds has two members, and only Round carries a DisplayTextId; the element names
            // eKind as its sub-element member.
            IProject project = ElementLibrary.Create(_folder, MainLibrary, new[] { ElementLibrary.Interface,
                "TYPE LampKinds :\nSTRUCT\n\tPlain : BOOL;\n\t{attribute 'DisplayTextId' := 'Round'}\n\tRound : BOOL;\nEND_STRUCT\nEND_TYPE\n",
                "{attribute 'VisualElement'}\n{attribute 'SubElementMember' := 'eKind'}\nFUNCTION_BLOCK VisuFbElemLamp IMPLEMENTS IVisualElement\nVAR_INPUT\n\teKind : LampKinds;\nEND_VAR\n" });
            try
            {
                var textList = (TextListObject)ComponentManager.Singleton.CreateInstance(new Guid("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}"));
                textList.AddLanguage("de");
                // Row 0 is removed before the one row with the German text for Round is added.
                textList.RemoveRow(0);
                textList.AddRow(new TextListRow { ID = "Round", Default = "Round", LanguageTexts = new ArrayList { "Rund" } });
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), textList, "Texts", -1);

                var element = new VisualElementIdentification(PELTELOR.ElreVia.VisualElemRepository.Utilities.FindSignatureInLibrary(MainLibrary, "VisuFbElemLamp"), MainLibrary, new string[0]);
                // Both struct members are listed as sub-types, in declaration order, although only
                // the later one has a translated text.
                Assert.Equal(new[] { "Plain", "Round" }, element.SubElementTypes);
            }
            finally
            {
                project.Close();
            }
        }

        [Fact]
        public void InstallingFromALibraryThatIsNotThereFailsAndAddsNoProfile()
        {
            Assert.Throws<VisualElementRepositoryElementNotFoundException>(() =>
                _repository.InstallElement(_source, "Tests", "Missing, 1.0.0.0 (Nobody)", MainLibrary, "VisuFbElemLamp"));
            // The failed install left no profile behind in the source.
            Assert.Empty(_source.AvailableProfiles);
            // This call fails on the extension name parts before the missing library matters,
            // since the exception is not the not-found one.
            Assert.Throws<ProfileNameContainsBlanksOrDotsException>(() =>
                _repository.InstallElementInExtension(_source, "Tests", "My Company", "Ext", "1.0", "Missing, 1.0.0.0 (Nobody)", MainLibrary, "VisuFbElemLamp"));
        }

        [Fact]
        public void AnUpdateThatCannotLoadTheElementLibrariesLeavesTheProfileAsItWas()
        {
            WriteProfile(_source, "Tests", "VisuFbElemLamp");
            string root = Path.Combine(_folder, "profiles", "Tests");
            // Each entry joins a file's path with its content, so the comparison below catches any
            // added, removed or changed file.
            string[] before = Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => f + File.ReadAllText(f)).ToArray();

            // MainLibrary is installed nowhere in this test, so the update cannot load it and
            // throws.
            Assert.Throws<VisualElementRepositoryElementNotFoundException>(() => ((VisualElementRepository)_repository).Update(_source, "Tests", null));
            Assert.Equal(before, Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => f + File.ReadAllText(f)).ToArray());
            Assert.Equal("VisuFbElemLamp", _source.AvailableProfiles.Single().Content.Elements.Single().TypeName);
        }

        [Fact]
        public void DestroyingASourceGivenByARelativeFolderEmptiesTheFolder()
        {
            // A relative folder resolves against the current directory, not the temporary one.
            string stRelative = "115-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(stRelative);
            try
            {
                _repository.Sources.AddRepositorySource("Tests115Relative", stRelative, false);
                var source = (RepositorySource)_repository.Sources.Single(s => s.Name == "Tests115Relative");
                WriteProfile(source, "Tests", "VisuFbElemLamp");

                // With true, removing the source empties its folder; the folder itself remains,
                // since its entries can still be listed.
                _repository.Sources.RemoveRepositorySource(source, true);
                Assert.Empty(Directory.GetFileSystemEntries(stRelative));
            }
            finally
            {
                Directory.Delete(stRelative, true);
            }
        }

        [Fact]
        public void SourcesKeepTheirOrderNamesAndTheSystemRepository()
        {
            IRepositorySourceCollection sources = _repository.Sources;
            IRepositorySource system = sources[0];
            Assert.True(system.Internal);
            // "TESTS115" differs from the existing name only in case and is refused, so names are
            // compared without case.
            Assert.Throws<ArgumentException>(() => sources.AddRepositorySource("TESTS115", _folder, false));
            // The internal system source at index 0 cannot be removed.
            Assert.Throws<VisualElementNoEditInternalRepository>(() => sources.RemoveRepositorySource(system, false));

            sources.MoveRepositorySource(_source, 0);
            Assert.Same(_source, sources[0]);
            // Moving a source also changes the order stored in the options.
            Assert.Equal("Tests115", OptionsHelper.LoadRepositorySources()[0].Name);
            // Moves the source to the last position again.
            sources.MoveRepositorySource(_source, sources.Count - 1);
        }

        [Fact]
        public void TheHostCreatesEachClassOfTheRepositoryByItsTypeGuid()
        {
            Assert.IsType<ProjectArchiveCategory>(ComponentManager.Singleton.CreateInstance(new Guid("{56038349-74C1-4c08-A43A-78A2533B3E5E}")));
            Assert.IsType<ExtensionsProjectArchiveCategory>(ComponentManager.Singleton.CreateInstance(new Guid("{A232FB49-D4E0-4e3a-B21B-08A5526A6688}")));
            Assert.IsType<ObsoleteProjectArchiveCategory>(ComponentManager.Singleton.CreateInstance(new Guid("{676094E5-7793-40e2-B152-23D7405508BB}")));
            Assert.IsType<RepositorySource>(ComponentManager.Singleton.CreateInstance(new Guid("{4443F731-BA43-4A1B-A108-EC03941FE636}")));
            Assert.IsType<VersionInfo>(ComponentManager.Singleton.CreateInstance(new Guid("{C611E400-7FB9-4c35-B9AC-4E314B599643}")));
            Assert.IsType<TextlistExporter>(ComponentManager.Singleton.CreateInstance(new Guid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}")));
            // The profile manager is a system instance, got by its interface rather than by a
            // GUID.
            Assert.IsType<VisualProfileManager>(ComponentManager.Singleton.GetSystemInstance<IVisualizationProfileManager>());
        }

        [Fact]
        public void AVersionWithTheSameMajorAndAHigherMinorPartIsGreater()
        {
            Assert.True(new VersionInfo("2.5").Greater(new VersionInfo("2.3")));
            // A version is not greater than an equal one.
            Assert.False(new VersionInfo("2.3").Greater(new VersionInfo("2.3")));
        }

        [Fact]
        public void TheTextsOfAProfileAreExportedPerLibraryAndPerLanguage()
        {
            WriteProfile(_source, "Tests", "VisuFbElemLamp");
            var textList = (TextListObject)ComponentManager.Singleton.CreateInstance(new Guid("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}"));
            textList.AddLanguage("de");
            textList.RemoveRow(0);
            textList.AddRow(new TextListRow { ID = "Lamp", Default = "Lamp", LanguageTexts = new ArrayList { "Lampe" } });
            var texts = new PersistantTextsTable();
            texts.AddTexts(MainLibrary, "ElementTexts", textList);
            var content = (RepositoryContent)_source.AvailableProfiles.Single().Content;
            // The text table, with one German text for the library's ElementTexts, is put on the
            // profile's content before export.
            content.PersistantTexts = texts;
            string exported = Path.Combine(_folder, "export");
            Directory.CreateDirectory(exported);
            var messages = new List<string>();

            Assert.True(new TextlistExporter().Export(new Consumer(messages), _source.AvailableProfiles.Single().Profile, exported, true, "en"));
            Assert.Contains(">Lamp<", File.ReadAllText(Path.Combine(exported, "VisuElems__4.0.0.0_(System).xml")));
            Assert.Contains(">Lampe<", File.ReadAllText(Path.Combine(exported, "de.xml")));
            // The export reports exactly one message to the consumer.
            Assert.Single(messages);
        }

        /// <summary>
        /// Stores each message as its severity followed by its text, so a test can count and read
        /// them.
        /// </summary>
        class Consumer : IMessageConsumer
        {
            readonly List<string> _messages;

            public Consumer(List<string> messages)
            {
                _messages = messages;
            }

            public void ProcessMessage(string stMessage, Severity severity)
            {
                _messages.Add(severity + " " + stMessage);
            }
        }
    }
}
