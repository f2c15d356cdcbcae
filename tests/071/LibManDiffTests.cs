/*
 * Builds two library managers in one temporary project and compares them with a comparer component
 * created by type guid. It then opens the library manager diff viewer on both, accepts every
 * difference, and expects the left object to equal the right one afterwards. The constructor
 * initializes the engine and creates the project. Dispose closes the project before deleting its
 * folder.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

namespace Tests.P071
{
    /// <summary>Two library managers compared, and the differences taken over, as the project comparison does.</summary>
    [Collection("Projects of the engine")]
    public class LibManDiffTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, so no run reuses project files from an earlier
        /// one.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "071-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;

        public LibManDiffTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Each argument has the form "name=namespace". For example, "A, 1.0 (X)=Other" gives an
        /// item named "A, 1.0 (X)" with namespace "Other". The object is added at the project root
        /// (Guid.Empty parent), and its guid is returned.
        /// </summary>
        Guid Add(params string[] libraries)
        {
            var libMan = new LibManObject();
            foreach (string stLibrary in libraries)
            {
                string[] parts = stLibrary.Split('=');
                ILibManItem item = libMan.CreateManagedLibManItem(parts[0], -1);
                item.Namespace = parts[1];
                libMan.Add(item);
            }
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
        }

        LibManObject Read(Guid guid)
        {
            return (LibManObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
        }

        [Fact]
        public void TheDifferencesOfTwoLibraryManagersAreShownAndTakenOver()
        {
            // A is on both sides with different namespaces, B is only on the left and C only on
            // the right. That is why the viewer below is expected to count one change, one
            // addition and one deletion.
            Guid left = Add("A, 1.0 (X)=A", "B, 1.0 (X)=B");
            Guid right = Add("A, 1.0 (X)=Other", "C, 1.0 (X)=C");
            var comparer = (IObjectComparer)ComponentManager.Singleton.CreateInstance(new Guid("{17EA3C00-15DB-4df1-9632-381427672BAB}"));
            Assert.False(comparer.CheckEquality(Read(left), Read(right), false, false, false));
            // A clone must compare equal, so the inequality above comes from the contents and not
            // from object identity.
            Assert.True(comparer.CheckEquality(Read(left), (LibManObject)Read(left).Clone(), false, false, false));

            var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{" + TypeGuidAttribute.FromType(typeof(LibManDiffViewerFactory)).Guid + "}"));
            using (var viewer = (LibManDiffViewer)factory.Create(_project.Handle, left, _project.Handle, right, false, false, false, "left", "right"))
            {
                viewer.UpdateContents(false);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { viewer.ChangesCount, viewer.AdditionsCount, viewer.DeletionsCount });
                viewer.SetAllAcceptStates(AcceptState.Accepted);
                // With every difference accepted, Finish(true) is expected to write the right side
                // into the left object, which the last comparison checks.
                viewer.Finish(true);
            }
            Assert.True(comparer.CheckEquality(Read(left), Read(right), false, false, false));
        }
    }
}
