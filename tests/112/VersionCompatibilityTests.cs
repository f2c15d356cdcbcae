/*
 * Checks the version compatibility manager while a project is loaded, using the repository
 * fixture's Folder, Repository, Manager and Library helpers. Open builds a project whose library
 * manager references one library, saves and closes it, sets the update flags, and only then
 * reopens it. The update runs when the project is loaded, so the flags must be set in between.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using Tests.P072;
using Xunit;

namespace Tests.P112
{
    /// <summary>The version compatibility manager as its callers ask it, on the project the engine has loaded.</summary>
    public class VersionCompatibilityTests : RepositoryTests
    {
        /// <summary>
        /// Stays null if a test fails before Open, which Dispose checks before closing.
        /// </summary>
        IProject _project;

        /// <summary>
        /// The project is closed before the base teardown cleans up the repository.
        /// </summary>
        public override void Dispose()
        {
            if (_project != null)
                _project.Close();
            base.Dispose();
        }

        /// <summary>A saved project whose library manager references the library, opened after the flags are set.</summary>
        Guid Open(string stLibrary, VersionUpdateFlags flags)
        {
            _project = SystemInstances.Engine.Projects.CreateProject(Folder, "Test.project", new Guid[0]);
            var libMan = new LibManObject();
            // The library manager holds one managed item for the given library; -1 is passed as
            // the index.
            libMan.Add(libMan.CreateManagedLibManItem(stLibrary, -1));
            Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
            _project.Save();
            _project.Close();
            // The flags are set after Close and before OpenProject, so they apply to this load.
            ComponentManager.Singleton.GetSystemInstance<IVersionCompatibilityManager2>().SetVersionUpdateFlags(flags);
            _project = SystemInstances.Engine.Projects.OpenProject(_project.Path);
            // FinishLoadProject completes the load, so any update has been applied before the
            // library is read.
            SystemInstances.ObjectMgr.FinishLoadProject(_project.Handle);
            return guid;
        }

        string LibraryOfTheProject(Guid guid)
        {
            // Index 0 is the only library that Open added.
            return ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object)[0].Name;
        }

        [Fact]
        public void AForcedLibraryRefreshUpdatesTheOpenedProjectsLibrariesToTheNewest()
        {
            var manager = ComponentManager.Singleton.GetSystemInstance<IVersionCompatibilityManager2>();
            Assert.IsType<VersionCompatibilityManager>(manager);
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            Manager.InstallLibrary(Repository, Library("Util", "1.1.0.0"), false);

            Guid guid = Open("Util, 1.0.0.0 (Acme)", VersionUpdateFlags.ForceLibraryRefresh);

            Assert.Equal("Util, 1.1.0.0 (Acme)", LibraryOfTheProject(guid));
            // The flags fall back to Default after the load has used them.
            Assert.Equal(VersionUpdateFlags.Default, ((VersionCompatibilityManager)manager).VersionUpdateFlags);
        }

        [Fact]
        public void WithoutAutomaticUpdatesOrAFrameTheOpenedProjectStaysAsItIs()
        {
            Manager.InstallLibrary(Repository, Library("Util", "1.0.0.0"), false);
            Manager.InstallLibrary(Repository, Library("Util", "1.1.0.0"), false);

            // NoAutomaticVersionUpdate is added, and no frame is set on the engine, so the
            // reference keeps 1.0.0.0.
            Guid guid = Open("Util, 1.0.0.0 (Acme)", VersionUpdateFlags.ForceLibraryRefresh | VersionUpdateFlags.NoAutomaticVersionUpdate);

            Assert.Equal("Util, 1.0.0.0 (Acme)", LibraryOfTheProject(guid));
        }
    }
}
