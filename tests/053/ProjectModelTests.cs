/*
 * Tests the project model providers and the lazy-load status field against a real engine project.
 * Each test gets a fresh project in its own temporary folder, created by the constructor after the
 * engine is initialized and closed and deleted by Dispose. Add puts test objects into that
 * project, and Create builds a model from a provider's type guid for the project's handle and the
 * POUs structured view. The tests then change the project through the object manager or the model
 * and check that the other side follows: nodes, parents, renames, removals, paste and the status
 * text.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using Tests.P078;
using Xunit;

namespace Tests.P053
{
    /// <summary>The project model providers and the status field, created as the host creates them.</summary>
    [Collection("Projects of the engine")]
    public class ProjectModelTests : IDisposable
    {
        /// <summary>
        /// The random guid in the name keeps each test's folder apart from the others; Dispose
        /// deletes it recursively, saved project file included.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "053-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        /// <summary>
        /// Not readonly because the status-field test closes the project and replaces it with the
        /// reopened one, and Dispose must close whichever project is current.
        /// </summary>
        IProject _project;

        public ProjectModelTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            // An empty guid array is passed to CreateProject, so the project starts with no extra
            // content beyond what the engine creates.
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Shorthand for the current project's handle; it is read on each use, so it follows the
        /// project after a reopen.
        /// </summary>
        int H { get { return _project.Handle; } }

        /// <summary>
        /// Adds a new TestObject with a fresh guid under parent, where Guid.Empty puts it at the
        /// top level, and returns the guid the object manager reports.
        /// </summary>
        Guid Add(Guid parent, string name)
        {
            return _om.AddObject(H, parent, Guid.NewGuid(), new TestObject(), name, -1);
        }

        /// <summary>
        /// The provider is created by the component manager from its type guid; the model is
        /// requested with no first argument, for the given project and for the POUs structured view
        /// of the navigator tests.
        /// </summary>
        static IProjectModel Create(string providerGuid, int nProjectHandle)
        {
            var provider = (IProjectModelProvider)ComponentManager.Singleton.CreateInstance(new Guid(providerGuid));
            return provider.CreateProjectModel(null, nProjectHandle, NavigatorControlTests.SVPOUS);
        }

        [Fact]
        public void TheDefaultModelIsTheStructuredViewItsNodesRenameAndRemoveTheirObjects()
        {
            Guid parent = Add(Guid.Empty, "Parent");
            Guid child = Add(parent, "Child");
            IProjectModel model = Create("{C224C9BC-EF5F-4261-BEB6-9D2280A188F9}", H);
            IProjectModelNode added = null;
            // Keeps the last node the model reports as added, so the later Add can be checked
            // against the model's own event.
            model.NodeAdded += (sender, e) => added = e.Node;
            try
            {
                // Only the top-level parent is a root node; the child appears only below it, and
                // its ParentNode leads back to the parent.
                Assert.Equal(new[] { parent }, model.GetNodes().Select(n => n.ObjectGuid));
                Assert.Equal(parent, model.GetNode(child).ParentNode.ObjectGuid);
                Assert.Equal(new[] { child }, model.GetNode(parent).GetChildNodes().Select(n => n.ObjectGuid));

                // This object is added after the model exists, so the NodeAdded assert shows the
                // model follows the object manager.
                Guid other = Add(Guid.Empty, "Other");
                Assert.Equal(other, added.ObjectGuid);

                model.GetNode(child).Rename("Renamed");
                Assert.Equal("Renamed", _om.GetMetaObjectStub(H, child).Name);
                // Removing the parent node removes its child object as well, which the object
                // manager then no longer knows.
                model.Remove(new[] { model.GetNode(parent) });
                Assert.False(_om.ExistsObject(H, child));
            }
            finally
            {
                model.Dispose();
            }
        }

        [Fact]
        public void TheCombinedModelShowsTheProjectStructureEachNodeInTheViewOfItsFolder()
        {
            Guid pou = Add(Guid.Empty, "Pou");
            Guid folder = Guid.NewGuid();
            IStructuredView pous = _om.GetStructuredView(H, NavigatorControlTests.SVPOUS);
            // The folder is added through the structured view, not the object manager, with its
            // view guid set so the combined model places it in that view.
            pous.AddObject(folder, new TestFolder { StructuredViewGuid = NavigatorControlTests.SVPOUS }, "Folder");
            Guid inFolder = Guid.NewGuid();
            pous.GetNode(folder).AddObject(inFolder, new TestObject(), "InFolder", -1);
            IProjectModel model = Create("{946F754D-85B8-4999-8901-BCBEAA61E889}", H);
            try
            {
                // Both sides are sorted because the test does not fix the order of the root nodes.
                Assert.Equal(new[] { folder, pou }.OrderBy(g => g), model.GetNodes().Select(n => n.ObjectGuid).OrderBy(g => g));
                // The cast reaches SVNode, the node of the structured view that holds the object
                // inside the folder.
                var node = (CombinedProjectModelNode)model.GetNode(inFolder);
                Assert.Equal(folder, node.ParentNode.ObjectGuid);
                Assert.Equal(NavigatorControlTests.SVPOUS, node.SVNode.StructuredView.StructuredViewGuid);
                Assert.Equal(inFolder, node.SVNode.ObjectGuid);
            }
            finally
            {
                model.Dispose();
            }
        }

        [Fact]
        public void TheCombinedModelPastesIntoTheChosenFolder()
        {
            Guid pou = Add(Guid.Empty, "Pou");
            Guid folder = Guid.NewGuid();
            _om.GetStructuredView(H, NavigatorControlTests.SVPOUS).AddObject(folder, new TestFolder { StructuredViewGuid = NavigatorControlTests.SVPOUS }, "Folder");
            IProjectModel model = Create("{946F754D-85B8-4999-8901-BCBEAA61E889}", H);
            try
            {
                var stream = new MemoryStream();
                // Copies the pou node into the stream; the stream is rewound so the paste reads it
                // from the start rather than from the end where the copy left it.
                model.CopyToStream(new[] { model.GetNode(pou) }, stream, false, true);
                stream.Position = 0;
                bool bSkipped;
                model.PasteFromStream(model.GetNode(folder), stream, false, out bSkipped);
                Assert.Single(model.GetNode(folder).GetChildNodes());
                // The top row has no node: a drop there pastes without a destination.
                Assert.Null(model.GetNode(Guid.Empty));
            }
            finally
            {
                model.Dispose();
            }
        }

        [Fact]
        public void TheStatusFieldShowsHowFarTheOpenedProjectHasLoaded()
        {
            Add(Guid.Empty, "A");
            string path = _project.Path;
            // Saving before closing is what lets OpenProject read the object back from the same
            // path.
            Assert.True(_project.Save());
            _project.Close();
            var field = (ITextStatusField)ComponentManager.Singleton.CreateInstance(new Guid("{1C276AB8-1268-4a97-BFE3-6A3838E26C4B}"));
            // With no project open the field shows an empty text.
            Assert.Equal(string.Empty, field.Text);

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            // Right after opening nothing has been loaded lazily yet, so it reads 0%; once
            // FinishLoadProject completes the load, the text is empty again.
            Assert.Equal("Lazy load progress: 0%", field.Text);
            _om.FinishLoadProject(H);
            Assert.Equal(string.Empty, field.Text);
        }
    }
}
