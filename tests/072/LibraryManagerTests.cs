/*
 * Helpers and tests for the managed library manager. Libraries.Make writes a library project to
 * disk, optionally with project information and a library manager of references. RepositoryTests
 * gives each test a temporary folder and a user repository inserted first in the host's manager,
 * then removed again on dispose. The tests install, find, replace and uninstall libraries, and
 * read the repository's index and caches back through a second repository on the same folder. They
 * also save and reopen library manager objects, resolve placeholders through a library profile,
 * and archive a project's libraries to install them into another repository. Library names take
 * the form "Title, version (company)".
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectInfoObject;
using Xunit;

namespace Tests.P072
{
    /// <summary>
    /// Library files as a library project is saved: a project with its project information
    /// (title, version, company) and, if asked, a library manager referencing other libraries.
    /// </summary>
    static class Libraries
    {
        /// <summary>
        /// Make initializes the engine itself, so it works before any fixture has run. A null title
        /// skips the project information; otherwise stVersion must parse as a Version. Each
        /// reference becomes a managed item by name. The finally block closes the project even when
        /// adding or saving throws.
        /// </summary>
        public static string Make(string stFolder, string stFile, string stTitle, string stVersion, string stCompany, params string[] references)
        {
            SystemInstances.Engine.Initialize();
            IProject project = SystemInstances.Engine.Projects.CreateProject(stFolder, stFile, new[] { ProjectAttributes.Library });
            try
            {
                if (stTitle != null)
                {
                    var info = new ProjectInfoObject();
                    info.PutValue("Title", stTitle);
                    // The version is stored wrapped in VersionImpl, not as a string.
                    info.PutValue("Version", new VersionImpl(new Version(stVersion)));
                    info.PutValue("Company", stCompany);
                    SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, ProjectInfoObject.ObjectGuid, info, "Project Information", -1);
                }
                if (references.Length > 0)
                {
                    var libMan = new LibManObject();
                    foreach (string reference in references)
                        libMan.Add(libMan.CreateManagedLibManItem(reference, -1));
                    SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
                }
                project.Save();
                // The path is read before the finally block closes the project.
                return project.Path;
            }
            finally
            {
                project.Close();
            }
        }
    }

    /// <summary>The library manager as the host creates it, with a repository of the user in a temporary folder.</summary>
    [Collection("Projects of the engine")]
    public abstract class RepositoryTests : IDisposable
    {
        /// <summary>
        /// Holds the repository and every library and project file a test makes, and Dispose
        /// deletes it recursively.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "072-" + Guid.NewGuid().ToString("N"));
        protected readonly IManagedLibraryManager11 Manager = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager11>();
        protected readonly IManagedLibraryRepository Repository;

        protected RepositoryTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(Path.Combine(Folder, "Repository"));
            // The repository is inserted at index 0, so it comes first: the tests expect
            // GetAllRepositories()[0] and the workspace repository to be this one.
            Repository = Manager.InsertRepository(0, Path.Combine(Folder, "Repository"), "Test");
        }

        public virtual void Dispose()
        {
            // The repository leaves the shared host manager first, so later tests never see a
            // repository whose folder is gone.
            Manager.RemoveRepository(Repository, false);
            Directory.Delete(Folder, true);
        }

        protected string Library(string stTitle, string stVersion, params string[] references)
        {
            return Libraries.Make(Folder, stTitle + "-" + stVersion + ".library", stTitle, stVersion, "Acme", references);
        }
    }

    public class LibraryManagerTests : RepositoryTests
    {
        [Fact]
        public void TheHostsLibraryManagerIsThisPartsAndServesEveryCaller()
        {
            Assert.IsType<ManagedLibraryManager>(Manager);
            // The manager the library manager object's environment hands out must be the same
            // instance the host gives every caller.
            Assert.Same(Manager, PELTELOR.ElreVia.LibManObject.APEnvironment.ManagedLibraryMgr);
            Assert.Same(Repository, Manager.GetAllRepositories()[0]);
            Assert.IsType<SystemManagedLibraryRepository>(Manager.GetRepository(ERepositoryType.System));
            Assert.Same(Repository, Manager.GetRepository(ERepositoryType.Workspace));
        }

        [Fact]
        public void LibrariesAreInstalledListedFoundAndRemoved()
        {
            // The handlers keep the arguments of the last install and uninstall event.
            GlobalManagedLibraryEventArgs installed = null, uninstalled = null;
            ((IManagedLibraryManager8)Manager).Installed += (s, e) => installed = e;
            ((IManagedLibraryManager8)Manager).Uninstalled += (s, e) => uninstalled = e;

            IManagedLibrary util = Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            // The second version references the first, which the install is expected to write to
            // the dependencies file in its version folder.
            Manager.InstallLibrary(Repository, Library("Util", "1.2.0.0", "Util, 1.0.0.0 (Acme)"), false);

            Assert.Equal("Util, 1.0.0.0 (Acme)", util.DisplayName);
            // FindLibrary is only called once the Installed event has fired; otherwise null is
            // compared and the assertion fails.
            Assert.Same(util, installed != null ? Manager.FindLibrary("Util, 1.0.0.0 (Acme)", out _) : null);
            // Installed files go into nested folders for company, title and version under the
            // repository.
            string stVersionFolder = Path.Combine(Folder, "Repository", "Acme", "Util", "1.2.0.0");
            Assert.True(File.Exists(Path.Combine(stVersionFolder, "Util-1.2.0.0.library")));
            Assert.Equal(new[] { "Util, 1.0.0.0 (Acme)" }, File.ReadAllLines(Path.Combine(stVersionFolder, "dependencies")));
            Assert.Equal(new[] { "Util, 1.0.0.0 (Acme)", "Util, 1.2.0.0 (Acme)" }, Manager.GetAllLibraries(Repository).Select(l => l.DisplayName).OrderBy(n => n));

            IManagedLibraryRepository found;
            IManagedLibrary newest = Manager.FindLibrary("Util, * (Acme)", out found);
            Assert.Equal(new Version(1, 2, 0, 0), newest.Version);
            Assert.Same(Repository, found);
            Assert.Equal("Acme", newest.ProjectInfo.GetValue("Company"));
            Assert.Equal(Path.Combine(stVersionFolder, "Util-1.2.0.0.library"), Manager.GetFilePath(newest));

            // A repository on the same folder reads the index the installs wrote.
            var other = new UserDefinedManagedLibraryRepository(Path.Combine(Folder, "Repository"), "Other");
            // Both installed versions are listed in the index.
            Assert.Equal(2, other.GetLibraryCount());

            Manager.UninstallLibrary(Repository, newest);
            Assert.Equal("Util, 1.2.0.0 (Acme)", uninstalled.Library.DisplayName);
            // Uninstalling removes the version folder, so the wildcard now finds 1.0.0.0.
            Assert.False(Directory.Exists(stVersionFolder));
            Assert.Equal(new Version(1, 0, 0, 0), Manager.FindLibrary("Util, * (Acme)", out found).Version);
            Manager.UninstallLibrary(Repository, util);
            Assert.Null(Manager.FindLibrary("Util, * (Acme)", out found));
            // With the last version gone, the company folder is removed as well.
            Assert.False(Directory.Exists(Path.Combine(Folder, "Repository", "Acme")));
        }

        [Fact]
        public void AnInstalledLibraryIsReplacedOnlyWhenOverwriting()
        {
            string stPath = Library("Util", "1.0.0.0");
            Manager.InstallLibrary(Repository, stPath, false);
            // Installing the same file again without overwrite throws IOException. With true it
            // replaces and returns the library. With a query delegate that answers false it
            // returns null.
            Assert.Throws<IOException>(() => Manager.InstallLibrary(Repository, stPath, false));
            Assert.NotNull(Manager.InstallLibrary(Repository, stPath, true));
            Assert.Null(Manager.InstallLibrary(Repository, stPath, (QueryOverwriteDelegate)(() => false)));
        }

        [Fact]
        public void OnlyLibraryFilesThatTellTitleVersionAndCompanyAreInstalled()
        {
            // Three files are rejected: one without project information (null title), one whose
            // company is a single space, and one with the .project extension. The empty listing
            // afterwards shows none of them reached the repository.
            Assert.Throws<ManagedLibraryNoProjectInfoException>(() =>
                Manager.InstallLibrary(Repository, Libraries.Make(Folder, "Plain.library", null, null, null), false));
            Assert.Throws<ManagedLibraryNoCompanyException>(() =>
                Manager.InstallLibrary(Repository, Libraries.Make(Folder, "NoCompany.library", "NoCompany", "1.0.0.0", " "), false));
            Assert.Throws<ManagedLibraryWrongExtensionException>(() =>
                Manager.InstallLibrary(Repository, Libraries.Make(Folder, "Util.project", "Util", "1.0.0.0", "Acme"), false));
            Assert.Empty(Manager.GetAllLibraries(Repository));
        }

        [Fact]
        public void TheRepositorysCachesReadBackWhenAnInstallOrRemovalMakesThemShorter()
        {
            Manager.InstallLibrary(Repository, Library("Base", "1.0.0.0"), false);
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0", "Base, 1.0.0.0 (Acme)"), false);
            // Installed again without its library manager, Util's browser cache gets shorter; the
            // removal of Base shortens the repository's index.
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), true);
            Manager.UninstallLibrary(Repository, Manager.FindLibrary("Base, 1.0.0.0 (Acme)", out _));

            // A new repository object on the same folder reads what is on disk, so its answers
            // show the files themselves were rewritten.
            var other = new UserDefinedManagedLibraryRepository(Path.Combine(Folder, "Repository"), "Other");
            Assert.Equal(new[] { "Util, 1.0.0.0 (Acme)" }, other.GetLibraryBrowser(null, false, false).Libraries.Select(l => l.Name));
            // The cache is XML with one Library element per installed library, whose Path is
            // relative to the repository and uses forward slashes.
            Assert.Equal(new[] { "Acme/Util/1.0.0.0/Util-1.0.0.0.library" },
                System.Xml.Linq.XDocument.Load(Path.Combine(Folder, "Repository", "cache")).Root.Elements("Library").Select(e => (string)e.Attribute("Path")));
        }
    }
}

namespace Tests.P072
{
    /// <summary>The library manager object: added to a project, referencing installed libraries, saved and read back.</summary>
    public class LibManObjectTests : RepositoryTests
    {
        static readonly Guid LIBMANOBJECT_FACTORY = new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}");
        IProject _project;

        /// <summary>
        /// The project is closed first, because the base class deletes the folder the project lives
        /// in.
        /// </summary>
        public override void Dispose()
        {
            if (_project != null)
                _project.Close();
            base.Dispose();
        }

        [Fact]
        public void ALibraryManagerAddedToAProjectKeepsItsLibrariesThroughSaveAndOpen()
        {
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            Manager.InstallLibrary(Repository, Library("Base", "2.0.0.0"), false);
            Manager.InstallLibrary(Repository, Library("Util", "1.1.0.0", "Base, 2.0.0.0 (Acme)"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(LIBMANOBJECT_FACTORY);
            // A null parent is accepted, matching the Guid.Empty parent the object is added under
            // below.
            Assert.True(factory.AcceptsParentObject(null));
            var libMan = (ILibManObject)factory.Create();
            libMan.Add(libMan.CreateManagedLibManItem(Manager.FindLibrary("Util, * (Acme)", out _)));
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), libMan, factory.ObjectBaseName, -1);

            string stPath = _project.Path;
            _project.Save();
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(stPath);

            var read = (ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
            var item = (IManagedLibManItem)read[0];
            Assert.Equal("Util, 1.1.0.0 (Acme)", read[0].Name);
            // With no namespace set, the item is expected to take the library's title as its
            // namespace.
            Assert.Equal("Util", read[0].Namespace);
            Assert.Equal(new Version(1, 1, 0, 0), item.ManagedLibrary.Version);
            // The referenced library's own references come with it.
            Assert.Equal(new[] { "Base, 2.0.0.0 (Acme)", "Util, 1.1.0.0 (Acme)" }, read.GetAllLibraries(true).Select(i => i.Name).OrderBy(n => n));
            // The hierarchy has one top node, and that node has one child, matching Util's single
            // reference.
            Assert.Equal(1, ((ILibManObject6)read).GetLibraryHierarchy().Single().ChildNodes.Count());
        }

        [Fact]
        public void AnItemIsListedOnceByNameAndFoundByItsId()
        {
            var libMan = new LibManObject();
            ILibManItem item = libMan.CreateManagedLibManItem("Util, 1.0.0.0 (Acme)", -1);
            // Add returns the item's index. A name differing only in case counts as the same
            // library, so the second add also returns 0 and the count stays 1.
            Assert.Equal(0, libMan.Add(item));
            Assert.Equal(0, libMan.Add(libMan.CreateManagedLibManItem("util, 1.0.0.0 (acme)", -1)));
            Assert.Equal(1, libMan.Count);
            Assert.Same(item, libMan.Find(item.Id));
            libMan.Remove(item.Id);
            Assert.Null(libMan.Find(item.Id));
            // Each created item gets its own id, even when the name is the same.
            Assert.NotEqual(libMan.CreateManagedLibManItem("A, 1.0 (B)", -1).Id, libMan.CreateManagedLibManItem("A, 1.0 (B)", -1).Id);
        }
    }
}

namespace Tests.P072
{
    /// <summary>
    /// The library profiles of the repositories: which library a placeholder stands for, and the
    /// libraries that may not be installed. (The entries stay in the host's library manager; the
    /// names are this test's own.)
    /// </summary>
    public class LibraryProfileTests : RepositoryTests
    {
        IProject _project;

        public override void Dispose()
        {
            if (_project != null)
                _project.Close();
            base.Dispose();
        }

        [Fact]
        public void ALibraryManagerWithPlaceholdersIsSavedAndOpenedAgain()
        {
            Manager.InstallLibrary(Repository, Library("Ph072", "1.0.0.0"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Placeholders.project", new Guid[0]);
            var libMan = new LibManObject();
            libMan.Add(libMan.CreatePlaceholderLibManItem("Ph072", "Ph072, 1.0.0.0 (Acme)", -1));
            libMan.Add(libMan.CreatePlaceholderLibManItem("Other072", "Ph072, * (Acme)", -1));
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
            Assert.True(_project.Save());
            string stPath = _project.Path;
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(stPath);

            var read = (ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
            Assert.Equal(new[] { "Ph072", "Other072" }, read.Cast<IPlaceholderLibManItem>().Select(i => i.PlaceholderName));
            Assert.Equal(new Version(1, 0, 0, 0), ((IPlaceholderLibManItem)read[1]).EffectiveResolution.Version);
        }

        [Fact]
        public void AProfileResolvesPlaceholdersAndKeepsBlacklistedLibrariesOut()
        {
            Manager.InstallLibrary(Repository, Library("Util072", "1.0.0.0"), false);
            Manager.InstallLibrary(Repository, Library("Util072", "1.1.0.0"), false);
            const string PROFILE = "<LibraryProfile><Resolution PlaceholderName=\"Util072\">Util072, 1.1.0.0 (Acme)</Resolution>"
                + "<BlacklistEntry>Banned072, 1.0.0.0 (Acme)</BlacklistEntry></LibraryProfile>";
            Manager.LibraryProfileMgr.Import(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(PROFILE)), null);
            // The profile is kept in the repositories.
            Assert.Contains("Util072, 1.1.0.0 (Acme)", File.ReadAllText(Path.Combine(Folder, "Repository", "profile")));

            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            var libMan = new LibManObject();
            libMan.Add(libMan.CreatePlaceholderLibManItem("Util072", "Util072, 1.0.0.0 (Acme)", -1));
            libMan.Add(libMan.CreatePlaceholderLibManItem("Other072", "Util072, 1.0.0.0 (Acme)", -1));
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
            var read = (ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
            read.GetAllLibraries(true);
            Assert.Equal(new Version(1, 1, 0, 0), ((IPlaceholderLibManItem)read[0]).EffectiveResolution.Version);
            Assert.Equal(new Version(1, 0, 0, 0), ((IPlaceholderLibManItem)read[1]).EffectiveResolution.Version);

            // A blacklisted library is refused at install time.
            Assert.Throws<ManagedLibraryIsInBlacklistException>(() => Manager.InstallLibrary(Repository, Library("Banned072", "1.0.0.0"), false));
        }
    }
}

namespace Tests.P072
{
    /// <summary>The libraries of a project put into its project archive and installed again from there.</summary>
    public class ProjectArchiveTests : RepositoryTests
    {
        IProject _project;
        IManagedLibraryRepository _target;

        /// <summary>
        /// The target repository is removed too, before the base class removes the test's own
        /// repository and the folder holding both.
        /// </summary>
        public override void Dispose()
        {
            if (_target != null)
                Manager.RemoveRepository(_target, false);
            if (_project != null)
                _project.Close();
            base.Dispose();
        }

        [Fact]
        public void TheProjectsLibrariesAreArchivedAndInstalledFromTheArchive()
        {
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            var libMan = new LibManObject();
            libMan.Add(libMan.CreateManagedLibManItem("Util, 1.0.0.0 (Acme)", -1));
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
            ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object).GetAllLibraries(true);

            // The project archive category is created through the component manager by its type
            // guid.
            var category = (PELTELOR.ElreVia.Compression.IProjectArchiveCategory3)ComponentManager.Singleton.CreateInstance(new Guid("{E179EBB1-79B1-40b1-8583-9F7105500317}"));
            // Archive item ids begin with the library's display name, and exactly one must match.
            string stItem = category.GetArchiveItemIds(_project.Handle).Single(id => id.StartsWith("Util, 1.0.0.0 (Acme)"));
            var archived = new MemoryStream();
            category.SaveArchiveItem(_project.Handle, stItem, archived);

            Directory.CreateDirectory(Path.Combine(Folder, "Target"));
            _target = Manager.InsertRepository(0, Path.Combine(Folder, "Target"), "Target");
            // The stream is rewound so extraction reads the bytes just written.
            archived.Position = 0;
            Assert.True(category.ExtractArchiveItem(_project.Path, null, Path.Combine(Folder, "Target"), stItem, archived, null));
            // After FinishArchiveItems completes the extracted item, the target repository must
            // list exactly the one library.
            category.FinishArchiveItems(_project.Path, null, Path.Combine(Folder, "Target"), new[] { stItem });
            Assert.Equal("Util, 1.0.0.0 (Acme)", Manager.GetAllLibraries(_target).Single().DisplayName);
        }
    }
}
