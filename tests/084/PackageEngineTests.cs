/*
 * Exercises the package engine end to end and the package designer that builds packages for it.
 * PackageEngineTests points the shared component manager's root folder, where the package database
 * lies, at a fresh temporary folder in its constructor and restores it in Dispose; xUnit makes a
 * new instance per test, so each test gets its own folder. One test writes an extracted package to
 * disk and then loads, installs, lists and uninstalls it, and another checks the target folder of
 * file and folder items. PackageCheckTests drives the design context's check and manifest writing
 * through the static Manager's package and design context, which each test sets first and clears
 * in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using Xunit;

namespace Tests.P084
{
    /// <summary>
    /// The package engine as the host creates it, with the component manager's root folder (where
    /// the package database lies) in a temporary folder.
    /// </summary>
    public class PackageEngineTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no dashes) keeps each instance's folder apart; the
        /// root, the package source and the install target all lie beneath it, so one recursive
        /// delete in Dispose removes everything.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "pkg-" + Guid.NewGuid().ToString("N"));
        readonly string _root;
        /// <summary>
        /// The singleton outlives this instance, so its previous root is kept here and put back in
        /// Dispose; otherwise later tests would find a deleted folder as the root.
        /// </summary>
        readonly string _oldRoot;

        public PackageEngineTests()
        {
            _root = Path.Combine(_folder, "root");
            Directory.CreateDirectory(_root);
            ComponentManager manager = ComponentManager.Singleton;
            // Fails early when the component manager has no registered types, since every engine,
            // factory and item below is created through it.
            Assert.NotEmpty(manager.Types);
            _oldRoot = manager.RootFolder;
            manager.RootFolder = _root;
        }

        public void Dispose()
        {
            ComponentManager.Singleton.RootFolder = _oldRoot;
            // Runs after the root is restored, so the manager no longer points into the folder
            // being deleted.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The manifest writes this id in "B" format, with braces, and the test later looks the
        /// installed package up by it.
        /// </summary>
        static readonly Guid PACKAGE = new Guid("{5E0C3A55-3B0A-4C4E-9E37-0D1C8B7E2A10}");

        /// <summary>
        /// Lays out an extracted package under _folder/package: data/readme.txt holding "hello",
        /// and a package.manifest with one component holding one File item whose TargetFolder is
        /// the given folder and whose Path is relative to the package directory. Returns the
        /// manifest's path; its directory is the base from which the item paths are resolved.
        /// </summary>
        string WritePackage(string target)
        {
            string dir = Path.Combine(_folder, "package");
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            File.WriteAllText(Path.Combine(dir, "data", "readme.txt"), "hello");
            File.WriteAllText(Path.Combine(dir, "package.manifest"),
                "<Package><General><Id>" + PACKAGE.ToString("B") + "</Id><Version>1.0.0.0</Version><Name>Test package</Name></General>" +
                "<Components><Component><General><Id>1</Id><Name>Files</Name></General>" +
                "<Items><File><TargetFolder>" + target + "</TargetFolder><Path>data/readme.txt</Path></File></Items>" +
                "</Component></Components></Package>");
            return Path.Combine(dir, "package.manifest");
        }

        [Fact]
        public void InstallsListsAndUninstallsAPackage()
        {
            IPackageEngine engine = ComponentManager.Singleton.GetSystemInstance<IPackageEngine>();
            string target = Path.Combine(_folder, "target");
            string manifest = WritePackage(target);

            IPackage package;
            // The stream is closed as soon as loading returns, so the manifest has to be read
            // during the call, while the data file is found through the directory passed
            // alongside.
            using (Stream s = File.OpenRead(manifest))
                package = engine.LoadExtractedPackage(s, Path.GetDirectoryName(manifest));
            IPackageInstallationContext context = engine.CreateContext(package);
            // Selects the complete package, here its single component, for the installation.
            context.SelectComplete();
            Assert.True(engine.Install(context));

            // The item's relative path "data/readme.txt" is kept beneath the TargetFolder, so the
            // file lands at target/data/readme.txt.
            Assert.Equal("hello", File.ReadAllText(Path.Combine(target, "data", "readme.txt")));
            // Single checks that the fresh database holds exactly one installed package and takes
            // it.
            IPackageInstallationInfo installed = engine.GetInstalledPackages().Single();
            Assert.Equal(PACKAGE, installed.Id);

            engine.Uninstall(engine.GetInstalledPackage(PACKAGE, new Version(1, 0, 0, 0)));
            Assert.False(File.Exists(Path.Combine(target, "data", "readme.txt")));
            Assert.Empty(engine.GetInstalledPackages());
        }

        [Fact]
        public void FileAndFolderItemsOfTheDesignerGoToTheFolderTypedIn()
        {
            string target = Path.Combine(_folder, "target");
            var file = new FileItem { TargetFolder = target };
            var folder = new FolderItem { TargetFolder = target };

            // With null and true as arguments, both item kinds return the TargetFolder exactly as
            // it was typed in.
            Assert.Equal(target, file.GetTargetDirectory(null, true));
            Assert.Equal(target, folder.GetTargetDirectory(null, true));
        }
    }
}

namespace Tests.P084
{
    using PELTELOR.ElreVia.Core.Views;

    /// <summary>
    /// Creates the package designer's view through the view factory registered under its type guid.
    /// </summary>
    public class PackageDesignerViewTests
    {
        [Fact]
        public void TheDesignerViewFactoryCreatesTheView()
        {
            var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{E65D7C32-7CB4-4401-8833-C600C3EE404F}"));

            IView view = factory.Create();

            Assert.IsType<PackageDesignerView>(view);
            // The view owns a Windows Forms control, so it is disposed once the checks are done.
            Assert.NotNull(view.Control);
            ((IDisposable)view).Dispose();
        }
    }
}

namespace Tests.P084
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Messages;

    public class PackageCheckTests
    {
        /// <summary>
        /// Runs the design check with a throwaway TreeView and counts the error messages stored
        /// under the designer's category. The tests compare the counts of two checks, so each
        /// check's messages must replace those of the previous one rather than add to them.
        /// </summary>
        static int CheckErrors(PackageDesignContext context)
        {
            Assert.False(context.CheckContraints(false, new TreeView()));
            return SystemInstances.MessageStorage.GetMessages(PackageDesignerMessageCategory.Singleton).Count(m => m.Severity == Severity.Error);
        }

        [Fact]
        public void TheCheckOfAPackageDesignRequiresTheMandatoryValues()
        {
            var engine = (PackageEngine)ComponentManager.Singleton.GetSystemInstance<IPackageEngine>();
            var context = (PackageDesignContext)engine.CreatePackageDesignContext();
            // The factories and the check work on Manager's package and design context, so both
            // are set before any item is created.
            Manager.PackageDesignContext = context;
            Manager.Package = (Package)context.CreateNewPackage();
            try
            {
                // The option item is created without a value; giving it one is expected to remove
                // exactly one error, for example 3 errors before and 2 after.
                var component = (Component)new ComponentFactory().Create(Manager.Package);
                var option = (OptionItem)new OptionItemFactory().Create(component);

                int nErrors = CheckErrors(context);
                option.Value = 42;

                Assert.Equal(nErrors - 1, CheckErrors(context));
            }
            finally
            {
                // The package's base directory, where its manifest is written, must be deleted
                // before Package is cleared, because its path is read from the package.
                Directory.Delete(Manager.Package.BaseDirectory, true);
                Manager.Package = null;
                Manager.PackageDesignContext = null;
            }
        }

        [Fact]
        public void TheCheckReportsAMissingInsertionAnchorOnlyForItsItem()
        {
            var engine = (PackageEngine)ComponentManager.Singleton.GetSystemInstance<IPackageEngine>();
            var context = (PackageDesignContext)engine.CreatePackageDesignContext();
            Manager.PackageDesignContext = context;
            Manager.Package = (Package)context.CreateNewPackage();
            try
            {
                var component = (Component)new ComponentFactory().Create(Manager.Package);
                // Two toolbar command items go into one component. Only the first gets an anchor
                // of Guid.Empty, and exactly one more error is expected, so the missing anchor is
                // reported for that item alone and not for its sibling.
                var first = (AddToolbarCommandItem)new AddToolBarCommandItemFactory().Create(component);
                new AddToolBarCommandItemFactory().Create(component);

                int nErrors = CheckErrors(context);
                first.InsertionPosition = new CommandInsertionPosition(Where.After, Guid.Empty);

                Assert.Equal(nErrors + 1, CheckErrors(context));
            }
            finally
            {
                Directory.Delete(Manager.Package.BaseDirectory, true);
                Manager.Package = null;
                Manager.PackageDesignContext = null;
            }
        }

        [Fact]
        public void TheManifestKeepsATargetFolderWithSlashesAndAnAmpersand()
        {
            var engine = (PackageEngine)ComponentManager.Singleton.GetSystemInstance<IPackageEngine>();
            Manager.PackageDesignContext = (PackageDesignContext)engine.CreatePackageDesignContext();
            Manager.Package = (Package)Manager.PackageDesignContext.CreateNewPackage();
            try
            {
                // The ampersand has to be written into the XML as an entity; InnerText decodes it
                // again, so the assertion checks that the folder text round trips unchanged.
                var component = (Component)new ComponentFactory().Create(Manager.Package);
                ((FileItem)new FileItemFactory().Create(component)).TargetFolder = "/opt/R&D/Drives";
                // Writes package.manifest into the package's BaseDirectory, where it is loaded
                // again below.
                engine.CreatePackageManifest(Manager.Package);

                var manifest = new System.Xml.XmlDocument();
                manifest.Load(Path.Combine(Manager.Package.BaseDirectory, "package.manifest"));
                // //File/TargetFolder takes the first File element anywhere in the manifest, which
                // here is the only one.
                Assert.Equal("/opt/R&D/Drives", manifest.SelectSingleNode("//File/TargetFolder").InnerText);
            }
            finally
            {
                Directory.Delete(Manager.Package.BaseDirectory, true);
                Manager.Package = null;
                Manager.PackageDesignContext = null;
            }
        }
    }
}
