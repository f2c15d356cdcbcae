/*
 * Tests the device repository the way the host process sees it. The static Repository class hands
 * out the single system instance, redirected once to a temporary root so that imports land there,
 * and writes small descriptions for the tests to import. DeviceRepositoryTests imports, caches,
 * archives, converts and removes devices, vendor descriptions and download servers. Each Dispose
 * removes every installed device and restores the UI culture. The dialog tests run the repository
 * command in a Frame and use a WinForms timer to reach its dialog once it shows, inspect it and
 * close it, so that ExecuteBatch returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceRepository;
using Xunit;

namespace Tests.P028
{
    /// <summary>
    /// The device repository of the test process: the host's system instance, whose system source
    /// is ROOT/Devices in a temporary folder (the OEM customization's location of it).
    /// </summary>
    static class Repository
    {
        /// <summary>
        /// One root per test process, shared by every class that uses Instance and deleted by the
        /// ProcessExit handler registered below.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "028-" + Guid.NewGuid().ToString("N"));
        static DeviceRepository s_repository;

        public static DeviceRepository Instance
        {
            get
            {
                // Only the first read does the setup; every later read returns the same instance.
                if (s_repository == null)
                {
                    SystemInstances.Engine.Initialize();
                    // The system source is ROOT/Devices whatever root is set when the repository
                    // reads its sources again (it does when its cache file changes or is missing).
                    var engine = (PELTELOR.ElreVia.Core.Host.Engine)SystemInstances.Engine;
                    // Wrapping the current customization keeps every other answer and changes only
                    // the repository location.
                    engine.OEMCustomization = new RootLocation(engine.OEMCustomization);
                    s_repository = (DeviceRepository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
                    // Another test may have asked it first (each device adapter of the protocol
                    // parts does): its sources are read again, under Root.
                    typeof(DeviceRepository).GetField("_bIsInitialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(s_repository, false);
                    // Reading Sources triggers that second read; calling GetType only turns the
                    // expression into a statement.
                    s_repository.Sources.GetType();
                    // The root outlives each test class, so it is removed only when the process
                    // exits.
                    AppDomain.CurrentDomain.ProcessExit += delegate { Directory.Delete(Root, true); };
                }
                return s_repository;
            }
        }

        /// <summary>The engine's OEM customization with the system repository's location at ROOT/Devices.</summary>
        public class RootLocation : PELTELOR.ElreVia.Core.IOEMCustomization
        {
            /// <summary>
            /// Public so a test can unwrap it and put the engine's own customization back for a
            /// while.
            /// </summary>
            public readonly PELTELOR.ElreVia.Core.IOEMCustomization Inner;

            public RootLocation(PELTELOR.ElreVia.Core.IOEMCustomization inner) { Inner = inner; }

            /// <summary>
            /// Only the SystemRepositoryLocation key of the DeviceRepository section is answered
            /// here; everything else goes to Inner.
            /// </summary>
            static bool IsLocation(string stSection, string stKey) { return stSection == "DeviceRepository" && stKey == "SystemRepositoryLocation"; }

            /// <summary>
            /// The location key counts as present even if Inner lacks it; both the object and
            /// string getters return ROOT/Devices for it, while the bool and int getters always ask
            /// Inner.
            /// </summary>
            public bool HasValue(string stSection, string stKey) { return IsLocation(stSection, stKey) || Inner.HasValue(stSection, stKey); }
            public object GetValue(string stSection, string stKey) { return IsLocation(stSection, stKey) ? Path.Combine(Root, "Devices") : Inner.GetValue(stSection, stKey); }
            public string GetStringValue(string stSection, string stKey) { return IsLocation(stSection, stKey) ? Path.Combine(Root, "Devices") : Inner.GetStringValue(stSection, stKey); }
            public bool GetBoolValue(string stSection, string stKey) { return Inner.GetBoolValue(stSection, stKey); }
            public int? GetIntValue(string stSection, string stKey) { return Inner.GetIntValue(stSection, stKey); }
            public string ProductPathComponent { get { return Inner.ProductPathComponent; } }
        }

        /// <summary>The folder of the system source.</summary>
        public static string Devices
        {
            // The first source is taken as the system source; its file URL is turned back into a
            // local path.
            get { return new Uri(Instance.Sources[0].LocationUrl).LocalPath; }
        }

        /// <summary>A device description file (type 4096) in the folder, naming an icon beside it.</summary>
        public static string Describe(string stFolder, string stFile, string stId, string stVersion, string stName)
        {
            // Creates the folder if needed and writes a four-byte icon beside the description. The
            // device's DeviceInfo Name reads unnamed but points at the local Name string, so
            // reading stName back shows the English string lookup worked.
            Directory.CreateDirectory(stFolder);
            File.WriteAllBytes(Path.Combine(stFolder, "dev.ico"), new byte[] { 0, 0, 1, 0 });
            string stPath = Path.Combine(stFolder, stFile);
            // In the format, {0} is the id, {1} the version and {2} the display name; the type is
            // always 4096.
            File.WriteAllText(stPath, string.Format(
                "<DeviceDescription><Strings namespace='local'><Language lang='en'><String identifier='Name'>{2}</String></Language></Strings>" +
                "<Files namespace='local'><Language lang='en'><File fileref='local' identifier='Icon'><LocalFile>dev.ico</LocalFile></File></Language></Files>" +
                "<Device><DeviceIdentification><Type>4096</Type><Id>{0}</Id><Version>{1}</Version></DeviceIdentification>" +
                "<DeviceInfo><Name name='local:Name'>unnamed</Name><Vendor name='local:Vendor'>Vendor</Vendor><Icon name='local:Icon'>dev.ico</Icon><Category>4096</Category></DeviceInfo>" +
                "<Connector moduleType='8' interface='Common.PCI' role='parent' connectorId='1' hostpath='-1' /></Device></DeviceDescription>", stId, stVersion, stName));
            return stPath;
        }
    }

    public class DeviceRepositoryTests : IDisposable
    {
        /// <summary>
        /// Both prompts throw, so any overwrite question or error during extraction fails the test,
        /// with its text in the message.
        /// </summary>
        class Notify : PELTELOR.ElreVia.ProjectArchive.IExtractProjectArchiveNotifyHandler
        {
            public PELTELOR.ElreVia.ProjectArchive.PromptOverwriteResult PromptOverwrite(string a, string b) { throw new Exception("overwrite " + a); }
            public PELTELOR.ElreVia.ProjectArchive.PromptErrorResult PromptError(string a, string b) { throw new Exception("error " + a + b); }
        }

        readonly string _folder = Path.Combine(Path.GetTempPath(), "028s-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Reading the shared instance here does the one-time redirection to Root before any test
        /// body runs.
        /// </summary>
        readonly DeviceRepository _repository = Repository.Instance;
        /// <summary>
        /// Kept so Dispose can restore the culture that the constructor replaces.
        /// </summary>
        readonly System.Globalization.CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

        public DeviceRepositoryTests()
        {
            // The descriptions' strings are looked up in the user interface's language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
        }

        public void Dispose()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = _culture;
            // Every device is removed, not only this test's, so the shared repository starts empty
            // for the next test. The list is copied before the removals begin.
            foreach (IDeviceDescription device in _repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
                _repository.RemoveDevice(device.DeviceIdentification, null);
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void EachClassWithATypeGuidIsCreatedByTheComponentManager()
        {
            // Each type of the repository assembly marked with a TypeGuid must be created by its
            // GUID as exactly that type. The system instance must be the one Repository.Instance
            // holds.
            foreach (Type type in typeof(DeviceRepository).Assembly.GetTypes().Where(t => t.IsDefined(typeof(TypeGuidAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
            Assert.Same(_repository, ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>());
        }

        [Fact]
        public void InstalledDescriptionIsListedCachedReadBackAndRemoved()
        {
            // The id A 1/x holds a space and a slash, to show how an id is turned into a folder
            // name.
            IDeviceIdentification id = _repository.ImportDevice(Repository.Describe(_folder, "a.devdesc.xml", "A 1/x", "1.2.0.0", "Device A"), null);
            Assert.Equal(new object[] { 4096, "A 1/x", "1.2.0.0" }, new object[] { id.Type, id.Id, id.Version });
            // Installs land in Type/Id/Version under the source. The id's slash is written as %2F
            // while the space stays, giving A 1%2Fx, and the icon is copied beside device.xml.
            string stDirectory = Path.Combine(Repository.Devices, "4096", "A 1%2Fx", "1.2.0.0");
            Assert.True(File.Exists(Path.Combine(stDirectory, "device.xml")));
            Assert.True(File.Exists(Path.Combine(stDirectory, "dev.ico")));
            Assert.Equal("Device A", _repository.GetDevice(id).DeviceInfo.Name);

            // Another repository reads the devices from the cache file of the source.
            var other = new DeviceRepository();
            // Reading Sources makes this second repository load from the source's cache file,
            // where it finds the device without an import.
            other.Sources.GetType();
            IDeviceDescription cached = other.GetDevice(_repository.CreateDeviceIdentification(4096, "A 1/x", "1.2.0.0"));
            Assert.Equal("Device A", cached.DeviceInfo.Name);
            Assert.Equal("Vendor", cached.DeviceInfo.Vendor);
            Assert.Equal("Common.PCI", cached.Connectors[0].Interface);
            // The cached description still carries its device XML node.
            Assert.True(((DeviceDescriptionBase)cached).DeviceNode != null);

            _repository.RemoveDevice(id, null);
            Assert.Null(_repository.GetDevice(id));
            // Removing the only device of type 4096 deletes the type's folder as well, not just
            // the version folder.
            Assert.False(Directory.Exists(Path.Combine(Repository.Devices, "4096")));
        }

        [Fact]
        public void ConverterFactoryImportsByContent()
        {
            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C633F245-876F-45E8-AAB4-3FBD994C08B8}"));
            Assert.IsType<AllDeviceDescriptionConverterFactory>(factory);
            Assert.StartsWith("All supported files (*.xml)|*.xml", factory.FileFilter);
            string stFile = Repository.Describe(_folder, "b.xml", "B", "2.0.0.0", "Device B");
            // Importing through the all-types factory's GUID lets the content choose the
            // converter, even though the file ends only in .xml.
            IDeviceIdentification id = _repository.ImportDevice(stFile, null, TypeGuidAttribute.FromObject(factory).Guid, true);
            Assert.Equal("B", id.Id);
            Assert.Equal("Device B", _repository.GetDevice(id).DeviceInfo.Name);
        }

        [Fact]
        public void ProjectArchiveCarriesADeviceAndPutsItBack()
        {
            IDeviceIdentification id = _repository.ImportDevice(Repository.Describe(_folder, "g.devdesc.xml", "G", "1.0.0.0", "Device G"), null);
            // The attribute's GUID is put in braces to build a Guid from text; the Guid
            // constructor accepts that form.
            var category = (ProjectArchiveCategory)ComponentManager.Singleton.CreateInstance(new Guid("{" + TypeGuidAttribute.FromType(typeof(ProjectArchiveCategory)).Guid + "}"));
            // The item text holds name, id, version, type and a .zip ending, separated by runs of
            // spaces; the same text is used to save and to extract.
            const string stItem = "Device G     G     1.0.0.0     4096     .zip";
            var archive = new MemoryStream();
            category.SaveArchiveItem(0, stItem, archive);
            // Removing the device after saving proves that the extraction puts it back, rather
            // than finding it still installed.
            _repository.RemoveDevice(id, null);

            // Rewinds the stream so extraction reads the archive from its start.
            archive.Position = 0;
            Assert.True(category.ExtractArchiveItem(null, stItem, archive, new Notify()));
            // After the items are finished the device is found again, with its icon in
            // Type/Id/Version.
            category.FinishArchiveItems(null, new[] { stItem });
            Assert.Equal("Device G", _repository.GetDevice(id).DeviceInfo.Name);
            Assert.True(File.Exists(Path.Combine(Repository.Devices, "4096", "G", "1.0.0.0", "dev.ico")));
        }

        [Fact]
        public void DownloadServersOfTheOptionPageGiveTheDownloadUrlsOfAMissingDevice()
        {
            var editor = (PELTELOR.ElreVia.Core.Options.IOptionEditor2)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(DevoceDownloadOptionEditor)).Guid);
            var control = (DeviceDownloadOptionControl)editor.CreateControl();
            // The option control holds one tree table, whose model lists the download servers.
            var model = (DownloadUrlsModel)control.Controls.OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single().Model;
            try
            {
                // The default server is listed first, an empty row to type into after it.
                Assert.Equal(2, model.Sentinel.ChildCount);
                // Child 1, the empty row, gets a valid URL, which adds a new empty child 2; that
                // row gets text that is not a URL. Child 0, the default server, is cleared. Save
                // still succeeds.
                model.SetUrl((DownloadUrlNode)model.Sentinel.GetChild(1), "http://localhost:8080/devices/");
                model.SetUrl((DownloadUrlNode)model.Sentinel.GetChild(2), "not a url");
                model.SetUrl((DownloadUrlNode)model.Sentinel.GetChild(0), "");
                string stMessage = null;
                System.Windows.Forms.Control failed = null;
                Assert.True(editor.Save(control, ref stMessage, ref failed));

                var item = new DeviceDownloadItem(_repository.CreateDeviceIdentification(4096, "H", "1.0.0.0"), null);
                Assert.Equal(new[] { "http://localhost:8080/devices/4096/H/1.0.0.0" }, item.DownloadInfo.Select(i => i.DownloadUrl.ToString()).ToArray());
                Assert.Equal("H", item.ToString());
            }
            finally
            {
                // Deletes the saved server list from the user options, so later runs start from
                // the default again.
                PELTELOR.ElreVia.Core.SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.User).CreateSubKey(OptionsHelper.SUB_KEY).DeleteValue("DeviceDownloadServers");
                control.Dispose();
            }
        }

        [Fact]
        public void TheSystemSourceIsTheFolderThatTheRepositoryLocationsNameElseDevices()
        {
            string stRoot = Path.Combine(_folder, "root");
            Directory.CreateDirectory(Path.Combine(stRoot, "Settings"));
            // Points the component manager at an empty root with a Settings folder and unwraps
            // RootLocation, so new repositories follow the plain rules. The finally restores both,
            // rewrapping whatever customization is current.
            string stOld = ComponentManager.Singleton.RootFolder;
            ComponentManager.Singleton.RootFolder = stRoot;
            var engine = (PELTELOR.ElreVia.Core.Host.Engine)SystemInstances.Engine;
            engine.OEMCustomization = ((Repository.RootLocation)engine.OEMCustomization).Inner;
            try
            {
                var plain = new DeviceRepository();
                // With no locations file, the system source is Devices under the root folder.
                Assert.Equal(Path.Combine(stRoot, "Devices"), new Uri(plain.Sources[0].LocationUrl).LocalPath);
                // A RepositoryLocations.ini whose Default section has a Devices entry moves the
                // system source to that folder; the line starting with a semicolon is a comment.
                File.WriteAllLines(Path.Combine(stRoot, "Settings", "RepositoryLocations.ini"), new[] { "; locations", "[Default]", "Devices = " + Path.Combine(_folder, "Elsewhere") });
                Assert.Equal(Path.Combine(_folder, "Elsewhere"), new Uri(new DeviceRepository().Sources[0].LocationUrl).LocalPath);
            }
            finally
            {
                ComponentManager.Singleton.RootFolder = stOld;
                engine.OEMCustomization = new Repository.RootLocation(engine.OEMCustomization);
            }
        }

        [Fact]
        public void ImportsRaiseInstallingAndUpdatingWhichMayRefuseThem()
        {
            string stFile = Repository.Describe(_folder, "d.devdesc.xml", "D", "1.0.0.0", "Device D");
            string stEvents = string.Empty;
            // The installing handler refuses by setting an exception on the event arguments; the
            // stream import then returns null and installs nothing.
            EventHandler<DeviceRepositoryCancelEventArgs> refuse = (sender, e) => { stEvents += "refused;"; e.Exception = new InvalidOperationException(); };
            DescriptionEventHandler installed = (sender, e) => stEvents += "installed " + e.DeviceIdentification.Id + ";";
            DescriptionEventHandler updated = (sender, e) => stEvents += "updated;";
            _repository.DescriptionInstalling += refuse;
            Assert.Null(_repository.ImportDevice(File.OpenRead(stFile), null, _folder));
            Assert.Null(_repository.GetDevice(_repository.CreateDeviceIdentification(4096, "D", "1.0.0.0")));
            _repository.DescriptionInstalling -= refuse;
            _repository.DescriptionInstalled += installed;
            _repository.DescriptionUpdated += updated;
            try
            {
                // Two imports of the same file: the first raises installed with id D, and the
                // second, finding it present, raises only updated.
                _repository.ImportDevice(stFile, null);
                _repository.ImportDevice(stFile, null);
            }
            finally
            {
                _repository.DescriptionInstalled -= installed;
                _repository.DescriptionUpdated -= updated;
            }
            // The joined text pins down both which events fire and their order.
            Assert.Equal("refused;installed D;updated;", stEvents);
        }

        [Fact]
        public void BadDescriptionsModulesAndUnknownDevicesAreRefused()
        {
            Directory.CreateDirectory(_folder);
            string stFile = Path.Combine(_folder, "e.devdesc.xml");
            // This description holds only an identification; importing it throws an XmlException
            // and installs nothing.
            File.WriteAllText(stFile, "<DeviceDescription><Device><DeviceIdentification><Type>1</Type><Id>E</Id><Version>1</Version></DeviceIdentification></Device></DeviceDescription>");
            Assert.Throws<XmlException>(() => _repository.ImportDevice(stFile, null));
            Assert.Equal(0, _repository.GetAllDevices().Count);
            // Removing a module identification, or a device that is not installed, throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => _repository.RemoveDevice(_repository.CreateModuleIdentification(1, "E", "1", "m"), null));
            Assert.Throws<ArgumentException>(() => _repository.RemoveDevice(_repository.CreateDeviceIdentification(1, "E", "1"), null));
        }

        [Fact]
        public void VendorDescriptionsGiveTheFamiliesOfDevices()
        {
            Directory.CreateDirectory(_folder);
            string stFile = Path.Combine(_folder, "vendor.xml");
            // Vendor 42 has family 1 and family 12, whose parent is written 42:1, the vendor id
            // and family id joined by a colon.
            File.WriteAllText(stFile, "<VendorDescription><VendorId>42</VendorId><Family id='1'><Name>Drives</Name></Family><Family id='12' parent='42:1'><Name>Servo</Name></Family></VendorDescription>");
            Assert.Equal(42, _repository.ImportVendorDescription(stFile, null).VendorId);
            try
            {
                // An imported vendor file is copied to Additional/Vendors/42 under the system
                // source.
                Assert.True(File.Exists(Path.Combine(Repository.Devices, "Additional", "Vendors", "42", "vendor.xml")));
                IDeviceFamily family = _repository.GetDeviceFamily("42:12");
                Assert.Equal("Servo", family.Name);
                Assert.Equal("Drives", _repository.GetDeviceFamily(family.ParentFamily).Name);
                // An unknown family of a known vendor gives null, while a key with no family part
                // throws ArgumentException.
                Assert.Null(_repository.GetDeviceFamily("42:99"));
                Assert.Throws<ArgumentException>(() => _repository.GetDeviceFamily("42"));
            }
            finally
            {
                _repository.RemoveVendorDescription(42, null);
            }
            // Once removed, no vendor description is left in the repository.
            Assert.Empty(_repository.GetAllVendorDescriptions());
        }

        [Fact]
        public void TheCatalogueFilledAgainShowsItsDevicesAndAStarFindsTheNewestVersion()
        {
            // Versions 1.9 and 1.10 of H: compared as text, 1.9 would sort after 1.10, so picking
            // 1.10 for the star shows the parts are compared as numbers.
            _repository.ImportDevice(Repository.Describe(_folder, "h9.devdesc.xml", "H", "1.9.0.0", "Device H"), null);
            _repository.ImportDevice(Repository.Describe(_folder, "h10.devdesc.xml", "H", "1.10.0.0", "Device H"), null);
            var model = new DeviceRepositoryModel(null, false, null, null, false, null, false, null, null, true, true, true, true, AddDeviceContext.None, null);
            model.Refill(false, true, true);
            // Both versions appear as separate description nodes somewhere in the refilled tree.
            Assert.Equal(2, Nodes(model.Sentinel).OfType<DeviceDescriptionNode>().Count());
            Assert.Equal("1.10.0.0", model.GetDeviceNodes(_repository.CreateDeviceIdentification(4096, "H", "*"))[0].DeviceDescription.DeviceIdentification.Version);
        }

        /// <summary>
        /// Walks the tree depth-first through nested iterators, yielding each child before its own
        /// descendants.
        /// </summary>
        static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode> Nodes(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            for (int i = 0; i < node.ChildCount; i++)
                foreach (var child in new[] { node.GetChild(i) }.Concat(Nodes(node.GetChild(i))))
                    yield return child;
        }

        [Fact]
        public void RepositoryCommandShowsTheInstalledDevicesInItsDialog()
        {
            _repository.ImportDevice(Repository.Describe(_folder, "f.devdesc.xml", "F", "1.0.0.0", "Device F"), null);
            var commands = (CommandManager)SystemInstances.Engine.CommandManager;
            string[] arguments;
            // The words installation devicerepository find the command. Run with no arguments it
            // throws because it would need interaction, and with one argument it throws for too
            // many. The download command throws for too few with one argument.
            IStandardCommand command = commands.FindBatchCommand(new[] { "installation", "devicerepository" }, out arguments);
            Assert.IsType<DeviceRepositoryCommand>(command);
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(arguments));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
            Assert.Throws<BatchTooFewArgumentsException>(() => new DownloadMissingDevices().ExecuteBatch(new[] { "1" }));

            string stShown = null;
            ShowDialog(command, arguments, dialog =>
            {
                var view = dialog.Controls.Find("_treeTableView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                // Every top-level node's rows, expanded, are joined with commas; the imported
                // device's name must be among them.
                stShown = string.Join(",", view.Nodes.Cast<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode>().SelectMany(Rows).ToArray());
            });
            Assert.Contains("Device F", stShown);
        }

        [Fact]
        public void RepositoryDialogShowsEveryControlApartInsideItsParent()
        {
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "installation", "devicerepository" }, out arguments);
            var faults = new System.Collections.Generic.List<string>();
            int nChecked = 0;
            // At least ten visible controls must be checked, so the layout check covers a real
            // dialog.
            ShowDialog(command, arguments, dialog => nChecked = CheckApart(dialog, faults));
            Assert.Empty(faults);
            Assert.True(nChecked >= 10, "controls checked: " + nChecked);
        }

        /// <summary>
        /// Each visible control of the parent lies inside its client area with a size, and no two
        /// visible siblings overlap (the panels of a split container are its own); answers the
        /// count of controls checked.
        /// </summary>
        static int CheckApart(System.Windows.Forms.Control parent, System.Collections.Generic.List<string> faults)
        {
            // Only visible controls are checked and counted; the count adds those found by the
            // recursion below.
            var visible = parent.Controls.Cast<System.Windows.Forms.Control>().Where(c => c.Visible).ToList();
            int nChecked = visible.Count;
            for (int i = 0; i < visible.Count; i++)
            {
                System.Drawing.Rectangle bounds = visible[i].Bounds;
                // Bounds are in the parent's client coordinates, so a child must fit inside
                // ClientRectangle; a zero or negative width or height is a fault too.
                if (bounds.Width <= 0 || bounds.Height <= 0 || !parent.ClientRectangle.Contains(bounds))
                    faults.Add(visible[i].Name + " " + bounds + " outside " + parent.Name + " " + parent.ClientRectangle);
                // Each pair is compared once, j after i. Overlap is not checked inside a split
                // container, whose two panels are its own children.
                if (!(parent is System.Windows.Forms.SplitContainer))
                    for (int j = i + 1; j < visible.Count; j++)
                        if (bounds.IntersectsWith(visible[j].Bounds))
                            faults.Add(visible[i].Name + " " + bounds + " over " + visible[j].Name + " " + visible[j].Bounds);
                // A tree table view's inner controls are counted as part of it and not walked.
                if (!(visible[i] is PELTELOR.ElreVia.Controls.Controls.TreeTableView))
                    nChecked += CheckApart(visible[i], faults);
            }
            return nChecked;
        }

        /// <summary>Runs the command in a frame and hands its dialog, once shown, to look at; then closes it.</summary>
        static void ShowDialog(IStandardCommand command, string[] arguments, Action<DeviceRepositoryDialog> look)
        {
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            // The timer ticks on the UI thread while the command's modal dialog runs its message
            // loop, checking every 200 ms for a visible dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                DeviceRepositoryDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<DeviceRepositoryDialog>().FirstOrDefault();
                // Until the dialog exists and is visible the tick does nothing, and the timer
                // keeps running.
                if (dialog == null || !dialog.Visible)
                    return;
                // Stopped before looking, so the next tick can't start a second look.
                timer.Stop();
                try
                {
                    look(dialog);
                }
                finally
                {
                    // Closing in finally ends the modal loop even if the look throws, so
                    // ExecuteBatch returns.
                    dialog.Close();
                }
            };
            try
            {
                timer.Start();
                command.ExecuteBatch(arguments);
            }
            finally
            {
                // Runs even if the command throws: the timer is disposed, the engine's frame
                // cleared, and the frame disposed.
                timer.Dispose();
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        static System.Collections.Generic.IEnumerable<string> Rows(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node)
        {
            // Each node is expanded before its first cell and its children are read.
            node.Expand();
            // A null first cell yields an empty string instead of failing.
            yield return node.CellValues[0] == null ? string.Empty : node.CellValues[0].ToString();
            foreach (PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode child in node.Nodes)
                foreach (string row in Rows(child))
                    yield return row;
        }
    }
}
