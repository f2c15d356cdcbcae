/*
 * Tests drive the host's shared object manager against a real project that each test creates in
 * its own temporary folder. Objects are added as TestObject instances through AddObject, then the
 * tests check the tree, names, undo and redo, the dirty state, saving and reopening, encryption
 * and structured views. The constructor creates the project, and Dispose closes it and deletes the
 * folder, so every test starts from an empty project. Every call passes the handle H, which is
 * read from the current _project. A test that closes and reopens must therefore reassign _project
 * before it uses H again.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.ObjectManager;
using Tests.P089;
using Xunit;

namespace Tests.P078
{
    /// <summary>The object manager as the host hands projects on to it.</summary>
    [Collection("Projects of the engine")]
    public class ObjectManagerTests : IDisposable
    {
        static readonly Guid SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        /// <summary>
        /// The "N" format gives the GUID's hex digits without hyphens, so each test instance gets
        /// its own folder and no project file collides with another test's.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "078-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One manager serves every open project, which is why each call names its project by
        /// handle.
        /// </summary>
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        /// <summary>
        /// Not readonly: tests replace it on reopen and set it to null when a reopen is expected to
        /// throw, so Dispose does not close a project twice.
        /// </summary>
        IProject _project;

        public ObjectManagerTests()
        {
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // Null when a test closed the project and its reopen was meant to fail.
            if (_project != null)
                _project.Close();
            // Recursive delete also removes the saved project file and anything written beside it.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Read on every use, so after a reopen H is the handle of the newly opened project, not
        /// the closed one.
        /// </summary>
        int H { get { return _project.Handle; } }

        /// <summary>
        /// Each object gets a fresh random GUID; the value AddObject returns is what the tests use
        /// as the object's identity.
        /// </summary>
        Guid Add(Guid parent, string name, TestObject obj)
        {
            return _om.AddObject(H, parent, Guid.NewGuid(), obj, name, -1);
        }

        [Fact]
        public void TheHostsObjectManagerIsThisPart()
        {
            // IsType demands the exact type, so a derived manager would fail here.
            Assert.IsType<ObjectManager>(_om);
            Assert.True(_om.ExistsProject(H));
        }

        [Fact]
        public void ObjectsAddedModifiedAndSavedReadBackAfterReopening()
        {
            Guid parent = Add(Guid.Empty, "Parent", new TestObject { Value = 1 });
            Guid child = Add(parent, "Child", new TestObject
            {
                Value = 2, Colour = Colour.Blue, Items = { "a", "b" }, Part = new TestPart { Label = "nested" }, Scores = { { "x", 7 } }
            });
            // The lowercase query still finds "Child", so the test expects name lookup to ignore
            // case.
            Assert.Equal(new[] { child }, _om.GetAllObjects(H, "child"));
            Assert.Equal(new[] { child }, _om.GetMetaObjectStub(H, parent).SubObjectGuids);

            // Changes to the object returned here reach the project only through SetObject below.
            IMetaObject toModify = _om.GetObjectToModify(H, child);
            ((TestObject)toModify.Object).Value = 42;
            _om.SetObject(toModify, true);
            Assert.Equal(42, ((TestObject)_om.GetObjectToRead(H, child).Object).Value);
            Assert.True(_om.IsProjectDirty(H));

            _om.PutAuxiliaryFileEntry(H, "Notes", new MemoryStream(new byte[] { 1, 2, 3 }));

            string path = _project.Path;
            Assert.True(_project.Save());
            // A successful save clears the dirty flag set by the modification above.
            Assert.False(_om.IsProjectDirty(H));
            _project.Close();
            // Reopening yields a new handle; H now follows the reopened project.
            _project = SystemInstances.Engine.Projects.OpenProject(path);

            Assert.Equal("Parent/Child", _om.GetFullName(H, child));
            // After reopening, objects are not loaded yet, while the stub already gives name and
            // type from the stored data.
            Assert.False(_om.IsObjectLoaded(H, child));
            Assert.Equal(typeof(TestObject), _om.GetMetaObjectStub(H, child).ObjectType);
            var read = (TestObject)_om.GetObjectToRead(H, child).Object;
            Assert.Equal(42, read.Value);
            Assert.Equal(Colour.Blue, read.Colour);
            Assert.Equal(new[] { "a", "b" }, read.Items);
            Assert.Equal("nested", read.Part.Label);
            Assert.Equal(7, read.Scores["x"]);
            // Repeated reads return the same meta object, and the loaded object points back to it.
            Assert.Same(_om.GetObjectToRead(H, child), read.MetaObject);
            var notes = new MemoryStream();
            _om.GetAuxiliaryFileEntry(H, "Notes", notes);
            Assert.Equal(new byte[] { 1, 2, 3 }, notes.ToArray());
        }

        [Fact]
        public void AMissingTypesEntryHoldingATypeOutsideItsFormatIsNotRead()
        {
            // The collection is written with BinaryFormatter under the entry name the manager
            // reads when it opens a project.
            var missing = new System.Collections.ObjectModel.Collection<MissingTypeInformation2>
            {
                new MissingTypeInformation2(Guid.NewGuid(), "PlugIn", new Version(1, 0), Guid.NewGuid(), "Pkg", new Version(2, 1)),
            };
            var stream = new MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, missing);
            // Rewound so the entry is stored from the first byte.
            stream.Position = 0;
            _om.PutAuxiliaryFileEntry(H, "MissingTypeInformation", stream);
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            // Cleared before the failing open, so Dispose skips Close.
            _project = null;

            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => _project = SystemInstances.Engine.Projects.OpenProject(path));
        }

        [Fact]
        public void TreeChangesUndoAndRedo()
        {
            IUndoManager undo = _om.GetUndoManager(H);
            Guid parent = Add(Guid.Empty, "Parent", new TestObject());
            Guid other = Add(Guid.Empty, "Other", new TestObject());
            Guid child = Add(parent, "Child", new TestObject { Value = 5 });

            _om.RenameObject(H, child, "Renamed");
            _om.MoveObject(H, child, other, -1);
            Assert.Equal("Other/Renamed", _om.GetFullName(H, child));
            // Undo runs in reverse order: the first undo reverses the move, the second the rename.
            undo.Undo();
            undo.Undo();
            Assert.Equal("Parent/Child", _om.GetFullName(H, child));
            // Redo reapplies only the rename, leaving the child under Parent.
            undo.Redo();
            Assert.Equal("Parent/Renamed", _om.GetFullName(H, child));

            // Removing a parent removes its whole subtree, child included.
            _om.RemoveObject(H, parent);
            Assert.False(_om.ExistsObject(H, child));
            undo.Undo();
            Assert.Equal(new[] { child }, _om.GetMetaObjectStub(H, parent).SubObjectGuids);
            Assert.Equal(5, ((TestObject)_om.GetObjectToRead(H, child).Object).Value);

            // Trace: the remove was undone above; these undos reverse the rename, then the adding
            // of the child, so it no longer exists. The redo adds it back with Value 5.
            undo.Undo();
            undo.Undo();
            Assert.False(_om.ExistsObject(H, child));
            undo.Redo();
            Assert.Equal(5, ((TestObject)_om.GetObjectToRead(H, child).Object).Value);
        }

        [Fact]
        public void AProjectStoredWithAnotherProfileThanTheRunningOneTakesChanges()
        {
            var manager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton;
            string stName = manager.ActiveProfileName;
            var profile = manager.ActiveProfile as PELTELOR.ElreVia.Core.Components.Profile;
            try
            {
                // The project is created and saved while the active profile is "Stored", then
                // modified after the profile is cleared, and the change is still expected to be
                // taken.
                manager.SetActiveProfile("Stored", new PELTELOR.ElreVia.Core.Components.Profile());
                _project.Close();
                _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Stored.project", new Guid[0]);
                Guid obj = Add(Guid.Empty, "Obj", new TestObject { Value = 1 });
                Assert.True(_project.Save());
                string stPath = _project.Path;
                _project.Close();
                _project = SystemInstances.Engine.Projects.OpenProject(stPath);
                manager.SetActiveProfile(null, null);
                IMetaObject toModify = _om.GetObjectToModify(H, obj);
                ((TestObject)toModify.Object).Value = 2;
                _om.SetObject(toModify, true);
                Assert.Equal(2, ((TestObject)_om.GetObjectToRead(H, obj).Object).Value);
            }
            finally
            {
                // The previous profile is restored even when an assertion fails, since the
                // component manager is a singleton shared by other tests.
                manager.SetActiveProfile(stName, profile);
            }
        }

        [Fact]
        public void ChangesTheTreeRefusesThrowAndLeaveItAsItWas()
        {
            Guid parent = Add(Guid.Empty, "Parent", new TestObject());
            Guid child = Add(parent, "Child", new TestObject());
            // "CHILD" clashes with "Child": sibling names must be unique regardless of case.
            Assert.Throws<ObjectNameNotUniqueException2>(() => Add(parent, "CHILD", new TestObject()));
            Assert.Throws<AddObjectConstraintException>(() => Add(parent, "Top", new TopLevelObject()));
            // Moving Parent under its own child would make a cycle, so it is refused.
            Assert.Throws<ChildObjectIsAncestorException>(() => _om.MoveObject(H, parent, child, -1));
            // After the three refusals the tree still holds exactly the two objects added above.
            Assert.Equal(2, _om.GetAllObjects(H).Length);
            Assert.Equal("Parent/Child", _om.GetFullName(H, child));

            IMetaObject copy = _om.GetObjectToModify(H, child);
            // Only one copy of an object may be held for modification at a time.
            Assert.Throws<ObjectAlreadyInUseException>(() => _om.GetObjectToModify(H, child));
            // A copy taken for reading cannot be stored back.
            Assert.Throws<ObjectReadOnlyException>(() => _om.SetObject(_om.GetObjectToRead(H, child), true));
            // A rename keeps the copy an editor holds: stored later, it keeps the new name.
            _om.RenameObject(H, child, "Held");
            ((TestObject)copy.Object).Value = 9;
            _om.SetObject(copy, true);
            Assert.Equal("Parent/Held", _om.GetFullName(H, child));
            Assert.Equal(9, ((TestObject)_om.GetObjectToRead(H, child).Object).Value);
            // Storing the held copy released it, so the object can be taken for modification again
            // without an exception.
            _om.GetObjectToModify(H, child);

            // The exception passed to Cancel is the one AddObject throws back to the caller.
            ObjectAddingEventHandler veto = (sender, e) => e.Cancel(new InvalidOperationException("no"));
            _om.ObjectAdding += veto;
            try
            {
                Assert.Throws<InvalidOperationException>(() => Add(Guid.Empty, "Vetoed", new TestObject()));
            }
            finally
            {
                // Detached in finally because the manager is shared, and a leftover veto would
                // block adds in later tests.
                _om.ObjectAdding -= veto;
            }
            Assert.Empty(_om.GetAllObjects(H, "Vetoed"));
            // An unknown handle is rejected rather than treated as an empty project.
            Assert.Throws<InvalidProjectHandleException>(() => _om.GetAllObjects(-1));
        }

        [Fact]
        public void AnObjectMovedBelowItselfIsRefused()
        {
            Guid parent = Add(Guid.Empty, "Parent", new TestObject());
            Guid child = Add(parent, "Child", new TestObject());
            // The self-move is refused, and the parent and full name stay as they were.
            Assert.Throws<ChildObjectIsAncestorException>(() => _om.MoveObject(H, child, child, -1));
            Assert.Equal(parent, _om.GetMetaObjectStub(H, child).ParentObjectGuid);
            Assert.Equal("Parent/Child", _om.GetFullName(H, child));
        }

        [Fact]
        public void SavingSetsTheDirtyStateThatUndoReturnsTo()
        {
            Guid obj = Add(Guid.Empty, "Obj", new TestObject());
            _project.Save();
            _om.RenameObject(H, obj, "New");
            Assert.True(_om.IsProjectDirty(H));
            // Undoing the only change since the save returns the project to its saved, clean
            // state.
            _om.GetUndoManager(H).Undo();
            Assert.False(_om.IsProjectDirty(H));
        }

        /// <summary>
        /// Signing enforced, a user with no signature certificate: the security manager reports the
        /// signature it could not make and, not refused, returns none; the primary project (the
        /// platform's, which takes its signature information) is saved unsigned.
        /// </summary>
        [Fact]
        public void AnEnforcedSignatureTheSecurityManagerCouldNotMakeDoesNotFailTheSave()
        {
            // The internal type is found by reflection; each Bag.Set swaps one of its providers
            // and restores it when the using block ends.
            Type environment = typeof(ObjectManager).Assembly.GetType("PELTELOR.ElreVia.ObjectManager.APEnvironment");
            // Signing is enforced only for the SignProject use case; the provider's other use
            // cases are not enforced.
            var provider = Fake.Of<IX509CertificateProvider>("IsUseCaseEnforced", (Func<object[], object>)(x => (X509UseCase)x[0] == X509UseCase.SignProject));
            // The primary project reports the same handle as the test project and also provides
            // signature information.
            var primary = Fake.Of<IProject>("Handle", H, typeof(IX509SignatureInformationProvider));
            var projects = Fake.Of<IProjects>("PrimaryProject", primary, "GetProjectByHandle", _project);
            using (Bag.Set(environment, "SecurityMgrProvider", Fake.Of<ISharedSingleInstanceProvider<ISecurityManager3>>("Value", Fake.Of<ISecurityManager3>("X509CertificateProvider", provider))))
            using (Bag.Set(environment, "EngineProvider", Fake.Of<ISharedSingleInstanceProvider<IEngine10>>("Value",
                Fake.Of<IEngine10>("Projects", projects, "ResourceManager", SystemInstances.Engine.ResourceManager))))
                Assert.True(_project.Save());
        }

        [Fact]
        public void AnEncryptedProjectOpensOnlyWithItsPassword()
        {
            Guid obj = Add(Guid.Empty, "Secret", new TestObject { Value = 3 });
            // The password is set on the project and applied when it is saved.
            _om.EnableEncryption(H, "pw");
            _project.Save();
            string path = _project.Path;
            _project.Close();
            _project = null;

            var manager = (ObjectManager)_om;
            string answer = "wrong";
            // The handler reads the captured variable answer, so changing it below changes the
            // next prompt's reply.
            EventHandler<PELTELOR.ElreVia.Controls.PromptEncryptionPasswordEventArgs> prompt = (sender, e) => e.Password = answer;
            manager.PromptEncryptionPassword += prompt;
            try
            {
                // A wrong password throws; a null answer counts as the user cancelling.
                Assert.Throws<WrongEncryptionPasswordException>(() => SystemInstances.Engine.Projects.OpenProject(path));
                answer = null;
                Assert.Throws<CancelledByUserException>(() => SystemInstances.Engine.Projects.OpenProject(path));
                answer = "pw";
                _project = SystemInstances.Engine.Projects.OpenProject(path);
            }
            finally
            {
                // Detached in finally because the manager outlives this test.
                manager.PromptEncryptionPassword -= prompt;
            }
            Assert.Equal(3, ((TestObject)_om.GetObjectToRead(H, obj).Object).Value);
            // The password that opened the project is kept for it.
            Assert.Equal("pw", _om.GetEncryptionPassword(H));
        }
        [Fact]
        public void AFolderOfAStructuredViewHoldsObjectsThatCopyAndPasteAndRemoveWithIt()
        {
            // SVPOUS identifies the structured view; the folder below carries the same GUID.
            IStructuredView view = _om.GetStructuredView(H, SVPOUS);
            Guid folder = Guid.NewGuid();
            // The folder is added through the view, not the object tree.
            view.AddObject(folder, new TestFolder { StructuredViewGuid = SVPOUS }, "Folder");
            Guid obj = Add(Guid.Empty, "Obj", new TestObject { Value = 9 });
            Add(obj, "Sub", new TestObject());

            ISVNode folderNode = view.GetNode(folder);
            // The move changes only the view: in the object tree, Obj stays at the top level.
            view.GetNode(obj).MoveObject(folderNode, -1);
            Assert.Equal(folder, view.GetNode(obj).Parent.ObjectGuid);
            Assert.Equal(Guid.Empty, _om.GetMetaObjectStub(H, obj).ParentObjectGuid);

            var stream = new MemoryStream();
            view.CopyToStream(new[] { view.GetNode(obj) }, stream, true);
            stream.Position = 0;
            // Pasting into the folder, which already holds Obj, makes the copy take the name
            // "Obj_1" together with its child "Sub".
            view.PasteFromStream(folderNode, stream, null, null);
            ISVNode copy = view.GetNode(folder).Children.Single(n => n.ObjectGuid != obj);
            Assert.Equal("Obj_1", copy.Name);
            Assert.Equal(new[] { "Sub" }, copy.Children.Select(n => n.Name));
            Assert.Equal(9, ((TestObject)copy.GetObjectToRead().Object).Value);

            view.Remove(new[] { view.GetNode(folder) });
            // Removing the folder removes everything it holds, Obj and its child included.
            Assert.Empty(_om.GetAllObjects(H));
            _om.GetUndoManager(H).Undo();
            // Undo restores all five: the folder, Obj, Sub, Obj_1 and Obj_1's Sub.
            Assert.Equal(5, _om.GetAllObjects(H).Length);
            Assert.Equal(folder, view.GetNode(obj).Parent.ObjectGuid);
        }
    }
}
